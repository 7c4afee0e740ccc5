/*
 * Tests levels, HUD screens and menu scenes through the simulated engine. GameplayTest supplies
 * helpers for the tests: it finds HUD objects under the UI controller's canvas, imitates trigger
 * contacts by messaging both colliders, opens the win, fail and pause screens the way the game
 * does, and picks mission spots out of MissionHandler's lists by member name. The tests then check
 * active states, texts, Time.timeScale, AudioListener and PlayerPrefs after a click, a trigger or
 * a number of frames or seconds.
 */
using System.Collections.Generic;
using System.Linq;
using Belderix.Area;
using Belderix.Controller;
using Belderix.GamePlay;
using Belderix.Inventory;
using Belderix.Mission;
using Belderix.Waves;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public abstract class GameplayTest : GameTest
    {
        protected static Transform Canvas => GameController.Instance.uiController.transform;

        protected static GameObject Popup => Dialog.Instance.getActivePopup();

        protected static GameObject Ui(string name)
        {
            return Child(Canvas, name);
        }

        protected static string Text(GameObject parent, string name)
        {
            return Child(parent.transform, name).GetComponent<Text>().text;
        }

        // The engine tells both colliders.
        protected static void Enter(GameObject other, bool enter = true)
        {
            GameObject player = GameController.Instance.fpsPlayer;
            // The player is told first, then the other object, and each receives the opposite
            // object's collider.
            player.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", other.GetComponent<Collider>());
            other.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", player.GetComponent<Collider>());
        }

        /// <summary>
        /// Opens a win, fail or pause screen of the HUD as the game does: the fail screen through
        /// GameController, the pause screen from the HUD's Pause button, the win screen by showing
        /// it and starting its slide-in.
        /// </summary>
        protected static GameObject OpenScreen(string name)
        {
            GameObject screen = Ui(name);
            if (name == "GameFailed")
            {
                GameController.Instance.OnGameFailed();
            }
            else if (name == "Paused")
            {
                Click(Canvas.gameObject, "Pause");
            }
            else
            {
                screen.SetActive(true);
                // The slide-in coroutine is started by hand, because only activating the screen
                // does not run it.
                GameCompleted completed = screen.GetComponent<GameCompleted>();
                completed.StartCoroutine(completed.Action());
            }
            return screen;
        }

        /// <summary>
        /// The first object of a mission list of the scene's MissionHandler.
        /// </summary>
        protected static GameObject Spot(string list, string objects)
        {
            // Only the first entry of each list is used, so an empty mission list or an empty
            // object list makes the indexer throw.
            object mission = Get<System.Collections.IList>(MissionHandler.Instance, list)[0];
            return Get<List<GameObject>>(mission, objects)[0];
        }
    }

    public class GameplayTests : GameplayTest
    {
        /// <summary>
        /// sprintHold is set again before leaving, so the last check proves that leaving the
        /// trigger does not clear it, while entering does.
        /// </summary>
        [Theory]
        [InlineData("Key", "KeyButton")]
        [InlineData("HealthPickUp", "PickUpUI")]
        [InlineData("BombPlantSpot", "PlantButton")]
        [InlineData("PlantedBomb", "DefuseButton")]
        public void TriggerShowsItsButtonWhileInsideAndEntryReleasesSprint(string name, string button)
        {
            StartLevel();
            GameObject other = name switch
            {
                "Key" => Find<KeySystem>().gameObject,
                "HealthPickUp" => Find<PickUpItem>().gameObject,
                "BombPlantSpot" => Spot("PlantingMission", "bombPlantingSpot"),
                _ => Spot("DefusingMission", "bombDefuseSpot"),
            };
            InputControl input = GameController.Instance.inputControl;
            input.sprintHold = true;

            Enter(other);
            Assert.True(Child(other.transform, button).activeSelf);
            Assert.False(input.sprintHold);

            input.sprintHold = true;
            Enter(other, false);
            Assert.False(Child(other.transform, button).activeSelf);
            Assert.True(input.sprintHold);
        }

        /// <summary>
        /// Two objects are built the same way and differ only in name, so only the name decides
        /// whether entering opens GameFailed.
        /// </summary>
        [Theory]
        [InlineData("Pool", true)]
        [InlineData("Rock", false)]
        public void OnlyThePoolFailsTheGame(string name, bool failed)
        {
            StartLevel();
            Enter(Scenes.WorldObject(name, 31, Vector3.zero, true));
            Assert.Equal(failed, Ui("GameFailed").activeSelf);
        }

        /// <summary>
        /// Turning the message off and on rerolls the target. Each value from 5 to 9 has a 0.8
        /// chance per roll of not coming up, so it is missing from all 100 rolls with a chance of
        /// about 0.8^100, or 2 in 10^10.
        /// </summary>
        [Fact]
        public void StartMessageRollsTheKillTargetAndStartClosesIt()
        {
            StartLevel();
            GameObject start = Ui("StartMessage");
            int target = GameController.Instance.maxLevelEnemies;
            Assert.StartsWith("Kill :" + target + "  Enemy", Text(start, "Description"));
            Assert.Equal("0 / " + target, Text(Canvas.gameObject, "KillCount"));
            var rolled = new HashSet<int>();
            for (int i = 0; i < 100; i++)
            {
                start.SetActive(false);
                start.SetActive(true);
                rolled.Add(GameController.Instance.maxLevelEnemies);
            }
            Assert.Equal(new[] { 5, 6, 7, 8, 9 }, rolled.OrderBy(n => n));

            // After Start the message must still be shown at 0.4 s and be gone by 0.6 s, with the
            // waves handler active.
            Click(start, "Start");
            Engine.RunSeconds(0.4f);
            Assert.True(start.activeSelf);
            Engine.RunSeconds(0.2f);
            Assert.False(start.activeSelf);
            Assert.True(GameController.Instance.wavesHandler.gameObject.activeSelf);
        }

        /// <summary>
        /// The rows are: a global handler active without a mission, no global handler without a
        /// mission, and no global handler with a mission. In every row the area's handler becomes
        /// current and the old one ends inactive. Only with a mission do the area's waves stay off
        /// and the default pickups stay on.
        /// </summary>
        [Theory]
        [InlineData(true, false, true)]
        [InlineData(null, false, true)]
        [InlineData(null, true, false)]
        public void PlayerEnteringTheGameAreaMakesItsWavesTheCurrentOnesAndSwapsDefaultPickups(bool? global, bool mission, bool areaWaves)
        {
            StartLevel();
            GameController game = GameController.Instance;
            WavesHandler waves = game.wavesHandler;
            waves.gameObject.SetActive(global ?? false);
            if (global == null)
            {
                game.wavesHandler = null;
            }
            game.missionHandler.hasMission = mission;
            GameArea area = Find<GameArea>();
            WavesHandler areaHandler = Get<WavesHandler>(area, "handler");

            Enter(area.gameObject);
            Assert.Equal(areaWaves, areaHandler.gameObject.activeSelf);
            Assert.Equal(!areaWaves, Get<GameObject>(game.missionHandler, "defaultPickups").activeSelf);
            Assert.False(waves.gameObject.activeSelf);
            Assert.Same(areaHandler, game.wavesHandler);

            // Out and in again: the area's waves stay as they are.
            Enter(area.gameObject, false);
            Enter(area.gameObject);
            Assert.Equal(areaWaves, areaHandler.gameObject.activeSelf);
        }

        /// <summary>
        /// The pop-up starts 800 units up so the slide is visible. At 0.26 s it must be in place
        /// with time still running, and by 0.32 s time must be frozen.
        /// </summary>
        [Theory]
        [InlineData("GameCompleted")]
        [InlineData("GameFailed")]
        public void WinAndFailScreensSlideInThenFreezeTime(string name)
        {
            StartLevel();
            RectTransform popUp = Child(Ui(name).transform, "PopUp").GetComponent<RectTransform>();
            popUp.anchoredPosition = new Vector2(0f, 800f);
            OpenScreen(name);
            Engine.RunSeconds(0.26f);
            Assert.Equal(1f, Time.timeScale);
            if (name == "GameFailed")
            {
                // Positions only add up in the stub, so this is the screen centre: x 960 is half
                // of 1920, and Screen.height / 2 is 1080 / 2 = 540 in integer division.
                Assert.Equal(new Vector3(960f, Screen.height / 2, 0f), popUp.position);
            }
            else
            {
                Assert.Equal(Vector2.zero, popUp.anchoredPosition);
            }
            Engine.RunSeconds(0.06f);
            Assert.Equal(0f, Time.timeScale);
        }

        /// <summary>
        /// Opening the pause screen must unpause audio within a frame. The sound toggle pauses
        /// audio, stores SoundOn as 0 and shows the off icon, and a second press restores sound.
        /// </summary>
        [Fact]
        public void PauseStoresSensitivityAndItsSoundTogglePlaysOrSilences()
        {
            StartLevel();
            AudioListener.pause = true;
            GameObject screen = OpenScreen("Paused");
            Paused paused = screen.GetComponent<Paused>();
            Engine.RunFrame();
            Assert.False(AudioListener.pause);

            Child(screen.transform, "Sensitivity").GetComponent<Slider>().value = 0.7f;
            paused.OnSensitivityValueChanged();
            Assert.Equal(0.7f, PlayerPrefs.GetFloat("Sensitivity"));

            paused.OnSoundButtonClick();
            Assert.True(AudioListener.pause);
            Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
            Assert.Same(Scenes.MenuManager.getSoundIcon(false), Child(screen.transform, "Sound").GetComponent<Image>().sprite);
            paused.OnSoundButtonClick();
            Assert.False(AudioListener.pause);
        }

        /// <summary>
        /// Two frames let the menu start. The title must then read one letter, two letters after
        /// 0.1 s, and the whole text after one more second.
        /// </summary>
        [Fact]
        public void MenuTitleIsTypedLetterByLetter()
        {
            SceneManager.LoadScene(0);
            Engine.RunFrames(2);
            Text title = Child(MainMenuController.Instance.transform, "Title").GetComponent<Text>();
            var shown = new List<string> { title.text };
            Engine.RunSeconds(0.1f);
            shown.Add(title.text);
            Engine.RunSeconds(1f);
            shown.Add(title.text);
            Assert.Equal(new[] { "M", "Ma", "Main Menu" }, shown);
        }

        /// <summary>
        /// One frame after the start scene loads, the override sprite must be one of the entries in
        /// loadingBG.
        /// </summary>
        [Fact]
        public void LoadingScreenShowsOneOfItsBackgrounds()
        {
            SceneManager.LoadScene(0);
            Engine.RunFrame();
            RandomBg background = Find<RandomBg>();
            Assert.Contains(background.GetComponent<Image>().overrideSprite, background.loadingBG);
        }
    }
}
