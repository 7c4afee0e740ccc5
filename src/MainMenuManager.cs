using UnityEngine;

/// <summary>
/// ScriptableObject shared by the menu and game screens. Every value lives in PlayerPrefs: cash,
/// coins, saved spins, sound and sensitivity settings, and achievement and statistic counts.
/// </summary>
[CreateAssetMenu(fileName = "MainMenuManager", menuName = "MainMenuManager", order = 7)]
public class MainMenuManager : ScriptableObject
{
    [SerializeField]
    private Sprite soundOnIcon;

    [SerializeField]
    private Sprite soundOffIcon;

    /// <summary>
    /// Same key and default as AdsManager.Cash, so both read one balance.
    /// </summary>
    public int GetTotalCashCount()
    {
        return PlayerPrefs.GetInt("GameCash", 200);
    }

    public void addCash(int amount)
    {
        PlayerPrefs.SetInt("GameCash", GetTotalCashCount() + amount);
    }

    public void consumeCash(int amount)
    {
        PlayerPrefs.SetInt("GameCash", GetTotalCashCount() - amount);
    }

    public int GetTotalCoinsCount()
    {
        return PlayerPrefs.GetInt("GameCoins", 0);
    }

    public void addCoins(int amount)
    {
        PlayerPrefs.SetInt("GameCoins", GetTotalCoinsCount() + amount);
    }

    public int GetTotalSpins()
    {
        return PlayerPrefs.GetInt("SavedSpins", 0);
    }

    public void consumeSpin()
    {
        PlayerPrefs.SetInt("SavedSpins", GetTotalSpins() - 1);
    }

    public bool IsSoundOn
    {
        get { return PlayerPrefs.GetInt("SoundOn", 1) == 1; }
        set { PlayerPrefs.SetInt("SoundOn", value ? 1 : 0); }
    }

    public float SensitivityValue
    {
        set { PlayerPrefs.SetFloat("Sensitivity", value); }
    }

    public float SoundVolume
    {
        get { return PlayerPrefs.GetFloat("SoundVolume", 1f); }
    }

    public Sprite getSoundIcon(bool isOn)
    {
        return isOn ? soundOnIcon : soundOffIcon;
    }

    public void UpdateAchievements(Belderix.Achievements.Type type, int value)
    {
        string key = "Achievement_" + type;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + value);
    }

    public void UpdateStatistics(Belderix.Statistics.Type type, int value)
    {
        string key = "Statistic_" + type;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + value);
    }
}
