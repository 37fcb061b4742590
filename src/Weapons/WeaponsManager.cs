using System.Collections.Generic;
using UnityEngine;

namespace Weapons
{
    /// <summary>
    /// One weapon type: a mesh and params per view (variant); Params needs at least as many entries
    /// as Mesh.
    /// </summary>
    [System.Serializable]
    public class Gun
    {
        public Mesh[] Mesh;
        public WeaponParams[] Params;
        /// <summary>
        /// Bullet particles prefab, instantiated under the weapon.
        /// </summary>
        public GameObject Particles;
    }

    /// <summary>
    /// Scene table of the weapons: Guns[type].Mesh[view] / Params[view].
    /// </summary>
    public class WeaponsManager : MonoBehaviour
    {
        public static WeaponsManager Link { get; private set; }

        /// <summary>
        /// Indexes Guns and AudioManager.WeaponFire, so all three have the same count.
        /// </summary>
        public enum eType
        {
            MachineGun,
            GrenadeLauncher
        }

        /// <summary>
        /// One entry per eType; every gun needs as many views as the first.
        /// </summary>
        public List<Gun> Guns = new List<Gun>();

        /// <summary>
        /// Growth of weapon damage per upgrade level.
        /// </summary>
        public float ImproveCoef = 1.05f;
        public float ImproveNormalCoef = 1f;

        private void Awake()
        {
            Link = this;
        }

        /// <summary>
        /// Every view of one weapon type (the store drum of that type).
        /// </summary>
        public List<WeaponType> GetWeapons(int type)
        {
            List<WeaponType> weapons = new List<WeaponType>();
            for (int viewID = 0; viewID < Guns[type].Mesh.Length; viewID++)
            {
                weapons.Add(new WeaponType((eType)type, viewID));
            }
            return weapons;
        }
    }
}
