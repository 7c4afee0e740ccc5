/*
 * Implements the pause panel: Action freezes time after a short delay, and resume only hides the
 * panel. Home and replay also hand off to AdsManager before loading a scene. Sensitivity and sound
 * settings are written straight into the MainMenuManager, and SetSound reapplies the sound state
 * to the icon and the global AudioListener.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.GamePlay
{
    public class Paused : MonoBehaviour
    {
        [SerializeField]
        private Button resumeButton;

        [SerializeField]
        private Button homeButton;

        [SerializeField]
        private Button replayButton;

        [SerializeField]
        private MainMenuManager menuManager;

        [SerializeField]
        private Slider sensitivitySlider;

        [SerializeField]
        private Image soundImage;

        private void Start()
        {
            if (resumeButton)
                resumeButton.onClick.AddListener(() => { OnResumeButtonClick(); });

            if (homeButton)
                homeButton.onClick.AddListener(() => { OnHomeButtonClick(); });

            if (replayButton)
                replayButton.onClick.AddListener(() => { OnReplayButtonClick(); });

            // Applied once at start, so the icon and audio match the stored sound setting before
            // the player touches the toggle.
            SetSound();
        }

        public IEnumerator Action()
        {
            // Waits 0.3 s of scaled time before freezing, which gives the panel a moment to
            // appear.
            yield return new WaitForSeconds(0.3f);
            Time.timeScale = 0f;
            StopCoroutine(Action());
        }

        public void OnResumeButtonClick()
        {
            DeActive();
        }

        public void OnReplayButtonClick()
        {
            DeActive();
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnReplayButton();
                AdsManager.Instance.LoadScene(2);
            }
        }

        public void OnHomeButtonClick()
        {
            DeActive();
            if (AdsManager.Instance)
            {
                AdsManager.Instance.OnHomeButton();
                // Unlike replay, home loads its scene by name rather than by build index.
                AdsManager.Instance.LoadScene("MainMenu");
            }
        }

        /// <summary>
        /// Restores time scale before hiding, so the game, or the scene a button loads, runs at
        /// normal speed.
        /// </summary>
        private void DeActive()
        {
            Time.timeScale = 1f;
            gameObject.SetActive(false);
        }

        public void OnSensitivityValueChanged()
        {
            // Each slider change is copied as is; no clamping happens here.
            menuManager.SensitivityValue = sensitivitySlider.value;
        }

        public void OnSoundButtonClick()
        {
            // The flip is stored on the menu manager first, so SetSound reads the new state.
            menuManager.IsSoundOn = !menuManager.IsSoundOn;

            SetSound();
        }

        private void SetSound()
        {
            soundImage.sprite = menuManager.getSoundIcon(menuManager.IsSoundOn);
            soundImage.SetNativeSize();

            // Audio is paused when the sound is off.
            AudioListener.pause = !menuManager.IsSoundOn;
            AudioListener.volume = menuManager.SoundVolume;
        }
    }
}
