/*
 * Drives scenes frame by frame to check start-up and in-game screens: scene 0 must reach the main
 * menu through a loading screen, and each end or pause screen button must restore time, hide the
 * screen and log the expected scene load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StartAndScreensTests : GameplayTest
    {
        [Fact]
        public void StartUpLoadsTheMainMenuThroughTheLoadingScreenAndKeepsAdsManager()
        {
            SceneManager.LoadScene(0);
            // After one frame, the start-up scene exists and the loading screen sits under the ads
            // manager's canvas.
            Engine.RunFrame();
            AdsManager ads = AdsManager.Instance;
            Assert.NotNull(Find<StartUpScene>());
            Assert.Equal(ads.CanvasObj.transform, Find<Loading>().transform.parent);

            // A second frame completes the switch, and the same AdsManager instance keeps its
            // canvas.
            Engine.RunFrame();
            Assert.NotNull(Find<MainMenuController>());
            Assert.Null(Find<StartUpScene>());
            Assert.Null(Find<Loading>());
            Assert.True(ads == AdsManager.Instance && ads.CanvasObj != null);
            Assert.Equal("200", Get<Text>(MainMenuController.Instance, "cashText").text);
        }

        [Theory]
        [InlineData("GameCompleted", "Home", "Loading scene 1")]
        [InlineData("GameCompleted", "Replay", "Loading scene 2")]
        [InlineData("GameFailed", "Home", "Loading scene 1")]
        [InlineData("GameFailed", "Replay", "Loading scene 2")]
        [InlineData("Paused", "Home", "Loading scene 1 \"MainMenu\"")]
        [InlineData("Paused", "Replay", "Loading scene 2")]
        [InlineData("Paused", "Resume", null)]
        public void ScreenButtonsRestoreTimeAndChangeScene(string screenName, string button, string load)
        {
            StartLevel();
            GameObject screen = OpenScreen(screenName);
            Engine.RunSeconds(0.4f);
            Assert.Equal(0f, Time.timeScale);
            // Clearing the log leaves only the messages that follow the click.
            Log.Clear();

            Click(screen, button);
            Engine.RunFrames(2);

            Assert.Equal(1f, Time.timeScale);
            Assert.False(screen.activeSelf);
            // Resume has no expected load, so no scene change may be logged.
            if (load == null)
            {
                Assert.False(Logged("Loading scene"));
            }
            else
            {
                Assert.True(Logged(load));
            }
        }
    }
}
