/*
 * Checks rewards and what the game reports: an ad in the shop pays twenty crystals that fly to the
 * currency, the doubled win after a classic run, the banner shown only during a run, level start
 * and clear analytics, and the start effects. The last test also follows the loading fader, the
 * title tap, the canvas scale at another resolution, and the menu music stopping in a game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class RewardTests : Session
{
    [Fact]
    public void theShopsAdSendsTwentyCrystalsFlyingToTheCurrency()
    {
        start(("Currency", 5));
        // Phase 3 opens the shop, where playAd spreads 20 Attraction pickups; half a second on,
        // none has reached the currency yet.
        run("call MenuManager.setLastMenuPhase 3", "call MenuManager.returnToAppropriateMenuPhase", "call AdPlayer.playAd", "wait 0.5");
        Assert.Equal(20, Object.FindObjectsOfType(typeof(Attraction)).Length);
        Assert.Equal(5, data.currency);
        run("wait 5");
        // After five seconds every pickup has arrived: 5 + 20 = 25, and no Attraction or
        // ObjectSpread object remains.
        Assert.Equal(25, data.currency);
        Assert.Contains("text Canvas/Currency: 25", run("show"));
        Assert.Empty(Object.FindObjectsOfType(typeof(Attraction)));
        Assert.Empty(Object.FindObjectsOfType(typeof(ObjectSpread)));
    }

    [Fact]
    public void theDoubledWinAddsTheRunsCrystalsAgainOnceAndTheBannerFollowsTheRun()
    {
        start();
        openModes();
        Assert.False(Advertisement.Banner.shown);
        run("play", "swipe up");
        // The banner is shown once the run starts and hidden again after game over.
        Assert.True(Advertisement.Banner.shown);
        GameObject collectible = GameObject.FindGameObjectWithTag("Collectible");
        for (int i = 0; i < 3; i++)
        {
            // Putting the collectible on the player for three frames collects three crystals,
            // taking the currency from 0 to 3.
            collectible.transform.position = player.transform.position;
            Engine.Frame();
        }
        Assert.True(waitFor(() => live<GameManager>().gameOverText.activeSelf, 120));
        run("wait 0.1");
        Assert.False(Advertisement.Banner.shown);
        // The analytics object is named after the device id, then mode, difficulty and score.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier + "_CLASSIC_med-3", live<GameModeForAnalytics>().name);
        Assert.Equal(3, data.currency);

        run("call AdPlayer.playAd", "wait 5");
        // The doubled win adds the run's 3 crystals again, 3 + 3 = 6, and data.collected reads 6
        // as well.
        Assert.Equal((6, 6), (data.currency, data.collected));
        AdPlayer ad = live<AdPlayer>();
        Assert.False(ad.playBtn.interactable);
        // After use the button is disabled and its label made fully transparent.
        Assert.Equal(0f, ad.playBtn.GetComponentInChildren<Text>().color.a);
        string screen = run("show");
        Assert.Contains("/Objects/CollectibleIcon/Amount: 6\n", screen);
        Assert.DoesNotContain("DoubleWin/Label", screen);
        run("tap", "wait 1");
        // A tap leaves the button disabled, so the reward pays only once.
        Assert.False(ad.playBtn.interactable);
    }

    [Fact]
    public void levelsReportWhenTheyAreStartedAndCleared()
    {
        start(("Level2", 1));
        openModes();
        string said = run("swipe right", "wait 1", "call MenuManager.setLevel 1", "play");
        // Level2's saved 1 star is reported at start.
        Assert.Contains("analytics Level Statistics Started=2_1\n", said);
        said = run("swipe up", "swipe up", "swipe right", "wait 0.5");
        // Two swipes up and one right clear Level2 with 3 stars.
        Assert.Contains("analytics Level Statistics Cleared=2_3\n", said);
    }

    [Fact]
    public void theStartEffectsRunAndGo()
    {
        start();
        Assert.True(data.sceneLoadDone);
        // The start effect holds 20 particle children.
        Assert.Equal(20, live<CollidingParticleSystem>().transform.childCount);
        string screen = run("show");
        Assert.Contains("music playing", screen);
        Assert.Contains("text Fader/Loading: Loading", screen);
        run("wait 2");
        // Two seconds after start the loading fader is gone.
        Assert.DoesNotContain("Fader", run("show"));

        Animate_floatTitle title = live<Animate_floatTitle>();
        Vector3 from = title.transform.position;
        run("call Animate_floatTitle.interact", "wait 0.5");
        // Tapping the title adds a TapEffect child and moves the title.
        Assert.Equal("TapEffect(Clone)", title.transform.GetChild(0).gameObject.name);
        Assert.NotEqual(from, title.transform.position);

        Screen.SetResolution(900, 1920, true);
        try
        {
            run("wait 0.1");
            // At 900 by 1920 the canvas scale must match the given product to 4 decimal places.
            Assert.Equal(1.7777778f * 900 / 1920, GameObject.FindGameObjectWithTag("canvas").transform.localScale.x, 4);
        }
        finally { Screen.SetResolution(1080, 1920, true); }

        openModes();
        run("play");
        Assert.DoesNotContain("music playing", run("show"));
        // In a game the menu music stops and MusicPlayer.player is empty.
        Assert.True(MusicPlayer.player == null);
    }
}
