/*
 * Runtime weapon held by a Monster. It loads its mesh, parameters and bullet particle prefab from
 * WeaponsManager by type and view index, fires on a cooldown, and damages monsters and runners
 * that its particles hit. ChangeWeaponType sets Params and creates BulletsTrail, which Fire uses.
 * Fire starts the effects and locks shooting, and Update counts the cooldown down.
 * ParticleCollision calls OnHit or OnDetectedObjectsInExplosionArea, and both end in GiveDamage.
 */
using System.Collections.Generic;
using UnityEngine;
using SporeAI;

namespace Weapons
{
    /// <summary>
    /// Per-weapon tuning entry: Speed and Radius are scaled for the particle settings,
    /// ShootFrequency is the cooldown in seconds after each shot, and the Impact fields are
    /// modifiers read by GetImpactParam.
    /// </summary>
    [System.Serializable]
    public class WeaponParams
    {
        public float Damage = 10;
        public float Radius = 15;
        public float Speed = 0;
        public float ShootFrequency = 1;
        public float GrenadeExplodeZone = 4;
        public float ReloadTime = 0;
        public int Cost = 0;
        public int ImpactOnMaxHealth = 0;
        public int ImpactOnDamage = 0;
        public int ImpactOnSpeed = 0;
    }

    public class Weapon : MonoBehaviour
    {
        public Monster Owner;
        public ParticleSystem BulletsTrail;
        public ParticleSystem ShootingSmoke;
        public ParticleSystem MuzzleEffect;
        public WeaponParams Params;
        WeaponsManager.eType _Type;
        int _ViewID;
        public AudioSource SrcAudio;

        Transform _transform;

        private MeshFilter _meshFilter;

        /// <summary>
        /// _CanShoot stays false while _ShootingTimer counts down, and Update sets it back to true.
        /// </summary>
        bool _CanShoot = true;
        float _ShootingTimer = 0;

        // Use this for initialization
        void Awake()
        {
            if (Owner == null)
                Owner = transform.parent.GetComponent<Monster>();


            // Default params apply until ChangeWeaponType assigns the manager's entry, which,
            // being a class instance, is then shared by reference with WeaponsManager.
            Params = new WeaponParams();
            _transform = transform;
            _meshFilter = GetComponent<MeshFilter>();

            _CanShoot = true;
            _ShootingTimer = 0;
        }

        public void ChangeWeaponType(WeaponsManager.eType Type, int ViewID)
        {
            _Type = Type;
            _ViewID = ViewID;

            // Type indexes Guns, and ViewID indexes both the Mesh and Params lists of that gun.
            _meshFilter.mesh = WeaponsManager.Link.Guns[(int)Type].Mesh[ViewID];
            Params = WeaponsManager.Link.Guns[(int)Type].Params[ViewID];



            // The trail is rebuilt after Params is set, because its speed and lifetime come from
            // Params.
            LoadBulletsTrail();
        }

        void LoadBulletsTrail()
        {
            // The old trail is destroyed so the weapon keeps a single trail child.
            if (BulletsTrail != null)
                Destroy(BulletsTrail.gameObject);

            // Parented to this weapon, with its local position copied from the prefab's own
            // position.
            GameObject particleObj = Instantiate(WeaponsManager.Link.Guns[(int)_Type].Particles, Vector3.zero, new Quaternion(0, 0, 0, 0), _transform);
            particleObj.transform.localPosition = WeaponsManager.Link.Guns[(int)_Type].Particles.transform.position;

            BulletsTrail = particleObj.GetComponent<ParticleSystem>();

            var main = BulletsTrail.main;

            // Example: Speed 200 gives a simulation speed of 2. Grenade launchers get a start
            // speed of Radius * 2 (15 gives 30); other weapons get a lifetime of Radius / 100 (15
            // gives 0.15 s).
            main.simulationSpeed = Params.Speed / 100;
            if (_Type == WeaponsManager.eType.GrenadeLauncher)
                main.startSpeed = Params.Radius * 2;
            else
                main.startLifetime = Params.Radius / 100;
        }

        /// <summary>
        /// The weapon rotates even during cooldown, so aiming follows the input; only firing is
        /// gated.
        /// </summary>
        public void Fire(Vector3 direction)
        {
            if (Owner == null)
                return;

            RotateToDirection(direction);

            if (!_CanShoot)
                return;

            BulletsTrail.Play();
            ShootingSmoke.Play();
            MuzzleEffect.Play();

            // With ShootFrequency 1, the next shot is blocked for about one second, counted down
            // in Update.
            _ShootingTimer = Params.ShootFrequency;
            _CanShoot = false;

            SrcAudio.clip = AudioManager.Link.WeaponFire[(int)_Type];
            SrcAudio.Play();
        }

        public void RotateToDirection(Vector3 direction)
        {
            // Turns the x/z direction into a yaw. Atan2 runs counter-clockwise from +x, so it is
            // negated and offset by 90 to give a clockwise yaw from +z. Example: direction (0,0,1)
            // gives atan2 90, then -90, then yaw 0, facing +z; (1,0,0) gives yaw 90.
            float angleY = Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg * -1;

            _transform.eulerAngles = new Vector3(0f, angleY + 90, 0f);
        }

        public Vector3 GetActualDirection()
        {
            // Inverse of RotateToDirection: yaw 90 gives (1,0,0).
            return new Vector3(Mathf.Sin(Mathf.Deg2Rad * _transform.eulerAngles.y), 0, Mathf.Cos(Mathf.Deg2Rad * _transform.eulerAngles.y));
        }

        public void OnHit(GameObject hittedObject)
        {
            GiveDamage(hittedObject);
        }

        public void OnDetectedObjectsInExplosionArea(List<DetectedObject> objects)
        {
            foreach (DetectedObject obj in objects)
            {
                GiveDamage(obj.gameObject);
            }
        }

        /// <summary>
        /// Players and enemies take Params.Damage times the owner's coefficient, which differs from
        /// 1 only when an Enemy owns the weapon. Runners take unscaled damage, and other tags are
        /// ignored.
        /// </summary>
        void GiveDamage(GameObject obj)
        {
            if (obj.tag == "Enemy" || obj.tag == "Player")
            {
                Monster enemy = obj.GetComponent<Monster>();

                float coef = 1;
                if (Owner is Enemy)
                {
                    Enemy ownerEnemy = (Enemy)Owner;

                    coef = ownerEnemy.GetOlderBotDamageCoef();
                }

                if (obj.tag == "Player")
                {
                    AudioManager.Link.playMonsterAttack();
                }
                else
                {
                    Enemy enemyPlay = (Enemy)enemy;
                    if (enemyPlay.Health > 0)
                        enemyPlay.PlaySound(AudioManager.Link.MonsterAttack[Random.Range(0, AudioManager.Link.MonsterAttack.Length)]);
                }

                enemy.TakeDamage(Params.Damage*coef, Owner);

                // Grenade hits skip the per-target effect because ParticleCollision already spawns
                // an explosion effect.
                if(_Type != WeaponsManager.eType.GrenadeLauncher)
                    EffectsManager.Link.SpawnEffect(EffectsManager.eType.MonsterDamage, enemy.GetPosition());
            }
            else if (obj.tag == "Runner")
            {
                WalkingFood.Runner runner = obj.GetComponent<WalkingFood.Runner>();

                runner.TakeDamage(Params.Damage);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Counts the cooldown down each frame and reopens shooting once the timer reaches zero
            // or below.
            if (!_CanShoot)
            {
                if (_ShootingTimer > 0)
                    _ShootingTimer -= Time.deltaTime;
                else
                    _CanShoot = true;
            }
        }

        /// <summary>
        /// With the default -1, the weapon's current type and view are used; otherwise the given
        /// pair is looked up. Any failure in the lookup, such as an index out of range, is logged
        /// and 0 is returned.
        /// </summary>
        public int GetImpactParam(MonsterSkin.ImpactParams param, int WType = -1, int WViewID = -1)
        {
            int impactValue = 0;
            try
            {
                if (WType == -1)
                {
                    WType = (int)GetWeaponType();
                    WViewID = GetWeaponViewID();
                }

                WeaponParams _params = WeaponsManager.Link.Guns[WType].Params[WViewID];

                if (param == MonsterSkin.ImpactParams.MaxHealth)
                {
                    impactValue += _params.ImpactOnMaxHealth;
                }
                else if (param == MonsterSkin.ImpactParams.Damage)
                {
                    impactValue += _params.ImpactOnDamage;
                }
                else if (param == MonsterSkin.ImpactParams.Speed)
                {
                    impactValue += _params.ImpactOnSpeed;
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("Error impact index " + e);
            }

            return impactValue;
        }

        /// <summary>
        /// value which is need to add to basic value
        /// </summary>
        /// <param name="type">type</param>
        public float GetActualTotalValue(int type)
        {
            // Returns -1 when the owner is not a Player; otherwise the improve value plus the
            // basic value for the given type index.
            Player player;
            if (Owner is Player)
                player = (Player)Owner;
            else
                return -1;

            float actBuffValue = player.ImproveParam.GetImproveValue((ImproveParams.ImproveParamTypes)type);
            float basicValue = player.ImproveParam.GetBasicValueForImprove((ImproveParams.ImproveParamTypes)type);

            return actBuffValue + basicValue;
        }

        public WeaponsManager.eType GetWeaponType()
        {
            return _Type;
        }
        public int GetWeaponViewID()
        {
            return _ViewID;
        }
        public bool IsCanShoot()
        {
            return _CanShoot;
        }

        /// <summary>
        /// Only clears the mesh; firing and parameters are unaffected.
        /// </summary>
        public void HideWeapon()
        {
            _meshFilter.mesh = null;
        }
    }
}
