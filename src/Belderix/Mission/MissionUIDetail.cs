/*
 * Drives one mission's on-screen panel: title, icon, progress counter, a countdown and the
 * distance to a target. StartMission fills the panel and starts the countdown coroutine. The
 * coroutine calls Timer every frame, which redraws the time and distance until time runs out.
 * UpdateMission either redraws the counter or, when the mission is done, hides the panel and
 * reports to MissionHandler. When time runs out, the game pauses and a Dialog offers a rewarded
 * video to continue or ending the mission. Ending, or letting a 10-second UI timer expire, fails
 * the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belderix;
using Belderix.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Mission
{
    public class MissionUIDetail : MonoBehaviour
    {

        /// <summary>
        /// When set, the panel hides itself once time reaches zero or the counter reaches its
        /// maximum.
        /// </summary>
        [SerializeField] bool isOneText;
        /// <summary>
        /// True while a countdown runs. StartTime ignores calls while it is set.
        /// </summary>
        [SerializeField] bool isMissionStart;

        [Header("------------Timer----------")]
        [Space]
        [SerializeField] Text timerText;
        TimeSpan timeSpan;

        [Header("------------Counter----------")]
        [Space]
        [SerializeField] Text counterText;

        [Space]
        [Header("------------Distance----------")]
        [SerializeField] Text distanceText;

        /// <summary>
        /// Distance tracking runs only after StartMission received a target and distanceText is
        /// assigned.
        /// </summary>
        Transform playerTransform;
        Transform targetTransform;
        bool isDistance;
        float _distance;

        [Header("------------Title----------")]
        [Space]
        [SerializeField] Text titleText;

        [Header("------------Icon----------")]
        [Space]
        [SerializeField] Image iconImage;

        /// <summary>
        /// timeDelay is the Time.time at which the countdown began, and currentTime is the seconds
        /// left.
        /// </summary>
        float timeDelay;
        float currentTime;
        float totalTime;

        #region Time

        public void ShowTime(float timeSec)
        {
            timeSpan = TimeSpan.FromSeconds(timeSec);
            // Only the Minutes and Seconds parts are drawn, so 3725 s, which is 1 h 2 min 5 s,
            // shows "02 : 05".
            timerText.text = timeSpan.Minutes.ToString("00") + " : " + timeSpan.Seconds.ToString("00");
            if (isOneText)
            {
                if (timeSec > 0)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void ShowCounter(int currentNo, int maxNo)
        {

            counterText.gameObject.SetActive(true);
            // For example, 2 of 5 shows "2 / 5". Reaching 5 of 5 hides a one-text panel.
            counterText.text = currentNo.ToString("0") + " / " + maxNo.ToString("0");
            if (isOneText)
            {
                if (currentNo >= maxNo)
                {
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(true);
                }
            }
        }

        void ShowDistance()
        {
            if (isDistance)
            {
                // The straight-line distance is drawn rounded, so 12.4 shows "12  m".
                _distance = Vector3.Distance(playerTransform.position, targetTransform.position);
                distanceText.text = _distance.ToString("00") + "  m";
            }

        }

        public void ShowTitle(string title)
        {
            titleText.gameObject.SetActive(true);
            titleText.text = title;
        }

        public void SetIcon(Sprite iconSprite)
        {

            // A null sprite leaves the icon unchanged.
            if (iconSprite != null)
            {
                iconImage.gameObject.SetActive(true);
                iconImage.sprite = iconSprite;
            }

        }

        IEnumerator TimeCounter()
        {
            isMissionStart = true;
            // Waits until the game clock has advanced past zero before recording the start time.
            yield return new WaitUntil(() => Time.time > 0);
            timeDelay = Time.time;

            // WaitUntil calls Timer once per frame. For example, with totalTime 60 started at 10
            // s, at 40 s it draws 30 seconds left, and at 70 s it calls TimeEnd and the wait ends.
            yield return new WaitUntil(() => Timer());
            isMissionStart = false;

            StopCoroutine(TimeCounter());
        }

        bool Timer()
        {
            currentTime = totalTime - (Time.time - timeDelay);
            ShowTime(currentTime);
            ShowDistance();

            if (currentTime <= 0)
            {
                TimeEnd();
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// The parameter shadows the field, which is why this.totalTime is used. A call made while
        /// a countdown runs changes nothing.
        /// </summary>
        void StartTime(float totalTime)
        {
            if (isMissionStart) return;

            this.totalTime = totalTime;
            StopCoroutine(TimeCounter());
            StartCoroutine(TimeCounter());
        }

        #endregion

        #region Start Update Mission

        public void StartMission(MissionDetail detail)
        {
            gameObject.SetActive(true);
            if (detail.isIncremented)
            {
                ShowCounter(detail.minNumber, detail.maxNumber);
            }
            ShowTitle(detail.missionTitle);
            SetIcon(detail.iconSprite);
            StartTime(detail.missionTime);

            if (detail.targetObject != null)
            {
                targetTransform = detail.targetObject;
                playerTransform = GameController.Instance.fpsPlayer.transform;
                if (distanceText != null)
                {
                    isDistance = true;
                }
            }
        }
        public void UpdateMission(MissionDetail detail)
        {
            // The mission completes when it has no counter, or when the counter has reached its
            // maximum, for example 5 of 5.
            if (!detail.isIncremented || detail.maxNumber == detail.minNumber)
            {
                    // Deactivating the GameObject stops its running coroutines in Unity, so the
                    // countdown never clears the flag itself. It is cleared here instead.
                    gameObject.SetActive(false);
                    isMissionStart = false;
                    MissionHandler.Instance.completedCount++;
                    MissionHandler.Instance.StartCounter();
                
            }
            else
            {
                ShowCounter(detail.minNumber, detail.maxNumber);

                if (detail.targetObject != null)
                {
                    targetTransform = detail.targetObject;
                }
            }
        }

        #endregion


        void TimeEnd()
        {
            // A panel with one text was hidden as the time ran out, which ended the countdown
            // before it could clear this flag.
            isMissionStart = false;
            // Pauses the game and starts a 10-second UI timer. If that timer's End event fires
            // first, TimeEnds closes the popup and fails the game.
            GameController.Instance.IsPaused = true;
            GameController.Instance.uiController.End += TimeEnds;
            GameController.Instance.uiController.StartTimer(10f);
            // These handlers are added to static events. EndMission and WatchVideo each remove
            // both of them.
            Dialog.NoButton += EndMission;
            Dialog.YesButton += WatchVideo;
            Dialog.Instance.Show("Time Over", "Wath Video", "End", "Watch Video To Continue Mission ..Hints: Complete Mission task in time ", null, true);

        }

        void TimeEnds()
        {
            Dialog.Instance.getActivePopup().SetActive(false);
            EndMission();
        }

        /// <summary>
        /// Stops the UI timer, unhooks every handler and fails the game.
        /// </summary>
        void EndMission()
        {
            GameController.Instance.uiController.StopTimer();
            GameController.Instance.uiController.End -= TimeEnds;
            GameController.Instance.OnGameFailed();
            Dialog.NoButton -= EndMission;
            Dialog.YesButton -= WatchVideo;
        }

        /// <summary>
        /// When no rewarded video is available, nothing changes. The dialog handlers stay hooked
        /// and the 10-second timer keeps running toward TimeEnds.
        /// </summary>
        void WatchVideo()
        {
            if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo())
            {
                AdsManager.Instance.OnRewardedVideoCallBack += RewardedVideoFinished;
                // The 120 comes back as the callback's value and becomes the new countdown length,
                // so a completed video restarts the clock at "02 : 00".
                AdsManager.Instance.ShowRewardedVideo(RewardType.InventoryItem, 120);

                GameController.Instance.uiController.StopTimer();
                GameController.Instance.uiController.End -= TimeEnds;
                Dialog.NoButton -= EndMission;
                Dialog.YesButton -= WatchVideo;
            }
        }

        /// <summary>
        /// Only a completed video of the inventory-item type restarts the clock, using the reward
        /// value as seconds, and unpauses. Any other result fails the game.
        /// </summary>
        void RewardedVideoFinished(RewardVideoResults result, RewardType type, int value)
        {
            Dialog.Instance.getActivePopup().SetActive(false);
            if (result == RewardVideoResults.Completed && type == RewardType.InventoryItem)
            {
                // Reactivates the panel in case a one-text panel hid itself at zero. StartTime can
                // run because TimeEnd already cleared isMissionStart.
                gameObject.SetActive(true);
                StartTime(value);
                GameController.Instance.IsPaused = false;
            }
            else
            {
                GameController.Instance.OnGameFailed();
            }
            AdsManager.Instance.OnRewardedVideoCallBack -= RewardedVideoFinished;
        }
    }

}
