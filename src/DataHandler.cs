/*
 * Holds game-wide state in one instance that survives scene loads and is reached through the
 * static instance field. Start loads scores, level progress, currency, skins, unlocks and audio
 * settings from PlayerPrefs, and saveData writes most of them back on quit and on pause. Other
 * scripts read the properties and change them through the setter methods; for example, Attraction
 * adds currency and CollidingParticleSystem toggles sceneLoadDone. Each frame, Update sets banner
 * ad visibility from showAds and mixer volumes from musicOn and soundsOn. Score arrays have three
 * slots, indexed easy, med and hard to match the PlayerPrefs key suffixes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Audio;
using UnityEngine.Monetization;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class DataHandler : MonoBehaviour
{
    public int menuPhase = -1;
    public static DataHandler instance;
    public List<GameObject> levelPrefabs;
    public int collected = 0;
    public List<GameObject> playerSkins;
    public List<GameObject> enemySkins;
    public List<GameObject> secretSkins;
    public bool started = false;
    public bool paused = false;
    public GameObject crystalSpreder;

    public bool secretUnlocked = false;
    public GameObject unlockMessage;

    public bool sceneLoadDone = true;

    /// <summary>
    /// This is 16:9 times width/height, capped at 1 and used for both axes; a 1080x2400 screen
    /// gives 0.8. It is computed once, when the component is created.
    /// </summary>
    public readonly Vector2 scale = new Vector2((1.7777778f) * Screen.width/Screen.height < 1 ? (1.7777778f) * Screen.width / Screen.height : 1, (1.7777778f) * Screen.width / Screen.height < 1 ? (1.7777778f) * Screen.width / Screen.height : 1);

    private const bool testMode = false;

    [SerializeField] private AudioMixerGroup[] audioGroups;

    private readonly string store_id_android = "YOUR_UNITY_ADS_GAME_ID";

    #region properties

    public int currentGameMode
    {
        get;
        private set;
    }
    public float tileSize
    {
        get;
        private set;
    } = 0;

    public int[] highScore_classic
    {
        get;
        private set;
    }

    public int[] lastScore_classic
    {
        get;
        private set;
    }

    public bool tileModeUnlocked
    {
        get;
        private set;
    }

    public int[] highScore_tile
    {
        get;
        private set;
    }

    public int[] lastScore_tile
    {
        get;
        private set;
    }

    public List<int> levels = new List<int>();

    public int currentLevel
    {
        get;
        private set;
    }

    public int currency
    {
        get;
        private set;
    }

    public int chosenSkin_player
    {
        get;
        private set;
    }

    public int chosenSkin_enemy
    {
        get;
        private set;
    }

    public bool applicationStarted
    {
        get;
        private set;
    } = false;

    public bool showAds
    {
        get;
        private set;
    }

    public bool musicOn
    {
        get;
        private set;
    }

    public bool soundsOn
    {
        get;
        private set;
    }

    public List<int> secretCode = new List<int>();
    #endregion

    #region unityFunctions

    // Use this for initialization
    private void Awake()
    {

        // This stays true only until the first Update, so Start and first-frame code see it set.
        applicationStarted = true;

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Only the first instance is kept; any later copy destroys its own GameObject.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // When the medium classic high score is 0 or missing, it takes the value stored under
        // HighScore_classic. The tile block below does the same.
        if (PlayerPrefs.GetInt("HighScore_classic_med", 0) == 0)
        {
            PlayerPrefs.SetInt("HighScore_classic_med", PlayerPrefs.GetInt("HighScore_classic", 0));
        }
        highScore_classic = new int[3];
        lastScore_classic = new int[3];
        if (PlayerPrefs.GetInt("HighScore_tile_med", 0) == 0)
        {
            PlayerPrefs.SetInt("HighScore_tile_med", PlayerPrefs.GetInt("HighScore_tile", 0));
        }
        highScore_tile = new int[3];
        lastScore_tile = new int[3];

        Monetization.Initialize(store_id_android, testMode);
        Advertisement.Initialize(store_id_android, testMode);

        // A tileSize set through setTileSize before Start is kept; otherwise the default is 1.
        if (tileSize == 0)
            tileSize = 1;

        musicOn = PlayerPrefs.GetInt("Music", 1) == 1 ? true : false;
        soundsOn = PlayerPrefs.GetInt("Sounds", 1) == 1 ? true : false;

        PlayerPrefs.DeleteKey("gameModeSelect");
        highScore_classic[0] = PlayerPrefs.GetInt("HighScore_classic_easy", 0);
        highScore_classic[1] = PlayerPrefs.GetInt("HighScore_classic_med", 0);
        highScore_classic[2] = PlayerPrefs.GetInt("HighScore_classic_hard", 0);
        highScore_tile[0] = PlayerPrefs.GetInt("HighScore_tile_easy", 0);
        highScore_tile[1] = PlayerPrefs.GetInt("HighScore_tile_med", 0);
        highScore_tile[2] = PlayerPrefs.GetInt("HighScore_tile_hard", 0);
        // The list length comes from the inspector, and loading never grows it. A level with no
        // saved entry becomes -1.
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i] = PlayerPrefs.GetInt("Level" + (i + 1), -1);
        }
        currency = PlayerPrefs.GetInt("Currency", 0);
        chosenSkin_player = PlayerPrefs.GetInt("pSkin", 0);
        chosenSkin_enemy = PlayerPrefs.GetInt("eSkin", 0);
        tileModeUnlocked = PlayerPrefs.GetInt("tileLock", 0) == 0 ? false : true;

        secretUnlocked = PlayerPrefs.GetInt("Secret1", 0) == 0 ? false : true;
    }

    public void Update()
    {
        if (applicationStarted)
        {
            applicationStarted = false;
        }

        // The banner is hidden in the scene at build index 0 and whenever showAds is false.
        if (SceneManager.GetActiveScene().buildIndex == 0 || !showAds)
        {
            Advertisement.Banner.Hide();
        }
        else
        {
            Advertisement.Banner.Show();
        }

        if (musicOn)
        {
            // 0 dB plays at full volume and -80 dB is effectively silent. Only the mixer of
            // audioGroups[0] is changed, and it must expose MusicVolume and SoundeffectVolume.
            audioGroups[0].audioMixer.SetFloat("MusicVolume", 0);
        }
        else
        {
            audioGroups[0].audioMixer.SetFloat("MusicVolume", -80);
        }

        if (soundsOn)
        {
            audioGroups[0].audioMixer.SetFloat("SoundeffectVolume", 0);
        }
        else
        {
            audioGroups[0].audioMixer.SetFloat("SoundeffectVolume", -80);
        }
    }
    #endregion

    #region pureCSharpFuncs

    public void toggleMusic(bool toggle)
    {
        // The value is written to PlayerPrefs but reaches disk only on the next PlayerPrefs.Save.
        PlayerPrefs.SetInt("Music", !toggle ? 0 : 1);
        musicOn = toggle;
    }

    public void toggleSounds(bool toggle)
    {
        PlayerPrefs.SetInt("Sounds", !toggle ? 0 : 1);
        soundsOn = toggle;
    }

    public void setGameMode(int i)
    {
        currentGameMode = i;
    }

    public void setTileSize(float size)
    {
        tileSize = size;
    }

    /// <summary>
    /// The text after the first underscore is parsed as the difficulty index, so "tile_2" updates
    /// highScore_tile[2]. int.Parse throws if that text is not a number. The change lives in memory
    /// until saveData.
    /// </summary>
    public void setNewHighScore(int score, String mode)
    {
        if (mode.Contains("classic"))
        {
            int i = int.Parse(mode.Split('_')[1]);
            if (score > highScore_classic[i])
            {
                highScore_classic[i] = score;
            }
        }
        else if (mode.Contains("tile"))
        {
            int i = int.Parse(mode.Split('_')[1]);
            if (score > highScore_tile[i])
            {
                highScore_tile[i] = score;
            }
        }
    }

    public void setLastScore(int score, String mode)
    {
        if (mode.Contains("classic"))
        {
            int i = int.Parse(mode.Split('_')[1]);
            lastScore_classic[i] = score;
        }
        else if (mode.Contains("tile"))
        {
            int i = int.Parse(mode.Split('_')[1]);
            lastScore_tile[i] = score;
        }
    }

    /// <summary>
    /// Currency is capped at 999999: 999990 plus 20 gives 999999.
    /// </summary>
    public void addCurrency(int a)
    {
        if (currency + a <= 999999)
        {
            currency += a;
        }
        else
        {
            currency = 999999;
        }
    }

    /// <summary>
    /// When cost exceeds the balance, it returns false and changes nothing. A cost equal to the
    /// balance succeeds and leaves 0.
    /// </summary>
    public bool useCurrency(int cost)
    {
        if (cost > currency)
        {
            return false;
        }
        else
        {
            currency -= cost;
        }

        return true;
    }

    /// <summary>
    /// An index at or beyond the skin count is ignored, but PlayerPrefs is still saved.
    /// setEnemySkin follows the same rule.
    /// </summary>
    public void setPlayerSkin(int i)
    {
        if (playerSkins.Count > i)
        {
            chosenSkin_player = i;
            PlayerPrefs.SetInt("pSkin", i);
        }
        PlayerPrefs.Save();
    }

    public void setEnemySkin(int i)
    {
        if (enemySkins.Count > i)
        {
            chosenSkin_enemy = i;
            PlayerPrefs.SetInt("eSkin", i);
        }
        PlayerPrefs.Save();
    }

    public void unlockTileMode(bool flag = true)
    {
        if (!flag)
        {
            PlayerPrefs.SetInt("tileLock", 0);
            tileModeUnlocked = false;
        }
        else
        {
            PlayerPrefs.SetInt("tileLock", 1);
            tileModeUnlocked = true;
        }
        PlayerPrefs.Save();
    }

    public bool isLevelWon(int i, String stars)
    {
        return false;
    }

    public void setCurrentLevel(int level)
    {
        currentLevel = level;
    }

    public int getLevel(int i)
    {
        return levels[i];
    }

    /// <summary>
    /// Any value other than 0, 1 or 2 returns the literal text "null".
    /// </summary>
    public String intModeToStr(int i)
    {
        if (i == 0)
        {
            return "classic";
        }
        else if (i == 1)
        {
            return "tile";
        }
        else if (i == 2)
        {
            return "puzzle";
        }
        return "null";
    }

    /// <summary>
    /// Last scores are not written, and skins and the tile lock are saved by their own setters.
    /// </summary>
    public void saveData()
    {
        PlayerPrefs.SetInt("HighScore_classic_easy", highScore_classic[0]);
        PlayerPrefs.SetInt("HighScore_classic_med", highScore_classic[1]);
        PlayerPrefs.SetInt("HighScore_classic_hard", highScore_classic[2]);

        PlayerPrefs.SetInt("HighScore_tile_easy", highScore_tile[0]);
        PlayerPrefs.SetInt("HighScore_tile_med", highScore_tile[1]);
        PlayerPrefs.SetInt("HighScore_tile_hard", highScore_tile[2]);

        for (int i = 0; i < levels.Count; i++)
        {
            PlayerPrefs.SetInt("Level" + (i + 1), levels[i]);
        }

        PlayerPrefs.SetInt("Currency", currency);

        PlayerPrefs.SetInt("Secret1", secretUnlocked ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void deleteGameData()
    {
        // All keys are wiped, then the music and sound settings are written back so they survive a
        // reset. The in-memory state is then reset to the defaults Start would load.
        PlayerPrefs.DeleteAll();

        PlayerPrefs.SetInt("Music", musicOn ? 1 : 0);
        PlayerPrefs.SetInt("Sounds", soundsOn ? 1 : 0);
        PlayerPrefs.Save();

        currency = 0;
        highScore_classic = new int[3];
        lastScore_classic = new int[3];
        highScore_tile = new int[3];
        lastScore_tile = new int[3];
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i] = -1;
        }
        chosenSkin_player = 0;
        chosenSkin_enemy = 0;
        tileModeUnlocked = false;

        secretUnlocked = false;
    }

    public void fancyCurrencyAddition(int a)
    {
        // The spawned object's ObjectSpread is pointed at the object tagged CurrencyLabel, and its
        // spreadObjects coroutine runs on this persistent object.
        GameObject b = Instantiate(crystalSpreder);
        b.GetComponent<ObjectSpread>().target = GameObject.FindGameObjectWithTag("CurrencyLabel");
        StartCoroutine(b.GetComponent<ObjectSpread>().spreadObjects(a));
    }

    private void OnApplicationQuit()
    {
        saveData();
    }

    // A backgrounded app may be killed with no quit, so progress is saved on pause too.
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            saveData();
        }
    }

    /// <summary>
    /// Each number is appended, and the whole sequence is checked as a prefix of the expected list.
    /// A mismatch clears it, including the wrong number, so entry must restart from the first
    /// element. A full match sets secretUnlocked, shows unlockMessage under the object tagged
    /// canvas and sends an analytics event.
    /// </summary>
    public void addToCode(int num)
    {
        if (secretUnlocked)
            return;

        List<int> secretCodeNeeded = new List<int> { 0, 6, 10, 0, 1, 1, 1, 1, 0 };
        secretCode.Add(num);

        bool flag = true;

        // Clearing on mismatch and returning once unlocked keep secretCode no longer than the
        // expected list, so indexing stays in range.
        for (int i = 0; i < secretCode.Count; i++)
        {
            if (secretCode[i] != secretCodeNeeded[i])
            {
                flag = false;
                break;
            }
        }

        if (!flag)
        {
            secretCode = new List<int>();
        }
        else
        {
            if (secretCode.Count == secretCodeNeeded.Count)
            {
                secretUnlocked = true;
                Instantiate(unlockMessage, new Vector3(), Quaternion.identity, GameObject.FindGameObjectWithTag("canvas").transform);
                Analytics.CustomEvent("Zalvitra Secret Found");
            }
        }

    }

    /// <summary>
    /// Only "lost", in any letter case, turns ads off; any other reason turns them on.
    /// </summary>
    public void setShowAds(String reason = "")
    {
        if (reason.ToLower().Equals("lost"))
        {
            showAds = false;
        }
        else
        {
            showAds = true;
        }
    }
    #endregion
}
