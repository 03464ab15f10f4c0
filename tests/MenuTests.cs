/*
 * Drives the main menu through host commands and checks what the preferences hold and what the
 * screen shows: loaded progress, the mode carousel, difficulty, settings, the tile-mode purchase,
 * the currency cap, level objectives, skins and the secret code. Several tests end the game with
 * Engine.Quit or the "background" command and build a new Host on the same preferences file, so a
 * later assertion proves what was saved rather than what was in memory. MenuManager calls take
 * their argument after the method name, with ";" separating two arguments.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Session
{
    [Fact]
    public void progressIsLoadedAtStartAndSavedOnQuitAndInTheBackground()
    {
        // Keys as the game saves them: high scores per mode and difficulty, Currency, Level1
        // stars, tileLock and Secret1 as unlock flags, pSkin for the player skin, and Sounds.
        start(("HighScore_classic_med", 12), ("Currency", 40), ("Level1", 2), ("tileLock", 1), ("pSkin", 1), ("Secret1", 1), ("Sounds", 0));
        openModes();
        string screen = run("show");
        Assert.Contains("text Canvas/Currency: 40", screen);
        // The high score is printed after a bar, inside a size tag.
        Assert.Contains("text Canvas/GameMode/Modes/Classic/HighScore: High Score | <size=2>12</size>", screen);
        Assert.Equal(2, data.levels[0]);
        // Sounds saved as 0 loads as sounds off; tileLock and Secret1 saved as 1 load as unlocked.
        Assert.True(data.tileModeUnlocked && data.secretUnlocked && !data.soundsOn);
        Assert.Equal(1, data.chosenSkin_player);

        run("call DataHandler.addCurrency 5");
        Engine.Quit();
        host = new Host(2);
        // Quitting saved the 5 added crystals: 40 + 5 reads back as 45 in the next host.
        Assert.Contains("text Canvas/Currency: 45", run("show"));

        // Sent to the background and ended there, with no quit.
        run("call DataHandler.addCurrency 5", "background");
        host = new Host(3);
        // Going to the background is enough to save: 45 + 5 = 50 with no quit in between.
        Assert.Equal(50, data.currency);
    }

    [Fact]
    public void swipesTurnTheCarouselRoundAndThePlayedModeIsRemembered()
    {
        start();
        openModes();
        // A left swipe from Classic brings Tile in and records Entries.TILE as the current mode at
        // once.
        run("swipe left", "wait 1");
        Assert.Contains("panel Canvas/GameMode/Modes/Tile\n", run("show"));
        Assert.Equal((int)Entries.TILE, data.currentGameMode);
        // Two right swipes from Tile pass Classic and end on Levels, recorded as Entries.EG.
        run("swipe right", "wait 1", "swipe right", "wait 1");
        Assert.Contains("panel Canvas/GameMode/Modes/Levels\n", run("show"));
        Assert.Equal((int)Entries.EG, data.currentGameMode);
        run("swipe left", "wait 1", "play");
        Assert.Equal("classic", data.intModeToStr(data.currentGameMode));
        // Playing leaves the menu, so no MenuManager is alive in the game.
        Assert.Null(live<MenuManager>());

        run("menu");
        // Back in the menu the carousel opens on the mode just played, Classic, at index 0.
        Assert.Equal(0, live<MenuManager>().gameMode);
        Assert.Contains("panel Canvas/GameMode/Modes/Classic\n", run("show"));
    }

    [Fact]
    public void aMostlyVerticalSwipeSpringsBack()
    {
        start();
        openModes();
        // A swipe that is mostly vertical must not turn the carousel: the mode stays 0 and
        // Classic's panel returns to its local origin.
        run("swipe up", "wait 1");
        MenuManager menu = live<MenuManager>();
        Assert.Equal(0, menu.gameMode);
        Assert.Equal(new Vector3(), menu.modes[0].transform.localPosition);
        Assert.DoesNotContain("Modes/Tile\n", run("show"));
    }

    [Fact]
    public void difficultyIsStoredAndShownAtTheNextStart()
    {
        start(("HighScore_classic_hard", 9));
        openModes();
        // The argument "classic;2" sets Classic's difficulty index 2, the one whose high score is
        // saved under the _hard key; UpdateValues and the wait then show that score and the Fire
        // panel.
        run("call MenuManager.setDifficulty classic;2", "call DifficultyEffectHandler.UpdateValues", "wait 1");
        // The difficulty is stored as a float per mode, under difficulty_classic.
        Assert.Equal(2f, PlayerPrefs.GetFloat("difficulty_classic"));
        string screen = run("show");
        Assert.Contains("text Canvas/GameMode/Modes/Classic/HighScore: High Score | <size=2>9</size>", screen);
        Assert.Contains("panel Canvas/GameMode/Modes/Classic/Fire\n", screen);
        // At this difficulty the first background image's alpha rises above 0.7.
        Assert.True(live<DifficultyEffectHandler>().background[0].color.a > .7f);

        Engine.Quit();
        host = new Host(2);
        openModes();
        // After a restart, the saved difficulty turns the Hard toggle on and Medium off.
        Assert.Contains("toggle Canvas/GameMode/Modes/Classic/Hard on", run("show"));
        Assert.Contains("toggle Canvas/GameMode/Modes/Classic/Medium off", run("show"));
    }

    [Fact]
    public void theMenuReopensTheScreenLeftForAGame()
    {
        start();
        // Phase 2 opens Settings, and Main stays hidden.
        run("call MenuManager.setLastMenuPhase 2", "call MenuManager.returnToAppropriateMenuPhase");
        string screen = run("show");
        Assert.Contains("panel Canvas/Settings\n", screen);
        Assert.DoesNotContain("panel Canvas/Main\n", screen);

        openModes();
        // openModes set phase 1, so coming back from a game reopens GameMode instead of Main,
        // while data.menuPhase reads 0.
        run("play", "menu");
        screen = run("show");
        Assert.Contains("panel Canvas/GameMode\n", screen);
        Assert.DoesNotContain("panel Canvas/Main\n", screen);
        Assert.Equal(0, data.menuPhase);
    }

    [Fact]
    public void settingsSetTheMixerAndDeletingKeepsOnlyTheAudioSettings()
    {
        start(("Currency", 70), ("HighScore_tile_easy", 4), ("tileLock", 1));
        run("call MenuManager.ToggleMusic false", "call MenuManager.ToggleSounds true");
        run("show");
        host.scenes.mixer.GetFloat("MusicVolume", out float music);
        host.scenes.mixer.GetFloat("SoundeffectVolume", out float sounds);
        // Music off sets MusicVolume to -80 on the mixer; sounds on sets SoundeffectVolume to 0.
        Assert.Equal((-80f, 0f), (music, sounds));

        run("call MenuManager.deleteGameData");
        // Deleting clears currency, high scores and the tile unlock in memory.
        Assert.Equal((0, 0, false), (data.currency, data.highScore_tile[0], data.tileModeUnlocked));
        // Music and Sounds keep their saved 0 and 1, while Currency is gone from the preferences,
        // so the default 5 comes back.
        Assert.Equal((0, 1, 5), (PlayerPrefs.GetInt("Music", 5), PlayerPrefs.GetInt("Sounds", 5), PlayerPrefs.GetInt("Currency", 5)));

        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // The URL opener's message is caught from the console; the finally puts the console writer
        // back even if run throws.
        Console.SetOut(output);
        try { run("call MenuManager.setLastMenuPhase 2", "call MenuManager.returnToAppropriateMenuPhase", "call HyperlinkOpener.OpenPrivacyPolicy"); }
        finally { Console.SetOut(console); }
        Assert.Contains("open URL https://privacy-policy.example/", output.ToString());
    }

    [Fact]
    public void tileModeUnlocksFor200AndIsRefusedWhileLocked()
    {
        start(("Currency", 150));
        openModes();
        run("swipe left", "wait 1", "call MenuManager.unlockTileMode");
        // 150 is short of the 200 price, so the unlock leaves the currency and the lock in place
        // and play is refused.
        Assert.Equal(150, data.currency);
        Assert.Contains("panel Canvas/GameMode/Modes/Tile/Lock\n", run("show"));
        Assert.Contains("refused", run("play"));

        run("call DataHandler.addCurrency 50", "call MenuManager.unlockTileMode");
        // At exactly 200 the unlock spends everything, leaving 0, and saves tileLock as 1.
        Assert.Equal(0, data.currency);
        Assert.DoesNotContain("Tile/Lock", run("show"));
        Assert.Equal(1, PlayerPrefs.GetInt("tileLock"));
        run("play");
        Assert.Equal("tile", data.intModeToStr(data.currentGameMode));
        // The tile game has started, so a GameManager is alive.
        Assert.NotNull(live<GameManager>());
    }

    [Fact]
    public void currencyStopsAtItsCapAndASpendBeyondItIsRefused()
    {
        start(("Currency", 999990));
        run("call DataHandler.addCurrency 20");
        // 999990 + 20 would be 1000010, but the currency stops at 999999.
        Assert.Equal(999999, data.currency);
        // A spend larger than the balance returns false and takes nothing.
        Assert.False(data.useCurrency(1000000));
        Assert.Equal(999999, data.currency);
    }

    [Fact]
    public void aLevelShowsItsBestStarsAndObjectives()
    {
        start(("Level1", 2));
        openModes();
        // setStars 0 sets the stars shown on the Levels panel to the 2 kept for Level1, and
        // showObjectives lists the level's requirements.
        run("swipe right", "wait 1", "call MenuManager.setLevel 0", "call MenuManager.setStars 0", "call MenuManager.showObjectives");
        string screen = run("show");
        Assert.Contains("panel Canvas/GameMode/Modes/Levels/Stars/Full/FullStar2\n", screen);
        // Two stars kept: FullStar2 is shown, FullStar3 is not, and EmptyStar3 fills the third
        // place.
        Assert.DoesNotContain("FullStar3", screen);
        Assert.Contains("panel Canvas/GameMode/Modes/Levels/Stars/Empty/EmptyStar3\n", screen);
        Assert.Contains("Objectives/REQ_goal/GoalIcon(Clone)/Info/Description: Reach the goal", screen);
        Assert.Contains("Objectives/REQ_movesOff/MovesIcon(Clone)/Label: 9", screen);
        // REQ_movesOff is labelled 9 and REQ_moves 6.
        Assert.Contains("Objectives/REQ_moves/MovesIcon(Clone)/Label: 6", screen);

        run("swipe left", "wait 1");
        // Leaving Levels removes every objective entry.
        Assert.DoesNotContain("REQ_", run("show"));
    }

    [Fact]
    public void chosenSkinsDressTheNextGame()
    {
        start();
        run("call DataHandler.setPlayerSkin 1", "call DataHandler.setEnemySkin 1");
        openModes();
        // The swipe starts the run, and enemies appear only after it.
        run("play", "swipe up");
        Assert.True(waitFor(() => GameObject.FindGameObjectsWithTag("Enemy").Length > 0, 3));
        // Player skin 1 gives the Green look, and enemy skin 1 spawns EnemyPurple.
        Assert.Contains(" look Green\n", run("show"));
        Assert.Equal("EnemyPurple(Clone)", GameObject.FindGameObjectWithTag("Enemy").name);

        run("menu", "call DataHandler.setPlayerSkin -1", "play", "wait 3");
        Assert.Contains("look Gold", run("show"));
        // Player skin -1 gives the Gold look; with no swipe the run never starts, so no enemy
        // appears within three seconds.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
    }

    [Fact]
    public void theSecretCodeUnlocksTheSecretAndAWrongButtonRestartsIt()
    {
        start();
        // setLevel presses serve as code buttons; ending on 4 breaks the sequence and empties the
        // stored code.
        run("call MenuManager.setLevel -1", "call MenuManager.setLevel 5", "call MenuManager.setLevel 4");
        Assert.Empty(data.secretCode);
        foreach (int button in new[] { -1, 5, 9, -1, 0, 0, 0, 0 }) run("call MenuManager.setLevel " + button);
        Assert.False(data.secretUnlocked);
        // Only the last press of the sequence unlocks the secret: it is reported to analytics and
        // announced on screen.
        string said = run("call MenuManager.setLevel -1");
        Assert.True(data.secretUnlocked);
        Assert.Contains("analytics Zalvitra Secret Found", said);
        Assert.Contains("text Canvas/UnlockMessage(Clone): Secret unlocked!", run("show"));
        Engine.Quit();
        // The unlock is saved under Secret1 once the game quits.
        Assert.Equal(1, PlayerPrefs.GetInt("Secret1"));
    }
}
