/*
 * Runs the timed side-mission cycle. Awake gathers every configured bomb-plant, bomb-defuse,
 * sniper and rescue mission into one list. StartCounter turns enemy waves back on, waits
 * nextMissionTime and then offers the nearest incomplete mission through the shared Dialog.
 * Accepting turns waves off, shows default pickups, resets the mission's objects and hands its
 * details to the mission UI; declining restarts the countdown. Game objects report progress
 * through UpdateMission with their mission type, and only reports matching the accepted mission
 * count. hasMission is also read by GameArea.
 */
using Belderix.Achievements;
using Belderix.Bomb;
using Belderix.Controller;
using Belderix.Statistics;
using Belderix.Waves;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Belderix.Mission
{
    public class MissionHandler : MonoBehaviour
    {
        [Header("---------Common---------")]
        public bool hasMission;

        /// <summary>
        /// Seconds of scaled game time between StartCounter and the next mission offer.
        /// </summary>
        [SerializeField]
        private float nextMissionTime = 100;
        [SerializeField]
        private MissionUIDetail missionDetail;

        /// <summary>
        /// Guards against a second countdown starting while one is already waiting.
        /// </summary>
        private bool isCounterStart;

        private List<Mission> totalMission = new List<Mission>();
        /// <summary>
        /// Missions whose target is this close to the player, or closer, are skipped when the next
        /// one is chosen.
        /// </summary>
        [SerializeField]
        private float minMissionDist = 120;
        /// <summary>
        /// Toggled opposite to the wave handler: shown during missions and hidden while waves run.
        /// </summary>
        [SerializeField]
        private GameObject defaultPickups;

        /// <summary>
        /// Assigned at the end of Awake, after the mission list is built.
        /// </summary>
        public static MissionHandler Instance;
        [Header("---------Current Mission---------")]
        public Mission currentMission;

        [Header("---------BOMB Planting Missions---------")]
        [SerializeField]
        private List<BombPlant> PlantingMission;

        [Header("---------BOMB Defuse Missions---------")]
        [SerializeField]
        private List<BombDefuse> DefusingMission;

        [Header("---------Sniper Enemy Missions---------")]
        [SerializeField]
        private List<SniperEnemy> sniperMissions;

        [Header("---------Hostage Rescue Missions---------")]
        [SerializeField]
        private List<Rescue> rescueMission;

        private Transform myPlayer;
        /// <summary>
        /// Number of missions gathered in Awake; the distance fallback is tried only while
        /// completedCount is below it.
        /// </summary>
        [SerializeField]
        private int maxCount;
        public int completedCount;
        private void Awake()
        {
            GameController.Instance.missionHandler = this;

            // Set() stamps each mission's type and name before it joins totalMission, so the type
            // matches what UpdateMission callers pass.
            foreach (BombPlant m in PlantingMission)
            {
                m.Set();
                totalMission.Add(m);
            }

            foreach (BombDefuse m in DefusingMission)
            {
                m.Set();
                totalMission.Add(m);
            }

            foreach (SniperEnemy m in sniperMissions)
            {
                m.Set();
                totalMission.Add(m);
            }

            foreach (Rescue m in rescueMission)
            {
                m.Set();
                totalMission.Add(m);
            }
            maxCount = totalMission.Count;
            completedCount = 0;

            Instance = this;
        }

        private void Start()
        {
            // Random.Range with int bounds excludes 5, so the starting type is 1 to 4.
            currentMission.type = (MissionType)Random.Range(1, 5);
            myPlayer = GameController.Instance.fpsPlayer.transform;
        }

        public void StartCounter()
        {
            // Wave enemies come back and the default pickups hide while no mission runs.
            if (GameController.Instance.wavesHandler)
            {
                GameController.Instance.wavesHandler.gameObject.SetActive(true);
                DefaultPickUps(false);
            }
            // Writes the next type in the cycle onto whatever object currentMission holds at this
            // moment.
            currentMission.type = (MissionType)getMissionIndex((int)currentMission.type);
            hasMission = false;
            if (!hasMission && !isCounterStart)
            {
                // Set before the coroutine starts, so a repeated call during the wait starts
                // nothing new.
                isCounterStart = true;
                StartCoroutine(_StartCounter());
            }
        }

        public void DefaultPickUps(bool isTrue)
        {
            if (defaultPickups)
            {
                defaultPickups.SetActive(isTrue);
            }
        }

        private IEnumerator _StartCounter()
        {
            // The countdown begins only once the game is unpaused.
            yield return new WaitUntil(() => GameController.Instance.IsPaused == false);

            yield return new WaitForSeconds(nextMissionTime);
            // Picks the nearest incomplete mission that lies farther away than minMissionDist.
            currentMission = getRandomMission();
            // If nothing lies beyond the minimum distance, the minimum is dropped to 0 permanently
            // and the search retried once; with every mission complete, or none within reach,
            // currentMission stays null.
            if (completedCount < maxCount && currentMission == null)
            {
                minMissionDist = 0f;
                currentMission = getRandomMission();
            }

            if (currentMission != null)
            {
                // Dialog's Yes and No handlers are static events. Both handlers remove both
                // subscriptions, so only one choice is acted on for this offer.
                Dialog.NoButton += NoButtonClick;
                Dialog.YesButton += StartMission;
                Dialog.Instance.Show("Mission :" + currentMission.name, "Start", "No", "Check Your Mission In Map and Complete in Time", null, true);
            }
            else
            {
                print("Random Mission is Empty");
            }
            // Cleared after the offer is shown, so declining can start a fresh countdown.
            isCounterStart = false;

            StopCoroutine(_StartCounter());
        }

        private int getMissionIndex(int current)
        {
            // Values of 4 or more wrap to 1 and anything lower moves up one: 0 becomes 1 and 3
            // becomes 4.
            if (current >= 4)
                return 1;
            return current + 1;
        }

        private Mission getRandomMission()
        {
            // Missions 5000 units or more away are never chosen.
            float dist = 5000f;
            Mission m = null;

            foreach (Mission ms in totalMission)
            {
                // Completed missions are never offered again.
                if (!ms.isMissionCompleted)
                {
                    float val = Vector3.Distance(ms.getTarget().position, myPlayer.position);
                    print("temp Distance :" + val + "  Mission Distance :" + dist);
                    // Keeps the closest candidate: with minMissionDist 120 and targets at 80, 150
                    // and 300, the mission at 150 wins.
                    if (val < dist && val > minMissionDist)
                    {
                        dist = val;
                        m = ms;
                    }
                }
            }

            return m;
        }

        private void StartMission()
        {
            // Waves stop and default pickups appear for the duration of the mission.
            if (GameController.Instance.wavesHandler)
            {
                GameController.Instance.wavesHandler.gameObject.SetActive(false);
                DefaultPickUps(true);
            }
            hasMission = true;
            // Reactivates the mission's objects and sets its progress back to 0 before the UI
            // reads it.
            currentMission.SetMission();

            // The UI receives the progress counter as minNumber and the current target from
            // getTarget.
            missionDetail.StartMission(new MissionDetail
            {
                missionTime = currentMission.missionTime,
                missionTitle = currentMission.type.ToString(),
                iconSprite = GameController.Instance.gameData.getMissionIcon((int)currentMission.type),
                isIncremented = currentMission.isIncremented,
                maxNumber = currentMission.maxValue,
                minNumber = currentMission.currentValue,
                targetObject = currentMission.getTarget()
            });
            // Hides the offer dialog once the mission is set up.
            Dialog.Instance.getActivePopup().SetActive(false);

            Dialog.NoButton -= NoButtonClick;
            Dialog.YesButton -= StartMission;
        }

        private void NoButtonClick()
        {
            Dialog.NoButton -= NoButtonClick;
            Dialog.YesButton -= StartMission;
            // A blank mission of type None takes StartCounter's cycling (type 1 next), so the
            // declined mission keeps its own type for a later offer.
            currentMission = new Mission();
            StartCounter();
        }

        public void UpdateMission(MissionType type)
        {
            // Reports are ignored when no mission has been accepted or when the type differs, such
            // as a hostage freed during a bomb mission.
            if (hasMission && currentMission.type == type)
            {
                currentMission.UpdateMission();
                print("cur value" + currentMission.currentValue);

                // Updates send progress and the next target, but no title, icon or time.
                missionDetail.UpdateMission(new MissionDetail
                {
                    isIncremented = currentMission.isIncremented,
                    maxNumber = currentMission.maxValue,
                    minNumber = currentMission.currentValue,
                    targetObject = currentMission.getTarget()
                });
            }
        }

        /// <summary>
        /// Holds the shared progress state of a mission; subclasses supply the objects, the target
        /// and the side effects of each update.
        /// </summary>
        [System.Serializable]
        public class Mission
        {
            [HideInInspector]
            public MissionType type;

            [Range(1, 500)]
            public float missionTime = 30f;
            [Range(0, 10)]
            public int currentValue;
            [Range(1, 10)]
            public int maxValue = 1;
            [HideInInspector]
            public bool isMissionCompleted;

            /// <summary>
            /// When false the first update completes the mission; when true it takes maxValue
            /// updates.
            /// </summary>
            public bool isIncremented;
            public string name = "Bomb";

            public virtual void UpdateMission()
            {
                // Incremented with maxValue 3, updates one and two return early and the third
                // marks the mission complete.
                currentValue += 1;
                if (isIncremented && currentValue < maxValue)
                    return;
                isMissionCompleted = true;
                Dialog.Instance.Show("Well Done !", null, null, "Mission Completed", null, false);
                print("Mission Completed");
                if (AdsManager.Instance)
                {
                    // Reported as the name plus a two-digit count, for example "Rescue Mission
                    // /03:03".
                    AdsManager.Instance.SetEvent(name + " /" + currentValue.ToString("00") + ":" + maxValue.ToString("00"));
                }
            }

            public virtual void SetMission()
            {
                // Each start resets progress, so an unfinished mission can be offered again from
                // 0.
                currentValue = 0;
            }

            public virtual Transform getTarget()
            {
                return null;
            }
        }

        /// <summary>
        /// Bomb-planting mission: the player works through bombPlantingSpot in order. On completion
        /// every spot hides, and the bomb-plant achievements and statistics each rise by one.
        /// </summary>
        [System.Serializable]
        protected class BombPlant : Mission
        {
            public List<GameObject> bombPlantingSpot;

            public void Set()
            {
                type = MissionType.BombPlant;
                name = "Bomb Plant Mission";
            }

            /// <summary>
            /// The check runs before base increments, so it counts the update in progress: with
            /// maxValue 3 the spots hide on the update that moves currentValue from 2 to 3.
            /// </summary>
            public override void UpdateMission()
            {
                if (!isIncremented || currentValue + 1 >= maxValue)
                {
                    foreach (GameObject g in bombPlantingSpot)
                    {
                        if (g != null)
                        {
                            g.SetActive(false);
                        }
                    }

                    GameController.Instance.menuManager.UpdateAchievements(Achievements.Type.BombPlant, 1);
                    GameController.Instance.menuManager.UpdateStatistics(Statistics.Type.BombPlant, 1);
                }
                base.UpdateMission();
            }

            /// <summary>
            /// The target advances with progress: with two spots, currentValue 1 gives the second
            /// spot and 2 gives null.
            /// </summary>
            public override Transform getTarget()
            {
                if (currentValue < bombPlantingSpot.Count)
                    return bombPlantingSpot[currentValue].transform;
                return null;
            }

            public override void SetMission()
            {
                // Shows all spots again, including ones hidden by an earlier completion.
                for (int i = 0; i < bombPlantingSpot.Count; i++)
                {
                    if (bombPlantingSpot[i] != null)
                    {
                        bombPlantingSpot[i].SetActive(true);
                    }
                }
                base.SetMission();
            }
        }

        /// <summary>
        /// Bomb-defusing mission over bombDefuseSpot in order; its completion check and its rewards
        /// follow the same pattern as bomb planting.
        /// </summary>
        [System.Serializable]
        protected class BombDefuse : Mission
        {
            public List<GameObject> bombDefuseSpot;

            private PlantedBombBehaviour currentBombBehavior;

            public void Set()
            {
                type = MissionType.BombDefuse;
                name = "Bomb Defuse Mission";
            }

            public override void UpdateMission()
            {
                if (!isIncremented || currentValue + 1 >= maxValue)
                {
                    foreach (GameObject g in bombDefuseSpot)
                    {
                        if (g != null)
                        {
                            g.SetActive(false);
                        }
                    }

                    GameController.Instance.menuManager.UpdateAchievements(Achievements.Type.BombDefuse, 1);
                    GameController.Instance.menuManager.UpdateStatistics(Statistics.Type.BombDefuse, 1);
                }
                base.UpdateMission();
            }

            public override Transform getTarget()
            {
                if (currentValue < bombDefuseSpot.Count)
                    return bombDefuseSpot[currentValue].transform;
                return null;
            }

            public override void SetMission()
            {
                for (int i = 0; i < bombDefuseSpot.Count; i++)
                {
                    if (bombDefuseSpot[i] != null)
                    {
                        // Only spots carrying a PlantedBombBehaviour are shown and armed with
                        // missionTime; the rest are left as they are. The field ends up holding
                        // the last such bomb.
                        currentBombBehavior = bombDefuseSpot[i].GetComponent<PlantedBombBehaviour>();
                        if (currentBombBehavior)
                        {
                            bombDefuseSpot[i].SetActive(true);
                            currentBombBehavior.PlantingMission(missionTime);
                        }
                    }
                }
                base.SetMission();
            }
        }

        /// <summary>
        /// Sniper mission over sniperObjects; completion hides them and raises achievements but
        /// records no statistics.
        /// </summary>
        [System.Serializable]
        protected class SniperEnemy : Mission
        {
            public List<GameObject> sniperObjects;

            public void Set()
            {
                type = MissionType.SniperEnemy;
                name = "Sniper Enemy";
            }

            public override void UpdateMission()
            {
                if (!isIncremented || currentValue + 1 >= maxValue)
                {
                    foreach (GameObject g in sniperObjects)
                    {
                        if (g != null)
                        {
                            g.SetActive(false);
                        }
                    }
                    GameController.Instance.menuManager.UpdateAchievements(Achievements.Type.SniperEnemy, 1);
                }
                base.UpdateMission();
            }

            public override Transform getTarget()
            {
                // Uses the same indexed target as the bomb missions.
                if (currentValue < sniperObjects.Count)
                    return sniperObjects[currentValue].transform;
                return null;
            }

            public override void SetMission()
            {
                for (int i = 0; i < sniperObjects.Count; i++)
                {
                    if (sniperObjects[i] != null)
                    {
                        sniperObjects[i].SetActive(true);
                    }
                }
                base.SetMission();
            }
        }

        /// <summary>
        /// Hostage mission over hostageRescues; its target follows progress the same way as in the
        /// other missions.
        /// </summary>
        [System.Serializable]
        protected class Rescue : Mission
        {
            public List<GameObject> hostageRescues;

            public void Set()
            {
                type = MissionType.HostageRescue;
                name = "Rescue Mission";
            }

            public override Transform getTarget()
            {
                if (currentValue < hostageRescues.Count)
                    return hostageRescues[currentValue].transform;
                return null;
            }

            public override void UpdateMission()
            {
                // Checks completion after base runs, so hostages are freed on the completing update.
                base.UpdateMission();
                if (isMissionCompleted)
                {
                    foreach (GameObject g in hostageRescues)
                    {
                        if (g != null)
                        {
                            // Each hostage is released through its child HostageRescue component,
                            // which ignores hostages that are already freed.
                            g.GetComponentInChildren<HostageRescue>().Rescue();
                        }
                    }
                    GameController.Instance.menuManager.UpdateAchievements(Achievements.Type.RescueMission, 1);
                    GameController.Instance.menuManager.UpdateStatistics(Statistics.Type.RescueMission, 1);
                }
            }

            public override void SetMission()
            {
                // Re-enables the hostage objects before progress resets.
                foreach (GameObject g in hostageRescues)
                {
                    if (g != null)
                    {
                        g.SetActive(true);
                    }
                }
                base.SetMission();
            }
        }
    }

    /// <summary>
    /// Plain data handed to the mission UI: minNumber carries the current progress and targetObject
    /// the next goal.
    /// </summary>
    public class MissionDetail
    {
        public bool isIncremented;
        public Sprite iconSprite;
        public Transform targetObject;
        public float missionTime = 30f;
        public string missionTitle = "Mission 1";
        public int maxNumber = 1;
        public int minNumber = 1;
    }
}
