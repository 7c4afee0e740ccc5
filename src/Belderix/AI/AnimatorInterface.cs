/*
 * Declares the animation calls a character exposes: float blends and speeds, integer states,
 * directions and layers, boolean toggles for weapon poses, and parameterless triggers for firing,
 * throwing, equipping and hits. Two enums beside it number hit body parts and pooled object kinds.
 */
using System;
#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0105

namespace Belderix.AI
{
	public interface AnimatorInterface
	{
		
		void StrafeAmmount(float ammount);
		void Move(float x, float y);

		void MoveState(int stateID);

		void MoveDirection(int index);

		void ForwardSpeed(float speed);

		void ProneTransition(int transitionID);

        void Swim(float blend);

        void ShotgunAnimation(bool isTrue);

        void RpgAnimation(bool isPlay);

        void OffHandMeleeBash(bool isTrue);

        void ArmsState(int index);

        void Pull();

#region GRENADE

        void ThrowGrenade();

#endregion

#region FF

        void Fire();

#endregion

        void WeaponType(int type);

        void SetArmsLayer(float index);

        void SetUpperBodyLayer(float index);

        #region Equip and Fire and onHit

        void EquipWeapon();
        
        void OnHit();
        #endregion
    }

    #region Body Part
    /// <summary>
    /// Declaration order fixes the values: None 0, Head 1, Leg 2, Body 3.
    /// </summary>
    public enum BodyPart
    {
        None,
        Head,
        Leg,
        Body
    }
    #endregion

    #region Pool Object Type
    public enum PoolObjectType
    {
        Bullet,
        Grenade,
        ExplosionParticle,
        PickUpItem,
        EnemyRagdoll,
        Enemy
    }
    #endregion
}
