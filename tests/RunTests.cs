/*
 * Plays classic and tile runs: crystal pickups, enemy warnings and movement, the game-over panel
 * and scores saved per difficulty, one-tile steps in tile mode, the field's edge, how often
 * enemies come at each difficulty, and pausing. The enemies and gameOver helpers look up live
 * objects on each use. enemyAt builds an enemy from the spawner's prefab under the spawner by grid
 * coordinates, and playTile starts a tile run with the spawner turned off, so the tile tests place
 * every enemy by hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : Session
{
    static GameObject[] enemies => GameObject.FindGameObjectsWithTag("Enemy");

    static bool gameOver => live<GameManager>().gameOverText.activeSelf;

    // An enemy of the chosen skin, placed by hand where the spawner would send one.
    static GameObject enemyAt(int x, int y, Vector2 heading)
    {
        SpawnEnemies spawner = live<SpawnEnemies>();
        // Made a child of the spawner, so it is counted with the spawned enemies and carries the
        // chosen skin.
        GameObject e = Object.Instantiate(spawner.enemyPrefab, new Vector3(x * .4f, y * .4f), Quaternion.identity, spawner.transform);
        e.GetComponent<EnemyMovement>().move = heading;
        e.GetComponent<EnemyMovement>().gameField = spawner.gameField;
        return e;
    }

    // A tile run with no enemies but those the test places.
    void playTile()
    {
        start(("tileLock", 1));
        openModes();
        run("swipe left", "wait 1", "play");
        // Turned off after play has started the run.
        live<SpawnEnemies>().enabled = false;
    }

    [Fact]
    public void aClassicRunPicksUpCrystalsAndEndsInTheGameOverPanel()
    {
        start(("Currency", 10));
        openModes();
        run("play", "swipe up");
        GameObject collectible = GameObject.FindGameObjectWithTag("Collectible");
        // One frame with the collectible on the player collects it.
        collectible.transform.position = player.transform.position;
        Engine.Frame();
        Assert.Equal(1, data.collected);
        Assert.True(collectible.activeSelf);
        // It stays active but is moved at least two scale units away from the player.
        Assert.True(Vector3.Distance(collectible.transform.position, player.transform.position) >= 2 * data.scale.x);

        // Enemies show an EnemyWarning child before they move; the first must then go more than
        // one unit or be destroyed within five seconds.
        Assert.True(waitFor(() => enemies.Any(e => e.transform.Find("EnemyWarning")), 3));
        GameObject first = enemies[0];
        Vector3 from = first.transform.position;
        Assert.True(waitFor(() => first == null || Vector3.Distance(first.transform.position, from) > 1, 5));

        // With no input the run ends within 120 seconds of game time.
        Assert.True(waitFor(() => gameOver, 120));
        string screen = run("show");
        Assert.Contains("/Objects/LastScore_txt: Score: 1\n", screen);
        Assert.Contains("/Objects/HighScore_txt: High Score: 1\n", screen);
        Assert.Contains("/Objects/CollectibleIcon/Amount: 1\n", screen);
        Assert.Contains("camera shake", screen);
        Assert.Single(enemies);
        // Only one enemy is left at game over, and it is stopped.
        Assert.Equal(new Vector2(), enemies[0].GetComponent<Rigidbody2D>().velocity);
        // The run's single crystal is paid in: 10 + 1 = 11, and the score of 1 is saved under the
        // medium key used by default.
        Assert.Equal(11, data.currency);
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore_classic_med"));
    }

    [Fact]
    public void theScoreIsKeptUnderTheDifficultyPlayed()
    {
        start(("HighScore_classic_med", 6));
        openModes();
        // Difficulty 0 sets easy for Classic before play.
        run("call MenuManager.setDifficulty classic;0", "play", "swipe down");
        GameObject collectible = GameObject.FindGameObjectWithTag("Collectible");
        for (int i = 0; i < 2; i++)
        {
            collectible.transform.position = player.transform.position;
            Engine.Frame();
        }
        Assert.True(waitFor(() => gameOver, 120));
        // Index 0 is easy and index 1 medium: the two pickups score 2 under easy, while medium
        // keeps last 0 and high 6.
        Assert.Equal((2, 2, 0, 6), (data.lastScore_classic[0], data.highScore_classic[0], data.lastScore_classic[1], data.highScore_classic[1]));
        Assert.Contains("Score: 2\n", run("show"));
        Assert.Equal(2, PlayerPrefs.GetInt("HighScore_classic_easy"));
        run("menu");
        // The menu shows the last score of the difficulty just played.
        Assert.Contains("Classic/LastScore: Last Score: | 2\n", run("show"));
    }

    [Fact]
    public void inTileModeEachSwipeIsOneTileAndEveryEnemyStepsWithThePlayer()
    {
        playTile();
        GameObject e = enemyAt(2, 0, new Vector2(-1, 0));
        run("wait 0.1");
        Transform spot = e.GetComponent<EnemyMovement>().unsafeSpot.transform;
        // Within 0.1 seconds the enemy marks its unsafe spot and shows a warning.
        Assert.True(spot.gameObject.activeInHierarchy);
        Assert.NotNull(e.transform.Find("EnemyWarning"));

        run("swipe up");
        Assert.Equal(new Vector3(0, .4f), player.transform.position);
        // One swipe moves the player one tile up and the enemy one tile along its heading, from x
        // 0.8 to 0.4, and takes the warning away.
        Assert.Equal(new Vector3(.4f, 0), e.transform.position);
        Assert.Null(e.transform.Find("EnemyWarning"));
        run("swipe up");
        Assert.Equal(new Vector3(0, .8f), player.transform.position);
        Assert.Equal(new Vector3(0, 0), e.transform.position);
        // After the second step the enemy's unsafe spot is hidden.
        Assert.False(spot.gameObject.activeInHierarchy);

        // The player stands at tile (0, 2); swiping right sends both the player and this enemy to
        // tile (1, 2), where they meet.
        GameObject hitter = enemyAt(2, 2, new Vector2(-1, 0));
        run("wait 0.1", "swipe right", "wait 1");
        Assert.True(player.GetComponent<PlayerMovement>().dead);
        Assert.True(waitFor(() => gameOver, 2));
        // At game over only the hitter is left; the first enemy is gone.
        Assert.Equal(new[] { hitter }, enemies);
        Assert.Contains("Score: 0\n", run("show"));
    }

    [Fact]
    public void aTileRunPicksUpTheCrystalAndTheFieldsEdgeHoldsThePlayer()
    {
        playTile();
        GameObject collectible = GameObject.FindGameObjectWithTag("Collectible");
        // The crystal is set one tile to the left of the player at the origin.
        collectible.transform.position = new Vector3(-.4f, 0);
        run("swipe left");
        // The pickup counts both in the data handler and on the player.
        Assert.Equal((1, 1), (data.collected, player.GetComponent<PlayerMovement>().collected));

        for (int i = 0; i < 5; i++) run("swipe left");
        // From x -0.4 five more swipes left would pass -2.4, but the edge holds the player at
        // -1.2, three tiles from the centre.
        Assert.Equal(new Vector3(-1.2f, 0), player.transform.position);
    }

    [Fact]
    public void hardSendsEnemiesMoreOftenThanEasy()
    {
        int spawned(string difficulty)
        {
            // Each call restarts the session, so the two counts do not share a game.
            start(("tileLock", 1));
            openModes();
            run("swipe left", "wait 1", "call MenuManager.setDifficulty tile;" + difficulty, "play", "swipe up", "wait 10");
            // Children of the spawner after ten seconds of the run.
            return live<SpawnEnemies>().transform.childCount;
        }
        Assert.Equal(3, spawned("0"));
        // Easy sends 3 enemies in that time; hard sends 10.
        Assert.Equal(10, spawned("2"));
    }

    [Fact]
    public void pausingHoldsTheEnemiesAndTheirWarningsUntilTheNextSwipe()
    {
        start();
        openModes();
        run("play", "swipe up");
        Assert.True(waitFor(() => enemies.Any(e => e.transform.Find("EnemyWarning")), 3));
        GameObject e = enemies.First(x => x.transform.Find("EnemyWarning"));
        run("call GameManager.pauseGame true");
        Vector3 held = e.transform.position, playerHeld = player.transform.position;
        run("wait 3");
        Assert.NotNull(e.transform.Find("EnemyWarning"));
        // For three paused seconds neither the enemy nor the player moves, and the warning stays.
        Assert.Equal((held, playerHeld), (e.transform.position, player.transform.position));
        // Every child of the spawner is still a tagged enemy.
        Assert.Equal(0, live<SpawnEnemies>().transform.childCount - enemies.Length);

        run("call GameManager.pauseGame false", "wait 1");
        // Unpausing alone does not move the enemy.
        Assert.Equal(held, e.transform.position);
        run("swipe down", "wait 1.5");
        Assert.Null(e.transform.Find("EnemyWarning"));
        // The next swipe sets the enemies going again: the warning goes and the enemy leaves its
        // spot.
        Assert.NotEqual(held, e.transform.position);
    }
}
