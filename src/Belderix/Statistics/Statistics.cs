using System;

#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0105

namespace Belderix.Statistics
{
    #region Stats
    /// <summary>
    /// The first four members match Belderix.Achievements.Type by name and value; the fifth,
    /// SurvivalTime, differs.
    /// </summary>
    public enum Type { EnemyKill,BombPlant, BombDefuse, RescueMission, SurvivalTime }

    public enum TextType { None, String, Time}

    #endregion
}
