using System;
using UnityEngine;

/// <summary>
/// Keeps the time of the next free daily spin in PlayerPrefs ("NextSpinTime", a DateTime.ToBinary
/// value).
/// </summary>
public class DailySpinManager : MonoBehaviour
{
    /// <summary>
    /// True when no next-spin time is stored yet, or it has passed.
    /// </summary>
    public bool isSpinAvailable
    {
        get
        {
            if (!PlayerPrefs.HasKey("NextSpinTime"))
            {
                return true;
            }
            DateTime next = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("NextSpinTime")));
            return DateTime.Now >= next;
        }
    }

    public void UpdateNextDay()
    {
        PlayerPrefs.SetString("NextSpinTime", DateTime.Now.AddDays(1).ToBinary().ToString());
    }
}
