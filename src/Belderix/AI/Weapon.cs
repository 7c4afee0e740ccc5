/*
 * An enemy-held weapon that fires on a cooldown, tracks clip and reserve ammunition, reloads, and
 * asks its parent Enemy to switch weapons. Fire is the entry point: it gates calls by fireRate,
 * then either shoots, throws a grenade or refills the clip from maxBullet. A shot starts a raycast
 * coroutine that damages an FPSPlayer after half the fire interval, while FireEffects plays the
 * sound and spawns a pooled bullet. A throw spawns a pooled Grenade after a short delay and passes
 * it this weapon's damage, range, layers and fire sound. Fire relies on OnEnable having cached the
 * Enemy and the damage range.
 */
using System.Collections;
using UnityEngine;

namespace Belderix.AI
{
    public class Weapon : MonoBehaviour
    {
        public enum WeaponType
        {
            Knife,
            Grenade,
            Pistol,
            Shotgun,
            MP5,
            AK47,
            M4,
            Sniper,
            RPG,
        };

        /// <summary>
        /// Defaults to Knife, the enum's zero value.
        /// </summary>
        public WeaponType type = new();
        [Range(0, 200)] public int maxBullet = 100;
        [Range(0, 200)] public int bulletLeft = 10;
        [Range(1, 20)] public int bulletPerClip = 10;
        [Range(0f, 5f)] public float fireRate = 0.5f;
        [Range(1, 500)] public int range = 20;
        [Range(1, 500)] public float damage = 3f;
        public bool isShotgun;
        public bool infinityAmmo;
        [SerializeField] private GameObject muzzleFlash;
        [SerializeField] private AudioSource audiosSources;
        [SerializeField] private AudioClip fireSound;
        [SerializeField] private AudioClip reloadSound;
        [SerializeField] private Animator animator;

        [Range(0, 10)] public int animtionIndex = 0;
        public LayerMask hitLayers;
        private float applyDamage;
        private float damageRange; //bullet will travel little bit more than simple range, so player die because of miss aim
        private float currentTime;
        /// <summary>
        /// Counts shots since the last reload; once it reaches bulletPerClip, Fire reloads instead
        /// of shooting.
        /// </summary>
        private int tempBullet;
        private RaycastHit hit;
        private Ray ray;
        private Enemy enemy;
        private GameObject bullet;
        private GameObject grenadeObject;

        private void OnEnable()
        {
            if (!enemy)
            {
                enemy = gameObject.GetComponentInParent<Enemy>();
                // Set only together with the first Enemy lookup, so a later change to range is not
                // picked up; range 20 gives a raycast length of 25.
                damageRange = range + 5;
            }
        }

        public void Fire()
        {
            // currentTime holds the earliest time of the next shot, so with fireRate 0.5 at most
            // two calls per second do anything.
            if (Time.time > currentTime)
            {
                currentTime = Time.time + fireRate;

                // Clip and reserve are both empty, so the enemy switches weapon and the muzzle
                // flash is hidden.
                if (maxBullet + bulletLeft <= 0)
                {
                    enemy.NextWeapon();
                    print("get Bullet");
                    FireEffects(false);
                }
                else
                {
                    // With infinityAmmo bulletLeft never drops, but tempBullet still forces a
                    // reload every bulletPerClip shots.
                    if (bulletLeft > 0 && tempBullet < bulletPerClip)
                    {
                        tempBullet += 1;
                        if (!infinityAmmo) bulletLeft -= 1;

                        if (type == WeaponType.Grenade) GrenadeAnimation();
                        else FireAnimation();
                    }
                    else
                    {
                        tempBullet = 0;
                        // A grenade is not reloaded; the enemy goes back to its previous weapon.
                        if (type == WeaponType.Grenade) enemy.PrevWeapon();
                        else ReloadAnimation();
                        if (infinityAmmo)
                        {
                            return;
                        }
                        // bulletLeft is replaced, not topped up: maxBullet 25 and bulletPerClip 10
                        // give bulletLeft 10 and maxBullet 15, while maxBullet 7 gives bulletLeft
                        // 7 and maxBullet 0.
                        if (maxBullet > bulletPerClip)
                        {
                            bulletLeft = bulletPerClip;
                            maxBullet -= bulletPerClip;
                        }
                        else
                        {
                            bulletLeft = maxBullet;
                            maxBullet -= maxBullet;
                        }
                    }
                }
            }
        }

        private void FireEffects(bool isActive)
        {
            if (isActive)
            {
                PlaySound(fireSound);

                if (muzzleFlash)
                {
                    bullet = PoolingManager.Instance.getPoolGameObject(PoolObjectType.Bullet, muzzleFlash.transform.position,
                        muzzleFlash.transform.rotation);
                    bullet.SetActive(true);
                }
            }

            // The flash stays visible after a shot until a reload or the empty-ammo path calls
            // this with false.
            muzzleFlash.SetActive(isActive);
        }

        private IEnumerator ApplyDamage()
        {
            //point forward
            muzzleFlash.transform.rotation = enemy.aimPoint.rotation;

            // The ray follows the muzzle after it has been turned to the enemy's aim point.
            ray = new Ray(muzzleFlash.transform.position, muzzleFlash.transform.forward);

            if (Physics.Raycast(ray, out hit, damageRange, hitLayers))
            {
                Debug.DrawLine(muzzleFlash.transform.position, hit.point, Color.red, 5);
                print("hit gameobject :" + hit.collider.gameObject.name);

                // The hit is found before this wait, so damage lands where the target was when the
                // ray was cast.
                yield return new WaitForSeconds(fireRate / 2);

                // Only colliders on layer 11 that carry an FPSPlayer take damage.
                if (hit.collider.gameObject.layer == 11)
                {
                    FPSPlayer player = hit.collider.GetComponent<FPSPlayer>();
                    if (player)
                    {
                        print("Damage Done :");
                        player.ApplyDamage(GetDamage(hit.point), transform, false);
                    }
                }
            }

            yield return null;
            StopCoroutine(ApplyDamage());
        }

        float GetDamage(Vector3 hitPoint)
        {
            var dist = Vector3.Distance(transform.position, hitPoint);
            // Damage falls off with distance: damage 3 at 10 units gives 0.3, returned as 15; at 2
            // units it returns 75.
            applyDamage = damage / dist;
            return applyDamage * 50;
        }

        private void PlaySound(AudioClip clip)
        {
            if (audiosSources && clip)
            {
                audiosSources.PlayOneShot(clip);
            }
        }

        private IEnumerator ThrowGrenade()
        {
            // After the 0.2 second wait the grenade spawns at the muzzle, facing the way the
            // enemy's body faces.
            yield return new WaitForSeconds(0.2f);
            grenadeObject = PoolingManager.Instance.getPoolGameObject(PoolObjectType.Grenade, muzzleFlash.transform.position,
                enemy.transform.rotation);

            var grenade = grenadeObject.GetComponent<Grenade>();

            if (grenade)
            {
                grenadeObject.SetActive(true);
                // The grenade explodes after a 3 second delay, using the fire sound as its blast
                // audio.
                grenade.GrenadeBlast(new Grenade.Blast()
                {
                    blastAudio = fireSound,
                    blastLayers = hitLayers,
                    damage = damage,
                    range = range,
                    blastDelay = 3
                });
            }

            yield return null;
            StopCoroutine(ThrowGrenade());
        }

        private void GrenadeAnimation()
        {
            StartCoroutine(ThrowGrenade());
            enemy.ThrowGrenade();
        }

        private void ReloadAnimation()
        {
            if (animator)
                animator.SetTrigger("Reload");
            FireEffects(false);
            PlaySound(reloadSound);
            enemy.ReloadWeapon();
        }

        private void FireAnimation()
        {
            if (animator)
                animator.SetTrigger("Fire");
            // An animtionIndex of 1 switches the enemy to upper-body layer 1 for firing.
            if (animtionIndex == 1) enemy.SetUpperBodyLayer(1);
            ((AnimatorAI)enemy).Fire();
            // The damage raycast and the visible effects start on the same call.
            StartCoroutine(ApplyDamage());
            FireEffects(true);
        }
    }
}
