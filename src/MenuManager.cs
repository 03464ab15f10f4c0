/*
 * Drives the main menu: a set of menu screens, of which one is shown by the stored phase, and a
 * carousel of game mode cards moved by touch. Update follows the first touch, dragging the current
 * card and its neighbour, and on release either starts gameModeChanging to slide to the next mode
 * or resetGameModePosition to spring back. gameModeOnChange marks a running transition and
 * touchOffsetX marks a drag or change in progress, so they must be set and cleared together. Mode,
 * selection state and difficulty persist in PlayerPrefs, while currency, scores, levels and the
 * phase to reopen live in DataHandler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Security.Cryptography;
using UnityEngine.Analytics;


public class MenuManager : MonoBehaviour
{


    public int gameMode { get; private set; }

    /// <summary>
    /// Phases:
    /// 0 - main menu
    /// 1 - gamemode
    /// 2 - settings
    /// 3 - currency shop
    /// 4 - off-shop
    /// </summary>
    MenuScreenPhase menuPhase;
    /// <summary>
    /// Screens indexed by phase number 0 to 4, in the order of MenuScreenPhase used by
    /// returnToAppropriateMenuPhase.
    /// </summary>
    public List<GameObject> menuPhases;
    public GameObject levelInfo;
    public GameObject tileLock;
    /// <summary>
    /// The largest shrink applied to a card; cards scale from 1 at the centre down to 0.9 one full
    /// width away.
    /// </summary>
    readonly Vector3 minScale = new Vector3(.1f, .1f, .1f);

    public List<GameObject> difficulties_classic, difficulties_tile, difficultyEffects;

    /// <summary>
    /// gameModeSelection enables the card carousel; gameModeOnChange is true while either coroutine
    /// animates the cards and blocks new touches and mode changes.
    /// </summary>
    bool gameModeSelection, gameModeOnChange;
    public List<GameObject> modes;
    public List<Text> latestScore, highScore;
    public Text currency;
    public GameObject stars;
    public Transform objectives;

    Vector2 pressPos;
    /// <summary>
    /// World x distance from the finger to the current card at touch start. It also acts as a busy
    /// flag: 0 means idle, and Update only resets the cards to their resting state when it is 0.
    /// </summary>
    float touchOffsetX;
    /// <summary>
    /// Set when a touch arrives during a transition, so the next frame treats the continuing touch
    /// as just begun.
    /// </summary>
    bool touchStartedDuringTransition;

    DataHandler dh;

    public Text debug;
    const int tileModeCost = 200;

    [Header("Toggles")]
    public Toggle music;
    public Toggle sounds;

    // Start is called before the first frame update
    void Start()
    {
        if (DataHandler.instance.tileModeUnlocked) tileLock.SetActive(false);
        gameModeSelection = PlayerPrefs.GetInt("gameModeSelect", 0) == 0 ? false : true;
        disable_enable_gameModes();
        dh = DataHandler.instance;
        dh.saveData();

        // Setting Toggle.isOn raises the toggle's value-changed event; the camera's AudioSource is
        // kept disabled around these assignments.
        AudioSource source = Camera.main.GetComponent<AudioSource>();
        source.enabled = false;
        music.isOn = PlayerPrefs.GetInt("Music", 1) == 1 ? true : false;
        sounds.isOn = PlayerPrefs.GetInt("Sounds", 1) == 1 ? true : false;
        source.enabled = true;

        // Difficulty is stored as the effect scale float from setDifficulty, and truncation maps
        // it back to a toggle index: 0.5 gives 0, 1 gives 1, 2 gives 2. The default 1 selects the
        // middle toggle.
        int index = (int)PlayerPrefs.GetFloat("difficulty_classic", 1);
        for (int i = 0; i < difficulties_classic.Count; i++)
        {
            if (i == index) difficulties_classic[i].GetComponent<Toggle>().isOn = true;
            else difficulties_classic[i].GetComponent<Toggle>().isOn = false;
        }
        index = (int)PlayerPrefs.GetFloat("difficulty_tile", 1);
        for (int i = 0; i < difficulties_tile.Count; i++)
        {
            if (i == index) difficulties_tile[i].GetComponent<Toggle>().isOn = true;
            else difficulties_tile[i].GetComponent<Toggle>().isOn = false;
        }
    }

    private void Update()
    {
        // This only re-locks; unlocking the tile mode is done by unlockTileMode.
        if (!DataHandler.instance.tileModeUnlocked) tileLock.SetActive(true);
        if (!objectives.gameObject.activeInHierarchy) clearObjectives();
        updateGameLabels();
        
        DataHandler.instance.setGameMode(gameMode);
        // Modes 0 to 2 all use a tile size of 0.4; other modes leave it unchanged.
        if (gameMode == 0 || gameMode == 1 || gameMode == 2)
        {
            DataHandler.instance.setTileSize(.4f);
        }

        if (gameModeSelection)
        {
            if (Input.touchCount != 0)
            {
                Touch t = Input.touches[0];
                if (gameModeOnChange)
                {
                    touchStartedDuringTransition = true;
                    return;
                }
                // Direction is -1 when the finger is right of the press position, else 1; it
                // decides which neighbour card is brought in.
                int controller = 1;
                if (t.position.x > pressPos.x)
                {
                    controller = -1;
                }
                int nextGameMode = gameMode + controller;
                // Wraps the index both ways: with 3 modes, 2 + 1 becomes 0, and 0 - 1 stays -1
                // through the first check and becomes 2.
                nextGameMode = Mathf.Max(nextGameMode, 0) >= modes.Count ? 0 : nextGameMode;
                if (nextGameMode < 0) nextGameMode = modes.Count - 1;

                int beforeGameMode = gameMode - controller;
                beforeGameMode = Mathf.Max(beforeGameMode, 0) >= modes.Count ? 0 : beforeGameMode;
                if (beforeGameMode < 0) beforeGameMode = modes.Count - 1;

                // Half the carousel parent's size; cards waiting off-screen sit two halves, one
                // full width, from the centre.
                Vector3 screenToWorldSize = modes[0].transform.parent.GetComponent<RectTransform>().sizeDelta;
                screenToWorldSize /= 2;
                if (t.phase == TouchPhase.Began || touchStartedDuringTransition)
                {
                    touchStartedDuringTransition = false;
                    modes[nextGameMode].transform.position = controller * new Vector3(screenToWorldSize.x * 2, 0);
                    modes[nextGameMode].transform.localScale = Vector3.one - minScale;
                    modes[beforeGameMode].transform.position = -controller * new Vector3(screenToWorldSize.x * 2, 0);
                    modes[beforeGameMode].transform.localScale = Vector3.one - minScale;
                    pressPos = t.position;
                    // Stores the card-to-finger offset so the card keeps its position relative to
                    // the finger while dragged instead of jumping under it.
                    touchOffsetX = modes[gameMode].transform.position.x - Camera.main.ScreenToWorldPoint(t.position).x;

                }
                else if (t.phase == TouchPhase.Ended)
                {
                    // The pixel width of half the carousel. A release counts as a swipe if the
                    // finger travelled more than a quarter of it, or moved more than 1/75 of it in
                    // the last frame as a flick, and then only if the movement was more horizontal
                    // than vertical.
                    float screenSize = Camera.main.WorldToScreenPoint(screenToWorldSize).x - Camera.main.WorldToScreenPoint(new Vector3()).x;
                    if (Mathf.Abs(pressPos.x - t.position.x) > screenSize / 4
                    || Mathf.Abs(t.deltaPosition.x) > screenSize / 75)
                    {
                        if (Mathf.Abs(t.position.y - pressPos.y) < Mathf.Abs(t.position.x - pressPos.x))
                        {
                            // Moving the finger right shows the previous mode, moving it left the
                            // next.
                            if (t.position.x - pressPos.x > 0)
                            {
                                debug.text = Time.deltaTime.ToString();
                                changeGameMode(-1);
                            }
                            else if (t.position.x - pressPos.x < 0)
                            {
                                debug.text = Time.deltaTime.ToString();
                                changeGameMode(1);
                            }
                            else
                            {
                                debug.text = "reset 1";
                                StartCoroutine(resetGameModePosition());
                            }
                        }
                        else
                        {
                            debug.text = "reset 2";
                            StartCoroutine(resetGameModePosition());
                        }
                    }
                    else
                    {
                        StartCoroutine(resetGameModePosition());
                    }

                }
                else if (t.phase == TouchPhase.Canceled)
                {
                    // A touch the system cancels springs the cards back, as a short swipe does.
                    StartCoroutine(resetGameModePosition());
                }
                else
                {
                    // While dragging, the other neighbour is parked off-screen and hidden, and the
                    // incoming card follows at its fixed distance. Each card's scale shrinks with
                    // its distance from centre: at x 3 with a full width of 6 it is 1 - 0.1 × 0.5
                    // = 0.95.
                    modes[beforeGameMode].transform.position = -controller * new Vector3(screenToWorldSize.x * 2, 0);
                    modes[beforeGameMode].SetActive(false);
                    modes[nextGameMode].SetActive(true);
                    Vector3 currPos = Camera.main.ScreenToWorldPoint(t.position);
                    float diffBMenuObjects = modes[nextGameMode].transform.position.x - modes[gameMode].transform.position.x;
                    modes[gameMode].transform.position = new Vector3(currPos.x + touchOffsetX, 0, 0);
                    modes[nextGameMode].transform.position = new Vector3(currPos.x + touchOffsetX + diffBMenuObjects, 0, 0);
                    modes[gameMode].transform.localScale = Vector3.one - minScale * Mathf.Abs(modes[gameMode].transform.position.x / (screenToWorldSize.x * 2));
                    modes[nextGameMode].transform.localScale = Vector3.one - minScale * Mathf.Abs(modes[nextGameMode].transform.position.x / (screenToWorldSize.x * 2));

                }
                // While a finger is down the idle reset below is skipped.
                return;
            }

            // When idle, only the current mode's card is shown, at full scale.
            if (touchOffsetX == 0)
            {
                for (int i = 0; i < modes.Count; i++)
                {
                    if (i == gameMode) modes[i].SetActive(true);
                    else modes[i].SetActive(false);
                    modes[i].transform.localScale = Vector3.one;
                }
            }
        }
    }

    /// <summary>
    /// Follows the first touch: records the press position when it begins, and on release more than
    /// 10 pixels away with mostly horizontal last movement calls changeGameMode; other phases shift
    /// the current card by a world conversion of the touch delta.
    /// </summary>
    private void controlSwipes()
    {

        if (Input.touchCount != 0)
        {
            Touch t = Input.touches[0];
            if (t.phase == TouchPhase.Began)
            {
                pressPos = t.position;
            }
            else if (t.phase == TouchPhase.Ended && Vector2.Distance(pressPos, t.position) > 10f)
            {
                if (Mathf.Abs(t.deltaPosition.y) < Mathf.Abs(t.deltaPosition.x))
                {
                    changeGameMode((int)-t.deltaPosition.normalized.x);
                }

            }
            else
            {
                Vector3 touchScreenToWorldPoint = Camera.main.ScreenToWorldPoint(t.position);
                Vector3 lastTouchScreenToWorldPoint = Camera.main.ScreenToWorldPoint(t.deltaPosition);
                print(lastTouchScreenToWorldPoint + " === " + modes[gameMode].transform.localPosition + " === " + modes[gameMode].name);


                modes[gameMode].transform.localPosition += new Vector3(lastTouchScreenToWorldPoint.x, 0, 0);
            }
        }
    }

    private void updateGameLabels()
    {
        if (!gameModeSelection)
        {
            for (int i = 0; i < modes.Count; i++)
            {
                modes[i].SetActive(false);
            }
        }

        // The stored float difficulty truncates to the score array index, as in Start; index 0 of
        // each label list is the classic mode and index 1 the tile mode.
        int difficulty = (int)PlayerPrefs.GetFloat("difficulty_classic", 1);
        highScore[0].text = "High Score\n<size=2>" + dh.highScore_classic[difficulty] + "</size>";
        // A last score of 0 is treated as none and shows an empty label.
        if (dh.lastScore_classic[difficulty] != 0)
        {
            latestScore[0].text = "Last Score:\n" + dh.lastScore_classic[difficulty];
        }
        else
        {
            latestScore[0].text = "";
        }

        difficulty = (int)PlayerPrefs.GetFloat("difficulty_tile", 1);
        highScore[1].text = "High Score\n<size=2>" + dh.highScore_tile[difficulty] + "</size>";
        if (dh.lastScore_tile[difficulty] != 0)
        {
            latestScore[1].text = "Last Score:\n" + dh.lastScore_tile[difficulty];
        }
        else
        {
            latestScore[1].text = "";
        }

        currency.text = "" + dh.currency;

    }

    public void changeGameMode(int change)
    {
        levelInfo.SetActive(false);
        // Marks the carousel busy before the guard, so Update's idle reset is held off even when a
        // transition is already running and this call returns.
        touchOffsetX = 1f;
        if (gameModeOnChange) return;
        if (gameModeSelection)
        {
            for (int i = 0; i < modes.Count; i++)
            {
                if (i == gameMode) modes[i].SetActive(true);
                else modes[i].SetActive(false);
            }
        }
        StartCoroutine(gameModeChanging(change));
    }

    public IEnumerator gameModeChanging(int change)
    {
        gameModeOnChange = true;
        // Fixed half-size of the screen in world units for the slide; the new card starts one full
        // width (6) away on the side of the change when it rests at the origin.
        Vector3 screenToWorldSize = new Vector3(3f, 5.5f);
        int newGameMode = gameMode + change;
        newGameMode = Mathf.Max(newGameMode, 0) >= modes.Count ? 0 : newGameMode;
        if (newGameMode < 0) newGameMode = modes.Count - 1;
        if (modes[newGameMode].transform.position == new Vector3()) modes[newGameMode].transform.position = change * new Vector3(screenToWorldSize.x * 2, 0);
        modes[newGameMode].SetActive(true);

        // Both cards move against the change direction at 0.1 × 200 × deltaTime, i.e. 20 units per
        // second, until the current card passes 1.8 × 3 = 5.4 units from centre. At 60 fps that is
        // about 0.33 units a frame, around 17 frames.
        while ((modes[gameMode].transform.position.x < screenToWorldSize.x * 1.8f && change < 0) || (modes[gameMode].transform.position.x > -1.8f * screenToWorldSize.x && change > 0))
        {
            float speed = 200 * Time.deltaTime;

            modes[gameMode].transform.position += -new Vector3(0.1f, 0, 0) * change * speed;
            modes[gameMode].transform.localScale = Vector3.one - minScale * Mathf.Abs(modes[gameMode].transform.position.x / (screenToWorldSize.x * 2));

            modes[newGameMode].transform.position += -new Vector3(0.1f, 0, 0) * change * speed;
            modes[newGameMode].transform.localScale = Vector3.one - minScale * Mathf.Abs(modes[newGameMode].transform.position.x / (screenToWorldSize.x * 2));
            yield return null;
        }

        // Both cards are reset to the centre at full scale; the old one is hidden, and the index
        // wraps the same way as in Update.
        modes[gameMode].SetActive(false);
        modes[gameMode].transform.position = new Vector3();
        modes[gameMode].transform.localScale = new Vector3(1, 1, 1);
        modes[newGameMode].transform.position = new Vector3(0, 0, 0);
        modes[newGameMode].transform.localScale = new Vector3(1, 1, 1);
        gameMode += change;
        if (gameMode >= modes.Count) gameMode = 0;
        else if (gameMode < 0) gameMode = modes.Count - 1;

        // Clearing both flags ends the transition and lets Update resume its idle reset and touch
        // handling.
        touchOffsetX = 0;

        gameModeOnChange = false;
    }

    public IEnumerator resetGameModePosition()
    {
        gameModeOnChange = true;
        // Each frame, cards move back by a fifth of the current card's offset, so the current
        // card's x goes 1.0, 0.8, 0.64 and so on. The check truncates to one decimal, so it stops
        // once the magnitude is under 0.1, after 11 frames from 1.0, and the last bit is snapped
        // to zero.
        while ((int)(modes[gameMode].transform.localPosition.x * 10) / 10f != 0)
        {
            foreach (GameObject item in modes)
            {
                item.transform.localPosition -= modes[gameMode].transform.localPosition / 5;
                // All cards grow by a fifth of the current card's remaining shortfall from scale
                // 1.
                item.transform.localScale += (Vector3.one - modes[gameMode].transform.localScale) / 5;
            }
            yield return null;
        }
        modes[gameMode].transform.localPosition = new Vector3();
        touchOffsetX = 0;
        gameModeOnChange = false;
    }

    public void setModeSelection(bool flag)
    {
        gameModeSelection = flag;
    }

    public void disable_enable_gameModes()
    {
        if (gameModeSelection)
        {
            modes[0].transform.parent.gameObject.SetActive(true);
            for (int i = 0; i < modes.Count; i++)
            {
                if (i == gameMode) modes[i].SetActive(true);
                else modes[i].SetActive(false);
            }
        }
        else
        {
            menuPhases[0].SetActive(true);
        }
    }

    public void setDifficulty(string info)
    {
        // Ignored unless the carousel is active.
        if (!gameModeSelection) return;
        // Expects "mode;index", e.g. "tile;2" stores 2.0 under difficulty_tile. An unknown index
        // keeps the default of 1.
        int difficulty = int.Parse(info.Split(new char[] { ';' })[1]);
        string gameMode = info.Split(new char[] { ';' })[0];
        
        float effectScale = 1f;
        switch (difficulty)
        {
            case 0:
                effectScale = .5f;
                break;
            case 1:
                effectScale = 1f;
                break;
            case 2:
                effectScale = 2f;
                break;
            default:
                break;
        }

        PlayerPrefs.SetFloat("difficulty_" + gameMode, effectScale);
        PlayerPrefs.Save();
    }

    public void returnToAppropriateMenuPhase()
    {
        disableAllMenuElements();
        // All screens are hidden first so exactly one is active; an unmatched phase leaves all of
        // them hidden.
        switch (menuPhase)
        {
            case MenuScreenPhase.MAIN:
                menuPhases[0].SetActive(true);
                break;
            case MenuScreenPhase.GAMEMODE:
                menuPhases[1].SetActive(true);
                break;
            case MenuScreenPhase.SETTINGS:
                menuPhases[2].SetActive(true);
                break;
            case MenuScreenPhase.CURRENCYSHOP:
                menuPhases[3].SetActive(true);
                break;
            case MenuScreenPhase.STORE:
                menuPhases[4].SetActive(true);
                break;
            default:
                break;
        }
    }

    private void disableAllMenuElements()
    {
        foreach (GameObject item in menuPhases)
        {
            item.SetActive(false);
        }
    }

    public void setLastMenuPhase(int lastPhase)
    {
        switch (lastPhase)
        {
            case 0:
                menuPhase = MenuScreenPhase.MAIN;
                break;
            case 1:
                menuPhase = MenuScreenPhase.GAMEMODE;
                break;
            case 2:
                menuPhase = MenuScreenPhase.SETTINGS;
                break;
            case 3:
                menuPhase = MenuScreenPhase.CURRENCYSHOP;
                break;
            case 4:
                menuPhase = MenuScreenPhase.STORE;
                break;
            // Any value outside 0 to 4 falls back to MAIN: the loop calls setLastMenuPhase(0) once
            // and breaks. With an empty menuPhases list the phase stays unchanged.
            default:
                for (int i = 0; i < menuPhases.Count; i++)
                {
                    setLastMenuPhase(i);
                    break;
                }
                break;
        }
    }

    public void setLastMenuPhase(MenuScreenPhase phase)
    {
        menuPhase = phase;
    }

    public int intFromMenuPhase(MenuScreenPhase phase)
    {
        switch (phase)
        {
            case MenuScreenPhase.MAIN:
                return 0;
            case MenuScreenPhase.GAMEMODE:
                return 1;
            case MenuScreenPhase.SETTINGS:
                return 2;
            case MenuScreenPhase.CURRENCYSHOP:
                return 3;
            case MenuScreenPhase.STORE:
                return 4;
            // Values outside the five phases map to -1, which OnEnable treats as no phase to
            // restore.
            default:
                return -1;
        }
    }

    public void setLevel(int i)
    {
        // A negative index leaves the current level unchanged, but addToCode is still called with
        // i + 1.
        if (i >= 0)
        {
            dh.setCurrentLevel(i);
        }
        dh.addToCode(i+1);
    }

    public void deleteGameData()
    {
        dh.deleteGameData();
    }

    public void setStars(int i)
    {
        // The first child group starts fully shown and the second fully hidden; then the first
        // levels[i] entries are swapped, e.g. 2 stars swaps indices 0 and 1.
        for (int j = 0; j < 3; j++)
        {
            stars.transform.GetChild(0).GetChild(j).gameObject.SetActive(true);
            stars.transform.GetChild(1).GetChild(j).gameObject.SetActive(false);
        }

        for (int j = 0; j < dh.levels[i]; j++)
        {
            stars.transform.GetChild(0).GetChild(j).gameObject.SetActive(false);
            stars.transform.GetChild(1).GetChild(j).gameObject.SetActive(true);
        }
    }

    public void showObjectives()
    {
        DataHandler.instance.levelPrefabs[DataHandler.instance.currentLevel].GetComponent<Objectives>().starRequire(objectives);
    }

    public void clearObjectives()
    {
        // Children are removed from the end; Update calls this every frame while the objectives
        // panel is inactive.
        for (int i = objectives.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(objectives.GetChild(i).gameObject);
        }
    }

    public void unlockTileMode(bool unlock = true)
    {
        // Passing false re-locks without any currency change; otherwise the mode unlocks only when
        // useCurrency accepts the 200 cost.
        if (!unlock)
        {
            DataHandler.instance.unlockTileMode(false);
            tileLock.SetActive(true);
        }
        else if (DataHandler.instance.useCurrency(tileModeCost))
        {
            DataHandler.instance.unlockTileMode(true);
            tileLock.SetActive(false);
        }
    }

    public void ToggleMusic(bool toggle)
    {
        dh.toggleMusic(toggle);
    }

    public void ToggleSounds(bool toggle)
    {
        dh.toggleSounds(toggle);
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so mode and selection are restored before Start shows the
        // cards.
        gameMode = PlayerPrefs.GetInt("gameMode", 0);
        gameModeSelection = PlayerPrefs.GetInt("gameModeSelect", 0) == 0 ? false : true;
        DataHandler.instance.setCurrentLevel(-1);
        // A phase stored on the previous OnDisable is reopened once, then reset to 0, so later
        // visits open on the main screen unless a phase is stored again.
        if (DataHandler.instance.menuPhase >= 0)
        {
            setLastMenuPhase(DataHandler.instance.menuPhase);
            returnToAppropriateMenuPhase();
            setLastMenuPhase(0);
            DataHandler.instance.menuPhase = 0;
        }
    }

    private void OnDisable()
    {
        dh = DataHandler.instance;
        dh.saveData();

        PlayerPrefs.SetInt("gameMode", gameMode);
        PlayerPrefs.SetInt("gameModeSelect", gameModeSelection ? 1 : 0);
        PlayerPrefs.Save();
        // Records the open phase so the next OnEnable returns to it.
        DataHandler.instance.menuPhase = intFromMenuPhase(menuPhase);
    }
}
