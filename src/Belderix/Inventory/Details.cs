/*
 * Details holds one inventory entry's Inspector settings and its runtime state. InventoryDetail is
 * a ScriptableObject asset that keeps the list of entries, finds an entry by its InventoryType and
 * changes the entry's picked flag and amount on pick, drop and use. When an entry has a bound
 * InventoryItem row, each change also refreshes that row and moves it among its siblings. The same
 * Details objects are shared with InventoryItem, which credits rewards and purchases into them
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Belderix.Controller;
using Belderix;
using Belderix.Generic;

namespace Belderix.Inventory
{
    [System.Serializable]
    public class Details
    {
        [SerializeField]
        string                  name;
        /// <summary>
        /// type is the lookup key for getCurrentDetail. If two entries share a type, only the first
        /// one in ivList is ever found.
        /// </summary>
        public InventoryType    type;

        [HideInInspector]
        public  bool            IsShowDetail;

        [Tooltip("In App Sku")]
        public  string          inappSKU;

        [Tooltip("Inventory item type.")]
        public int              weaponIndex;
        public WeaponGroup      weaponGroup;
        public string           weaponShortDetails;
        public float            damageValue;
        public int              ammoPerClip;

        public int              priceInCash;

        [Tooltip("Inventory item  group :means yeh kis group ka item hai like :survival or Weapon  ")]
        public InventoryGroup   uiGroup;

        /// <summary>
        /// picked and purchased each make an item usable in InventoryItem.IsAvailable. OnEnable
        /// clears picked but never purchased.
        /// </summary>
        [Tooltip("Inventory item  Picked :means yeh  us wakt true ho ga jub weapon purchase hai ya pick kia hai.. ")]
        public bool             picked;

        [Tooltip("Inventory item  Purchased :means jb hum is ko true krain ge is yeh inventory men automatic add ho jae ga.. ")]
        public bool             purchased;

        public bool             isReuse;
        public bool             isDirectApply;
        public bool             isWatchVideo;

        [HideInInspector]
        public bool             isAmount;

        public string           amountTitle;

        /// <summary>
        /// Range bounds Inspector editing only. PickItem and the rewards in InventoryItem add to
        /// amount without a cap, so 95 plus a pick of 10 stores 105.
        /// </summary>
        [Range(0f,  100f)]
        public float            amount;
        [Range(0f, 100f)]
        public float            pickAmount;

        public Sprite           ivSprite;

        /// <summary>
        /// This is the UI row bound to the entry. While it is null, PickItem, DropItem and UseItem
        /// change data only.
        /// </summary>
        [HideInInspector]
        public InventoryItem    inventoryItem;
    }

    [CreateAssetMenu(fileName = "InventoryDetail", menuName = "InventoryDetail", order = 5)]
    public class InventoryDetail : ScriptableObject
    {
        public List<Details> ivList;

        /// <summary>
        /// On load, an entry that is empty and not purchased loses picked. For example, amount 0
        /// with purchased false becomes unpicked, while amount 5 keeps its flag.
        /// </summary>
        void OnEnable() {
            foreach (Details t in ivList) {
                if (t.amount <= 0 && !t.purchased) {
                    t.picked = false;
                }
            }
        }

        /// <summary>
        /// Marks the entry picked and adds to its stock, for example 3 plus 5 gives 8. It then
        /// shows the row, enables its button and moves it to the first sibling position. The row is
        /// refreshed even when it has no Button.
        /// </summary>
        public void PickItem(InventoryType type, float ammount) {
            Details detail = getCurrentDetail (type);
            if (detail != null) {
                detail.picked = true;
                detail.amount += ammount;

                if (detail.inventoryItem) {
                    Button btn = detail.inventoryItem.GetComponent<Button>();

                    if (btn) {
                        detail.inventoryItem.gameObject.SetActive (detail.picked);
                        btn.interactable = detail.picked;
                        btn.gameObject.transform.SetAsFirstSibling ();
                    }
                    detail.inventoryItem.SetDetail (detail);
                }
            }
        }

        /// <summary>
        /// Dropping hides the row but keeps amount. A later PickItem adds to the old stock.
        /// </summary>
        public void DropItem(InventoryType type) {
            Details detail = getCurrentDetail (type);
            if (detail != null) {
                detail.picked = false;
                if (detail.inventoryItem) {
                    detail.inventoryItem.gameObject.SetActive (false);
                }
            }
        }

        /// <summary>
        /// Subtracts the used amount and then moves the row to the last sibling position. The floor
        /// at zero applies only when a row is bound: amount 2 used by 5 stores 0 with a row and -3
        /// without one.
        /// </summary>
        public void UseItem(InventoryType type, float ammount) {
            Details detail = getCurrentDetail (type);
            if (detail != null) {

                detail.amount   -=  ammount;

                if (detail.inventoryItem) {

                    if (detail.amount < 0) {
                        detail.amount = 0;
                    }

                    detail.inventoryItem.gameObject.transform.SetAsLastSibling ();
                    detail.inventoryItem.SetDetail (detail);
                }
            }
        }

        /// <summary>
        /// This is a linear scan that returns the first match, or null for an unknown type. The
        /// callers above then do nothing.
        /// </summary>
        public Details getCurrentDetail(InventoryType _type) {
            for (int i = 0; i < ivList.Count; i++) {
                if (ivList[i].type == _type) {
                    return ivList [i];
                }
            }
            return null;
        }
    }

}
