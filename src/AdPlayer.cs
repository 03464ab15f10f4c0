/*
 * Shows a banner ad once its placement is ready, and plays a rewarded video on request. When the
 * video finishes, the player is paid through DataHandler. playAd restarts WaitForAd, which polls
 * every frame until the rewarded placement is ready and then shows it with AdFinished as the
 * callback. The functionality field picks the reward. Update closes the failReport panel on a
 * click or touch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Monetization;
using UnityEngine.Advertisements;
using System.Collections;

public class AdPlayer : MonoBehaviour
{
    public GameObject failReport;
    public Button playBtn;

    /// <summary>
    /// Values matched against functionality in AdFinished; any other value still shows the ad but
    /// grants nothing.
    /// </summary>
    private const int ADD_CURRENCY = 0;
    private const int DOUBLE_WIN = 1;
    public int functionality;
    /// <summary>
    /// Set once the doubling reward is paid; it stops Update from enabling the play button again.
    /// </summary>
    bool used;


    private readonly string videoAd = "video";
    private readonly string rewardedVideoAd = "rewardedVideo";
    private readonly string bannerAd = "WhilePlaying";

    void Start()
    {
        Monetization.IsReady(rewardedVideoAd);
        StartCoroutine(ShowBannerWhenReady());
    }

    private void Update()
    {
        if (failReport.activeInHierarchy)
        {
            if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
            {
                // The panel hides only on a fresh click or a touch that has just begun, while the
                // button below is enabled again on a touch in any phase.
                if (Input.GetMouseButtonDown(0) || Input.touches[0].phase == TouchPhase.Began)
                {
                    failReport.SetActive(false);
                }
                if (!used)
                {
                    playBtn.interactable = true;
                }
            }
        }
    }

    public void playAd()
    {
        // A tap while the ad is still awaited restarts the wait, so one ad and one reward follow.
        StopCoroutine("WaitForAd");
        StartCoroutine("WaitForAd");
    }

    IEnumerator WaitForAd()
    {
        while (!Monetization.IsReady(rewardedVideoAd))
        {
            yield return null;
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(rewardedVideoAd) as ShowAdPlacementContent;

        // The as cast gives null when the placement content is not a show-ad type, and then no ad
        // is shown.
        if (ad != null)
        {
            ad.Show(AdFinished);

        }
    }

    void AdFinished(UnityEngine.Monetization.ShowResult result)
    {
        if (result == UnityEngine.Monetization.ShowResult.Finished)
        {
            // The ad finished. Reward the player.
            if (functionality == ADD_CURRENCY)
            {
                //give currency
                DataHandler.instance.fancyCurrencyAddition(20);

            }
            else if (functionality == DOUBLE_WIN)
            {
                // Pays out the current collected amount and then doubles it: collected 15 adds 15
                // and becomes 30.
                DataHandler.instance.fancyCurrencyAddition(DataHandler.instance.collected);
                DataHandler.instance.collected *= 2;
                used = true;
                playBtn.interactable = false;
                playBtn.transform.SetSiblingIndex(playBtn.transform.GetSiblingIndex() - 1);
                playBtn.transform.GetChild(0).GetComponent<Text>().color = new Color(1, 1, 1, 0);
            }
        }
    }

    public void showBanner()
    {
        StartCoroutine(ShowBannerWhenReady());
    }

    IEnumerator ShowBannerWhenReady()
    {
        while (!Advertisement.IsReady(bannerAd))
        {
            yield return new WaitForSeconds(0.5f);
        }
        Advertisement.Banner.Show(bannerAd);
        Advertisement.Banner.Hide(false);
    }
}
