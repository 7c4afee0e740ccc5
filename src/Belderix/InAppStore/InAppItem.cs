/*
 * Drives one in-app store entry. SetValue fills the title, reward and price texts from myData, and
 * uses AdsManager's localized price when it has one. Buy subscribes BuyButtonCallBack to
 * AdsManager's OnItemPurchased and then requests the purchase by sku. On a successful result for
 * this item's sku, the callback grants cash or coins through whichever of MainMenuController or
 * InventorySystem exists, then shows a popup. myData must be assigned before SetValue or Buy is
 * called.
 */
using Belderix.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.InAppStore
{
    public class InAppItem : MonoBehaviour
    {

        [SerializeField]
        Text titleText;
        [SerializeField]
        Text priceText;
        [SerializeField]
        Text rewardText;

        [SerializeField]
        Image rewardImage;

        /// <summary>
        /// InAppStore assigns this when it creates the entry; its sku links purchase results back
        /// to this item.
        /// </summary>
        public ItemData myData;


        public void Buy()
        {
            if (AdsManager.Instance)
            {
                // Subscribed before the purchase starts so the result callback cannot be missed;
                // the callback removes this subscription again.
                // A failed purchase reports nothing, so its subscription is dropped here before a retry.
                AdsManager.Instance.OnItemPurchased -= BuyButtonCallBack;
                AdsManager.Instance.OnItemPurchased += BuyButtonCallBack;
                AdsManager.Instance.PurchaseProduct(myData.sku);
                AdsManager.Instance.SetEvent("Inapp Button Click :" + myData.sku);
            }
        }
        void BuyButtonCallBack(bool result, string sku)
        {
            if (result)
            {
                // Several entries can be subscribed at once, so only the entry whose sku matches
                // grants the reward.
                if (sku == myData.sku)
                {
                    // Only Cash and Coin grant anything here; any other reward type still reaches
                    // the popup below.
                    switch (myData.typeOfReward)
                    {
                        case TypeOfReward.Cash:
                            // MainMenuController is checked first because it can also refresh the
                            // displayed total; the InventorySystem path adds the amount without
                            // refreshing any text.
                            if (MainMenuController.Instance)
                            {
                                MainMenuController.Instance.mainMenuManager.addCash(myData.reward);
                                MainMenuController.Instance.updateDollarsText();
                            }else if (InventorySystem.Instance)
                            {
                                InventorySystem.Instance.getMainMenuManager.addCash(myData.reward);
                            }
                            break;
                        case TypeOfReward.Coin:
                            if (MainMenuController.Instance)
                            {
                                MainMenuController.Instance.mainMenuManager.addCoins(myData.reward);
                                MainMenuController.Instance.updateDollarsText();
                            }
                            else if (InventorySystem.Instance)
                            {
                                InventorySystem.Instance.getMainMenuManager.addCoins(myData.reward);
                            }
                            break;
                    }
                    AdsManager.Instance.ShowPopUp("InApp", myData.title, "Collect", "", "You Successfuly purchased  " + myData.reward + " " + myData.typeOfReward, null);
                }
            }
            // Runs for other skus too, so each subscription is dropped after the first result it
            // receives.
            AdsManager.Instance.OnItemPurchased -= BuyButtonCallBack;
        }
        public void SetValue()
        {

            titleText.text = myData.title;

            // The "00" format pads to at least two digits, so a reward of 5 shows "05" and 150
            // shows "150".
            rewardText.text = myData.reward.ToString("00");

            // The configured fallback price is shown first, so 0.99 reads "0.99  $". Any localized
            // string other than "-- --" replaces it.
            priceText.text = myData.defaultPrice.ToString("0.00") + "  $";
            if (AdsManager.Instance && AdsManager.Instance.GetLocalizedPrice(myData.sku) != "-- --")
            {
                priceText.text = AdsManager.Instance.GetLocalizedPrice(myData.sku);
            }


            rewardImage.sprite = myData.rewardSprite;
            // Resizes the image to the sprite's own pixel size, so each reward sprite keeps its
            // proportions.
            rewardImage.SetNativeSize();
        }

    }
}
