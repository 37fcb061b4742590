using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Store data of one ability.
/// </summary>
[System.Serializable]
public class AbilitiesElement : IDrumElement
{
    public Abilities.eType Type;
    public int CostDNA;
}

/// <summary>
/// Scene table of the abilities sold in the store.
/// </summary>
public class PrefabsAbilities : MonoBehaviour
{
    public static PrefabsAbilities Link { get; private set; }

    /// <summary>
    /// One entry per Abilities.eType, in that order.
    /// </summary>
    public List<AbilitiesElement> PoolAbilitiesData = new List<AbilitiesElement>();

    private void Awake()
    {
        Link = this;
    }

    /// <summary>
    /// The player's abilities changed: the store's abilities drum shows them again.
    /// </summary>
    public void UpdateAbilitiesStatus(Player player)
    {
        if (MI_Menu.Link != null)
        {
            MI_Menu.Link.Store.UI.FillDrums(MI_MenuStore.eDrumTab.Abilities);
        }
    }

    public List<AbilitiesElement> GetMonsterAbilities()
    {
        return PoolAbilitiesData;
    }
}
