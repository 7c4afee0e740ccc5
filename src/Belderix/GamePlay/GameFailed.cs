/*
 * Drives the level-failed pop-up the same way as the completion panel: Action moves the first
 * child to the screen centre, waits and freezes time. The buttons restore time, hide the panel and
 * load a build scene through AdsManager when one is present.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.GamePlay
{
    public class GameFailed : MonoBehaviour
    {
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
            // The centre is in integer pixels: 1920x1080 gives (960, 540), and a height of 1081
            // still gives 540.
            LeanTween.move(transform.GetChild(0).transform.gameObject, new Vector3(Screen.width / 2, Screen.height / 2, 0), 0.25f).setEase(LeanTweenType.easeInOutBack);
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
            // Without an AdsManager nothing loads and the game simply resumes.
            DeActive();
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
