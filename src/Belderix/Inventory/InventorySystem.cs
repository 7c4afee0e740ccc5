using Belderix.Generic;
using UnityEngine;

namespace Belderix.Inventory
{
    /// <summary>
    /// In-game inventory: builds one item button per entry of the InventoryDetail asset and routes
    /// picks and uses to that asset.
    /// </summary>
    public class InventorySystem : MonoBehaviour
    {
        public static InventorySystem Instance;

        [SerializeField]
        private MainMenuManager mainMenuManager;

        [SerializeField]
        private InventoryDetail inventoryDetail;

        [SerializeField]
        private InventoryItem itemPrefab;

        [SerializeField]
        private Transform panel;

        public MainMenuManager getMainMenuManager
        {
            get { return mainMenuManager; }
        }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Links each entry to its button, so PickItem and UseItem refresh it; only picked,
        /// purchased or stocked entries are shown.
        /// </summary>
        private void Start()
        {
            foreach (Details detail in inventoryDetail.ivList)
            {
                InventoryItem item = Instantiate(itemPrefab, panel);
                item.SetDetail(detail);
                detail.inventoryItem = item;
                item.gameObject.SetActive(detail.picked || detail.purchased || detail.amount > 0);
            }
        }

        public void OnInventoryItemPick(InventoryType type, float amount)
        {
            inventoryDetail.PickItem(type, amount);
        }

        public void OnInventoryItemUse(InventoryType type, float amount)
        {
            inventoryDetail.UseItem(type, amount);
        }

        public void DirectUse(InventoryType type, float amount)
        {
            inventoryDetail.UseItem(type, amount);
        }
    }
}
