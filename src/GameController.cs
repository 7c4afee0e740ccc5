using Belderix.Controller;
using Belderix.GamePlay;
using Belderix.Mission;
using Belderix.UI;
using Belderix.Waves;
using UnityEngine;

/// <summary>
/// Hub of the game scene: holds the scene's controllers and shared assets, the pause flag and the
/// kill target, shows the lose screen and credits cash and gold.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    public UIController uiController;
    public InputControl inputControl;
    public GameData gameData;
    public MainMenuManager menuManager;
    public GameObject fpsPlayer;
    public WavesHandler wavesHandler;
    public MissionHandler missionHandler;
    public int maxLevelEnemies;

    [SerializeField]
    private GameFailed gameFailed;

    [SerializeField]
    private Paused gamePaused;

    /// <summary>
    /// Set while the game waits on the player, e.g. during the mission's time-over question.
    /// </summary>
    public bool IsPaused { get; set; }

    private void Awake()
    {
        Instance = this;
    }

    public void OnGameFailed()
    {
        // The screen runs its own slide-in, so it is started on the screen once it is active.
        gameFailed.gameObject.SetActive(true);
        gameFailed.StartCoroutine(gameFailed.Action());
    }

    public void OnGamePaused()
    {
        gamePaused.gameObject.SetActive(true);
        gamePaused.StartCoroutine(gamePaused.Action());
    }

    public void UpdateCash(int amount)
    {
        menuManager.addCash(amount);
    }

    public void UpdateGold(int amount)
    {
        menuManager.addCoins(amount);
    }
}
