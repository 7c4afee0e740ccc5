/*
 * Drives the level-complete pop-up: Action slides the panel in and then freezes game time. The
 * home and replay buttons restore time and hide the panel, and when an AdsManager exists they hand
 * off to it and load the matching build scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.GamePlay
{
    public class GameCompleted : MonoBehaviour
    {
        [SerializeField]
        private RectTransform popUp;

        [SerializeField]
        private Button homeButton;

        [SerializeField]
        private Button replayButton;

        private void Start()
        {
            if (homeButton)
                homeButton.onClick.AddListener(() => { OnHomeButtonClick(); });

            if (replayButton)
                replayButton.onClick.AddListener(() => { OnReplayButtonClick(); });
        }

        public IEnumerator Action()
        {
            LeanTween.move(popUp, new Vector3(0, 0, 0), 0.25f).setEase(LeanTweenType.easeInOutBack);
            // Waits slightly longer than the 0.25 s slide, so the pop-up settles before time
            // stops.
            yield return new WaitForSeconds(0.3f);
            Time.timeScale = 0f;
            StopCoroutine(Action());
        }

        private void OnReplayButtonClick()
        {
            DeActive();
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnReplayButton();
                AdsManager.Instance.LoadScene(2);
            }
        }

        private void OnHomeButtonClick()
        {
            DeActive();
            // Without an AdsManager the panel only hides and time resumes; no scene loads.
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnHomeButton();
                AdsManager.Instance.LoadScene(1);
            }
        }

        private void DeActive()
        {
            Time.timeScale = 1f;
            gameObject.SetActive(false);
        }
    }
}
