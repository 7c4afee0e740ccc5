using System;
using System.Collections.Generic;
using System.Linq;
using Belderix.Generic;
using Belderix.InAppStore;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuOfferTests : GameTest
    {
        private static readonly string[] SpinTexts =
        {
            "you have got 100 cash", "You have got 1 (One) Time Bomb", "You have got 1 (One) Explosive Grenade",
            "You have got 1 (One) Energy Drink", "You have got 1 (One) Armor Shield", "You have got 1 (One) Health kit",
        };

        private static readonly float[] SpinGains = { 100, 1, 1, 20, 20, 20 };

        [Theory]
        [InlineData(LoadAssets.accounts.Zennetor, "Zennetor")]
        [InlineData(LoadAssets.accounts.BelderixStudios, "Belderix")]
        public void MoreGamesXmlGivesOneButtonPerGameThatOpensItsStoreLink(LoadAssets.accounts account, string name)
        {
            string xml = "<MoreGames><FeaturedGame_Android>" + Game("featured") + "</FeaturedGame_Android><Android>"
                + "<Game>" + Game("one") + "</Game><Game>" + Game("two") + "</Game></Android></MoreGames>";
            LoadAssets more = MoreGames(account, new LoadAssets.MoreGame { Name = name, URL = "file://" + TempFile("games.xml", xml) });
            Transform panel = more.Panel.transform;
            Engine.RunFrames(3);

            Assert.NotNull(Child(panel, "1").GetComponent<Image>().sprite);
            Child(panel, "2").GetComponent<Button>().onClick.Invoke();
            more.OnFeatureClick();
            Assert.True(Logged("Application.OpenURL: store://two"));
            Assert.True(Logged("Application.OpenURL: store://featured"));
            Assert.False(Logged("Application.OpenURL: store://one"));
        }

        [Fact]
        public void MoreGamesWithoutALinkForTheAccountLogsTheErrorAndAddsNoButton()
        {
            LoadAssets more = MoreGames(LoadAssets.accounts.GalleVio, new LoadAssets.MoreGame { Name = "PrireTia", URL = "file:///nowhere.xml" });
            Engine.RunFrames(2);
            Assert.True(Logged("ERROR: "));

            Assert.Equal(0, more.Panel.transform.childCount);
            Assert.Null(more.Feature.sprite);
        }

        [Theory]
        [InlineData(FreeCashPanel.rewards.Cash, "GameCash", 300)]
        [InlineData(FreeCashPanel.rewards.Gold, "GameCoins", 100)]
        public void FreeCashCollectsThenCountsDownAcrossRestarts(FreeCashPanel.rewards type, string key, int balance)
        {
            StartLevel();
            FreeCashPanel cash = FreeCash(type);
            Assert.Equal("Collect!\n100 " + type, cash.FreeCashTimeTxt.text);

            cash.CollectTimerReward();
            Engine.RunSeconds(1f);
            Assert.Equal(balance, PlayerPrefs.GetInt(key));
            Assert.StartsWith("Collect In:\n00h 29m 5", cash.FreeCashTimeTxt.text);
            Assert.True(Child(cash.transform, "TimerRewardPanel_No_Timer").activeSelf);

            string started = PlayerPrefs.GetString("LastGameTime");
            cash.ClosePanel("MainPanel");
            Engine.RunFrame();
            Assert.True(cash == null);
            Assert.NotEqual(started, PlayerPrefs.GetString("LastGameTime"));
            Assert.InRange(PlayerPrefs.GetFloat("RewardTimer"), 1798.5f, 1799.5f);

            cash = FreeCash(type);
            cash.CollectTimerReward();
            Assert.StartsWith("Collect In:\n00h 29m 5", cash.FreeCashTimeTxt.text);
            Assert.Equal(balance, PlayerPrefs.GetInt(key));
            Assert.True(Child(cash.transform, "TimerRewardPanel_timer_running").activeSelf);
        }

        [Theory]
        [InlineData(1800f, 600, 0f, "Collect In:\n00h 19m 59s")]
        [InlineData(1800f, 3600, 0f, "Collect!\n100 Cash")]
        [InlineData(1f, 0, 1.5f, "Collect!\n100 Cash")]
        public void SavedCountdownGoesOnFromTheTimeAwayAndEndsCollectable(float timer, int secondsAway, float run, string text)
        {
            StartLevel();
            PlayerPrefs.SetFloat("RewardTimer", timer);
            PlayerPrefs.SetString("LastGameTime", DateTime.Now.AddSeconds(-secondsAway).ToBinary().ToString());
            FreeCashPanel cash = FreeCash(FreeCashPanel.rewards.Cash);
            Engine.RunSeconds(run);

            Assert.Equal(text, cash.FreeCashTimeTxt.text);
        }

        [Fact]
        public void TapjoyRewardsShowTapjoyContent()
        {
            StartLevel();
            new GameObject("Tapjoy").AddComponent<Tapjoy.TapJoy_Controller>();
            FreeCash(FreeCashPanel.rewards.Cash).TapJoyRewards();

            Assert.Matches("^Tapjoy content: (Offerwall|Video|Interstitial)$", Assert.Single(Log, line => line.StartsWith("Tapjoy")));
        }

        [Theory]
        [InlineData(FreeCashPanel.rewards.Cash, "GameCash", 450)]
        [InlineData(FreeCashPanel.rewards.Gold, "GameCoins", 250)]
        public void CompletedVideoCreditsTheVideoReward(FreeCashPanel.rewards type, string key, int balance)
        {
            StartLevel();
            FreeCashPanel cash = FreeCash(type);
            cash.videoReward = 250;
            cash.VideoRewards();
            Engine.RunFrames(2);

            Assert.True(Logged("RewardBasedVideoAd rewarded-video OnAdRewarded"));
            Assert.Equal(balance, PlayerPrefs.GetInt(key));
        }

        [Fact]
        public void EachWatchedVideoCreditsOnceAlsoAfterATapWithNoneLoaded()
        {
            StartLevel();
            FreeCashPanel cash = FreeCash(FreeCashPanel.rewards.Cash);
            cash.VideoRewards();
            Engine.RunFrames(2);
            cash.VideoRewards();
            Engine.RunFrames(2);
            // Another screen checks for a video, which reloads the watched one.
            AdsManager.Instance.HasRewardedVideo();
            cash.VideoRewards();
            Engine.RunFrames(2);

            Assert.Equal(200 + 100 * Count("OnAdRewarded"), PlayerPrefs.GetInt("GameCash"));
        }

        [Fact]
        public void FreeSpinGivesARewardAfterTheSpinAndStoresTheNextDay()
        {
            StartGame();
            DailySpinUIController spin = Spin();
            Assert.True(spin.playBtn.interactable);
            float[] before = Holdings();

            spin.ButtonPressed("Play");
            Engine.RunSeconds(2.9f);
            Assert.False(spin.rewardPanel.activeSelf || spin.buyspinBtn.interactable);
            Engine.RunSeconds(0.2f);

            AssertSpinReward(before, spin);
            DateTime next = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("NextSpinTime")));
            Assert.InRange(next, DateTime.Now.AddDays(1).AddMinutes(-1), DateTime.Now.AddDays(1));
            Assert.False(spin.playBtn.interactable);
            Assert.True(spin.buyspinBtn.interactable);
            Assert.True(Logged("FirebaseAnalytics.LogEvent Spin the Wheel :" + spin.rewardText.text));
        }

        [Fact]
        public void SavedSpinIsSpentBeforeTheDailySpin()
        {
            StartGame();
            PlayerPrefs.SetInt("SavedSpins", 2);
            DailySpinUIController spin = Spin();
            float[] before = Holdings();

            spin.ButtonPressed("Play");
            Engine.RunSeconds(3.1f);

            AssertSpinReward(before, spin);
            Assert.Equal(1, PlayerPrefs.GetInt("SavedSpins"));
            Assert.False(PlayerPrefs.HasKey("NextSpinTime"));
            Assert.True(spin.playBtn.interactable);
        }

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

        [Theory]
        [InlineData(200, true)]
        [InlineData(199, false)]
        public void BuyingASpinTakes200CashOrOpensTheStore(int cash, bool spins)
        {
            StartGame();
            PlayerPrefs.SetInt("GameCash", cash);
            DailySpinUIController spin = Spin();

            spin.ButtonPressed("buySpin");
            Assert.Equal(spins ? 0 : cash, PlayerPrefs.GetInt("GameCash"));
            Assert.Equal(!spins, Get<GameObject>(MainMenuController.Instance, "storePanel").activeSelf);
            float[] before = Holdings();
            Engine.RunSeconds(3.1f);

            Assert.Equal(spins, spin.rewardPanel.activeSelf);
            Assert.Equal(spins ? 1 : 0, Holdings().Where((amount, i) => amount != before[i]).Count());
            Assert.False(PlayerPrefs.HasKey("NextSpinTime"));
        }

        [Theory]
        [InlineData("Cash_0", "cash_pack", true, "cashText", "700")]
        [InlineData("Coin_2", "coin_pack", true, "coinsText", "50")]
        [InlineData("Cash_0", "cash_pack", false, "cashText", "200")]
        public void StoreListsTheProductsAndCreditsOnlyAPaidPurchase(string item, string sku, bool paid, string label, string balance)
        {
            InAppStore store = OpenStore();
            Assert.Equal(new[] { "Cash_0", "Cash_1" }, Names(Child(store.transform, "CashGroup").transform));
            Assert.Equal(new[] { "Coin_2" }, Names(Child(store.transform, "CoinGroup").transform));
            Transform big = Child(store.transform, "Cash_1").transform;
            Assert.Equal("Big Cash Pack|3000|4.99  $", string.Join("|", new[] { "Title", "Reward", "Price" }.Select(n => Child(big, n).GetComponent<Text>().text)));

            OnePF.OpenIAB.SetTestPurchasesPaid(paid);
            // The item button's Buy is the prefab's inspector wiring, which a clone does not carry here.
            Child(store.transform, item).GetComponent<InAppItem>().Buy();
            Engine.RunFrames(3);

            Assert.True(Logged("OpenIAB.purchaseProduct " + sku));
            Assert.Equal(balance, Get<Text>(MainMenuController.Instance, label).text);
        }

        [Fact]
        public void APaidPurchaseAfterAnUnpaidOneCreditsOnce()
        {
            InAppItem item = Child(OpenStore().transform, "Cash_0").GetComponent<InAppItem>();
            item.Buy();
            Engine.RunFrames(3);
            OnePF.OpenIAB.SetTestPurchasesPaid(true);
            item.Buy();
            Engine.RunFrames(3);

            Assert.Equal(700, PlayerPrefs.GetInt("GameCash"));
        }

        [Fact]
        public void StoreExitHidesTheStoreAndBackReturnsToTheMenu()
        {
            InAppStore store = OpenStore();
            Child(store.transform, "Exit").GetComponent<Button>().onClick.Invoke();
            Assert.False(store.gameObject.activeSelf);

            store.OnBackButtonClick();
            Assert.False(Get<GameObject>(MainMenuController.Instance, "storePanel").activeSelf);
            Assert.True(Get<GameObject>(MainMenuController.Instance, "menuPanel").activeSelf);
        }

        private static string Game(string name)
        {
            // A PNG signature and IHDR header of a 300x300 icon: what the texture reads.
            byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 1, 44, 0, 0, 1, 44 };
            string path = TempFile(name + ".png", "");
            System.IO.File.WriteAllBytes(path, png);
            return "<PlayStoreLink>store://" + name + "</PlayStoreLink><IconLink>file://" + path + "</IconLink>";
        }

        private static LoadAssets MoreGames(LoadAssets.accounts account, LoadAssets.MoreGame link)
        {
            var holder = new GameObject("MoreGames");
            holder.SetActive(false);
            LoadAssets more = holder.AddComponent<LoadAssets>();
            more.Account = account;
            more.LinksData = new[] { link };
            more.Panel = Scenes.Ui("Panel", holder.transform).GetComponent<RectTransform>();
            more.Cell = Scenes.Ui("Cell", holder.transform).GetComponent<RectTransform>();
            more.Feature = Scenes.Ui("Feature", holder.transform).AddComponent<Image>();
            more.ItemPrefeb = Scenes.Ui("Item", null, false);
            more.ItemPrefeb.AddComponent<Image>();
            more.ItemPrefeb.AddComponent<Button>();
            holder.SetActive(true);
            return more;
        }

        private static FreeCashPanel FreeCash(FreeCashPanel.rewards type)
        {
            var holder = new GameObject("FreeCash");
            holder.SetActive(false);
            FreeCashPanel cash = holder.AddComponent<FreeCashPanel>();
            cash.RewardType = type;
            cash.FreeCashTimeTxt = Scenes.Label("Time", holder.transform);
            cash.Panels = new[] { "MainPanel", "TimerRewardPanel_No_Timer", "TimerRewardPanel_timer_running" }
                .Select(name => Scenes.Ui(name, holder.transform, false))
                .Select(go => new FreeCashPanel.PanelSystem { panel = go, TitleMsg = Scenes.Label("Title", go.transform) }).ToArray();
            holder.SetActive(true);
            Engine.RunFrame();
            return cash;
        }

        private static DailySpinUIController Spin()
        {
            new GameObject("DailySpinManager").AddComponent<DailySpinManager>();
            var holder = new GameObject("DailySpin");
            holder.SetActive(false);
            DailySpinUIController spin = holder.AddComponent<DailySpinUIController>();
            spin.refBonus = holder.AddComponent<DailyBonusController>();
            Engine.SetField(spin.refBonus, "spinUIController", spin);
            spin.playBtn = Scenes.Button("Play", holder.transform, "Play");
            spin.buyspinBtn = Scenes.Button("BuySpin", holder.transform, "Buy Spin");
            spin.rewardPanel = Scenes.Ui("Reward", holder.transform, false);
            spin.rewardText = Scenes.Label("RewardText", spin.rewardPanel.transform);
            holder.SetActive(true);
            return spin;
        }

        // Cash, then the inventory amounts that rewards 2 to 6 raise.
        private static float[] Holdings()
        {
            var inventory = MainMenuController.Instance.ivDetail;
            var types = new[] { InventoryType.Bomb, InventoryType.HE_Grenade, InventoryType.Drinks, InventoryType.Shield, InventoryType.Health };
            return new float[] { MainMenuController.Instance.mainMenuManager.GetTotalCashCount() }
                .Concat(types.Select(type => inventory.getCurrentDetail(type).amount)).ToArray();
        }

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

        private InAppStore OpenStore()
        {
            StartGame();
            Child(MainMenuController.Instance.transform, "Store").GetComponent<Button>().onClick.Invoke();
            Engine.RunFrame();
            return Find<InAppStore>();
        }

        private static IEnumerable<string> Names(Transform parent)
        {
            return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).name);
        }
    }
}
