using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One store drum: a row of cells, one per element, with the selected one framed. Each cell shows
/// whether its element is bought, affordable or not, and its DNA cost.
/// </summary>
public class StoreDrum : MonoBehaviour
{
    /// <summary>
    /// Cell images, one per element in order; a cell's button calls SelectElement with its index.
    /// </summary>
    public Image[] Cells;
    public Text[] CellCosts;
    public GameObject SelectFrame;

    internal List<IDrumElement> dataElement = new List<IDrumElement>();
    internal int MaximumDrumElement;

    int _actualSelectElement;

    /// <summary>
    /// A cell was clicked: select its element and let the store show it.
    /// </summary>
    public void SelectElement(int index)
    {
        SetActualSelectElement(index);
        MI_Menu.Link.Store.OnDrumElementSelected(this);
    }

    public void SetActualSelectElement(int index)
    {
        _actualSelectElement = index;
        SelectFrame.transform.position = Cells[index].transform.position;
    }

    public int GetActualSelectElement()
    {
        return _actualSelectElement;
    }

    #region Element state
    public bool IsElementBought(int index)
    {
        Player player = MI_Menu.Link.Store.Player;
        IDrumElement element = dataElement[index];

        if (element is MonsterSkinElement skin)
        {
            return player.Skin.IsElementBought(skin.PartType, skin.Category, skin.Type, skin.Identifier);
        }
        if (element is Weapons.WeaponType weapon)
        {
            return player.WeaponData.IsWeaponBought(weapon);
        }
        if (element is AbilitiesElement ability)
        {
            return player.Abilities.AbilityStatus[(int)ability.Type] == 1;
        }
        return MI_Menu.Link.Store.PlayerSatellites.IsSatelliteBought(((SatteliteElement)element).Type);
    }

    /// <summary>
    /// Worn skin element, selected weapon, or the bought and selected ability or satellite.
    /// </summary>
    public bool IsElementWeared(int index)
    {
        Player player = MI_Menu.Link.Store.Player;
        IDrumElement element = dataElement[index];

        if (element is MonsterSkinElement skin)
        {
            return player.Skin.IsElementWeared(skin);
        }
        if (element is Weapons.WeaponType weapon)
        {
            Weapons.WeaponType selected = player.WeaponData.GetSelectedWeapon();
            return selected.Type == weapon.Type && selected.ViewID == weapon.ViewID;
        }
        if (element is AbilitiesElement ability)
        {
            return IsElementBought(index) && player.Abilities.GetSelectedAbility() == ability.Type;
        }
        return IsElementBought(index) && MI_Menu.Link.Store.PlayerSatellites.selectedSatellite == ((SatteliteElement)element).Type;
    }

    /// <summary>
    /// DNA cost of an element.
    /// </summary>
    internal int GetElementCost(int index)
    {
        IDrumElement element = dataElement[index];

        if (element is MonsterSkinElement skin)
        {
            return skin.CostDNA;
        }
        if (element is Weapons.WeaponType weapon)
        {
            return Weapons.WeaponsManager.Link.Guns[(int)weapon.Type].Params[weapon.ViewID].Cost;
        }
        if (element is AbilitiesElement ability)
        {
            return ability.CostDNA;
        }
        return ((SatteliteElement)element).GetDNACost();
    }
    #endregion

    #region Cells
    /// <summary>
    /// Status sprite of every cell from the element at offset on.
    /// </summary>
    public void AcceptDrumSprites(int offset)
    {
        MI_StoreUI ui = MI_Menu.Link.Store.UI;
        int playerDNA = MI_Menu.Link.Store.Player.PlayerData.GetPlayerDNA();

        for (int i = offset; i < MaximumDrumElement; i++)
        {
            if (IsElementBought(i))
            {
                Cells[i].sprite = ui.sprBoughtElement;
            }
            else if (GetElementCost(i) <= playerDNA)
            {
                Cells[i].sprite = ui.sprAvailableElement;
            }
            else
            {
                Cells[i].sprite = ui.sprUnAvailableElement;
            }
        }
    }

    /// <summary>
    /// Cost text of a cell; empty once the element is bought.
    /// </summary>
    public void UpdateElementData(int index)
    {
        CellCosts[index].text = IsElementBought(index) ? "" : GetElementCost(index) + "";
    }

    /// <summary>
    /// Cells beyond the element count are hidden.
    /// </summary>
    public void SetColorAdditionalCells()
    {
        for (int i = 0; i < Cells.Length; i++)
        {
            Cells[i].gameObject.SetActive(i < MaximumDrumElement);
        }
    }
    #endregion
}
