/*
 * Mini-map item kinds in numbered bands: Enemy to SkyDiver 0 to 3, Sniper 20, BombPlantingPoint to
 * SniperEnemy 50 to 53, PickUp to Explosive 70 to 76.
 */
#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0105

namespace Belderix.MiniMap
{
    public enum MM_ItemType { Enemy,Player,AirPlane,SkyDiver,
                                Sniper = 20,
                                BombPlantingPoint = 50,BombDefuse=51,Hostages=52,SniperEnemy=53,
                                PickUp = 70,Weapon=71,Survival=72,OutFits=73,Equipment=74,Melee=75,Explosive=76}
}
