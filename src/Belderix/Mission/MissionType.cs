/*
 * Mission kinds, with None at zero as the default value.
 */
using Belderix.Controller;

namespace Belderix.Mission
{
    #region MissionType
    public enum MissionType {None, BombPlant, BombDefuse, SniperEnemy, HostageRescue}
    #endregion

}
