using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Banner, interstitial and rewarded video through Unity Ads. The rewarded video answers to the
/// game controller: ready or not while the waiting window shows, then the video's result.
/// </summary>
public class RewardsAds : MonoBehaviour
{
    private const string bannerPlacement = "banner";
    private const string interstitialPlacement = "video";
    private const string rewardedPlacement = "rewardedVideo";

    // "ads" (losing window) or "ads_continue" (continue window), kept for the fail path.
    private string typeWaiting = string.Empty;

    public void ShowBanner()
    {
        Advertisement.Banner.Show(bannerPlacement);
    }

    public void HideBanner()
    {
        Advertisement.Banner.Hide();
    }

    public void ShowInterstitial()
    {
        if (Advertisement.IsReady(interstitialPlacement))
        {
            Advertisement.Show(interstitialPlacement, new ShowOptions());
        }
    }

    /// <summary>
    /// Called while the waiting window shows. Either way the window hides, and its hide end
    /// starts the video (RewardedVideoShown) or takes the fail path.
    /// </summary>
    public void CheckShowRewardedVideo()
    {
        GameController gameController = GameObject.Find("game_controller").GetComponent<GameController>();
        typeWaiting = gameController.typeWaiting;
        if (Advertisement.IsReady(rewardedPlacement))
        {
            gameController.WindowWaitingAdsHide();
        }
        else
        {
            gameController.RewardedVideoErrorLoading();
        }
    }

    public void ShowRewardedVideoStart()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = RewardedVideoResult;
        Advertisement.Show(rewardedPlacement, options);
    }

    private void RewardedVideoResult(ShowResult result)
    {
        GameController gameController = GameObject.Find("game_controller").GetComponent<GameController>();
        if (result == ShowResult.Finished)
        {
            gameController.RewardedVideoCompleted();
        }
        else if (result == ShowResult.Skipped)
        {
            gameController.RewardedVideoSkipped();
        }
        else if (typeWaiting == "ads_continue")
        {
            gameController.RewardedVideoContinueFail();
        }
        else
        {
            gameController.RewardedVideoFail();
        }
    }
}
