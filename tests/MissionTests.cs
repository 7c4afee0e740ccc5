/*
 * Plays missions inside a level. Offer starts the level with the player at x, presses Start and
 * waits past the 100-second delay, after which the nearest unfinished mission is offered in the
 * shared Popup. Accept answers Yes, and the tests then follow the mission HUD, its spots, the
 * timers and the Achievement_ and Statistic_ counters in PlayerPrefs. Tests that need a counted
 * mission change currentMission on MissionHandler.Instance between the offer and the accept.
 */
using System.Threading.Tasks;
using Belderix.Mission;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MissionTests : GameplayTest
    {
        // Starts the level with the player at x, presses Start and waits out the offer delay.
        private static void Offer(float x)
        {
            StartLevel();
            GameController.Instance.fpsPlayer.transform.position = new Vector3(x, 0f, 0f);
            Click(Ui("StartMessage"), "Start");
            // 100.1 seconds gets just past the 100-second offer delay.
            Engine.RunSeconds(100.1f);
        }

        private static void Accept()
        {
            Click(Popup, "Yes");
            // Two frames let the mission set up its HUD and spot.
            Engine.RunFrames(2);
        }

        /// <summary>
        /// Nothing shows at 99.9 seconds, and at 100.1 the bomb plant offer appears. One second
        /// after Yes, wave spawning is off and the HUD shows a 29-second timer and a distance of
        /// 150 m.
        /// </summary>
        [Fact]
        public void StartOffersTheNearestMissionAfterTheDelayAndYesFillsTheHud()
        {
            StartLevel();
            Click(Ui("StartMessage"), "Start");
            Engine.RunSeconds(99.9f);
            Assert.False(Popup.activeSelf);
            Engine.RunSeconds(0.2f);
            Assert.Equal("Mission :Bomb Plant Mission", Text(Popup, "Title"));
            Assert.False(Child(Popup.transform, "Icon").activeSelf);

            Click(Popup, "Yes");
            Engine.RunSeconds(1f);
            GameObject hud = Ui("MissionUIDetail");
            Assert.False(Popup.activeSelf);
            Assert.True(hud.activeSelf && Spot("PlantingMission", "bombPlantingSpot").activeSelf);
            Assert.Equal("BombPlant", Text(hud, "titleText"));
            Assert.Same(Scenes.GameData.getMissionIcon(1), Child(hud.transform, "Icon").GetComponent<Image>().sprite);
            Assert.Equal("00 : 29", Text(hud, "timerText"));
            Assert.Equal("150  m", Text(hud, "distanceText"));
            Assert.False(GameController.Instance.wavesHandler.gameObject.activeSelf);
        }

        /// <summary>
        /// While the mission runs, the warning shrinks and returns to full size within about 0.98
        /// seconds. After planting, no further scale tweens are logged.
        /// </summary>
        [Fact]
        public void HudWarningPulsesEvery0_8SecondsWhileTheMissionRuns()
        {
            Offer(0f);
            Accept();
            GameObject warning = Child(Ui("MissionUIDetail").transform, "Warning");
            Engine.RunSeconds(0.78f);
            Assert.InRange(warning.transform.localScale.x, 0.6f, 0.99f);
            Engine.RunSeconds(0.2f);
            Assert.Equal(Vector3.one, warning.transform.localScale);

            Click(Spot("PlantingMission", "bombPlantingSpot"), "PlantButton");
            int pulses = Count("LeanTween.scale Warning");
            Engine.RunSeconds(2f);
            Assert.Equal(pulses, Count("LeanTween.scale Warning"));
        }

        /// <summary>
        /// A player at 0 is offered planting, one at 330 defusing. The button completes the mission
        /// and counts its achievement and statistic once. The notice closes after about 2 seconds,
        /// and 100 seconds later the other bomb mission is offered.
        /// </summary>
        [Theory]
        [InlineData(0f, "PlantingMission", "bombPlantingSpot", "PlantButton", "BombPlant", "Bomb Defuse")]
        [InlineData(330f, "DefusingMission", "bombDefuseSpot", "DefuseButton", "BombDefuse", "Bomb Plant")]
        public void BombButtonCompletesItsMission(float x, string list, string objects, string button, string type, string next)
        {
            Offer(x);
            Accept();
            GameObject spot = Spot(list, objects);
            Enter(spot);
            Click(spot, button);

            Assert.Equal("Well Done !", Text(Popup, "Title"));
            Assert.False(Child(Popup.transform, "Yes").activeSelf || Child(Popup.transform, "No").activeSelf);
            Assert.False(spot.activeSelf || Ui("MissionUIDetail").activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("Achievement_" + type));
            Assert.Equal(1, PlayerPrefs.GetInt("Statistic_" + type));
            Engine.RunSeconds(1.9f);
            Assert.True(Popup.activeSelf);
            Engine.RunSeconds(0.2f);
            Assert.False(Popup.activeSelf);
            Engine.RunSeconds(98f);
            Assert.Equal("Mission :" + next + " Mission", Text(Popup, "Title"));
            Assert.False(Ui("GameFailed").activeSelf);
        }

        /// <summary>
        /// Two defuses are needed, so one defuse leaves the bomb in place. After 30 seconds the
        /// game fails only when that one defuse was not made.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PlantedBombThatRunsOutFailsTheGameUnlessDefused(bool defuse)
        {
            Offer(330f);
            // Two bombs to defuse: the first defuse leaves the bomb in place.
            MissionHandler.Instance.currentMission.isIncremented = true;
            MissionHandler.Instance.currentMission.maxValue = 2;
            Accept();
            GameObject bomb = Spot("DefusingMission", "bombDefuseSpot");
            if (defuse)
            {
                Enter(bomb);
                Click(bomb, "DefuseButton");
            }
            Engine.RunSeconds(29.9f);
            Assert.False(Ui("GameFailed").activeSelf);
            Engine.RunSeconds(0.2f);
            Assert.Equal(!defuse, Ui("GameFailed").activeSelf);
        }

        [Theory]
        [InlineData("Yes")]
        [InlineData("No")]
        public void ReplayDropsTheDialogHandlersOfTheLastGame(string answer)
        {
            Offer(330f);
            Accept();
            // At 330 the defuse mission runs out after 30 seconds and fails the game, which brings
            // up GameFailed and its Replay.
            Engine.RunSeconds(30.1f);
            Click(Ui("GameFailed"), "Replay");
            Engine.RunFrames(3);

            Click(Ui("StartMessage"), "Start");
            Engine.RunSeconds(100.1f);
            // The last game's time-over question would fail the game or show a video.
            Click(Popup, answer);
            Engine.RunFrame();
            Assert.False(Ui("GameFailed").activeSelf || Logged("RewardBasedVideoAd rewarded-video Show"));
        }

        /// <summary>
        /// A counted mission shows 0 / 2, then 1 / 2 with no achievement yet, and ends on the
        /// second update. The sniper mission stores no statistic.
        /// </summary>
        [Theory]
        [InlineData(0f, MissionType.BombPlant, "BombPlant", "BombPlant")]
        [InlineData(330f, MissionType.BombDefuse, "BombDefuse", "BombDefuse")]
        [InlineData(-100f, MissionType.SniperEnemy, "SniperEnemy", null)]
        [InlineData(380f, MissionType.HostageRescue, "RescueMission", "RescueMission")]
        public void CountedMissionCompletesOnItsLastUpdate(float x, MissionType type, string achievement, string statistic)
        {
            Offer(x);
            MissionHandler handler = MissionHandler.Instance;
            handler.currentMission.isIncremented = true;
            handler.currentMission.maxValue = 2;
            Accept();
            GameObject hud = Ui("MissionUIDetail");
            Assert.Equal("0 / 2", Text(hud, "counterText"));

            handler.UpdateMission(type);
            Assert.Equal("1 / 2", Text(hud, "counterText"));
            Assert.False(PlayerPrefs.HasKey("Achievement_" + achievement));

            handler.UpdateMission(type);
            Assert.False(hud.activeSelf);
            Assert.True(Logged("FirebaseAnalytics.LogEvent " + handler.currentMission.name + " /02:02"));
            Assert.Equal(1, PlayerPrefs.GetInt("Achievement_" + achievement));
            Assert.Equal(statistic != null, PlayerPrefs.HasKey("Statistic_" + statistic));
        }

        [Fact]
        public void DecliningOffersTheNextMissionLaterAndKeepsItsKind()
        {
            Offer(330f);
            Click(Popup, "No");
            Assert.False(Popup.activeSelf);
            Engine.RunSeconds(99.9f);
            Assert.False(Popup.activeSelf);
            Engine.RunSeconds(0.2f);
            Assert.Equal("Mission :Bomb Defuse Mission", Text(Popup, "Title"));

            Accept();
            Assert.Equal("BombDefuse", Text(Ui("MissionUIDetail"), "titleText"));
            Click(Spot("DefusingMission", "bombDefuseSpot"), "DefuseButton");
            Assert.Equal("Well Done !", Text(Popup, "Title"));
        }

        /// <summary>
        /// A player far away has no mission in reach. Offer runs on a task with a 30-second limit,
        /// so a hang fails the test instead of blocking it.
        /// </summary>
        [Fact]
        public void NoUnfinishedMissionInReachOffersNothing()
        {
            Task offer = Task.Run(() => Offer(10000f));
            Assert.True(offer.Wait(30000));
            Assert.True(Logged("Random Mission is Empty"));
            Assert.False(Popup.activeSelf);
        }

        /// <summary>
        /// Time over pauses the game and shows a question with its own timer. Yes plays a video and
        /// resumes with 01 : 59 on the mission timer. No, or letting the 10 seconds run out, fails
        /// the game at 00 : 00 and leaves it paused.
        /// </summary>
        [Theory]
        [InlineData("Yes", false, false)]
        [InlineData("Yes", false, true)]
        [InlineData("No", true, false)]
        [InlineData(null, true, false)]
        public void TimeOverOffersMoreTimeForAVideoOrFailsTheGame(string answer, bool failed, bool oneText)
        {
            Offer(0f);
            // A panel with one text hides when its time runs out.
            Engine.SetField(Ui("MissionUIDetail").GetComponent<MissionUIDetail>(), "isOneText", oneText);
            Accept();
            Engine.RunSeconds(30f);
            Assert.Equal("Time Over", Text(Popup, "Title"));
            Assert.True(GameController.Instance.IsPaused);
            Assert.True(Ui("Timer").activeSelf);

            if (answer != null)
            {
                Click(Popup, answer);
            }
            Engine.RunSeconds(answer == null ? 10f : 1f);
            Assert.Equal(failed, Ui("GameFailed").activeSelf);
            Assert.Equal(failed, GameController.Instance.IsPaused);
            Assert.Equal(failed ? "00 : 00" : "01 : 59", Text(Ui("MissionUIDetail"), "timerText"));
            Assert.True(Ui("MissionUIDetail").activeSelf);
            // Every choice, and the timeout, stop the question's timer.
            Assert.False(Ui("Timer").activeSelf);
        }

        /// <summary>
        /// The hostage recovers only while the player stays nearby: 30 seconds inside followed by
        /// leaving does not finish it, and a duplicate Enter from a second collider is allowed for.
        /// After 20.5 more seconds inside, the rescue completes. About 10 seconds later the hostage
        /// has run to x 270 and is hidden.
        /// </summary>
        [Fact]
        public void HostageRecoversWhileThePlayerStaysCompletesTheRescueThenRunsToItsExitAndHides()
        {
            Offer(380f);
            Accept();
            GameObject hostage = Spot("rescueMission", "hostageRescues");
            Enter(hostage);
            // A second collider of the player enters too.
            Enter(hostage);
            Engine.RunSeconds(30f);
            Enter(hostage, false);
            Engine.RunSeconds(30f);
            Assert.False(PlayerPrefs.HasKey("Achievement_RescueMission"));

            Enter(hostage);
            Engine.RunSeconds(20.5f);
            // The mission completes, and its own rescue of the hostages skips this rescued one.
            Assert.Equal("Well Done !", Text(Popup, "Title"));
            Assert.Equal(1, PlayerPrefs.GetInt("Achievement_RescueMission"));
            Assert.False(Child(hostage.transform, "Particles").activeSelf);
            Assert.True(hostage.GetComponent<Animator>().GetBool("IsRescue"));
            Engine.RunSeconds(10.5f);
            Assert.False(hostage.activeSelf);
            Assert.Equal(270f, hostage.transform.position.x, 0.5f);
        }

        /// <summary>
        /// A forced Rescue thanks the player with a Rescue popup. With a run target the hostage
        /// hides after about 11 seconds, without one after 100.
        /// </summary>
        [Theory]
        [InlineData(true, 11f)]
        [InlineData(false, 100f)]
        public void ForcedRescueThanksThenRunsOrHidesAfter100Seconds(bool hasTarget, float hidden)
        {
            StartLevel();
            GameObject hostage = Spot("rescueMission", "hostageRescues");
            HostageRescue rescue = hostage.GetComponent<HostageRescue>();
            Engine.SetField(rescue, "hasTarget", hasTarget);
            // The hostage is activated and a frame is run before Rescue is called.
            hostage.SetActive(true);
            Engine.RunFrame();

            rescue.Rescue();
            Assert.Equal("Rescue", Text(Popup, "Title"));
            Engine.RunSeconds(hidden - 1f);
            Assert.True(hostage.activeSelf);
            Engine.RunSeconds(1.1f);
            Assert.False(hostage.activeSelf);
        }
    }
}
