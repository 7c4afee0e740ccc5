/*
 * Groups shared enumerations for cover side, game perspective, input platform, inventory items and
 * their groups, weapon groups, path kinds and player states. Each is a plain value set with no
 * behavior attached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Belderix.Controller;

#pragma warning disable 0219
#pragma warning disable 0168
#pragma warning disable 0162
namespace Belderix.Generic
{
    #region UI Vector Direction
    public enum Cover
    {
        None,
        Left,
        Right,
        Middle,
    }
    #endregion

    #region GameTypes
    public enum GameType
    {
        FPS = 0, // First Person Shooter
        TPS = 1 // Third Person Shooter
    }
    #endregion

    #region InputType
    public enum InputType
    {
        Mobile=0,
        Computer=1
    }
    #endregion

    #region InventoryType
    
    public enum InventoryGroup { Weapon, Kits, Equipment, Survival, MeleeWeapon, Explosives }
    
    /// <summary>
    /// Members without an explicit value count up from the one before, so BoxerPant 30 runs through
    /// HE_Grenade 52. No member takes 53 to 55, and RPG_7 sits at 20, below Knife's 25.
    /// </summary>
    public enum InventoryType
    {
        // MELEE
        Knife = 25,

        // OUTFITS
        BoxerPant = 30,
        Wig,
        Cap,
        Helmet,
        Glasses,
        Mask,
        Pant,
        Trouser,
        Shirt,
        Jacket,
        Bag,

        Sandals,
        Boots,
        Sneakers,

        Drinks,
        Foods,
        FlashLight,
        Shield,
        Armor,

        // MISSIONS EQUIPMENTS
        DefuseKit,
        LockKey,

        // HEALTH FIRST AID KIT
        Health,
        HE_Grenade,

        M1911 = 56,
        ShotGun = 57,
        MP5 = 58,

        Ak47 = 59,
        M4 = 60,
        Sniper = 61,

        RPG_7 = 20,
        Bomb = 62,

        None = 100
    }
    #endregion

    #region WeaponGroup
    public enum WeaponGroup
    {
        /// <summary>
        /// None comes last, at 7 rather than zero, so a default WeaponGroup is Pistol.
        /// </summary>
        Pistol,SMG,Rifle,ShotGun,Special,Classics,Heavy,None
    }
    #endregion

    #region PathType
    public enum PathType
    {
        Cover, Free
    }
    #endregion

    #region PlayerState
    public enum PlayerState
    {
        Idle, Run, Slide, Cover, Aiming, Shoot, Next, Left, Right, Middle
    }
    #endregion
}
