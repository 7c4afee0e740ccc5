/*
 * Exercises the menu and in-game offers: the more-games list, the timed free-cash reward with its
 * rewarded video and offers button, the daily spin wheel and the in-app store. Each private helper
 * opens its screen by clicking the buttons a player would use and running a few engine frames.
 * Tests then check PlayerPrefs keys such as GameCash, GameCoins, RewardTimer, LastGameTime,
 * NextSpinTime and SavedSpins, together with the lines that the ad, analytics, purchase and URL
 * stubs write to Log. Holdings and AssertSpinReward compare cash and inventory amounts before and
 * after a spin, so that exactly one reward text is shown to change exactly one value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belderix.Generic;
using Belderix.InAppStore;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuOfferTests : GameTest
    {
        /// <summary>
        /// Reward panel texts in wheel order. The index of a text selects the matching gain in
        /// SpinGains and the Holdings slot that reward raises.
        /// </summary>
        private static readonly string[] SpinTexts =
        {
            "you have got 100 cash", "You have got 1 (One) Time Bomb", "You have got 1 (One) Explosive Grenade",
            "You have got 1 (One) Energy Drink", "You have got 1 (One) Armor Shield", "You have got 1 (One) Health kit",
        };

        /// <summary>
        /// Gain for each reward: 100 cash, one bomb, one grenade, then 20 each for drinks, shield
        /// and health.
        /// </summary>
        private static readonly float[] SpinGains = { 100, 1, 1, 20, 20, 20 };

        /// <summary>
        /// The first link entry is renamed for the account. The list then gets one numbered button
        /// per game plus a featured icon, and each of them opens its store page through
        /// Application.OpenURL.
        /// </summary>
        [Theory]
        [InlineData(LoadAssets.accounts.GalleVio, "GalleVio")]
        [InlineData(LoadAssets.accounts.BelderixStudios, "Belderix")]
        public void MoreGamesListGivesOneButtonPerGameThatOpensItsStoreLink(LoadAssets.accounts account, string name)
        {
            LoadAssets more = OpenMoreGames(account, name);
            Transform panel = more.Panel.transform;

            Assert.Equal(2, panel.childCount);
            // Fitted to the two games: 40 units a side for each.
            Assert.Equal(new Vector2(-80f, 80f), new Vector2(more.Panel.offsetMin.x, more.Panel.offsetMax.x));
            Assert.NotNull(Child(panel, "1").GetComponent<Image>().sprite);
            Assert.NotNull(more.Feature.sprite);
            // Button 2 and the featured image are clicked but button 1 is not, so only the first
            // game's link must be missing from the log.
            Click(panel.gameObject, "2");
            Click(more.gameObject, "Feature");
            string store = "Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.";
            Assert.True(Logged(store + "second"));
            Assert.True(Logged(store + "featured"));
            Assert.False(Logged(store + "first"));
        }

        /// <summary>
        /// For a name with no entry for the account, an error is logged and both the list and the
        /// featured icon stay empty.
        /// </summary>
        [Fact]
        public void MoreGamesWithoutALinkForTheAccountLogsTheErrorAndAddsNoButton()
        {
            LoadAssets more = OpenMoreGames(LoadAssets.accounts.GalleVio, "PrireTia");

            Assert.True(Logged("ERROR: "));
            Assert.Equal(0, more.Panel.transform.childCount);
            Assert.Null(more.Feature.sprite);
        }

        [Fact]
        public void IconsOfAnySizeShowWholeAndAFailedDownloadKeepsTheBlankIcon()
        {
            // A 24-byte file with only a few header bytes set; the sprite checks below expect it
            // to load as a 100 by 60 image.
            byte[] png = new byte[24];
            png[1] = (byte)'P';
            png[2] = (byte)'N';
            png[3] = (byte)'G';
            png[19] = 100;
            png[23] = 60;
            string icon = TempFile("small.png", "");
            System.IO.File.WriteAllBytes(icon, png);
            // A game entry template whose IconLink is filled in twice: first with a file that does
            // not exist, then with the real icon.
            string game = "<Game><PlayStoreLink>store</PlayStoreLink><IconLink>{0}</IconLink></Game>";
            string xml = "<MoreGames><FeaturedGame_Android><PlayStoreLink>store</PlayStoreLink><IconLink>file://" + icon
                + "</IconLink></FeaturedGame_Android><Android>" + string.Format(game, "file://" + icon + ".missing")
                + string.Format(game, "file://" + icon) + "</Android></MoreGames>";
            // The LinksData URL points at the local list, so both the feed and the icons load from
            // file URLs.
            LoadAssets more = OpenMoreGames(LoadAssets.accounts.GalleVio, "GalleVio", "file://" + TempFile("games.xml", xml));

            // Button 1 used the missing file and keeps no sprite. Button 2 and the featured image
            // get the full 100 by 60 rect of their texture.
            Assert.Null(Child(more.Panel.transform, "1").GetComponent<Image>().sprite);
            Assert.Equal(new Rect(0, 0, 100, 60), Child(more.Panel.transform, "2").GetComponent<Image>().sprite.rect);
            Assert.Equal(new Rect(0, 0, 100, 60), more.Feature.sprite.rect);
        }

        /// <summary>
        /// Collecting credits 100 of the chosen currency and starts a 30-minute wait. Cash starts
        /// at 200 here and ends at 300, coins start at 0 and end at 100. Closing the panel saves
        /// the time left and a new LastGameTime, so the panel reopens on the running countdown and
        /// a second Collect pays nothing.
        /// </summary>
        [Theory]
        [InlineData(FreeCashPanel.rewards.Cash, "GameCash", 300)]
        [InlineData(FreeCashPanel.rewards.Gold, "GameCoins", 100)]
        public void FreeCashCollectsThenCountsDownAcrossRestarts(FreeCashPanel.rewards type, string key, int balance)
        {
            StartLevel();
            FreeCashPrefab().RewardType = type;
            FreeCashPanel cash = OpenFreeCash();
            Assert.Equal("Collect!\n100 " + type, cash.FreeCashTimeTxt.text);

            Click(cash.gameObject, "Collect");
            // One second into the 1800-second wait, the text reads 29m 5x s.
            Engine.RunSeconds(1f);
            Assert.Equal(balance, PlayerPrefs.GetInt(key));
            Assert.StartsWith("Collect In:\n00h 29m 5", cash.FreeCashTimeTxt.text);
            Assert.True(Child(cash.transform, "TimerRewardPanel_No_Timer").activeSelf);

            string started = PlayerPrefs.GetString("LastGameTime");
            Click(cash.gameObject, "Close");
            Engine.RunFrame();
            // Close destroys the panel, so after the frame the reference compares equal to null
            // under Unity's rules.
            Assert.True(cash == null);
            Assert.NotEqual(started, PlayerPrefs.GetString("LastGameTime"));
            // About one second has passed, so the saved RewardTimer is close to 1799.
            Assert.InRange(PlayerPrefs.GetFloat("RewardTimer"), 1798.5f, 1799.5f);

            cash = OpenFreeCash();
            Click(cash.gameObject, "Collect");
            // The countdown goes on from the saved timer, and the balance stays the same.
            Assert.StartsWith("Collect In:\n00h 29m 5", cash.FreeCashTimeTxt.text);
            Assert.Equal(balance, PlayerPrefs.GetInt(key));
            Assert.True(Child(cash.transform, "TimerRewardPanel_timer_running").activeSelf);
        }

        /// <summary>
        /// RewardTimer and LastGameTime together restore the wait. 1800 seconds minus 600 away
        /// leaves 1200, shown as 19m 59s once a frame has run. 3600 seconds away covers the whole
        /// wait. A 1-second timer runs out after 1.5 seconds of play.
        /// </summary>
        [Theory]
        [InlineData(1800f, 600, 0f, "Collect In:\n00h 19m 59s")]
        [InlineData(1800f, 3600, 0f, "Collect!\n100 Cash")]
        [InlineData(1f, 0, 1.5f, "Collect!\n100 Cash")]
        public void SavedCountdownGoesOnFromTheTimeAwayAndEndsCollectable(float timer, int secondsAway, float run, string text)
        {
            StartLevel();
            PlayerPrefs.SetFloat("RewardTimer", timer);
            // LastGameTime is stored as DateTime.ToBinary text, so the time away is set by
            // backdating that value.
            PlayerPrefs.SetString("LastGameTime", DateTime.Now.AddSeconds(-secondsAway).ToBinary().ToString());
            FreeCashPanel cash = OpenFreeCash();
            Engine.RunSeconds(run);

            Assert.Equal(text, cash.FreeCashTimeTxt.text);
        }

        /// <summary>
        /// The seeded state is collectable, with no time left and a save an hour old. After a
        /// collect and a reload of scene 2, reopening must show the fresh 30-minute wait.
        /// </summary>
        [Fact]
        public void CollectedRewardStillCountsDownAfterARestartWithThePanelOpen()
        {
            StartLevel();
            PlayerPrefs.SetFloat("RewardTimer", 0f);
            PlayerPrefs.SetString("LastGameTime", DateTime.Now.AddHours(-1).ToBinary().ToString());
            Click(OpenFreeCash().gameObject, "Collect");
            // Three frames let the reloaded scene start before the panel is opened again.
            SceneManager.LoadScene(2);
            Engine.RunFrames(3);

            Assert.StartsWith("Collect In:\n00h 29m 5", OpenFreeCash().FreeCashTimeTxt.text);
        }

        /// <summary>
        /// Exactly one Tapjoy line is logged, and it names one of three content kinds.
        /// </summary>
        [Fact]
        public void OffersButtonShowsTapjoyContent()
        {
            StartLevel();
            Click(OpenFreeCash().gameObject, "Offers");

            Assert.Matches("^Tapjoy content: (Offerwall|Video|Interstitial)$", Assert.Single(Log, line => line.StartsWith("Tapjoy")));
        }

        /// <summary>
        /// videoReward is set to 250 before the panel opens, so cash goes from 200 to 450 and coins
        /// from 0 to 250.
        /// </summary>
        [Theory]
        [InlineData(FreeCashPanel.rewards.Cash, "GameCash", 450)]
        [InlineData(FreeCashPanel.rewards.Gold, "GameCoins", 250)]
        public void CompletedVideoCreditsTheVideoReward(FreeCashPanel.rewards type, string key, int balance)
        {
            StartLevel();
            FreeCashPrefab().RewardType = type;
            FreeCashPrefab().videoReward = 250;
            Click(OpenFreeCash().gameObject, "Video");
            Engine.RunFrames(2);

            Assert.True(Logged("RewardBasedVideoAd rewarded-video OnAdRewarded"));
            Assert.Equal(balance, PlayerPrefs.GetInt(key));
        }

        /// <summary>
        /// Rewarded videos are counted by their OnAdRewarded log lines. Cash, starting at 200, must
        /// rise by 100 for each line, and the callback count must equal the line count, whatever
        /// the early close, the repeated taps and the reload triggered by HasRewardedVideo do.
        /// </summary>
        [Fact]
        public void EachWatchedVideoCreditsOnceAlsoAfterOneClosedEarlyOrATapWithNoneLoaded()
        {
            StartLevel();
            int callbacks = 0;
            // Counts every OnRewardedVideoCallBack raise, to compare one to one with the rewarded
            // log lines.
            AdsManager.Instance.OnRewardedVideoCallBack += (result, type, value) => callbacks++;
            GameObject cash = OpenFreeCash().gameObject;
            // The first video is closed early, so it must credit nothing.
            RewardBasedVideoAd.SetTestClosedEarly(true);
            Click(cash, "Video");
            Engine.RunFrames(2);
            RewardBasedVideoAd.SetTestClosedEarly(false);
            Click(cash, "Video");
            Engine.RunFrames(2);
            Click(cash, "Video");
            Engine.RunFrames(2);
            // Another screen checks for a video, which reloads the watched one.
            AdsManager.Instance.HasRewardedVideo();
            Click(cash, "Video");
            Engine.RunFrames(2);

            Assert.Equal(200 + 100 * Count("OnAdRewarded"), PlayerPrefs.GetInt("GameCash"));
            Assert.Equal(Count("OnAdRewarded"), callbacks);
        }

        /// <summary>
        /// A free spin keeps its result hidden and the buy button disabled until about 3 seconds
        /// have passed. It then pays one reward, saves NextSpinTime one day ahead, turns Play off
        /// and turns buying on.
        /// </summary>
        [Fact]
        public void FreeSpinGivesARewardAfterTheSpinStoresTheNextDayAndExitCloses()
        {
            StartGame();
            DailySpinUIController spin = Spin();
            Assert.True(spin.playBtn.interactable);
            float[] before = Holdings();

            Click(spin.gameObject, "Play");
            // At 2.9 seconds the reward is still hidden; 0.2 seconds more carries the test past
            // the 3-second mark.
            Engine.RunSeconds(2.9f);
            Assert.False(spin.rewardPanel.activeSelf || spin.buyspinBtn.interactable);
            Engine.RunSeconds(0.2f);

            AssertSpinReward(before, spin);
            // NextSpinTime is DateTime.ToBinary text, and the range allows one minute to have
            // passed since the spin.
            DateTime next = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("NextSpinTime")));
            Assert.InRange(next, DateTime.Now.AddDays(1).AddMinutes(-1), DateTime.Now.AddDays(1));
            Assert.False(spin.playBtn.interactable);
            Assert.True(spin.buyspinBtn.interactable);
            Assert.True(Logged("FirebaseAnalytics.LogEvent Spin the Wheel :" + spin.rewardText.text));
            Click(spin.rewardPanel, "OK");
            Assert.False(spin.rewardPanel.activeSelf);

            int cash = PlayerPrefs.GetInt("GameCash");
            // Exit only hides the panel and pays nothing, and the next open finds the same
            // controller.
            Click(spin.gameObject, "Exit");
            Assert.False(spin.gameObject.activeSelf);
            Assert.Equal(cash, PlayerPrefs.GetInt("GameCash"));
            Assert.Same(spin, Spin());
        }

        /// <summary>
        /// With two saved spins, Play spends one of them and sets no NextSpinTime, so Play stays
        /// enabled.
        /// </summary>
        [Fact]
        public void SavedSpinIsSpentBeforeTheDailySpin()
        {
            StartGame();
            PlayerPrefs.SetInt("SavedSpins", 2);
            DailySpinUIController spin = Spin();
            float[] before = Holdings();

            Click(spin.gameObject, "Play");
            Engine.RunSeconds(3.1f);

            AssertSpinReward(before, spin);
            Assert.Equal(1, PlayerPrefs.GetInt("SavedSpins"));
            Assert.False(PlayerPrefs.HasKey("NextSpinTime"));
            Assert.True(spin.playBtn.interactable);
        }

        /// <summary>
        /// While the daily spin is an hour away, Play is enabled only when at least one saved spin
        /// exists.
        /// </summary>
        [Theory]
        [InlineData(0, false)]
        [InlineData(1, true)]
        public void AfterTheDailySpinPlayNeedsASavedSpin(int saved, bool offered)
        {
            StartGame();
            PlayerPrefs.SetString("NextSpinTime", DateTime.Now.AddHours(1).ToBinary().ToString());
            PlayerPrefs.SetInt("SavedSpins", saved);

            Assert.Equal(offered, Spin().playBtn.interactable);
        }

        /// <summary>
        /// With 200 cash a purchase spends all of it and spins the wheel. With 199 the cash stays
        /// and the menu store opens, and no reward follows after 3.1 seconds.
        /// </summary>
        [Theory]
        [InlineData(200, true)]
        [InlineData(199, false)]
        public void BuyingASpinTakes200CashOrOpensTheStore(int cash, bool spins)
        {
            StartGame();
            PlayerPrefs.SetInt("GameCash", cash);
            DailySpinUIController spin = Spin();

            Click(spin.gameObject, "BuySpin");
            Assert.Equal(spins ? 0 : cash, PlayerPrefs.GetInt("GameCash"));
            Assert.Equal(!spins, Get<GameObject>(MainMenuController.Instance, "storePanel").activeSelf);
            float[] before = Holdings();
            Engine.RunSeconds(3.1f);

            Assert.Equal(spins, spin.rewardPanel.activeSelf);
            // Counts how many holdings changed: one after a bought spin, none otherwise. The cash
            // was spent before the before-snapshot was taken, so the spending itself does not
            // count.
            Assert.Equal(spins ? 1 : 0, Holdings().Where((amount, i) => amount != before[i]).Count());
            Assert.False(PlayerPrefs.HasKey("NextSpinTime"));
        }

        /// <summary>
        /// The store lists two cash packs and one coin pack. A paid cash_pack takes cash from 200
        /// to 700, and a paid coin_pack takes coins from 0 to 50. An unpaid purchase leaves cash at
        /// 200.
        /// </summary>
        [Theory]
        [InlineData("Cash_0", "cash_pack", true, "cashText", "700")]
        [InlineData("Coin_2", "coin_pack", true, "coinsText", "50")]
        [InlineData("Cash_0", "cash_pack", false, "cashText", "200")]
        public void StoreListsTheProductsAndCreditsOnlyAPaidPurchase(string item, string sku, bool paid, string label, string balance)
        {
            InAppStore store = OpenStore();
            // The Cash packs sit under CashGroup and the Coin pack under CoinGroup, in listing
            // order.
            Assert.Equal(new[] { "Cash_0", "Cash_1" }, Names(Child(store.transform, "CashGroup").transform));
            Assert.Equal(new[] { "Coin_2" }, Names(Child(store.transform, "CoinGroup").transform));
            Transform big = Child(store.transform, "Cash_1").transform;
            Assert.Equal("Big Cash Pack|3000|4.99  $", string.Join("|", new[] { "Title", "Reward", "Price" }.Select(n => Child(big, n).GetComponent<Text>().text)));

            // SetTestPurchasesPaid sets whether the stubbed purchase reports payment.
            OnePF.OpenIAB.SetTestPurchasesPaid(paid);
            Click(Child(store.transform, item), "Buy");
            Engine.RunFrames(3);

            Assert.True(Logged("OpenIAB.purchaseProduct " + sku));
            Assert.Equal(balance, Get<Text>(MainMenuController.Instance, label).text);
        }

        /// <summary>
        /// An unpaid purchase comes first, then a paid one. Cash rises by one pack, from 200 to
        /// 700, and not by two.
        /// </summary>
        [Fact]
        public void APaidPurchaseAfterAnUnpaidOneCreditsOnce()
        {
            GameObject item = Child(OpenStore().transform, "Cash_0");
            Click(item, "Buy");
            Engine.RunFrames(3);
            OnePF.OpenIAB.SetTestPurchasesPaid(true);
            Click(item, "Buy");
            Engine.RunFrames(3);

            Assert.Equal(700, PlayerPrefs.GetInt("GameCash"));
        }

        /// <summary>
        /// Back in the menu store returns to the menu panel. In a game, Exit hides the store and
        /// ShowInAppStore shows it again.
        /// </summary>
        [Fact]
        public void MenuStoreGoesBackToTheMenuAndTheGameStoreExitsAndOpensAgain()
        {
            Click(OpenStore().gameObject, "Back");
            Assert.False(Get<GameObject>(MainMenuController.Instance, "storePanel").activeSelf);
            Assert.True(Get<GameObject>(MainMenuController.Instance, "menuPanel").activeSelf);

            Click(MainMenuController.Instance.gameObject, "Play");
            Engine.RunFrames(3);
            GameController.Instance.uiController.ShowInAppStore();
            InAppStore store = Find<InAppStore>();
            Click(store.gameObject, "Exit");
            Assert.False(store.gameObject.activeSelf);
            GameController.Instance.uiController.ShowInAppStore();
            // activeInHierarchy checks that the store is shown together with its parents, not only
            // that it is active itself.
            Assert.True(store.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Starts the game, renames the first LinksData entry and points it at the given URL if one
        /// is passed. It then clicks the menu button and runs three frames so the list can load.
        /// Account and name are set before the click.
        /// </summary>
        private static LoadAssets OpenMoreGames(LoadAssets.accounts account, string name, string url = null)
        {
            StartGame();
            LoadAssets more = Child(MainMenuController.Instance.transform, "MoreGames").GetComponent<LoadAssets>();
            more.Account = account;
            more.LinksData[0].Name = name;
            more.LinksData[0].URL = url ?? more.LinksData[0].URL;
            Click(MainMenuController.Instance.gameObject, "MoreGamesButton");
            Engine.RunFrames(3);
            return more;
        }

        /// <summary>
        /// The FreeCashPanel under the in-game UI. Fields set on it here show up in the panel that
        /// OpenFreeCash finds.
        /// </summary>
        private static FreeCashPanel FreeCashPrefab()
        {
            return Child(GameController.Instance.uiController.transform, "FreeCashPanel").GetComponent<FreeCashPanel>();
        }

        /// <summary>
        /// Clicks FreeCashButton, runs a frame and finds the panel, so a panel destroyed by an
        /// earlier Close is replaced by a new one.
        /// </summary>
        private static FreeCashPanel OpenFreeCash()
        {
            Click(GameController.Instance.uiController.gameObject, "FreeCashButton");
            Engine.RunFrame();
            return Find<FreeCashPanel>();
        }

        /// <summary>
        /// Clicks DailySpinButton and finds the controller without running a frame, so its state is
        /// read at once.
        /// </summary>
        private static DailySpinUIController Spin()
        {
            Click(MainMenuController.Instance.gameObject, "DailySpinButton");
            return Find<DailySpinUIController>();
        }

        // Cash, then the inventory amounts that rewards 2 to 6 raise.
        private static float[] Holdings()
        {
            // The amounts come from the menu's ivDetail, in the order of SpinTexts after the cash
            // entry.
            var inventory = MainMenuController.Instance.ivDetail;
            var types = new[] { InventoryType.Bomb, InventoryType.HE_Grenade, InventoryType.Drinks, InventoryType.Shield, InventoryType.Health };
            return new float[] { MainMenuController.Instance.mainMenuManager.GetTotalCashCount() }
                .Concat(types.Select(type => inventory.getCurrentDetail(type).amount)).ToArray();
        }

        /// <summary>
        /// The shown text gives the reward's index. Only that slot may change, and only by its
        /// SpinGains value; every other slot must stay the same. Example: a drink reward is index
        /// 3, so after[3] must be before[3] plus 20.
        /// </summary>
        private static void AssertSpinReward(float[] before, DailySpinUIController spin)
        {
            int reward = Array.IndexOf(SpinTexts, spin.rewardText.text);
            Assert.InRange(reward, 0, 5);
            Assert.True(spin.rewardPanel.activeSelf);
            float[] after = Holdings();
            for (int i = 0; i < after.Length; i++)
            {
                Assert.Equal(before[i] + (i == reward ? SpinGains[i] : 0), after[i]);
            }
        }

        /// <summary>
        /// Starts the game, invokes the onClick of the menu's Store button and runs a frame before
        /// finding the store.
        /// </summary>
        private InAppStore OpenStore()
        {
            StartGame();
            Child(MainMenuController.Instance.transform, "Store").GetComponent<Button>().onClick.Invoke();
            Engine.RunFrame();
            return Find<InAppStore>();
        }

        /// <summary>
        /// Names of the parent's children, in child order.
        /// </summary>
        private static IEnumerable<string> Names(Transform parent)
        {
            return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).name);
        }
    }
}
