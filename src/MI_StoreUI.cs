/*
 * Keeps the store's HUD and drum panels up to date. Awake subscribes to the DNA, LVL and
 * improvement events and OnDestroy removes them, so counters and stat text refresh on change.
 * FillDrums loads each drum of a tab from the skin, weapon, ability or satellite source, then
 * UpdateDrumsElement picks the initial selection and redraws. The impact methods compare a
 * selected candidate against the current build and show signed, coloured differences. The skin tab
 * always reads its panel from AllSkinElementsPanels by sub-skin tab, while the other tabs index
 * PanelDrums by tab number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One store tab: its panel object, its tab button image and the drums that scroll its elements.
/// </summary>
[System.Serializable]
public class PanelDrums
{
    public GameObject DrumTabPanel;
    public Image DrumButton;
    public StoreDrum[] Drum;
}

public class MI_StoreUI : MonoBehaviour
{
    public Text DNACount, LVLPointCount;
    /// <summary>
    /// Indexed by the integer value of the drum tab enum, so entries must follow that order.
    /// </summary>
    public PanelDrums[] PanelDrums;

    /// <summary>
    /// Indexed by the integer value of the store's sub-skin tab and used instead of PanelDrums for
    /// the skin tab.
    /// </summary>
    public List<PanelDrums> AllSkinElementsPanels = new List<PanelDrums>();

    public Sprite sprActiveButton;
    public Sprite sprActiveInButton;

    public Sprite sprBoughtElement;
    public Sprite sprAvailableElement;
    public Sprite sprUnAvailableElement;

    public Text[] txtSkinParams;
    public Text[] txtSkinParamsImpact;

    public Text txtBuyButton;
    public Text txtAbilityDesc;
    public Text txtSatellitesDesc;

    public Text txtLevel;
    public Image imgLevelBar;

    private void Awake()
    {
        GameInterfaceDelegates.OnDNAUpdated += OnDNAUpdated;
        GameInterfaceDelegates.OnLVLUpdated += OnLVLUpdated;
        GameInterfaceDelegates.OnImproveParamsUpdate += OnImproveParamsUpdate;
    }

    // Use this for initialization
    private void Start()
    {
        OnDNAUpdated();
        OnLVLUpdated();
        ResetSkinParamsImpactText();

        UpdatePlayerLevelHud();
    }

    /// <summary>
    /// Fills the level bar with the share of the current level's experience already earned. With 20
    /// needed for level 1, 30 for level 2 and 25 held at level 2, the span is 10 and progress is 10
    /// − (30 − 25) = 5, so the fill is 0.5. At level 0 the span is the whole requirement and
    /// progress equals the experience held.
    /// </summary>
    internal void UpdatePlayerLevelHud()
    {
        int currentLevel = MI_Menu.Link.Store.Player.GetPlayerLevel();

        int delta = 5;
        if (currentLevel > 0)
        {
            delta = MI_Menu.Link.Store.Player.GetNeedExpForLevel(currentLevel) - MI_Menu.Link.Store.Player.GetNeedExpForLevel(currentLevel - 1);
        }
        else
        {
            delta = MI_Menu.Link.Store.Player.GetNeedExpForLevel(currentLevel);
        }

        float progress = delta - (MI_Menu.Link.Store.Player.GetNeedExpForLevel(currentLevel) - MI_Menu.Link.Store.Player.PlayerData.GetPlayerExp());

        imgLevelBar.fillAmount = progress / delta;
        txtLevel.text = currentLevel + "";

    }

    private void OnDestroy()
    {
        GameInterfaceDelegates.OnDNAUpdated -= OnDNAUpdated;
        GameInterfaceDelegates.OnLVLUpdated -= OnLVLUpdated;
        GameInterfaceDelegates.OnImproveParamsUpdate -= OnImproveParamsUpdate;
    }

    /// <summary>
    /// Returns quietly while the store has no player, since events can arrive before one is set.
    /// </summary>
    private void OnDNAUpdated()
    {
        //display DNA count
        if (MI_Menu.Link.Store.Player == null)
        {
            return;
        }

        DNACount.text = "" + MI_Menu.Link.Store.Player.PlayerData.GetPlayerDNA();
    }

    private void OnLVLUpdated()
    {
        //display LVLPoint count
        if (MI_Menu.Link.Store.Player == null)
        {
            return;
        }

        LVLPointCount.text = "" + MI_Menu.Link.Store.Player.PlayerData.GetPlayerLVLPoints();
    }

    /// <summary>
    /// A function to fill drums with skin part elements, weapon elements, abilities elements first load menu
    /// </summary>
    internal void FillDrums(MI_MenuStore.eDrumTab tab)
    {
        // The skin tab's panel comes from the current sub-skin tab rather than PanelDrums.
        if (tab == MI_MenuStore.eDrumTab.Skin || tab == MI_MenuStore.eDrumTab.Misc)
        {
            int elementType;
            PanelDrums currentPanel;
            if (tab == MI_MenuStore.eDrumTab.Skin)
            {
                currentPanel = AllSkinElementsPanels[(int)MI_Menu.Link.Store.ActualSubSkinTab];
                elementType = (int)MI_Menu.Link.Store.ActualSubSkinTab;
            }
            else
            {
                currentPanel = PanelDrums[(int)tab];
                // For Misc the tab's own integer value is used as the skin element kind.
                elementType = (int)tab;
            }

            for (var drumID = 0; drumID < currentPanel.Drum.Length; drumID++)
            {
                // Each drum's list is cleared first, so refilling never duplicates entries.
                currentPanel.Drum[drumID].dataElement.Clear();

                // The drum index is the skin type, and the categories are appended one after
                // another. The drum's elements run in category order.
                for (int j = 0; j < GameConstants.FORM_COUNT_CATEGORIES; j++)
                {
                    currentPanel.Drum[drumID].dataElement.AddRange(MI_Menu.Link.Store.Player.Skin.GetMonsterSkinElements((MonsterSkin.eSkinElement)elementType, (MonsterSkin.eSkinCategory)j, (MonsterSkin.eSkinType)drumID));
                }
                // Kept equal to the list length after every refill, so scrolling limits follow the
                // new contents.
                currentPanel.Drum[drumID].MaximumDrumElement = currentPanel.Drum[drumID].dataElement.Count;

                UpdateDrumsElement(tab, drumID);
            }
        }
        else if (tab == MI_MenuStore.eDrumTab.Weapons)
        {
            PanelDrums currentPanel = PanelDrums[(int)tab];

            for (var drumID = 0; drumID < currentPanel.Drum.Length; drumID++)
            {
                currentPanel.Drum[drumID].dataElement.Clear();
                // The drum index selects which weapons the manager returns for that drum.
                currentPanel.Drum[drumID].dataElement.AddRange(Weapons.WeaponsManager.Link.GetWeapons(drumID));
                currentPanel.Drum[drumID].MaximumDrumElement = currentPanel.Drum[drumID].dataElement.Count;

                UpdateDrumsElement(tab, drumID);
            }
        }
        else if (tab == MI_MenuStore.eDrumTab.Abilities || tab == MI_MenuStore.eDrumTab.Satellites)
        {
            PanelDrums currentPanel = PanelDrums[(int)tab];

            // Abilities and satellites use one drum, index 0.
            int drumID = 0;

            currentPanel.Drum[drumID].dataElement.Clear();


            if (tab == MI_MenuStore.eDrumTab.Satellites)
            {
                currentPanel.Drum[drumID].dataElement.AddRange(PrefabsSatellites.Link.GetMonsterSatellites());
            }
            else
            {
                currentPanel.Drum[drumID].dataElement.AddRange(PrefabsAbilities.Link.GetMonsterAbilities());
            }
            currentPanel.Drum[drumID].MaximumDrumElement = currentPanel.Drum[drumID].dataElement.Count;

            UpdateDrumsElement(tab, drumID);
        }
    }

    /// <summary>
    /// A function to update drums element data (position, curve and etc.)
    /// </summary>
    internal void UpdateDrumsElement(MI_MenuStore.eDrumTab tab, int drumID)
    {
        bool isPresetSetAlready = false;

        PanelDrums currentPanel;

        if (tab == MI_MenuStore.eDrumTab.Skin)
        {
            currentPanel = AllSkinElementsPanels[(int)MI_Menu.Link.Store.ActualSubSkinTab];
        }
        else
        {
            currentPanel = PanelDrums[(int)tab];
        }

        // Before a worn element is found, each bought element becomes the selection. The first
        // worn element then wins and stops the search. The result is the first worn element, or
        // else the last bought one. With neither, the selection stays as it was.
        for (int drumElement = 0; drumElement < currentPanel.Drum[drumID].dataElement.Count; drumElement++)
        {
            if (!isPresetSetAlready)
            {
                if (currentPanel.Drum[drumID].IsElementWeared(drumElement))
                {
                    currentPanel.Drum[drumID].SetActualSelectElement(drumElement);
                    isPresetSetAlready = true;
                }
                else if (currentPanel.Drum[drumID].IsElementBought(drumElement))
                {
                    currentPanel.Drum[drumID].SetActualSelectElement(drumElement);
                }
            }
        }
        // Sprites are applied after the selection is settled, and per-element data after the
        // sprites.
        currentPanel.Drum[drumID].AcceptDrumSprites(0);

        for (int drumElement = 0; drumElement < currentPanel.Drum[drumID].dataElement.Count; drumElement++)
        {
            currentPanel.Drum[drumID].UpdateElementData(drumElement);
        }
        currentPanel.Drum[drumID].SetColorAdditionalCells();
    }

    /// <summary>
    /// A function to set ability text from drum element
    /// </summary>
    internal void AcceptTextAbilityDescription(StoreDrum drum)
    {
        // The selected index is cast to the ability type and used on the description table, so
        // drum order must match the enum order.
        int actualElement = drum.GetActualSelectElement();
        txtAbilityDesc.text = "<color=#0180b5cc>" + MI_Menu.Link.Store.Player.Abilities.GetName((Abilities.eType)actualElement) + "</color>" + "\n" + Abilities.Description[actualElement];
    }

    /// <summary>
    /// A callback when opdate improve params
    /// </summary>
    /// <param name="type"></param>
    internal void OnImproveParamsUpdate(ImproveParams.ImproveParamTypes type)
    {
        UpdateAllTextSkinParams();
    }

    /// <summary>
    /// A function to set text skin params
    /// </summary>
    internal void UpdateAllTextSkinParams()
    {
        Player thePlayer = MI_Menu.Link.Store.Player;

        // Walks every improvement type. The text array needs at least that many entries, and null
        // slots are skipped.
        for (int skinParameter = 0; skinParameter < Helper.EnumUtil.GetCountEnumElements<ImproveParams.ImproveParamTypes>(); skinParameter++)
        {
            if (txtSkinParams[skinParameter] == null)
            {
                continue;
            }

            float value = thePlayer.Skin.GetActualTotalValue(skinParameter);
            // One decimal place, as in the impact texts.
            txtSkinParams[skinParameter].text = System.Math.Round(value, 1) + "";
        }
    }

    /// <summary>
    /// A function to set text skin params impact for all elements in store drum
    /// </summary>
    internal void AcceptAllTextSkinParamsImpact()
    {
        // The skin tab's drums are those of the sub-skin panel, as in FillDrums.
        PanelDrums currentPanel;
        if (MI_Menu.Link.Store.ActualDrumTab == MI_MenuStore.eDrumTab.Skin)
        {
            currentPanel = AllSkinElementsPanels[(int)MI_Menu.Link.Store.ActualSubSkinTab];
        }
        else
        {
            currentPanel = PanelDrums[(int)MI_Menu.Link.Store.ActualDrumTab];
        }
        foreach (StoreDrum item in currentPanel.Drum)
        {
            AcceptTextSkinAndWeaponsParamsImpact(item);
        }
    }

    /// <summary>
    /// A function to set text skin and weapons params impact for selected element
    /// </summary>
    internal void AcceptTextSkinAndWeaponsParamsImpact(StoreDrum drum)
    {
        int actualElement = drum.GetActualSelectElement();

        Player player = MI_Menu.Link.Store.Player;
        int[] newElementParams = new int[Helper.EnumUtil.GetCountEnumElements<MonsterSkin.ImpactParams>()];

        Weapons.WeaponParams paramsOfWeaponFromStore;
        if (drum.dataElement[actualElement] is MonsterSkinElement)
        {
            MonsterSkinElement skinElement = (MonsterSkinElement)drum.dataElement[actualElement];

            ActiveMonsterSkinElement newSkinElement = new ActiveMonsterSkinElement(skinElement.Category, skinElement.Type, skinElement.Identifier);
            // The skin branch takes the currently equipped weapon's damage, since only the skin
            // part changes.
            paramsOfWeaponFromStore = Weapons.WeaponsManager.Link.Guns[(int)player.Weapon.GetWeaponType()].Params[player.Weapon.GetWeaponViewID()];

            for (int i = 0; i < newElementParams.Length; i++)
            {
                newElementParams[i] = 0;
            }

            // GetImpactParam takes fore limbs, body and hind limbs in that order. The candidate
            // goes into the slot of its own kind, and the worn indices fill the other two.
            switch (skinElement.PartType)
            {
                case MonsterSkin.eSkinElement.Body:
                    for (int i = 0; i < newElementParams.Length; i++)
                    {
                        newElementParams[i] = player.Skin.GetImpactParam((MonsterSkin.ImpactParams)i, player.Skin.GetForeLimbsIndex(), newSkinElement, player.Skin.GetHindLimbsIndex());
                        newElementParams[i] += player.Weapon.GetImpactParam((MonsterSkin.ImpactParams)i, -1, -1);
                    }
                    break;
                case MonsterSkin.eSkinElement.ForeLimbs:
                    for (int i = 0; i < newElementParams.Length; i++)
                    {
                        newElementParams[i] = player.Skin.GetImpactParam((MonsterSkin.ImpactParams)i, newSkinElement, player.Skin.GetBodyIndex(), player.Skin.GetHindLimbsIndex());
                        newElementParams[i] += player.Weapon.GetImpactParam((MonsterSkin.ImpactParams)i, -1, -1);
                    }
                    break;
                case MonsterSkin.eSkinElement.HindLimbs:
                    for (int i = 0; i < newElementParams.Length; i++)
                    {
                        newElementParams[i] = player.Skin.GetImpactParam((MonsterSkin.ImpactParams)i, player.Skin.GetForeLimbsIndex(), player.Skin.GetBodyIndex(), newSkinElement);
                        newElementParams[i] += player.Weapon.GetImpactParam((MonsterSkin.ImpactParams)i, -1, -1);
                    }
                    break;
                default:
                    // An element of another kind leaves the displayed impacts unchanged.
                    return;
            }

            // Weapon damage gets the weapon's base damage added.
            newElementParams[(int)MonsterSkin.ImpactParams.WeaponDamage] += (int)paramsOfWeaponFromStore.Damage;
        }
        else if (drum.dataElement[actualElement] is Weapons.WeaponType)
        {
            Weapons.WeaponType weaponFromStore = (Weapons.WeaponType)drum.dataElement[actualElement];

            // Uses the candidate weapon's own parameters, so its damage is added below instead of
            // the equipped weapon's.
            paramsOfWeaponFromStore = Weapons.WeaponsManager.Link.Guns[(int)weaponFromStore.Type].Params[weaponFromStore.ViewID];

            for (int i = 0; i < newElementParams.Length; i++)
            {
                newElementParams[i] = player.Skin.GetImpactParam((MonsterSkin.ImpactParams)i, player.Skin.GetForeLimbsIndex(), player.Skin.GetBodyIndex(), player.Skin.GetHindLimbsIndex());
                newElementParams[i] += player.Weapon.GetImpactParam((MonsterSkin.ImpactParams)i, (int)weaponFromStore.Type, weaponFromStore.ViewID);
            }

            newElementParams[(int)MonsterSkin.ImpactParams.WeaponDamage] += (int)paramsOfWeaponFromStore.Damage;
        }

        UpdateTextSkinAndWeaponsParamsImpact(drum.dataElement[actualElement], newElementParams);
    }

    /// <summary>
    /// A function to set text skin and weapons params impact from select to wear, skin or weapon element
    /// </summary>
    private void UpdateTextSkinAndWeaponsParamsImpact(IDrumElement drumElem, int[] newElementParams)
    {
        Player player = MI_Menu.Link.Store.Player;
        float skinParam = 0;
        float newElementParam = 0;
        float diffElementParam = 0;

        //---------------------------------SET TEXT PARAM IMPACT ELEMENT-----------------------////
        //Set Health param
        skinParam = player.Skin.GetActualTotalValue((int)ImproveParams.ImproveParamTypes.MaxHealth);
        // Each stat compares the current total with base plus the improvement from the new
        // impact value.
        newElementParam = player.ImproveParam.GetBasicValueForImprove(ImproveParams.ImproveParamTypes.MaxHealth) + player.ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.MaxHealth, newElementParams[(int)MonsterSkin.ImpactParams.MaxHealth], 0);
        diffElementParam = newElementParam - skinParam;

        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.MaxHealth], diffElementParam);

        //Set damage param
        skinParam = player.Skin.GetActualTotalValue((int)ImproveParams.ImproveParamTypes.Damage);
        newElementParam = player.ImproveParam.GetBasicValueForImprove(ImproveParams.ImproveParamTypes.Damage) + player.ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.Damage, newElementParams[(int)MonsterSkin.ImpactParams.Damage], 0);
        diffElementParam = newElementParam - skinParam;

        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.Damage], diffElementParam);

        //Set speed param
        skinParam = player.Skin.GetActualTotalValue((int)ImproveParams.ImproveParamTypes.Speed);
        newElementParam = player.ImproveParam.GetBasicValueForImprove(ImproveParams.ImproveParamTypes.Speed) + player.ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.Speed, newElementParams[(int)MonsterSkin.ImpactParams.Speed], 0);
        diffElementParam = newElementParam - skinParam;

        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.Speed], diffElementParam);

        float original = Weapons.WeaponsManager.Link.Guns[(int)player.WeaponData.GetSelectedWeapon().Type].Params[player.WeaponData.GetSelectedWeapon().ViewID].Damage;
        float newWeapon = original;

        if (drumElem is Weapons.WeaponType)
        {
            Weapons.WeaponType weaponType = (Weapons.WeaponType)drumElem;
            newWeapon = Weapons.WeaponsManager.Link.Guns[(int)weaponType.Type].Params[weaponType.ViewID].Damage;
        }

        // The current side always uses the selected weapon's damage, so a skin candidate changes
        // only the improvement term.
        skinParam = original + player.ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.WeaponDamage, -999, 0);
        // The WeaponDamage impact passed in already contains the base damage the caller added.
        newElementParam = newWeapon + player.ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.WeaponDamage, newElementParams[(int)MonsterSkin.ImpactParams.WeaponDamage], 0);
        diffElementParam = newElementParam - skinParam;

        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.WeaponDamage], diffElementParam);
    }

    /// <summary>
    /// A function to set text skin and weapons params impact from select to wear element
    /// </summary>
    internal void AcceptTextSkinParamsImpact(StoreDrum drum)
    {
        int actualElement = drum.GetActualSelectElement();

        if (!(drum.dataElement[actualElement] is MonsterSkinElement))
        {
            return;
        }

        MonsterSkinElement skinElement = (MonsterSkinElement)drum.dataElement[actualElement];

        int[] newElementParams = MI_Menu.Link.Store.GetSkinElementImpacts(skinElement);

        // A null impact array leaves the texts untouched.
        if (newElementParams == null)
        {
            return;
        }

        float partDiff;

        partDiff = MI_Menu.Link.Store.GetSkinElementDifferenceParams(ImproveParams.ImproveParamTypes.MaxHealth, newElementParams[(int)MonsterSkin.ImpactParams.MaxHealth]);
        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.MaxHealth], partDiff);

        partDiff = MI_Menu.Link.Store.GetSkinElementDifferenceParams(ImproveParams.ImproveParamTypes.Damage, newElementParams[(int)MonsterSkin.ImpactParams.Damage]);
        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.Damage], partDiff);

        partDiff = MI_Menu.Link.Store.GetSkinElementDifferenceParams(ImproveParams.ImproveParamTypes.Speed, newElementParams[(int)MonsterSkin.ImpactParams.Speed]);
        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.Speed], partDiff);
    }

    /// <summary>
    /// A function to reset text skin params impact
    /// </summary>
    internal void ResetSkinParamsImpactText()
    {
        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.MaxHealth], 0);
        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.Damage], 0);
        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.Speed], 0);
        FormatSkinParamsImpactText(ref txtSkinParamsImpact[(int)ImproveParams.ImproveParamTypes.WeaponDamage], 0);
    }

    /// <summary>
    /// A function to set params impact from skin element text
    /// </summary>
    public void FormatSkinParamsImpactText(ref Text textComponent, float value)
    {
        // A null array slot is skipped, which lets views omit some parameters.
        if (textComponent == null)
        {
            return;
        }

        if (value == 0)
        {
            textComponent.gameObject.SetActive(false);
        }
        else if (value > 0)
        {
            textComponent.gameObject.SetActive(true);
            textComponent.text = "+" + System.Math.Round(value, 1);
            textComponent.color = new Color(83 / 255f, 191 / 255f, 45 / 255f); //83BF2D
        }
        else
        {
            textComponent.gameObject.SetActive(true);
            textComponent.text = System.Math.Round(value, 1) + "";
            textComponent.color = new Color(240 / 255f, 78 / 255f, 78 / 255f); //F04E4E
        }
    }

    /// <summary>
    /// A function to set text on button
    /// </summary>
    internal void SetButtonText(string text)
    {
        txtBuyButton.text = text;
    }
}
