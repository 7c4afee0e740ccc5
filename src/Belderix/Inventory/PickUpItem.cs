using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Inventory
{
    /// <summary>
    /// Pickup in the world: its UI shows while the player stands in its trigger, and its button
    /// adds the pickup's InventoryItem to the inventory.
    /// </summary>
    public class PickUpItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject pickUpUI;

        [SerializeField]
        private Button pickUpButton;

        [SerializeField]
        private InventoryItem inventoryItem;

        private void Awake()
        {
            pickUpButton.onClick.AddListener(() => { OnPickUpButtonClick(); });
        }

        public void PickUpItemUI(bool show)
        {
            pickUpUI.SetActive(show);
        }

        /// <summary>
        /// The UI hides first: Add destroys the pickup, so no trigger exit will hide it later.
        /// </summary>
        private void OnPickUpButtonClick()
        {
            PickUpItemUI(false);
            inventoryItem.Add();
        }
    }
}
