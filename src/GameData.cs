using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ScriptableObject asset with the game's shared art: one mission icon per MissionType value.
/// </summary>
[CreateAssetMenu(fileName = "GameData", menuName = "GameData", order = 6)]
public class GameData : ScriptableObject
{
    [SerializeField]
    private List<Sprite> missionIcons;

    /// <summary>
    /// The index is the mission type's value (None is 0); past the list there is no icon.
    /// </summary>
    public Sprite getMissionIcon(int index)
    {
        if (index < missionIcons.Count)
        {
            return missionIcons[index];
        }
        return null;
    }
}
