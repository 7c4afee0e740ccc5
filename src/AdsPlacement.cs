/*
 * Declares the ad placement hooks called at game screens and events (loading, buttons, pause,
 * fail, complete), plus enums for reward kinds, item effects, graphics quality and rewarded video
 * outcomes.
 */
using UnityEngine;

public interface AdsPlacement
{
    void OnLoading();
    void OnHomeButton();
    void OnNextButton();
    void OnReplayButton();
    void OnGamePause();
    void OnGameFail();
    void OnGameComplete();
    void OnMoreGames();
    void OnExitScreen();
    void OnSettingsScreen();
}
public enum RewardType
{
    Cash,
    Gold,
    Coins,
    Grenades,
    InventoryItem
}

public enum ItemEffect
{
    Pulsing,
    Fade,
    None
}

public enum GraphicsSettings
{
    Low,
    Medium,
    High
}
public enum RewardVideoResults
{
    Completed,
    Skipped,
    Failed
}
