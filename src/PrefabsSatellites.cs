using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Store data of one satellite.
/// </summary>
[System.Serializable]
public class SatteliteElement : IDrumElement
{
    public Satellites.Satellites.eType Type;
    /// <summary>
    /// Percent of the owner's damage.
    /// </summary>
    public float Damage;
    public float Area;
    public float Speed;
    public float AttackSpeed;
    public int CostDNA;
    public int CostLVLPoints;

    public int GetDNACost()
    {
        return CostDNA;
    }

    public int GetLVLPointsCost()
    {
        return CostLVLPoints;
    }
}

/// <summary>
/// Scene table of the satellites: the prefab every satellite is made from and the store data.
/// </summary>
public class PrefabsSatellites : MonoBehaviour
{
    public static PrefabsSatellites Link { get; private set; }

    /// <summary>
    /// Carries Satellites.Handler.
    /// </summary>
    public GameObject prefabSatellite;

    /// <summary>
    /// One entry per Satellites.Satellites.eType, in that order.
    /// </summary>
    public List<SatteliteElement> PoolSatellitesData = new List<SatteliteElement>();

    private void Awake()
    {
        Link = this;
    }

    /// <summary>
    /// The player's satellites changed: the store's satellites drum shows them again.
    /// </summary>
    public void UpdateSatellitesStatus(Player player)
    {
        if (MI_Menu.Link != null)
        {
            MI_Menu.Link.Store.UI.FillDrums(MI_MenuStore.eDrumTab.Satellites);
        }
    }

    public List<SatteliteElement> GetMonsterSatellites()
    {
        return PoolSatellitesData;
    }
}
