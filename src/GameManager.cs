/*
 * Sets up and monitors a round. On Start it toggles the grid by mode, swaps the player's renderer
 * for the chosen skin's "Renderer", hands the chosen enemy skin to the spawner, scales trails and
 * particles by DataHandler's scale, and places the collectible. Each frame it respawns a
 * deactivated collectible (except in EG). While PlayerMovement is disabled it fills and shows the
 * game-over panel, or the level-lost panel in EG. showLevelCompletion builds three empty stars,
 * then a coroutine adds one filled star per point of LevelManager.levelScore.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    public GameObject[] starPref;
    CameraShaker shaker;
    public GameObject playerRenderer, player;
    public SpawnEnemies spawner;
    GameObject playerPref_rend, enemyPref_rend;

    public Collider2D gameField;
    public GameObject collectible, grid;
    public GameObject gameOverText, levelLost, levelCompleted;
    public Text currency;

    private void Start() {
        // component retrieval
        shaker = Camera.main.GetComponent<CameraShaker>();

        // gets data handler
        DataHandler data = DataHandler.instance;

        Vector2 scale = data.scale;

        // CLASSIC hides the grid, and any mode value up to EG in Entries shows it; larger values
        // leave it untouched.
        if (data.currentGameMode == (int) Entries.CLASSIC) grid.SetActive(false);
        else if (data.currentGameMode <= (int) Entries.EG) grid.SetActive(true);

        // finds renderer
        int cplayer = data.chosenSkin_player;
        // A nonnegative choice indexes playerSkins, while negatives map into secretSkins: -1 gives
        // 0 and -2 gives 1.
        if (cplayer >= 0) playerPref_rend = data.playerSkins[cplayer].transform.Find("Renderer").gameObject;
        else playerPref_rend = data.secretSkins[-cplayer - 1].transform.Find("Renderer").gameObject;

        enemyPref_rend = data.enemySkins[data.chosenSkin_enemy].transform.Find("Renderer").gameObject;

        // replaces renderer
        GameObject rendererpar = playerRenderer.transform.parent.gameObject;
        Destroy(playerRenderer);

        Instantiate(playerPref_rend, rendererpar.transform);
        playerRenderer = playerPref_rend;

        // scales down trail by scale
        foreach (ParticleSystem ps in rendererpar.transform.GetComponentsInChildren<ParticleSystem>()) {
            // Only x and y are scaled; z is kept.
            ps.transform.localScale = new Vector3(ps.transform.localScale.x * scale.x, ps.transform.localScale.y * scale.y, ps.transform.localScale.z);
        }

        foreach (TrailRenderer tr in rendererpar.GetComponentsInChildren<TrailRenderer>()) {
            // Trail width follows scale.x alone.
            tr.widthMultiplier *= scale.x;
        }

        // changes enemy prefab renderer
        spawner.enemyRenderer = enemyPref_rend;
        spawner.enemyPrefab = data.enemySkins[data.chosenSkin_enemy];
        
        // spawns collectible
        randomizePos(collectible);

        // scales down collectible particles
        foreach (ParticleSystem ps in collectible.transform.GetComponentsInChildren<ParticleSystem>()) {
            ps.transform.localScale = new Vector3(ps.transform.localScale.x * scale.x, ps.transform.localScale.y * scale.y, ps.transform.localScale.z);
        }
    }

    private void Update() {
        // collectible
        if (!collectible.activeInHierarchy && DataHandler.instance.currentGameMode != (int) Entries.EG) {
            randomizePos(collectible);
        }

        // gameover text
        if (!player.GetComponent<PlayerMovement>().enabled) {
            // The "lost" ad flag is set on every frame while the player is disabled.
            DataHandler.instance.setShowAds("lost");

            // The panel is filled on a mouse release, or when the spawner has exactly one child
            // left. Difficulty is stored as a float, truncated, and defaults to 1; it indexes the
            // score arrays.
            if (Input.GetMouseButtonUp(0) || spawner.transform.childCount == 1) {
                if (DataHandler.instance.currentGameMode != (int) Entries.EG) {
                    if (DataHandler.instance.currentGameMode == (int) Entries.CLASSIC) {
                        int chosen = (int) PlayerPrefs.GetFloat("difficulty_classic", 1);
                        gameOverText.transform.Find("Objects").Find("LastScore_txt").GetComponent<Text>().text = "Score: " + DataHandler.instance.lastScore_classic[chosen];
                        gameOverText.transform.Find("Objects").Find("HighScore_txt").GetComponent<Text>().text = "High Score: " + DataHandler.instance.highScore_classic[chosen];
                        // Shows how many collectibles were picked up this round.
                        gameOverText.transform.Find("Objects").Find("CollectibleIcon").Find("Amount").GetComponent<Text>().text = DataHandler.instance.collected.ToString();
                    } else if (DataHandler.instance.currentGameMode == (int) Entries.TILE) {
                        int chosen = (int) PlayerPrefs.GetFloat("difficulty_tile", 1);
                        gameOverText.transform.Find("Objects").Find("LastScore_txt").GetComponent<Text>().text = "Score: " + DataHandler.instance.lastScore_tile[chosen];
                        gameOverText.transform.Find("Objects").Find("HighScore_txt").GetComponent<Text>().text = "High Score: " + DataHandler.instance.highScore_tile[chosen];
                        gameOverText.transform.Find("Objects").Find("CollectibleIcon").GetChild(0).GetComponent<Text>().text = DataHandler.instance.collected.ToString();
                    }

                    gameOverText.SetActive(true);
                }
            }

            if (DataHandler.instance.currentGameMode == (int) Entries.EG) {
                if (player.GetComponent<PlayerMovement>().dead) {
                    levelLost.SetActive(true);
                }
            }
        } else {
            // While the player is active, the ad state is reset with an empty reason whenever
            // showAds is false.
            if (!DataHandler.instance.showAds) DataHandler.instance.setShowAds(string.Empty);
        }

        // Currency is rewritten each frame.
        currency.text = string.Empty + DataHandler.instance.currency;
    }

    /// <summary>
    /// Picks a random point inside the field bounds and snaps it by subtracting the remainder
    /// modulo tileSize, with x shifted by -0.19. It retries while within 2·scale.x of the player,
    /// giving up after about 10000 tries. Example: tileSize 0.5, x 1.37 gives 1.0, then 0.81. C# %
    /// keeps the sign, so -1.37 snaps toward zero, to -1.0.
    /// </summary>
    private void randomizePos(GameObject obj) {
        Vector2 scale = DataHandler.instance.scale;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        float tileSize = DataHandler.instance.tileSize;
        
        Bounds fieldBounds = gameField.bounds;
        Vector3 position = new Vector3(Random.Range(fieldBounds.min.x, fieldBounds.max.x), Random.Range(fieldBounds.min.y, fieldBounds.max.y));
        position = new Vector3(position.x - position.x % tileSize - 0.19f, position.y - position.y % tileSize, position.z - position.z % tileSize); // snaps position to grid

        int tries = 0;
        while (Vector3.Distance(position, player.transform.position) < 2 * scale.x) {
            position = new Vector3(Random.Range(fieldBounds.min.x, fieldBounds.max.x), Random.Range(fieldBounds.min.y, fieldBounds.max.y));
            position = new Vector3(position.x - position.x % tileSize - 0.19f, position.y - position.y % tileSize, position.z - position.z % tileSize); // snaps position to grid

            if (tries > 10000) {
                break;
            }
            tries++;
        }

        obj.transform.localPosition = position;
        obj.SetActive(true);
    }

    public void showLevelCompletion() {
        // No completion screen is shown if the player died.
        if (player.GetComponent<PlayerMovement>().dead) return;

        // creates empty stars
        for (int i = 0; i < 3; i++) {
            GameObject star = Instantiate(starPref[0], levelCompleted.transform.Find("Objects").Find("Stars"));
            // Offsets i-1 give x of -1, 0 and 1, and y of 0, 0.2 and 0, so the middle star sits
            // higher; rotations are 15, 0 and -15 degrees.
            star.transform.localPosition += new Vector3(i - 1, 0.2f * (1 - Mathf.Abs(i - 1)));
            star.transform.rotation = Quaternion.Euler(0, 0, (i - 1) * -15);
        }

        StartCoroutine(createRealStars());
        
        // hides next level button if user has completed the last level
        if (DataHandler.instance.levelPrefabs.Count <= DataHandler.instance.currentLevel + 1) {
            levelCompleted.transform.Find("Objects").Find("Next_btn").gameObject.SetActive(false);
        } else {
            levelCompleted.transform.Find("Objects").Find("Next_btn").gameObject.SetActive(true);
        }

        levelCompleted.SetActive(true);
    }

    IEnumerator createRealStars() {
        Vector2 scale = DataHandler.instance.scale;

        // Waits one second so filled stars land over the empty ones, then 0.25 s between each.
        yield return new WaitForSeconds(1f);

        // creates real stars
        int stars = GetComponent<LevelManager>().levelScore;
        for (int i = 0; i < stars; i++) {
            GameObject star = Instantiate(starPref[1], levelCompleted.transform.Find("Objects").Find("Stars"));
            star.transform.localPosition += new Vector3(i - 1, 0.2f * (1 - Mathf.Abs(i - 1)));
            // Filled stars also get a y tilt of 30, 0 and -30 degrees.
            star.transform.rotation = Quaternion.Euler(0, (i - 1) * -30, (i - 1) * -15);
            ParticleSystem ps = star.GetComponentInChildren<ParticleSystem>();
            ps.transform.localScale = new Vector3(ps.transform.localScale.x * scale.x, ps.transform.localScale.y * scale.y, ps.transform.localScale.z);
            yield return new WaitForSeconds(0.25f);
        }

        yield break;
    }

    /// <summary>
    /// Clears started whether pausing or resuming, so classic movement stays stopped until started
    /// is set true again.
    /// </summary>
    public void pauseGame(bool pause) {
        DataHandler.instance.started = false;
        DataHandler.instance.paused = pause;
    }
}
