using System.Collections;
using Belderix.Mission;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Bomb
{
    /// <summary>
    /// Enemy bomb of a defuse mission: counts down on scaled time and fails the game at zero,
    /// unless its defuse button is pressed first.
    /// </summary>
    public class PlantedBombBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Button defuseButton;

        private void Awake()
        {
            defuseButton.onClick.AddListener(() => { OnDefuseButtonClick(); });
        }

        /// <summary>
        /// Starts the countdown; a second call restarts it.
        /// </summary>
        public void PlantingMission(float seconds)
        {
            StopAllCoroutines();
            StartCoroutine(Countdown(seconds));
        }

        public void ShowButton(bool show)
        {
            defuseButton.gameObject.SetActive(show);
        }

        private IEnumerator Countdown(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            GameController.Instance.OnGameFailed();
        }

        private void OnDefuseButtonClick()
        {
            StopAllCoroutines();
            MissionHandler.Instance.UpdateMission(MissionType.BombDefuse);
            ShowButton(false);
        }
    }
}
