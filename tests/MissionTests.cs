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
            Engine.RunSeconds(100.1f);
        }

        private static void Accept()
        {
            Click(Popup, "Yes");
            Engine.RunFrames(2);
        }

        [Fact]
        public void StartOffersTheNearestMissionAfterTheDelayAndYesFillsTheHud()
        {
            StartLevel();
            Click(Ui("StartMessage"), "Start");
            Engine.RunSeconds(99.9f);
            Assert.False(Popup.activeSelf);
            Engine.RunSeconds(0.2f);
            Assert.Equal("Mission :Bomb Plant Mission", Text(Popup, "Title"));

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
            Assert.False(spot.activeSelf || Ui("MissionUIDetail").activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("Achievement_" + type));
            Assert.Equal(1, PlayerPrefs.GetInt("Statistic_" + type));
            Engine.RunSeconds(100.1f);
            Assert.Equal("Mission :" + next + " Mission", Text(Popup, "Title"));
            Assert.False(Ui("GameFailed").activeSelf);
        }

        [Fact]
        public void PlantedBombThatRunsOutFailsTheGame()
        {
            Offer(330f);
            Accept();
            Engine.RunSeconds(29f);
            Assert.Equal("00:01", Text(Spot("DefusingMission", "bombDefuseSpot"), "BombTimer"));
            Assert.False(Ui("GameFailed").activeSelf);
            Engine.RunSeconds(1f);
            Assert.True(Ui("GameFailed").activeSelf);
        }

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

        [Theory]
        [InlineData("Yes", false)]
        [InlineData("No", true)]
        [InlineData(null, true)]
        public void TimeOverOffersMoreTimeForAVideoOrFailsTheGame(string answer, bool failed)
        {
            Offer(0f);
            Accept();
            Engine.RunSeconds(30f);
            Assert.Equal("Time Over", Text(Popup, "Title"));
            Assert.True(GameController.Instance.IsPaused);

            if (answer != null)
            {
                Click(Popup, answer);
            }
            Engine.RunSeconds(answer == null ? 10f : 1f);
            Assert.Equal(failed, Ui("GameFailed").activeSelf);
            Assert.Equal(failed, GameController.Instance.IsPaused);
            Assert.Equal(failed ? "00 : 00" : "01 : 59", Text(Ui("MissionUIDetail"), "timerText"));
        }

        [Fact]
        public void HostageRecoversWhileTriggeredThenRunsToItsExitAndHides()
        {
            StartLevel();
            GameObject hostage = Spot("rescueMission", "hostageRescues");
            hostage.SetActive(true);
            Engine.RunFrame();
            HostageRescue rescue = hostage.GetComponent<HostageRescue>();
            rescue.Rescue(true);
            Engine.RunSeconds(30f);
            rescue.Rescue(false);
            Engine.RunSeconds(30f);
            Assert.False(Popup.activeSelf);

            rescue.Rescue(true);
            Engine.RunSeconds(20.5f);
            Assert.Equal("Rescue", Text(Popup, "Title"));
            Assert.False(Child(hostage.transform, "Particles").activeSelf);
            Assert.True(hostage.GetComponent<Animator>().GetBool("IsRescue"));
            Engine.RunSeconds(10.5f);
            Assert.False(hostage.activeSelf);
            Assert.Equal(270f, hostage.transform.position.x, 0.5f);
        }

        [Theory]
        [InlineData(true, 11f)]
        [InlineData(false, 100f)]
        public void ForcedRescueThanksThenRunsOrHidesAfter100Seconds(bool hasTarget, float hidden)
        {
            StartLevel();
            GameObject hostage = Spot("rescueMission", "hostageRescues");
            HostageRescue rescue = hostage.GetComponent<HostageRescue>();
            Engine.SetField(rescue, "hasTarget", hasTarget);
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
