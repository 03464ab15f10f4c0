/*
 * Runs one level of the game mode matching Entries.EG: Start builds the level from DataHandler's
 * prefab list, places the player, fills the objectives board, swaps enemies to the chosen skin and
 * scales particle effects. The Text in scoreText holds the remaining-moves counter. playerMoved
 * decrements it, Update reads it for colour and for goal activation, and evaluateScore turns the
 * moves used into stars. Scores are saved into DataHandler.levels, and analytics events mark the
 * level's start and clear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// The level instance created in Start; Update, playerMoved and evaluateScore all read its
    /// Objectives component, so they assume Start ran in the Entries.EG mode.
    /// </summary>
    public GameObject level { get; private set; }
    public GameObject objectivesBoard;
    
    [Header("Level Setup")]
    public GameObject player;
    public GameObject inifnityModeObjects;

    [Header("Score Counter")]
    public Text scoreText;

    public int levelScore { get; private set; }

    /// <summary>
    /// Set by evaluateScore or levelComplete; once true, playerMoved no longer reports running out
    /// of moves.
    /// </summary>
    private bool levelCleared;
    private int currLevel;

    private void Start()
    {
        // In any other game mode nothing is built and Update returns at once, so level stays null.
        if (DataHandler.instance.currentGameMode == (int)Entries.EG)
        {
            //instantiate level
            Vector2 scale = DataHandler.instance.scale;

            var map = new Dictionary<string, object>();
            map.Add("Started", (DataHandler.instance.currentLevel + 1).ToString() + "_" + DataHandler.instance.getLevel(DataHandler.instance.currentLevel));
            Analytics.CustomEvent("Level Statistics", map);
            currLevel = DataHandler.instance.currentLevel;
            if (currLevel >= 0) level = Instantiate(DataHandler.instance.levelPrefabs[currLevel], GameObject.FindGameObjectWithTag("Scaler").transform);
            else level = Instantiate(DataHandler.instance.levelPrefabs[currLevel], GameObject.FindGameObjectWithTag("Scaler").transform);
            player.transform.position = level.transform.Find("PlayerPosition").position;
            inifnityModeObjects.SetActive(false);
            
            // The counter starts at targetMoves + movesOffset, e.g. 10 + 5 shows 15; each move
            // subtracts one.
            scoreText.text = "" + (level.GetComponent<Objectives>().targetMoves + level.GetComponent<Objectives>().movesOffset);
            objectivesBoard.SetActive(true);

            //create objective icons in objectives board
            Objectives o = level.GetComponent<Objectives>();
            List<GameObject> threeObjectives = o.objectiveList();
            GameObject bg = objectivesBoard.transform.Find("Bg").gameObject;
            int objectiveCount = threeObjectives.Count;
            float width = bg.GetComponent<RectTransform>().sizeDelta.x;
            float height = bg.GetComponent<RectTransform>().sizeDelta.y;
            for (int i = 0; i < objectiveCount; i++)
            {
                GameObject pickup = threeObjectives[i];
                // The second argument is true only when this entry is the first occurrence of that
                // object in the list.
                string label = o.iconToLabel(pickup, threeObjectives.IndexOf(pickup) == i);
                GameObject newPickup = o.createIcon(
                            pickup,
                            new Vector3(width / 4 * (i - objectiveCount / 2), -height / 5),
                            bg.transform,
                            label
                            );
                // The icon is doubled while its Info child is halved, so the info panel keeps its
                // prior size; it is then anchored and pivoted at its bottom centre.
                newPickup.transform.localScale *= 2;
                Transform info = newPickup.transform.Find("Info").transform;
                info.localScale /= 2;
                RectTransform infoRect = info.GetComponent<RectTransform>();
                infoRect.anchorMin = new Vector2(0.5f, 0);
                infoRect.anchorMax = new Vector2(0.5f, 0);
                infoRect.pivot = new Vector2(0.5f, 0);

                Text label_ui = info.GetChild(0).GetComponent<Text>();

                // Only the first three objectives get a star prefix and 0.6 extra height for the
                // added line; any further ones keep their label unchanged.
                switch (i)
                {
                    case 0:
                        label_ui.text = "<color=#eede00>1st star:</color>\n" + label_ui.text;

                        infoRect.sizeDelta = new Vector2(infoRect.sizeDelta.x, infoRect.sizeDelta.y + .6f);
                        break;
                    case 1:
                        label_ui.text = "<color=#eede00>2nd star:</color>\n" + label_ui.text;

                        infoRect.sizeDelta = new Vector2(infoRect.sizeDelta.x, infoRect.sizeDelta.y + .6f);
                        break;
                    case 2:
                        label_ui.text = "<color=#eede00>3rd star:</color>\n" + label_ui.text;

                        infoRect.sizeDelta = new Vector2(infoRect.sizeDelta.x, infoRect.sizeDelta.y + .6f);
                        break;
                    default:
                        break;
                }
            }

            //change enemy to chosen skin
            Transform enemies = level.transform.Find("Enemies");
            // Iterating from the end keeps indices of unvisited old enemies stable while new ones
            // are appended under the same parent. Destroy is deferred to the end of the frame, so
            // GetChild(i) still refers to the old enemy.
            for (int i = enemies.childCount - 1; i >= 0; i--)
            {
                Transform old = enemies.GetChild(i);
                EnemyMovement oldMove = enemies.GetChild(i).GetComponent<EnemyMovement>();
                GameObject newE = Instantiate(DataHandler.instance.enemySkins[DataHandler.instance.chosenSkin_enemy], enemies);
                newE.transform.position = old.position;
                newE.transform.localRotation = old.localRotation;
                newE.GetComponent<EnemyMovement>().move = oldMove.move;
                newE.GetComponent<EnemyMovement>().speed = oldMove.speed;
                Destroy(enemies.GetChild(i).gameObject);
            }

            //adjust particle systems to reflect board size
            ParticleSystem[] systems = level.transform.GetComponentsInChildren<ParticleSystem>();
            foreach (var item in systems)
            {
                // Only x and y are multiplied by DataHandler's board scale; z keeps its value.
                item.transform.localScale = new Vector3(item.transform.localScale.x * scale.x, item.transform.localScale.y * scale.y, item.transform.localScale.z);
            }
        }
    }

    private void Update()
    {
        if (DataHandler.instance.currentGameMode != (int)Entries.EG) return;

        // A negative counter turns red; otherwise the text turns orange when moves are restricted.
        if (int.Parse(scoreText.text) < 0) scoreText.color = new Color(1f, 0f, 0f);
        else if (level.GetComponent<Objectives>().restrictedMoves) scoreText.color = new Color(1f, .5f, 0f);

        int crystals = level.GetComponent<Objectives>().crystals;
        // Once the collected count equals the level's crystal count, the first child tagged Goal
        // is moved onto the player, hidden and activated. This repeats every frame while the
        // condition holds, keeping the goal at the player's position.
        if (player.GetComponent<PlayerMovement>().collected == crystals && !level.GetComponent<Objectives>().getToGoal)
        {
            //active goal
            for (int i = 0; i < level.transform.childCount; i++)
            {
                if (level.transform.GetChild(i).CompareTag("Goal"))
                {
                    level.transform.GetChild(i).position = player.transform.position;
                    level.transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
                    level.transform.GetChild(i).gameObject.SetActive(true);//must be active to use its animator
                    break;
                }
            }
        }
    }

    public void playerMoved()
    {
        // The counter can go below zero when moves are unrestricted, which Update shows in red.
        scoreText.text = "" + (int.Parse(scoreText.text) - 1);
        
        // Out of moves is only reported on reaching exactly zero, only before the level is cleared
        // and only in restricted mode.
        if (int.Parse(scoreText.text) == 0 && !levelCleared && level.GetComponent<Objectives>().restrictedMoves)
        {
            player.GetComponent<PlayerMovement>().outOfMoves();
        }
    }

    public void evaluateScore()
    {
        levelCleared = true;

        levelScore = 0;
        int minMoves = level.GetComponent<Objectives>().targetMoves;
        int offsetMoves = level.GetComponent<Objectives>().movesOffset;
        // Moves used are the starting count minus what remains: 10 + 5 starting moves with 3 left
        // gives 12.
        int i = minMoves + offsetMoves - int.Parse(scoreText.text);
        int collectedCrystals = 0;
        for (int j = 0; j < level.transform.Find("Crystals").childCount; j++)
        {
            // A crystal counts as collected when it is tagged Collectible and no longer active in
            // the hierarchy.
            if (level.transform.Find("Crystals").GetChild(j).CompareTag("Collectible") &&
                !level.transform.Find("Crystals").GetChild(j).gameObject.activeInHierarchy)
            {
                collectedCrystals += 1;
            }
        }
        levelScore = level.GetComponent<Objectives>().getStars(i, collectedCrystals);
        // Only a better star count replaces the stored one for this level.
        if (DataHandler.instance.levels[DataHandler.instance.currentLevel] < levelScore)
        {
            DataHandler.instance.levels[DataHandler.instance.currentLevel] = levelScore;
        }

        //analytics
        var map = new Dictionary<string, object>();
        map.Add("Cleared", (DataHandler.instance.currentLevel + 1).ToString() + "_" + DataHandler.instance.getLevel(DataHandler.instance.currentLevel));
        Analytics.CustomEvent("Level Statistics", map);
    }

    public void levelComplete()
    {
        levelCleared = true;
    }

    public void nextLevel()
    {
        // Advances from the level this scene was built with, then reloads the scene so Start
        // builds the next one.
        DataHandler.instance.setCurrentLevel(currLevel + 1);
        transform.GetComponent<SceneChanger>().reload();
    }
}
