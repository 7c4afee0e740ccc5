/*
 * Drives one inventory slot, either a row in the inventory panel or a pickup in the world, bound
 * to a shared Details entry. ItemDetail copies the entry into the texts and icon, showing either
 * the stored amount or the pickup amount. Use and QuickUse pass a consume request to
 * InventorySystem. When stock is empty, they open a Dialog whose static Yes and No events lead to
 * WatchVideo or BuyItem, and each of those unhooks both handlers. Video rewards, cash buys and
 * store purchases add pickAmount straight to the shared entry and refresh the row. Add is the
 * pickup path: it reports the pick and then destroys this object.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Belderix.Controller;
using Belderix;
using Belderix.Generic;

namespace Belderix.Inventory
{
    public class InventoryItem : MonoBehaviour
    {
        /// <summary>
        /// Holds the UI references plus the entry being shown. detail must be set through SetDetail
        /// or SetPickDetail before either refresh method runs.
        /// </summary>
        [Serializable]
        class ItemDetail
        {
            public Text                     titleText;
            public Text                     ammountText;
            public Text                     ammountTitleText;
            public Image                    iconImage;

            public Details                  detail;

            public void SetDetail() {
                titleText.text              = detail.type.ToString ();
                // The "00" format pads and rounds, so 7.4 shows "07" and 12.6 shows "13".
                ammountText.text            = detail.amount.ToString ("00");
                ammountTitleText.text       = detail.amountTitle;

                iconImage.sprite            = detail.ivSprite;
                iconImage.SetNativeSize ();
                if (detail.amount <= 0) {
                    ammountText.gameObject.SetActive (false);
                    ammountTitleText.gameObject.SetActive (false);
                } else {
                    ammountText.gameObject.SetActive (true);
                    ammountTitleText.gameObject.SetActive (true);

                }

            }

            /// <summary>
            /// This is the pickup view. It shows pickAmount instead of the stock and, unlike
            /// SetDetail, keeps the icon's current size.
            /// </summary>
            public void SetPickUpDetail() {
                titleText.text              = detail.type.ToString ();
                ammountText.text            = detail.pickAmount.ToString ("00");
                ammountTitleText.text       = detail.amountTitle;

                iconImage.sprite            = detail.ivSprite;

                if (detail.pickAmount <= 0) {
                    ammountText.gameObject.SetActive (false);
                    ammountTitleText.gameObject.SetActive (false);
                } else {
                    ammountText.gameObject.SetActive (true);
                    ammountTitleText.gameObject.SetActive (true);

                }

            }
        }

        [SerializeField]
        ItemDetail itemDetail;

        /// <summary>
        /// Needs the entry to be picked or purchased. It consumes when stock is positive or the
        /// entry is reusable. Otherwise only entries flagged isWatchVideo open the offer, and the
        /// rest do nothing.
        /// </summary>
        public void Use() {

            if (IsAvailable()) {
                if (getTotalAmount() > 0 || isReuse()) {
                    InventorySystem.Instance.OnInventoryItemUse (getType(), getUseAmount());
                }else {
                    if (isWatchVideo ()) {
                        Dialog.YesButton += WatchVideo;
                        Dialog.NoButton += BuyItem;
                        Dialog.Instance.Show (getType ().ToString () + " Not Available", "Watch Video", "Buy :" + itemDetail.detail.priceInCash.ToString ("00") + " $", "Watch video and get reward or Buy from cash", itemDetail.detail.ivSprite, true);
                    } 
             }
            }
        }

        /// <summary>
        /// Skips the availability and reuse checks. Whenever stock is zero or less, it opens the
        /// offer, titled with amountTitle instead of the type name.
        /// </summary>
        public void QuickUse() {

            if (getTotalAmount() > 0 ) {
                InventorySystem.Instance.OnInventoryItemUse (getType(), getUseAmount());
            }else {
                
                Dialog.YesButton += WatchVideo;
                Dialog.NoButton += BuyItem;
                Dialog.Instance.Show (itemDetail.detail.amountTitle + " Not Available", "Watch Video", "Buy :" + itemDetail.detail.priceInCash.ToString ("00") + " $", "Watch video and get reward or Buy from cash", itemDetail.detail.ivSprite, true);
                    
            }
        }

        /// <summary>
        /// The dialog handlers are unhooked on both paths, so OK on the no-video notice buys
        /// nothing.
        /// </summary>
        void WatchVideo() {
            if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo()) {
                Dialog.Instance.getActivePopup().SetActive(false);
                // Removing before adding keeps a single subscription if WatchVideo runs again
                // before the callback arrives.
                AdsManager.Instance.OnRewardedVideoCallBack -= WatchVideoCallBack;
                AdsManager.Instance.OnRewardedVideoCallBack += WatchVideoCallBack;
				// The reward argument is pickAmount truncated, for example 2.9 becomes 2.
				// WatchVideoCallBack ignores that argument and credits the full pickAmount.
				AdsManager.Instance.ShowRewardedVideo(RewardType.InventoryItem,( int)(itemDetail.detail.pickAmount));
                Dialog.NoButton -= BuyItem;
                Dialog.YesButton -= WatchVideo;
            } else {
                Dialog.Instance.getActivePopup().SetActive(false);
                Dialog.Instance.Show("Video Not Available !", null, "OK", " Check your internet connection and try again ..", null, false);
                Dialog.NoButton -= BuyItem;
                Dialog.YesButton -= WatchVideo;
            }
        }

        /// <summary>
        /// Unsubscribes first, so each request credits at most once. Only a completed video of the
        /// InventoryItem type adds stock.
        /// </summary>
        void WatchVideoCallBack(RewardVideoResults result, RewardType type, int reward) {
            AdsManager.Instance.OnRewardedVideoCallBack -= WatchVideoCallBack;
            if (result == RewardVideoResults.Completed && type == RewardType.InventoryItem) {
                // Credits the shared entry directly rather than through InventoryDetail.PickItem,
                // so picked and the row's sibling position stay unchanged.
                itemDetail.detail.amount    += itemDetail.detail.pickAmount;
                itemDetail.SetDetail ();
                Dialog.Instance.Show ("Congratulations !", null, "OK", itemDetail.detail.pickAmount + " Is Added in Your Inventory", itemDetail.detail.ivSprite, true);
            }
        }

        /// <summary>
        /// Needs the main menu manager. With cash 50 and price 30, it adds pickAmount and consumes
        /// 30. With cash 20, it opens the in-app store instead. Both dialog handlers are removed on
        /// every path, even when the manager is null.
        /// </summary>
        void BuyItem() {
            if (InventorySystem.Instance.getMainMenuManager != null) {
                print ("Buy Item :");
                if (InventorySystem.Instance.getMainMenuManager.GetTotalCashCount() >= itemDetail.detail.priceInCash) {
                    itemDetail.detail.amount    += itemDetail.detail.pickAmount;
                    InventorySystem.Instance.getMainMenuManager.consumeCash (itemDetail.detail.priceInCash);
                    itemDetail.SetDetail ();
                    Dialog.Instance.Show ("Congratulations !", null, "OK", itemDetail.detail.pickAmount + " Is Added in Your Inventory", null, false);
                }
                else {
                    GameController.Instance.uiController.ShowInAppStore();
                }
            }
            Dialog.NoButton -= BuyItem;
            Dialog.YesButton -= WatchVideo;
        }
       
        void InAppPurchase() {
            if (AdsManager.Instance) {
                AdsManager.Instance.OnItemPurchased         += BuyButtonCallBack;
                AdsManager.Instance.PurchaseProduct(itemDetail.detail.inappSKU);
            }
        }

        /// <summary>
        /// Closes the popup and credits only a successful purchase of this entry's SKU. Setting
        /// purchased makes IsAvailable true from then on. The handler is removed whatever the
        /// result.
        /// </summary>
        void BuyButtonCallBack(bool result, string sku) {
            Dialog.Instance.getActivePopup ().SetActive(false);
            if (result && sku == itemDetail.detail.inappSKU) {
                itemDetail.detail.purchased = true;
                itemDetail.detail.amount    += itemDetail.detail.pickAmount;
                itemDetail.SetDetail ();
                Dialog.Instance.Show ("Congratulations !", null,"OK", " You Have been successfuly purchase the product", itemDetail.detail.ivSprite, true);
            }
            AdsManager.Instance.OnItemPurchased -= BuyButtonCallBack;
        }

        /// <summary>
        /// Pickup path: reports pickAmount to InventorySystem and applies it at once for
        /// direct-apply entries. It then destroys this GameObject, so nothing may call this
        /// component afterwards.
        /// </summary>
        public void Add() {
            InventorySystem.Instance.OnInventoryItemPick (getType(), itemDetail.detail.pickAmount);

            if (isDirectApply()) {
                InventorySystem.Instance.DirectUse (getType (), itemDetail.detail.pickAmount);
            }
            Destroy (gameObject);
        }

        public InventoryType getType() {
            return itemDetail.detail.type;
        }

        public void SetDetail(Details parameter) {
            itemDetail.detail = parameter;
            itemDetail.SetDetail ();
        }

        public void SetPickDetail(Details parameter) {
            itemDetail.detail = parameter;

            itemDetail.SetPickUpDetail ();
        }

        /// <summary>
        /// Purchased entries count as available even after DropItem clears picked.
        /// </summary>
        bool IsAvailable() {
            if (itemDetail.detail.purchased) {
                return true;
            }
            return itemDetail.detail.picked;
        }

        bool isWatchVideo() {
            return itemDetail.detail.isWatchVideo;
        }

        bool isReuse() {
            return itemDetail.detail.isReuse;
        }

        bool isDirectApply() {
            return itemDetail.detail.isDirectApply;
        }

        /// <summary>
        /// Returns the smaller of stock and pickAmount. With pickAmount 5, stock 3 gives 3 and
        /// stock 12 gives 5.
        /// </summary>
        float getUseAmount() {
            if (getTotalAmount() < itemDetail.detail.pickAmount) {
                return getTotalAmount ();
            }
            return itemDetail.detail.pickAmount;
        }

        float getTotalAmount() {
            return itemDetail.detail.amount;

        }

        string getSKU() {
            return itemDetail.detail.inappSKU;
        }
    }

}
