using System;
using System.Collections;
using Belderix.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.UI
{
    /// <summary>
    /// In-game HUD: a countdown that raises End at zero, the kill count, the sprint toggle and the
    /// in-app store.
    /// </summary>
    public class UIController : MonoBehaviour
    {
        public event Action End;

        [SerializeField]
        private Text timerText;

        [SerializeField]
        private Text killCountText;

        [SerializeField]
        private InputControl inputControl;

        [SerializeField]
        private GameObject inAppStore;

        private IEnumerator timer;

        /// <summary>
        /// Counts down on scaled time; a second call restarts the countdown.
        /// </summary>
        public void StartTimer(float seconds)
        {
            StopTimer();
            timerText.gameObject.SetActive(true);
            timer = Countdown(seconds);
            StartCoroutine(timer);
        }

        public void StopTimer()
        {
            if (timer != null)
            {
                StopCoroutine(timer);
                timer = null;
            }
            timerText.gameObject.SetActive(false);
        }

        private IEnumerator Countdown(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end)
            {
                ShowTime(end - Time.time);
                yield return null;
            }
            ShowTime(0f);
            // Cleared before End, so a handler that calls StopTimer does not stop this routine.
            timer = null;
            End?.Invoke();
        }

        /// <summary>
        /// Rounds up to whole seconds, so 9.2 s left shows "00:10" and the last second "00:01".
        /// </summary>
        private void ShowTime(float seconds)
        {
            TimeSpan left = TimeSpan.FromSeconds(Math.Ceiling(seconds));
            timerText.text = left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
        }

        public void ShowKillCount(int kills, int max)
        {
            killCountText.text = kills + " / " + max;
        }

        public void OnSprintButtonClick()
        {
            inputControl.sprintHold = !inputControl.sprintHold;
        }

        public void ShowInAppStore()
        {
            inAppStore.SetActive(true);
        }
    }
}
