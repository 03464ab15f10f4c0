/*
 * Darkens a background Image for each game mode and shows its fire object according to the
 * difficulty saved in PlayerPrefs. background, fire and modesWithDifficulties share the same mode
 * index. OnEnable sets every mode's background at once, then calls UpdateValues. UpdateValues
 * finds the active mode object, reads its difficulty and restarts ChangeLightning, which fades
 * that mode's background alpha toward the target over frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyEffectHandler : MonoBehaviour {

    public List<Image> background;
    public List<GameObject> fire;
    public List<GameObject> modesWithDifficulties;

    int currentGameMode;
    int difficulty;

    private const float speed = 16f;

    // Update is called once per frame
    void Update () {

    }

    void difficultyChanged()
    {
        // The first active mode object wins. If none is active, currentGameMode keeps its previous
        // value.
        for (int i = 0; i < modesWithDifficulties.Count; i++)
        {
            if (modesWithDifficulties[i].activeInHierarchy)
            {
                currentGameMode = i;
                break;
            }
        }
    }

    void gameModeChanged()
    {
        // Only modes 0 and 1 have a stored difficulty; for other modes, difficulty keeps its
        // previous value.
        if (currentGameMode >= 2)
            return;

        string modeString = currentGameMode == 0 ? "classic" : "tile";
        // The difficulty is stored as a float and truncated here.
        difficulty = (int)PlayerPrefs.GetFloat("difficulty_" + modeString, 1);
    }

    public void UpdateValues()
    {
        difficultyChanged();
        gameModeChanged();

        // Stopping and starting by name means only one fade runs at a time.
        StopCoroutine("ChangeLightning");
        StartCoroutine("ChangeLightning");
    }

    IEnumerator ChangeLightning()
    {
        yield return new WaitForEndOfFrame();
        // The index is captured so the loops keep fading the image the fade started on.
        int gameModeWhenStarted = currentGameMode;
        // Difficulty 0 gives alpha 0, 1 gives (int)1.5 = 1, which is 64/255 ≈ 0.25, and 2 gives 3,
        // which is 192/255 ≈ 0.75.
        float darknessLevel = (int)(difficulty * 1.5f) * 64f / 255f;
        // Each frame adds one sixteenth of the starting gap, so a fade takes about 16 frames. It
        // stops once the alpha reaches or passes the target, possibly slightly past it.
        float rate = (darknessLevel - background[currentGameMode].color.a)/(speed);
        bool lightUp = (darknessLevel - background[currentGameMode].color.a) < 0 ? true : false;
        float light = 1;

        if(difficulty == 2)
        {
            fire[currentGameMode].SetActive(true);
        } else
        {
            fire[currentGameMode].SetActive(false);
        }

        if (darknessLevel - background[currentGameMode].color.a != 0)
        {
            if (lightUp)
            {
                while (background[gameModeWhenStarted].color.a > darknessLevel)
                {
                    yield return 0;
                    Color newColor = background[gameModeWhenStarted].color;
                    newColor.a += light * rate;
                    background[gameModeWhenStarted].color = newColor;
                }
            }
            else
            {
                while (background[gameModeWhenStarted].color.a < darknessLevel)
                {
                    yield return 0;
                    Color newColor = background[gameModeWhenStarted].color;
                    newColor.a += light * rate;
                    background[gameModeWhenStarted].color = newColor;
                }
            }
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < modesWithDifficulties.Count; i++)
        {
            // Every index other than 0 reads the "tile" difficulty.
            string modeString = i == 0 ? "classic" : "tile";
            difficulty = (int)PlayerPrefs.GetFloat("difficulty_" + modeString, 1);

            float col = (int)(difficulty * 1.5f) * 64f / 255f;

            background[i].color = new Color(0, 0, 0, col);

            // This only turns fire on; the following UpdateValues switches the current mode's fire
            // off again when needed.
            if (difficulty == 2)
            {
                fire[i].SetActive(true);
            }
        }

        UpdateValues();
    }
}
