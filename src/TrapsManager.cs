using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton listing the traps of the level. The pools are filled in the inspector, so they
/// are complete before any Start (FoodManager and the walking food read them there).
/// </summary>
public class TrapsManager : MonoBehaviour
{
    public static TrapsManager Link { get; private set; }

    #region Pools
    /// <summary>
    /// Cemeteries.
    /// </summary>
    public List<TrapDebuffDamage> PoolDebuffDamage;
    /// <summary>
    /// Sand worms.
    /// </summary>
    public List<TrapFirework> PoolGigantWorms;
    /// <summary>
    /// Healing zones; no trap of the game heals, so this may stay empty.
    /// </summary>
    public List<GameObject> PoolMonsterHeal;
    #endregion

    private void Awake()
    {
        Link = this;
    }

    public bool IsDebuffDamage(GameObject obj)
    {
        return obj != null && obj.GetComponent<TrapDebuffDamage>() != null;
    }

    public bool IsMonsterHeal(GameObject obj)
    {
        return obj != null && PoolMonsterHeal.Contains(obj);
    }

    public bool IsBuffRock(GameObject obj)
    {
        return obj != null && obj.GetComponent<TrapBuffRock>() != null;
    }

    public bool IsDeathTrap(GameObject obj)
    {
        return obj != null && obj.GetComponent<TrapFirework>() != null;
    }
}
