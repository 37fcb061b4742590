using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store (this object): tabs of drums with skin parts, weapons, abilities, misc items and
/// satellites over the player's monster, and the stat upgrades. The buttons call the OnClick
/// handlers; a selected skin part is previewed on the monster.
/// </summary>
public class MI_MenuStore : MonoBehaviour
{
    /// <summary>
    /// Indexes MI_StoreUI.PanelDrums. Misc must equal MonsterSkin.eSkinElement.Misc; the skin tab
    /// shows the panel of ActualSubSkinTab.
    /// </summary>
    public enum eDrumTab
    {
        Skin = 0,
        Weapons = 1,
        Abilities = 2,
        Misc = 3,
        Satellites = 4
    }

    #region Variables
    public Player Player;
    public MI_StoreUI UI;
    public MI_StoreInfoDialog InfoDialog;
    public MI_StoreSub_NoEnoughMoney NoEnoughMoney;
    public MI_StoreSub_RecommendationGame subRecommendationGame;

    /// <summary>
    /// Objects that show the player's monster in the store.
    /// </summary>
    public GameObject[] PlayerStoreCamera;

    internal StoreAds StoreAds = new StoreAds();

    internal IDrumElement ActualWannaBuyElement;
    internal ImproveParams.ImproveParamTypes ActualWannaBuyImproParams;
    internal eDrumTab ActualDrumTab;
    /// <summary>
    /// Body, ForeLimbs or HindLimbs: the part the skin tab shows.
    /// </summary>
    internal MonsterSkin.eSkinElement ActualSubSkinTab;

    StoreDrum _actualDrum;

    /// <summary>
    /// The player's satellites.
    /// </summary>
    internal Satellites.Satellites PlayerSatellites
    {
        get { return Player.Satellites; }
    }
    #endregion

    #region Open, close and tabs
    /// <summary>
    /// Main menu's store button.
    /// </summary>
    public void Open()
    {
        foreach (GameObject obj in MI_Menu.Link.Main.PlayerMenuCamera)
        {
            obj.SetActive(false);
        }

        gameObject.SetActive(true);
        ShowStoreMonster();

        ActualSubSkinTab = MonsterSkin.eSkinElement.Body;
        SwitchPanels(UI.AllSkinElementsPanels, 0);
        OnClickDrumTab(0);
        UI.UpdateAllTextSkinParams();
        UI.UpdatePlayerLevelHud();
    }

    public void Close()
    {
        DeselectActualDrumElement();
        HideStoreMonster();
        gameObject.SetActive(false);

        foreach (GameObject obj in MI_Menu.Link.Main.PlayerMenuCamera)
        {
            obj.SetActive(true);
        }
    }

    public void OnClickDrumTab(int tab)
    {
        ActualDrumTab = (eDrumTab)tab;
        SwitchPanels(UI.PanelDrums, tab);
        DeselectActualDrumElement();
    }

    public void OnClickSubSkinTab(int part)
    {
        ActualSubSkinTab = (MonsterSkin.eSkinElement)part;
        SwitchPanels(UI.AllSkinElementsPanels, part);
        DeselectActualDrumElement();
    }

    void SwitchPanels(IList<PanelDrums> panels, int activePanel)
    {
        for (int i = 0; i < panels.Count; i++)
        {
            panels[i].DrumTabPanel.SetActive(i == activePanel);
            panels[i].DrumButton.sprite = i == activePanel ? UI.sprActiveButton : UI.sprActiveInButton;
        }
    }

    public void ShowStoreMonster()
    {
        foreach (GameObject obj in PlayerStoreCamera)
        {
            obj.SetActive(true);
        }
    }

    public void HideStoreMonster()
    {
        foreach (GameObject obj in PlayerStoreCamera)
        {
            obj.SetActive(false);
        }
    }
    #endregion

    #region Drum elements
    /// <summary>
    /// A drum's element was selected: preview it, show what it changes and what the buy button does.
    /// </summary>
    public void OnDrumElementSelected(StoreDrum drum)
    {
        _actualDrum = drum;
        int index = drum.GetActualSelectElement();
        ActualWannaBuyElement = drum.dataElement[index];

        Player.Skin.UpdateSkin(false);
        if (ActualWannaBuyElement is MonsterSkinElement skin)
        {
            Player.Skin.ShowElement(skin);
        }

        if (ActualWannaBuyElement is AbilitiesElement)
        {
            UI.AcceptTextAbilityDescription(drum);
        }
        else if (ActualWannaBuyElement is SatteliteElement satellite)
        {
            PlayerSatellites.UpdateDescription();
            UI.txtSatellitesDesc.text = PlayerSatellites.Description[(int)satellite.Type];
        }
        else
        {
            UI.AcceptTextSkinAndWeaponsParamsImpact(drum);
        }

        UI.SetButtonText(drum.IsElementWeared(index) ? "Weared" : drum.IsElementBought(index) ? "Wear" : "Buy " + drum.GetElementCost(index));
    }

    /// <summary>
    /// Drops the selection and the preview; the drums show the worn elements again.
    /// </summary>
    public void DeselectActualDrumElement()
    {
        ActualWannaBuyElement = null;
        Player.Skin.UpdateSkin(false);
        UI.ResetSkinParamsImpactText();
        UI.FillDrums(ActualDrumTab);
    }

    /// <summary>
    /// Buy button: wears an owned element, otherwise offers it for confirmation (a satellite is
    /// bought at once, the dialog knows no satellites). Short funds open the not-enough menu.
    /// </summary>
    public void OnClickBuy()
    {
        if (ActualWannaBuyElement == null)
        {
            return;
        }

        int index = _actualDrum.GetActualSelectElement();
        if (_actualDrum.IsElementBought(index))
        {
            Wear(ActualWannaBuyElement);
            UI.UpdateAllTextSkinParams();
            DeselectActualDrumElement();
            return;
        }

        int cost = _actualDrum.GetElementCost(index);
        if (Player.PlayerData.GetPlayerDNA() < cost)
        {
            ShowNoEnoughMenu(cost, (int)Currency.eCurrency.DNA);
            return;
        }

        if (ActualWannaBuyElement is SatteliteElement satellite)
        {
            BuySatellite(satellite);
            return;
        }

        InfoDialog.Show("Buy for " + cost + " <sprite name=DNAIcon>?", (int)MI_StoreInfoDialog.eActualDialog.BuyElement);
    }

    void Wear(IDrumElement element)
    {
        if (element is MonsterSkinElement skin)
        {
            if (skin.PartType != MonsterSkin.eSkinElement.Misc)
            {
                Player.Skin.PutOn(skin.PartType, skin.Category, skin.Type, skin.Identifier, true);
            }
        }
        else if (element is Weapons.WeaponType weapon)
        {
            // Buying an owned weapon only selects it.
            Player.WeaponData.Buy(weapon.Type, weapon.ViewID);
        }
        else if (element is AbilitiesElement ability)
        {
            Player.Abilities.SelectAbility(ability.Type);
        }
        else
        {
            PlayerSatellites.selectedSatellite = ((SatteliteElement)element).Type;
            PlayerPrefs.SetInt("Satellite_Selected", (int)PlayerSatellites.selectedSatellite);
        }
    }

    /// <summary>
    /// Satellites cost DNA and level points.
    /// </summary>
    void BuySatellite(SatteliteElement satellite)
    {
        if (Player.PlayerData.GetPlayerLVLPoints() < satellite.GetLVLPointsCost())
        {
            ShowNoEnoughMenu(satellite.GetLVLPointsCost(), (int)Currency.eCurrency.LVL);
            return;
        }

        // Buying also selects and saves it.
        PlayerSatellites.BuySatellite(satellite.Type);
        StoreAds.ShowAdsEveryBought();
        DeselectActualDrumElement();
    }
    #endregion

    #region Upgrades
    /// <summary>
    /// Upgrade button of a stat (ImproveParams.ImproveParamTypes).
    /// </summary>
    public void OnClickImproveParam(int type)
    {
        ActualWannaBuyImproParams = (ImproveParams.ImproveParamTypes)type;
        int cost = Player.ImproveParam.ImproveParamCost;

        if (Player.PlayerData.GetPlayerLVLPoints() < cost)
        {
            ShowNoEnoughMenu(cost, (int)Currency.eCurrency.LVL);
            return;
        }

        InfoDialog.Show("Improve " + ActualWannaBuyImproParams + " for " + cost + " <sprite name=LVLIcon>?", (int)MI_StoreInfoDialog.eActualDialog.BuyImproveParams);
    }

    /// <summary>
    /// Impacts (indexed by MonsterSkin.ImpactParams) the player would have wearing the element with
    /// the current weapon; null for a Misc element.
    /// </summary>
    public int[] GetSkinElementImpacts(MonsterSkinElement element)
    {
        if (element.PartType == MonsterSkin.eSkinElement.Misc)
        {
            return null;
        }

        ActiveMonsterSkinElement newElement = new ActiveMonsterSkinElement(element.Category, element.Type, element.Identifier);
        ActiveMonsterSkinElement foreLimbs = element.PartType == MonsterSkin.eSkinElement.ForeLimbs ? newElement : Player.Skin.GetForeLimbsIndex();
        ActiveMonsterSkinElement body = element.PartType == MonsterSkin.eSkinElement.Body ? newElement : Player.Skin.GetBodyIndex();
        ActiveMonsterSkinElement hindLimbs = element.PartType == MonsterSkin.eSkinElement.HindLimbs ? newElement : Player.Skin.GetHindLimbsIndex();

        int[] impacts = new int[Helper.EnumUtil.GetCountEnumElements<MonsterSkin.ImpactParams>()];
        for (int i = 0; i < impacts.Length; i++)
        {
            impacts[i] = Player.Skin.GetImpactParam((MonsterSkin.ImpactParams)i, foreLimbs, body, hindLimbs)
                + Player.Weapon.GetImpactParam((MonsterSkin.ImpactParams)i);
        }
        return impacts;
    }

    /// <summary>
    /// How much a stat would change with the given impact instead of the worn one.
    /// </summary>
    public float GetSkinElementDifferenceParams(ImproveParams.ImproveParamTypes type, int newImpact)
    {
        return Player.ImproveParam.GetBasicValueForImprove(type) + Player.ImproveParam.GetImproveValue(type, newImpact, 0) - Player.Skin.GetActualTotalValue((int)type);
    }
    #endregion

    #region Not enough money
    /// <summary>
    /// currency is a Currency.eCurrency value; the panel shows how much is missing.
    /// </summary>
    public void ShowNoEnoughMenu(int cost, int currency)
    {
        HideStoreMonster();

        bool isDNA = currency == (int)Currency.eCurrency.DNA;
        int balance = isDNA ? Player.PlayerData.GetPlayerDNA() : Player.PlayerData.GetPlayerLVLPoints();
        NoEnoughMoney.SetButtonWatchVideoText("Watch video");
        NoEnoughMoney.SetButtonPurchaseText("+" + (cost - balance) + " <sprite name=" + (isDNA ? "DNAIcon" : "LVLIcon") + ">");
        NoEnoughMoney.gameObject.SetActive(true);
    }

    public void OnClickCloseNoEnoughMenu()
    {
        NoEnoughMoney.gameObject.SetActive(false);
        ShowStoreMonster();
    }
    #endregion
}
