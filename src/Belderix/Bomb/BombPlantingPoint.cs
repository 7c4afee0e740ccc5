using Belderix.Mission;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Bomb
{
    /// <summary>
    /// Spot of a bomb-plant mission: its plant button shows while the player stands in its trigger
    /// and reports a plant to the mission handler.
    /// </summary>
    public class BombPlantingPoint : MonoBehaviour
    {
        [SerializeField]
        private Button plantButton;

        private void Awake()
        {
            plantButton.onClick.AddListener(() => { OnPlantButtonClick(); });
        }

        public void ShowButton(bool show)
        {
            plantButton.gameObject.SetActive(show);
        }

        private void OnPlantButtonClick()
        {
            MissionHandler.Instance.UpdateMission(MissionType.BombPlant);
            ShowButton(false);
        }
    }
}
