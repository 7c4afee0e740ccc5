/*
 * Tests AdsManager end to end through the simulated engine. Each test starts the game, a level or
 * a bare scene, runs frames or seconds, and then checks three things: the shared Log of lines
 * written by the ad, analytics and billing SDKs, the values in PlayerPrefs, and which pop-ups
 * exist under the manager's canvas. Box finds a pop-up by name. Click runs a frame before and
 * after pressing a button, so listeners are attached first and the pop-up can close afterwards.
 * Place calls a placement method of AdsManager by name.
 */
using System.Collections.Generic;
using Example;
using OnePF;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AdsTests : GameTest
    {
        /// <summary>
        /// Each row shows one smart banner and expects exactly two lines in order: the other banner
        /// hidden, then this one shown. Log.Clear after start-up removes earlier ad traffic, so the
        /// whole Log can be compared.
        /// </summary>
        [Theory]
        [InlineData(true, "banner-bottom (Bottom)", "banner-top (Top)")]
        [InlineData(false, "banner-top (Top)", "banner-bottom (Bottom)")]
        public void ShowingOneSmartBannerHidesTheOther(bool bottom, string shown, string hidden)
        {
            StartGame();
            Log.Clear();

            if (bottom)
            {
                AdsManager.Instance.ShowBannerBottom();
            }
            else
            {
                AdsManager.Instance.ShowBannerTop();
            }

            Assert.Equal(new[] { "BannerView " + hidden + " Hide", "BannerView " + shown + " Show" }, Log);
        }

        /// <summary>
        /// The rectangle banner must be shown once when the pause screen opens and not again while
        /// time is frozen. Resume must hide it once, and the deferred show must never arrive after
        /// the screen is gone.
        /// </summary>
        [Fact]
        public void PauseScreenShowsTheRectangleAndHidesItWhenItGoes()
        {
            StartLevel();
            Log.Clear();

            Click(GameController.Instance.uiController.gameObject, "Pause");
            Assert.Equal(1, Count("banner-rect (0, 100) Show"));
            // The pause freezes time at 0.3 s, so the request a second later waits.
            Engine.RunSeconds(1.1f);
            Assert.Equal(1, Count("banner-rect (0, 100) Show"));
            Click(Child(GameController.Instance.uiController.transform, "Paused"), "Resume");
            Assert.Equal(1, Count("banner-rect (0, 100) Hide"));

            // Gone: the waiting request never comes.
            Engine.RunSeconds(1f);
            Assert.Equal(1, Count("banner-rect (0, 100) Show"));
        }

        /// <summary>
        /// Each row names a public AdsManager method and the suffix of the interstitial unit it
        /// logs, so OnGamePause is checked against lines starting "InterstitialAd
        /// interstitial-pause ".
        /// </summary>
        [Theory]
        [InlineData("OnLoading", "loading")]
        [InlineData("OnHomeButton", "home")]
        [InlineData("OnNextButton", "next")]
        [InlineData("OnReplayButton", "replay")]
        [InlineData("OnGamePause", "pause")]
        [InlineData("OnGameFail", "fail")]
        [InlineData("OnGameComplete", "complete")]
        [InlineData("OnMoreGames", "moregames")]
        [InlineData("OnExitScreen", "exit")]
        [InlineData("OnSettingsScreen", "settings")]
        public void EachPlacementShowsItsLoadedAdUnlessAdsAreRemovedAndAClosedAdReloads(string placement, string id)
        {
            string ad = "InterstitialAd interstitial-" + id + " ";
            SceneManager.LoadScene(0);
            Engine.RunFrame();
            // Before its ad is requested the placement shows nothing.
            Place(placement);
            // Three seconds let the requested ad load. The RemoveAds flag then keeps it from
            // showing, and the ad stays loaded, since the next call shows it without any further
            // wait.
            Engine.RunSeconds(3f);
            PlayerPrefs.SetString("RemoveAds", "true");
            Place(placement);
            Assert.False(Logged(ad + "Show"));

            PlayerPrefs.SetString("RemoveAds", "false");
            Place(placement);
            Assert.Equal(1, Count(ad + "Show"));
            // Clearing here puts the close sequence at index 0, so one frame after the show
            // GetRange sees the SDK close, the manager's own close line and a reload of the same
            // unit, in that order.
            Log.Clear();
            Engine.RunFrame();

            Assert.Equal(new[] { ad + "OnAdClosed", "___Interstitial___OnAdClosed", ad + "LoadAd" }, Log.GetRange(0, 3));
        }

        /// <summary>
        /// The callback receives the result, the reward type and the amount exactly as passed to
        /// ShowRewardedVideo. A show with nothing loaded adds no entry.
        /// </summary>
        [Fact]
        public void RewardedVideoEndsInTheCallbackWithTheAskedRewardOncePerShow()
        {
            StartGame();
            var results = new List<string>();
            AdsManager.Instance.OnRewardedVideoCallBack += (result, type, amount) => results.Add(result + " " + type + " " + amount);

            AdsManager.Instance.ShowRewardedVideo(RewardType.Cash, 100);
            Engine.RunFrame();
            Assert.Equal(new[] { "Completed Cash 100" }, results);

            // The watched video is gone until HasRewardedVideo loads another.
            AdsManager.Instance.ShowRewardedVideo(RewardType.Gold, 5);
            Engine.RunFrame();
            Assert.Single(results);
            Assert.True(AdsManager.Instance.HasRewardedVideo());
            AdsManager.Instance.ShowRewardedVideo(RewardType.Gold, 5);
            Engine.RunFrame();
            Assert.Equal(new[] { "Completed Cash 100", "Completed Gold 5" }, results);
        }

        /// <summary>
        /// SetEvent and SetScreenName names are expected unchanged, while CustomEvent and
        /// OnGameComplete are expected with the prefix CriticalSquadFFLevel_00_ and the suffixes
        /// Won and Completed.
        /// </summary>
        [Fact]
        public void AnalyticsReceivesTheLoginEventsAndScreenNames()
        {
            StartGame();
            Assert.Equal(1, Count("FirebaseAnalytics.LogEvent login"));

            AdsManager.Instance.SetEvent("Menu Open");
            AdsManager.Instance.CustomEvent("Won");
            AdsManager.Instance.SetScreenName("Store");
            AdsManager.Instance.OnGameComplete();

            Assert.True(Logged("FirebaseAnalytics.LogEvent Menu Open"));
            Assert.True(Logged("FirebaseAnalytics.LogEvent CriticalSquadFFLevel_00_Won"));
            Assert.True(Logged("FirebaseAnalytics.SetCurrentScreen Store Active"));
            Assert.True(Logged("FirebaseAnalytics.LogEvent CriticalSquadFFLevel_00_Completed"));
        }

        /// <summary>
        /// After billing is set up, an unpaid purchase raises nothing. Once
        /// SetTestPurchasesPaid(true) is called, two paid purchases made in the same frame are
        /// reported in call order with True.
        /// </summary>
        [Fact]
        public void OnlyAPaidPurchaseRaisesItemPurchased()
        {
            SceneManager.LoadScene(0);
            Engine.RunFrame();
            var purchased = new List<string>();
            AdsManager.Instance.OnItemPurchased += (result, sku) => purchased.Add(result + " " + sku);
            // Billing answers on a later frame; until then nothing is asked of the store.
            AdsManager.Instance.PurchaseProduct("cash_pack");
            Assert.False(Logged("OpenIAB.purchaseProduct"));
            Engine.RunFrame();

            AdsManager.Instance.PurchaseProduct("cash_pack");
            Engine.RunFrame();
            Assert.Empty(purchased);
            OpenIAB.SetTestPurchasesPaid(true);
            AdsManager.Instance.PurchaseProduct("cash_pack");
            AdsManager.Instance.PurchaseProduct("coin_pack");
            Engine.RunFrame();

            Assert.Equal(new[] { "True cash_pack", "True coin_pack" }, purchased);
        }

        /// <summary>
        /// Yes on the pop-up buys remove_ads. RemoveAds stays unset while purchases are unpaid, and
        /// also after a paid purchase of another product. Only a paid remove_ads stores "true", and
        /// after that the pop-up is no longer created.
        /// </summary>
        [Fact]
        public void RemoveAdsPopUpStoresRemoveAdsOnlyForAPaidRemoveAdsPurchase()
        {
            StartGame();
            AdsManager.Instance.ShowRemoveAdsPopUp();
            Click("RemoveAdsPopUp", "Yes");
            Assert.True(Logged("OpenIAB.purchaseProduct remove_ads"));
            Engine.RunFrame();
            Assert.Equal("", PlayerPrefs.GetString("RemoveAds"));

            OpenIAB.SetTestPurchasesPaid(true);
            AdsManager.Instance.PurchaseProduct("cash_pack");
            Engine.RunFrame();
            Assert.Equal("", PlayerPrefs.GetString("RemoveAds"));
            AdsManager.Instance.ShowRemoveAdsPopUp();
            Click("RemoveAdsPopUp", "Yes");
            Engine.RunFrame();
            Assert.Equal("true", PlayerPrefs.GetString("RemoveAds"));

            AdsManager.Instance.ShowRemoveAdsPopUp();
            Assert.Null(Box("RemoveAdsPopUp"));
        }

        /// <summary>
        /// One frame after the suite is shown, its dismissal must be logged exactly once.
        /// </summary>
        [Fact]
        public void MediationTestSuiteDismissalIsHandled()
        {
            StartGame();

            AdsManager.Instance.ShowMediationTestSuite();
            Engine.RunFrame();

            Assert.True(Logged("MediationTestSuite.Show app-example"));
            Assert.Equal(1, Count("HandleMediationTestSuiteDismissed event received"));
        }

        /// <summary>
        /// The AdsTest panel is hidden by default and is activated here. Purchases are made paid
        /// beforehand, so the PurchaseProduct button's coin_pack buy completes within the frame
        /// after the clicks.
        /// </summary>
        [Fact]
        public void AdTestPanelButtonsReachAdsManager()
        {
            StartGame();
            GameObject panel = Child(MainMenuController.Instance.transform, "AdsTest");
            panel.SetActive(true);
            OpenIAB.SetTestPurchasesPaid(true);

            foreach (string button in new[] { "ShowBannerTop", "HideBannerRect", "GameFailPanel", "OnFirebase", "ShowAdmobRewardBasedVideo", "PurchaseProduct" })
            {
                Click(panel, button);
            }
            // Nobody listens for the video's reward.
            Engine.RunFrame();

            Assert.True(Logged("BannerView banner-top (Top) Show"));
            Assert.True(Logged("BannerView banner-rect (0, 100) Hide"));
            Assert.True(Logged("InterstitialAd interstitial-fail Show"));
            Assert.True(Logged("FirebaseAnalytics.LogEvent AdsManager_Test"));
            Assert.True(Logged("RewardBasedVideoAd rewarded-video OnAdRewarded"));
            Assert.True(Logged("Purchaed coin_pack"));
        }

        /// <summary>
        /// No closes the pop-up without opening anything. Yes opens the store page built from
        /// Application.identifier and stores RateUsClicked, after which ShowRateUsPopUp creates
        /// nothing.
        /// </summary>
        [Fact]
        public void RateUsYesOpensTheStoreAndIsNotAskedAgain()
        {
            StartGame();
            AdsManager.Instance.ShowRateUsPopUp();
            Click("RateUsPopUp", "No");
            Assert.Null(Box("RateUsPopUp"));
            Assert.False(Logged("Application.OpenURL"));

            AdsManager.Instance.ShowRateUsPopUp();
            Click("RateUsPopUp", "Yes");
            Assert.True(Logged("Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.shooter"));
            Assert.Equal("true", PlayerPrefs.GetString("RateUsClicked"));

            AdsManager.Instance.ShowRateUsPopUp();
            Assert.Null(Box("RateUsPopUp"));
        }

        /// <summary>
        /// Either answer stores PermissionGranted as "true" and stores the answer itself under
        /// IPPermission. Only a Yes stops a later ShowIPPermissionPopUp from creating the pop-up
        /// again.
        /// </summary>
        [Theory]
        [InlineData("Yes", "true", false)]
        [InlineData("No", "false", true)]
        public void IPPermissionAnswerIsStoredAndOnlyYesEndsTheQuestion(string button, string stored, bool askedAgain)
        {
            StartGame();
            AdsManager.Instance.ShowIPPermissionPopUp();
            Click("IPPermission", button);

            Assert.Equal(stored, PlayerPrefs.GetString("IPPermission"));
            Assert.Equal("true", PlayerPrefs.GetString("PermissionGranted"));
            AdsManager.Instance.ShowIPPermissionPopUp();
            Assert.Equal(askedAgain, Box("IPPermission") != null);
        }

        /// <summary>
        /// The rows trace the layout choice. With both texts there are two buttons and an
        /// instruction. With no negative text there is one button and the instruction is shown.
        /// With no instruction there is one button and no instruction, even though "Cancel" was
        /// passed.
        /// </summary>
        [Theory]
        [InlineData("Cancel", "Details", true, true)]
        [InlineData("", "Details", false, true)]
        [InlineData("Cancel", "", false, false)]
        public void ShowPopUpPicksTheLayoutFromItsTexts(string negative, string instruction, bool twoButtons, bool hasInstruction)
        {
            StartGame();

            AdsManager.Instance.ShowPopUp("Offer", "Heading", "Collect", negative, instruction);

            DialogBox box = Box("Offer").GetComponent<DialogBox>();
            Assert.Equal("Heading", box.headingText.text);
            Assert.Equal("Collect", box.positiveButton.GetComponentInChildren<Text>().text);
            Assert.Equal(twoButtons, box.negativeButton.gameObject.activeSelf);
            Assert.Equal(twoButtons, box.negativeButton.GetComponentInChildren<Text>().text == negative);
            Assert.Equal(hasInstruction, box.instructionText.gameObject.activeSelf && box.instructionText.text == instruction);
        }

        /// <summary>
        /// DE answers Yes to the age question and gets no consent question, which stores False. GR
        /// answers No and then consents, storing True. GB answers No and then refuses, storing
        /// False. Every row ends with both pop-ups gone and ConsentReceived set.
        /// </summary>
        [Theory]
        [InlineData("DE", "Yes", null, "False")]
        [InlineData("GR", "No", "Yes", "True")]
        [InlineData("GB", "No", "No", "False")]
        public void EuCountryAsksTheAgeThenConsentAndStoresTheAnswer(string country, string under16, string consent, string stored)
        {
            StartIn("{\"status\":\"success\",\"countryCode\":\"" + country + "\"}");
            Assert.NotNull(Box("AgePopUp"));

            Click("AgePopUp", under16);
            if (consent != null)
            {
                Click("Consent", consent);
            }

            Assert.Null(Box("AgePopUp"));
            Assert.Null(Box("Consent"));
            Assert.Equal(stored, PlayerPrefs.GetString("UserConsent"));
            Assert.Equal("true", PlayerPrefs.GetString("ConsentReceived"));
        }

        /// <summary>
        /// US is not asked. FR is skipped because ConsentReceived is already stored. An empty
        /// answer file gives no country. None of the three may open the age pop-up or log a consent
        /// request.
        /// </summary>
        [Theory]
        [InlineData("{\"status\":\"success\",\"countryCode\":\"US\"}", null)]
        [InlineData("{\"status\":\"success\",\"countryCode\":\"FR\"}", "true")]
        [InlineData("", null)]
        public void NoConsentIsAskedOutsideTheEuOnceAnsweredOrWithoutAnAnswer(string answer, string received)
        {
            if (received != null)
            {
                PlayerPrefs.SetString("ConsentReceived", received);
            }

            StartIn(answer);

            Assert.Null(Box("AgePopUp"));
            Assert.False(Logged("asking consent"));
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1, false)]
        public void MenuPrivacyPolicyButtonOpensThePolicyWhenAdsManagerExists(int firstScene, bool opened)
        {
            // The main menu loaded on its own has no AdsManager.
            SceneManager.LoadScene(firstScene);
            Engine.RunFrames(2);

            Click(MainMenuController.Instance.gameObject, "PrivacyPolicy");

            Assert.Equal(opened, Logged("Application.OpenURL: https://privacy-policy.example/"));
        }

        /// <summary>
        /// Starts the game with the country check answered by a local file.
        /// </summary>
        private static void StartIn(string answer)
        {
            // The country check reads this URL when the game starts, so the URL must be set before
            // StartGame.
            Scenes.ConsentUrl = "file://" + TempFile("consent.json", answer);
            StartGame();
        }

        private static void Place(string placement)
        {
            // GetMethod finds a public instance method by its exact name. A misspelt name gives
            // null, and Invoke then throws NullReferenceException.
            typeof(AdsManager).GetMethod(placement).Invoke(AdsManager.Instance, null);
        }

        /// <summary>
        /// The pop-up of that name under AdsManager's canvas.
        /// </summary>
        protected static GameObject Box(string name)
        {
            // Tests rely on this returning null when no pop-up of that name exists, to check that
            // a pop-up was never created or has closed.
            return Child(AdsManager.Instance.CanvasObj.transform, name);
        }

        /// <summary>
        /// Presses a button of a pop-up once its listeners are added, and lets it close.
        /// </summary>
        protected static void Click(string box, string button)
        {
            Engine.RunFrame();
            Child(Box(box).transform, button).GetComponent<Button>().onClick.Invoke();
            Engine.RunFrame();
        }
    }
}
