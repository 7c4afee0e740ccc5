using UnityEngine;

namespace Belderix.Inventory
{
    /// <summary>
    /// Key object: its button shows while the player stands in its trigger.
    /// </summary>
    public class KeySystem : MonoBehaviour
    {
        [SerializeField]
        private GameObject button;

        public void ShowButton(bool show)
        {
            button.SetActive(show);
        }
    }
}
