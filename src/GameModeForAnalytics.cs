/*
 * Builds an analytics label from the device's unique identifier, the current mode, its stored
 * difficulty and the last score at that difficulty. On enable it stores the label in info and
 * renames the GameObject to it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameModeForAnalytics: MonoBehaviour {

    public string gamemode { get; private set; }

    [field: SerializeField] public string info { get; private set; }

    private void OnEnable() {
        info = getGamemode();

        name = info;
    }

    public string getGamemode() {
        string gamemode = SystemInfo.deviceUniqueIdentifier + "_";

        int cmode = DataHandler.instance.currentGameMode;
        if (cmode == (int) Entries.CLASSIC) {
            gamemode += "CLASSIC_";

            int diff = (int) PlayerPrefs.GetFloat("difficulty_classic", 1);
            // Difficulty below 1 maps to easy, 1 to med, and above to hard. Example: stored 2.0
            // gives "hard-" followed by lastScore_classic[2].
            gamemode += diff < 1 ? "easy-" : (diff == 1 ? "med-" : "hard-");

            gamemode += DataHandler.instance.lastScore_classic[diff];
        } else if (cmode == (int) Entries.TILE) {
            gamemode += "TILE_";

            int diff = (int) PlayerPrefs.GetFloat("difficulty_tile", 1);
            gamemode += diff < 1 ? "easy-" : (diff == 1 ? "med-" : "hard-");

            gamemode += DataHandler.instance.lastScore_tile[diff];
        }

        // Modes other than CLASSIC and TILE return only the identifier and an underscore.
        return gamemode;
    }
}
