/*
 * Plays the levels mode through host command strings and checks the game after each step: the
 * moves counter's text and color, positions on the tile grid, analytics lines returned by run,
 * panels listed by "show", and stars kept in the data handler. Every test starts a fresh session,
 * reaches the Levels entry with openModes and a right swipe, picks a level by its zero-based index
 * and presses play. The static helpers read the live LevelManager, the tagged enemy and grid
 * positions on each use.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Session
{
    /// <summary>
    /// The LevelManager's score text is the moves counter; its text gives the remaining moves and
    /// its color whether they are restricted.
    /// </summary>
    static Text moves => live<LevelManager>().scoreText;
    static GameObject enemy => GameObject.FindGameObjectWithTag("Enemy");
    /// <summary>
    /// Tiles are 0.4 apart, so tile(3, -2) is the world point (1.2, -0.8).
    /// </summary>
    static Vector3 tile(int x, int y) => new Vector3(x * .4f, y * .4f);

    void playLevel(int level)
    {
        openModes();
        // The right swipe and one-second wait bring Levels into place before setLevel picks the
        // level; index 0 is the level saved under the key Level1.
        run("swipe right", "wait 1", "call MenuManager.setLevel " + level, "play");
    }

    [Fact]
    public void theGoalGivesStarsThatAreKeptAndNextBuildsTheNextLevel()
    {
        // Two stars are kept for Level1 beforehand, so the cleared run must raise the stored value
        // to 3.
        start(("Level1", 2));
        playLevel(0);
        Assert.Equal("9", moves.text);
        string said = run("swipe up", "swipe left", "swipe up", "swipe up", "swipe up", "swipe up", "wait 2");
        // The pair after "Cleared=" is the one-based level number and the stars earned.
        Assert.Contains("analytics Level Statistics Cleared=1_3", said);
        string screen = run("show");
        Assert.Contains("panel Canvas/LevelCompleted\n", screen);
        // One spawned FullStar line in the "show" output per star earned.
        Assert.Equal(3, screen.Split('\n').Count(l => l.EndsWith("Stars/FullStar(Clone)")));
        Assert.Contains("text Canvas/LevelCompleted/Objects/Next_btn/Label: Next", screen);
        // data.levels is zero-based, so index 0 holds Level1's stars.
        Assert.Equal(3, data.levels[0]);

        said = run("call LevelManager.nextLevel", "wait 0.1");
        // Level2 has nothing saved, and the second number reads -1; RewardTests shows a saved 1
        // appearing there instead.
        Assert.Contains("analytics Level Statistics Started=2_-1", said);
        Assert.Equal(1, data.currentLevel);
        Assert.Equal("Level2(Clone)", live<LevelManager>().level.name);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Collectible").Length);
    }

    [Fact]
    public void wallsAndASlidesClosedSideHoldThePlayerWhileTheCloneStepsOn()
    {
        start();
        playLevel(0);
        GameObject clone = live<PlayerClone>().gameObject;
        run("swipe up");
        Assert.Equal(tile(0, -2), player.transform.position);
        run("swipe up");
        // After two swipes up the player has not moved past tile(0, -2) and the counter reads 8,
        // while the clone has gone on to tile(-3, -1).
        Assert.Equal((tile(0, -2), "8", tile(-3, -1)), (player.transform.position, moves.text, clone.transform.position));
        run("swipe right");
        // A right swipe that leaves the player in place still steps the clone one tile, from x -3
        // to -2, and the counter stays at 8.
        Assert.Equal((tile(0, -2), "8", tile(-2, -1)), (player.transform.position, moves.text, clone.transform.position));
        Assert.Equal(tile(3, -2), enemy.transform.position);

        // An enemy on the clone's next tile holds it, as a wall does.
        enemy.transform.position = tile(-2, 0);
        run("swipe up");
        Assert.Equal(tile(-2, -1), clone.transform.position);
    }

    [Fact]
    public void aSlideSendsOutByItsOtherOpenSideAndRefusesTheClosedOnes()
    {
        start();
        playLevel(0);
        SlideController slide = live<SlideController>();
        // The argument is the entering direction and only its direction counts: entering
        // rightwards at length 0.4 leaves upwards; entering upwards leaves rightwards.
        Assert.Equal(new Vector2(0, 1), slide.sendToDirection(new Vector2(.4f, 0)));
        Assert.Equal(new Vector2(1, 0), slide.sendToDirection(new Vector2(0, 1)));
        // Entering from either closed side returns the zero vector, which the test takes as a
        // refusal.
        Assert.Equal(new Vector2(), slide.sendToDirection(new Vector2(-1, 0)));
        Assert.Equal(new Vector2(), slide.sendToDirection(new Vector2(0, -1)));
    }

    [Fact]
    public void theEnemyIsTurnedByTheSlideAndCarriedOneWayByTheTeleporter()
    {
        start();
        playLevel(0);
        run("swipe up", "swipe left", "swipe up");
        // The slide has turned the enemy, which now heads up from tile(1, -1).
        Assert.Equal((tile(1, -1), new Vector2(0, 1)), (enemy.transform.position, enemy.GetComponent<EnemyMovement>().move));
        run("swipe up");
        // Five frames at tile(3, 3) show the teleporter left the enemy there and did not send it
        // back.
        for (int i = 0; i < 5; i++)
        {
            Engine.Frame();
            Assert.Equal(tile(3, 3), enemy.transform.position);
        }
        run("swipe up");
        // The next swipe steps the enemy one tile on, to tile(3, 4).
        Assert.Equal(tile(3, 4), enemy.transform.position);
    }

    [Fact]
    public void crystalsBringTheGoalAndRunningOutOfRestrictedMovesLoses()
    {
        start();
        playLevel(1);
        // Level2 opens with an orange counter, (1, 0.5, 0), where the restricted moves are shown.
        Assert.Equal((1f, .5f, 0f), (moves.color.r, moves.color.g, moves.color.b));
        run("swipe up", "swipe up");
        GameObject crystal = live<LevelManager>().level.transform.Find("Crystals").GetChild(0).gameObject;
        // A collected crystal is deactivated, not destroyed, and counted on the player's
        // PlayerMovement.
        Assert.False(crystal.activeSelf);
        Assert.Equal(1, player.GetComponent<PlayerMovement>().collected);
        run("swipe right", "wait 2");
        Assert.Contains("panel Canvas/LevelCompleted\n", run("show"));
        Assert.Equal(3, data.levels[1]);

        run("menu", "call MenuManager.setLevel 1", "play");
        // Five swipes down leave the level running; the sixth runs the moves out, shows "Level
        // lost", kills the player and leaves the stored 3 stars untouched.
        for (int i = 0; i < 5; i++) run("swipe down");
        Assert.DoesNotContain("LevelLost", run("show"));
        run("swipe down");
        Assert.Contains("text Canvas/LevelLost/Message: Level lost", run("show"));
        Assert.True(player.GetComponent<PlayerMovement>().dead);
        Assert.Equal(3, data.levels[1]);
    }

    [Fact]
    public void theMovesCounterTurnsRedBelowZero()
    {
        start();
        playLevel(0);
        for (int i = 0; i < 10; i++) run("swipe down");
        // Level1 starts at 9, so ten swipes leave -1; the counter turns red (r 1, g 0), but these
        // moves are not restricted and the player lives.
        Assert.Equal(("-1", 1f, 0f), (moves.text, moves.color.r, moves.color.g));
        Assert.False(player.GetComponent<PlayerMovement>().dead);
    }
}
