/*
 * Drives the in-game inventory through a running level. Each test starts a level with StartLevel,
 * then acts through pickups, item buttons or InventorySystem.Instance calls, and reads the item
 * rows back from Scenes.Inventory. Entry and Item reach the same Details record the game reads, so
 * an amount set before StartLevel becomes the stock the level begins with. Rows are checked by
 * their place among the panel's children and by the text of their Title, Amount and AmountTitle
 * children. Empty items are checked through the shared Popup that offers a video or cash.
 */
using Belderix.Generic;
using Belderix.Inventory;
using Example;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class InventoryTests : GameplayTest
    {
        /// <summary>
        /// Reads the Details record for the type from Scenes.Inventory; tests both read it and set
        /// its amount through it.
        /// </summary>
        private static Details Entry(InventoryType type)
        {
            return Scenes.Inventory.getCurrentDetail(type);
        }

        /// <summary>
        /// The GameObject of the type's inventory row; whether it is active shows whether the item
        /// is listed.
        /// </summary>
        private static GameObject Item(InventoryType type)
        {
            return Entry(type).inventoryItem.gameObject;
        }

        [Fact]
        public void PickUpButtonAddsThePickupToItsInventoryItem()
        {
            // A daily-spin prize: stock, neither picked nor purchased.
            Entry(InventoryType.Bomb).amount = 1f;
            // The level starts after the bomb has been seeded, so its row is listed while Health
            // stays hidden until it is picked up.
            StartLevel();
            Transform panel = Item(InventoryType.Health).transform.parent;
            // All five item rows share one panel, and the checks below use the child index to see
            // which row comes first.
            Assert.Equal(5, panel.childCount);
            Assert.False(Item(InventoryType.Health).activeSelf);
            Assert.True(Item(InventoryType.Bomb).activeSelf);
            PickUpItem pickUp = Find<PickUpItem>();
            // The player enters the pickup's trigger before its PickUp button is clicked.
            Enter(pickUp.gameObject);

            Click(pickUp.gameObject, "PickUp");
            // One frame lets the pickup's destruction take effect, so the Unity object compares
            // false in the next assert.
            Engine.RunFrame();

            Assert.False(pickUp);
            GameObject item = Item(InventoryType.Health);
            Assert.True(item.activeSelf);
            // The freshly picked item moves to the top of the panel, index 0.
            Assert.Same(item.transform, panel.GetChild(0));
            Assert.Equal("Health", Text(item, "Title"));
            // The pickup gave 20. Amount is written with two digits, so 5 would show as 05.
            Assert.Equal("20", Text(item, "Amount"));
            Assert.Equal("HP", Text(item, "AmountTitle"));
        }

        /// <summary>
        /// Traced: picking 30 and clicking leaves 10, so one use takes 20, and the used row moves
        /// to the last place, index 4. DirectUse of 5 leaves 5, shown as 05. The next click takes
        /// only the 5 that are left, so the amount ends at 0 rather than below it, and Amount
        /// hides. A new pick shows Amount again and brings the row back to index 0.
        /// </summary>
        [Fact]
        public void UseTakesAtMostThePickAmountAndPickBringsTheItemFirst()
        {
            StartLevel();
            InventorySystem.Instance.OnInventoryItemPick(InventoryType.Health, 30f);
            GameObject item = Item(InventoryType.Health);
            Button button = item.GetComponent<Button>();

            button.onClick.Invoke();
            Assert.Equal("10", Text(item, "Amount"));
            Assert.Same(item.transform, item.transform.parent.GetChild(4));
            InventorySystem.Instance.DirectUse(InventoryType.Health, 5f);
            Assert.Equal("05", Text(item, "Amount"));
            button.onClick.Invoke();
            Assert.Equal(0f, Entry(InventoryType.Health).amount);
            Assert.False(Child(item.transform, "Amount").activeSelf);

            InventorySystem.Instance.OnInventoryItemPick(InventoryType.Health, 20f);
            Assert.Same(item.transform, item.transform.parent.GetChild(0));
            Assert.True(Child(item.transform, "Amount").activeSelf);
        }

        /// <summary>
        /// After DropItem the row hides, and a click on its button leaves the picked 30 untouched.
        /// </summary>
        [Fact]
        public void DroppedItemHidesAndNoLongerUses()
        {
            StartLevel();
            InventorySystem.Instance.OnInventoryItemPick(InventoryType.Health, 30f);
            Scenes.Inventory.DropItem(InventoryType.Health);
            GameObject item = Item(InventoryType.Health);
            Assert.False(item.activeSelf);
            item.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(30f, Entry(InventoryType.Health).amount);
        }

        /// <summary>
        /// The offer opens only for an empty Health item that was picked and clicked, or for one
        /// that was quick-used even though it was never picked. An unpicked click opens nothing,
        /// and so does an empty Drinks item. A quick use titles the offer with the HP unit, not
        /// with the item name.
        /// </summary>
        [Theory]
        [InlineData(InventoryType.Health, true, false, "Health Not Available")]
        [InlineData(InventoryType.Health, false, false, null)]
        [InlineData(InventoryType.Drinks, true, false, null)]
        [InlineData(InventoryType.Health, false, true, "HP Not Available")]
        public void EmptyItemOffersAVideoOrCash(InventoryType type, bool picked, bool quick, string title)
        {
            StartLevel();
            if (picked)
            {
                // Picking zero lists the item with nothing in it.
                InventorySystem.Instance.OnInventoryItemPick(type, 0f);
            }
            InventoryItem item = Entry(type).inventoryItem;
            if (quick)
            {
                item.QuickUse();
            }
            else
            {
                item.GetComponent<Button>().onClick.Invoke();
            }
            // A null title stands for no popup at all.
            Assert.Equal(title != null, Popup.activeSelf);
            if (title != null)
            {
                Assert.Equal(title, Text(Popup, "Title"));
                Assert.True(Child(Popup.transform, "Icon").activeSelf);
                Assert.Equal("Watch Video", Text(Child(Popup.transform, "Yes"), "Text"));
                // Every offer shows both choices: Yes for a video, No for a purchase at 50 cash.
                Assert.Equal("Buy :50 $", Text(Child(Popup.transform, "No"), "Text"));
            }
        }

        /// <summary>
        /// Yes plays a video and fills Health to 20 without spending cash, and it still does so
        /// when a first video was closed early. No with 200 cash pays 50 and leaves 150. No with 10
        /// cash buys nothing and opens the InAppStore instead of the Congratulations popup.
        /// </summary>
        [Theory]
        [InlineData("Yes", 200, 200, 20f, false, false)]
        [InlineData("Yes", 200, 200, 20f, false, true)]
        [InlineData("No", 200, 150, 20f, false, false)]
        [InlineData("No", 10, 10, 0f, true, false)]
        public void VideoOrCashRefillsTheEmptyItemOrTheStoreOpens(string answer, int cash, int left, float amount, bool store, bool closedEarly)
        {
            StartLevel();
            PlayerPrefs.SetInt("GameCash", cash);
            InventorySystem.Instance.OnInventoryItemPick(InventoryType.Health, 0f);
            GameObject item = Item(InventoryType.Health);
            item.GetComponent<Button>().onClick.Invoke();
            if (closedEarly)
            {
                // The first video is closed before its end; the player asks again.
                RewardBasedVideoAd.SetTestClosedEarly(true);
                Click(Popup, answer);
                // Two frames let the early-closed video end before the offer is opened again.
                Engine.RunFrames(2);
                RewardBasedVideoAd.SetTestClosedEarly(false);
                // The early close gave nothing, since the amount below ends at 20 and not 40, so
                // the offer reopens from the still-empty item.
                item.GetComponent<Button>().onClick.Invoke();
            }

            Click(Popup, answer);
            Engine.RunFrames(2);

            Assert.Equal(amount, Entry(InventoryType.Health).amount);
            Assert.Equal(left, PlayerPrefs.GetInt("GameCash"));
            Assert.Equal(store, Ui("InAppStore").activeSelf);
            Assert.Equal(!store, Popup.activeSelf && Text(Popup, "Title") == "Congratulations !");
            // Amount shows the stock as two digits, and reads 00 when the store opened instead.
            Assert.Equal(amount.ToString("00"), Text(item, "Amount"));
        }

        /// <summary>
        /// With no video fill, Yes shows a notice whose No button only closes it, and cash stays at
        /// 200. A later purchase costs 50 and adds 20 on top of the 20 picked up while the offer
        /// was open, so Amount shows 40.
        /// </summary>
        [Fact]
        public void OkOnTheNoVideoNoticeBuysNothingAndABuyShowsTheStockHeld()
        {
            RewardBasedVideoAd.SetTestNoFill(true);
            StartLevel();
            PlayerPrefs.SetInt("GameCash", 200);
            InventorySystem.Instance.OnInventoryItemPick(InventoryType.Health, 0f);
            Button button = Item(InventoryType.Health).GetComponent<Button>();
            button.onClick.Invoke();
            Click(Popup, "Yes");
            Assert.Equal("Video Not Available !", Text(Popup, "Title"));
            Click(Popup, "No");
            Assert.Equal(200, PlayerPrefs.GetInt("GameCash"));

            button.onClick.Invoke();
            // A pickup while the offer is open.
            InventorySystem.Instance.OnInventoryItemPick(InventoryType.Health, 20f);
            Click(Popup, "No");
            Assert.Equal(150, PlayerPrefs.GetInt("GameCash"));
            Assert.Equal("40", Text(button.gameObject, "Amount"));
        }
    }
}
