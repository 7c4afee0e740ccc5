using System;
#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0105

namespace Belderix.Achievements {
    #region Achievements
    /// <summary>
    /// The first four members match Belderix.Statistics.Type by name and value; the fifth,
    /// SniperEnemy, differs.
    /// </summary>
    public enum Type { EnemyKill, BombPlant, BombDefuse, RescueMission, SniperEnemy }
    #endregion
}
