/*
 * Forwards UI calls to the AdsManager singleton so banners, interstitial placements, rewarded
 * video, analytics events, purchases and popups can be triggered for testing. Most methods read
 * AdsManager.Instance at call time and keep no state of their own. Purchase results come back
 * through the OnItemPurchased event and are only logged.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsTestManager : MonoBehaviour
{
    public void ShowBannerBottom()
    {
        AdsManager.Instance.ShowBannerBottom();
    }

    public void ShowBannerTop()
    {
        AdsManager.Instance.ShowBannerTop();
    }

    public void ShowBannerRect()
    {
        AdsManager.Instance.ShowBannerRectangle();
    }

    public void HideBannerRect()
    {
        AdsManager.Instance.HideBannerRectangle();
    }

    public void ShowAdmobInterstitial()
    {
        // Uses the same OnLoading placement as EveryLoadingScreen, not a separate interstitial
        // call.
        AdsManager.Instance.OnLoading();
    }

    public void ShowAdmobRewardBasedVideo()
    {
        // Requests a rewarded video with RewardType.Cash and amount 100; paying out the reward is
        // left to AdsManager.
        AdsManager.Instance.ShowRewardedVideo(RewardType.Cash, 100);
    }

    public void OnFirebase()
    {
        AdsManager.Instance.SetEvent("AdsManager_Test");
    }

    public void EveryLoadingScreen()
    {
        AdsManager.Instance.OnLoading();
    }

    public void GamePausePanel()
    {
        AdsManager.Instance.OnGamePause();
    }

    public void GameFailPanel()
    {
        AdsManager.Instance.OnGameFail();
    }

    public void GameCompletePanel()
    {
        AdsManager.Instance.OnGameComplete();
    }

    public void MoreGameExitPanel()
    {
        AdsManager.Instance.OnMoreGames();
    }

    public void ExitGamePanel()
    {
        AdsManager.Instance.OnExitScreen();
    }

    public void ReplayButton()
    {
        AdsManager.Instance.OnReplayButton();
    }

    public void HomeButton()
    {
        AdsManager.Instance.OnHomeButton();
    }

    public void SettingsGamePanel()
    {
        AdsManager.Instance.OnSettingsScreen();
    }

    public void PurchaseProduct(string InAppID)
    {
        // The handler is attached before the purchase starts, so it is in place before any result
        // can be raised.
        AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased;
        AdsManager.Instance.PurchaseProduct(InAppID);
    }

    private void Instance_OnItemPurchased(bool _result, string _productID)
    {
        // Logs the product id whether _result is true or false.
        Debug.Log("Purchaed " + _productID);
    }

    public void GetLocalizedPrice(string InAppID)
    {
        // Prints the string that AdsManager returns for this id.
        Debug.Log(AdsManager.Instance.GetLocalizedPrice(InAppID));
    }

    public void ShowRateUsPopUp()
    {
        AdsManager.Instance.ShowRateUsPopUp();
    }

    public void ShowRemoveAdsPopUp()
    {
        AdsManager.Instance.ShowRemoveAdsPopUp();
    }

    public void ShowRateUsDialog()
    {
        // Makes the same call as ShowRateUsPopUp.
        AdsManager.Instance.ShowRateUsPopUp();
    }

    public void ShowRemoveAdsDialog()
    {
        AdsManager.Instance.ShowRemoveAdsPopUp();
    }

    public void PlayAdcolonyAd()
    {
    }

}
