/*
 * Drives the store screen through its click handlers on a freshly built scene. It checks saved
 * PlayerPrefs values, currency balances, worn items, ad and analytics counters, and panel
 * visibility. Most tests call Open to build the scene and seed DNA and level points. They then
 * reach a drum through Drum, which switches tab and, on tab 0, the sub tab, and buy through Click.
 * Because store and data read the field s on every access, rebuilding s, as the relaunch in the
 * first test does, points both at the new scene. Tests that check Engine.Exceptions expect the
 * whole sequence to raise none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Weapons;
using Xunit;
using static MonsterSkin;
using static ImproveParams;

// Saved progress, the store, the currency exchange and the daily reward, driven as the buttons do.
public class StoreTests
{
    /// <summary>
    /// Scene of the current test; each test replaces it by building a new one, so nothing carries
    /// over through this field.
    /// </summary>
    Scene s;
    /// <summary>
    /// Expression-bodied, so it follows whatever scene s holds at the moment of each access.
    /// </summary>
    MI_MenuStore store => s.Menu.Store;
    PlayerData data => s.Player.PlayerData;

    // The scene, the player given DNA and level points, the store open.
    void Open(int dna = 5000, int lvl = 5)
    {
        // Building first is required: data and store only resolve once s is set.
        s = SceneBuilder.Build();
        data.SetPlayerDNA(dna);
        data.SetPlayerLVLPoints(lvl);
        store.Open();
        // One frame lets the opened store fill its texts and drums before the test reads them.
        Engine.Step();
    }

    /// <summary>
    /// Returns one drum of a tab. Tab 0 keeps a panel per skin part chosen by sub, and only there
    /// is the sub tab clicked; for every other tab sub is ignored and the tab's own panel is used.
    /// </summary>
    StoreDrum Drum(int tab, int sub, int drum)
    {
        store.OnClickDrumTab(tab);
        if (tab == 0)
        {
            store.OnClickSubSkinTab(sub);
        }
        return (tab == 0 ? store.UI.AllSkinElementsPanels[sub] : store.UI.PanelDrums[tab]).Drum[drum];
    }

    // Selects a drum element and presses the buy button, confirming the dialog if it opens.
    StoreDrum Click(int tab, int sub, int drum, int element)
    {
        StoreDrum d = Drum(tab, sub, drum);
        d.SelectElement(element);
        // Buying an owned element wears it without a dialog, and satellite purchases (tab 4) open
        // none either, hence the conditional accept.
        store.OnClickBuy();
        if (store.InfoDialog.gameObject.activeSelf)
        {
            store.InfoDialog.OnClickAcceptOffer();
        }
        return d;
    }

    Player NewPlayer()
    {
        // A copy of the scene's player runs its start-up logic again after a frame, which is how
        // these tests observe what a fresh launch does with the stored keys.
        Player player = UnityEngine.Object.Instantiate(s.Player);
        Engine.Step();
        return player;
    }

    void AssertStatTexts()
    {
        for (int i = 0; i < store.UI.txtSkinParams.Length; i++)
        {
            // Each non-null stat label must equal the skin's total for that stat, rounded to one
            // decimal and formatted by string concatenation. Example: a total of 12.34 is expected
            // to read "12.3".
            if (store.UI.txtSkinParams[i] != null) Assert.Equal(Math.Round(s.Player.Skin.GetActualTotalValue(i), 1) + "", store.UI.txtSkinParams[i].text);
        }
    }

    #region Jobs
    [Fact]
    public void SavedProgress_FirstStartDefaults_RoundAndPurchasesSurviveARelaunch()
    {
        Open();
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
        Assert.Equal("Player", PlayerPrefs.GetString("Data_Name"));
        Assert.Equal(1, PlayerPrefs.GetInt("Settings_Sound"));

        // Buys Techno fore limbs id 1, grenade launcher view 2, ability slot 3 (Invulnerability)
        // and a satellite, then one Speed upgrade. The relaunch below checks that exactly these
        // survive.
        Click(0, 1, 0, 4);
        Click(1, 0, 1, 2);
        Click(2, 0, 0, 3);
        Click(4, 0, 0, 1);
        store.OnClickImproveParam((int)ImproveParamTypes.Speed);
        store.InfoDialog.OnClickAcceptOffer();
        store.Close();
        GameManager.Link.StartGame();
        Engine.Step();
        // Killing the first active enemy earns experience and the player's death ends the round,
        // so exp must be above zero before the relaunch.
        Enemy bot = s.Enemies.First(e => e.gameObject.activeSelf);
        bot.TakeDamage(1000, s.Player);
        s.Player.TakeDamage(1000, bot);
        var saved = (data.GetPlayerDNA(), data.GetPlayerLVLPoints(), data.GetPlayerExp());
        Assert.True(saved.Item3 > 0);

        // Rebuilding with relaunch reads everything back from PlayerPrefs; the tuple compares
        // balances and exp written by the first scene.
        s = SceneBuilder.Build(relaunch: true);
        Player p = s.Player;
        Assert.Equal(saved, (data.GetPlayerDNA(), data.GetPlayerLVLPoints(), data.GetPlayerExp()));
        Assert.Equal(1, p.ImproveParam.GetImproveParam(ImproveParamTypes.Speed));
        Assert.Equal((eSkinCategory.Techno, 1), (p.Skin.GetForeLimbsIndex().SkinCategory, p.Skin.GetForeLimbsIndex().SkinIndex));
        Assert.True(p.Skin.IsElementBought(eSkinElement.ForeLimbs, eSkinCategory.Techno, eSkinType.Type1, 1));
        Assert.Equal((WeaponsManager.eType.GrenadeLauncher, 2), (p.Weapon.GetWeaponType(), p.Weapon.GetWeaponViewID()));
        Assert.Equal((1, Abilities.eType.Invulnerability), (p.Abilities.AbilityStatus[3], p.Abilities.GetSelectedAbility()));
        Assert.Equal(Satellites.Satellites.eType.Techno_Disciple, p.Satellites.GetSelectedSatellite());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StoreHud_ShowsCurrenciesLevelAndStats_DrumsSelectWornOrBought()
    {
        s = SceneBuilder.Build();
        data.SetPlayerDNA(5000);
        // Element 2 of Organic Type2 fore limbs is bought outright, while Techno Type1 id 1 is
        // only put on. The DNA text below expects 5000 to drop to 4700, so only the purchase is
        // charged.
        s.Player.Skin.BuySkinElement(s.Player.Skin.GetMonsterSkinElements(eSkinElement.ForeLimbs, eSkinCategory.Organic, eSkinType.Type2)[2]);
        s.Player.Skin.PutOnForeLimbs(eSkinCategory.Techno, eSkinType.Type1, 1);
        data.AddPlayerExp(18);
        store.Open();
        Engine.Step();

        Assert.Equal("4700", store.UI.DNACount.text);
        Assert.Equal(data.GetPlayerLVLPoints() + "", store.UI.LVLPointCount.text);
        // 18 exp reads as level 2 with 6 of the next 27 filled, so the first level takes 12. The
        // 21 added later give 39 = 12 + 27, exactly reaching level 3.
        Assert.Equal("2", store.UI.txtLevel.text);
        Assert.Equal(6f / 27, store.UI.imgLevelBar.fillAmount, 4);
        AssertStatTexts();

        // Each fore-limb drum is one type listing Organic ids 0-2 and then Techno ids 0-2. Worn
        // Techno Type1 id 1 therefore sits at 4, bought Organic Type2 id 2 at 2, and the untouched
        // third drum stays at 0. The next two lines confirm that layout through the last slot.
        Assert.Equal(new[] { 4, 2, 0 }, Array.ConvertAll(new[] { 0, 1, 2 }, d => Drum(0, 1, d).GetActualSelectElement()));
        MonsterSkinElement last = (MonsterSkinElement)Drum(0, 1, 1).dataElement[5];
        Assert.Equal((eSkinCategory.Techno, eSkinType.Type2, 2), (last.Category, last.Type, last.Identifier));
        // Element counts per tab, read from drum 0 of each: 6 skin elements, 3 weapons, 4
        // abilities, 6 on tab 3 and 3 satellites.
        Assert.Equal(new[] { 6, 3, 4, 6, 3 }, Array.ConvertAll(new[] { 0, 1, 2, 3, 4 }, t => Drum(t, 0, 0).dataElement.Count));
        WeaponType gun = (WeaponType)Drum(1, 0, 1).dataElement[2];
        Assert.Equal((WeaponsManager.eType.GrenadeLauncher, 2), (gun.Type, gun.ViewID));

        store.Close();
        data.AddPlayerExp(21);
        store.Open();
        Assert.Equal("3", store.UI.txtLevel.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(0, 1, 0, 4, 400, 0, true)]
    [InlineData(1, 0, 1, 2, 600, 0, true)]
    [InlineData(2, 0, 0, 2, 500, 0, true)]
    [InlineData(4, 0, 0, 1, 2000, 2, false)]
    [InlineData(-1, 0, 0, 0, 0, 1, true)]
    public void Buying_Charges_GivesItem_RefreshesStats_ShowsAd(int tab, int sub, int drum, int element, int dna, int lvl, bool dialog)
    {
        Open();
        if (tab < 0)
        {
            store.OnClickImproveParam((int)ImproveParamTypes.Damage);
            store.InfoDialog.OnClickAcceptOffer();
            Assert.Equal(1, s.Player.ImproveParam.GetImproveParam(ImproveParamTypes.Damage));
        }
        else
        {
            StoreDrum d = Click(tab, sub, drum, element);
            Assert.True(d.IsElementBought(element) && d.IsElementWeared(element));
        }

        // Starting from Open's 5000 DNA and 5 points, the charge is the difference. Example: the
        // weapon row expects 4400 DNA and 5 points left.
        Assert.Equal((5000 - dna, 5 - lvl), (data.GetPlayerDNA(), data.GetPlayerLVLPoints()));
        WeaponType gun = s.Player.WeaponData.GetSelectedWeapon();
        // The weapon the player holds must match the weapon data's selection even when the
        // purchase was not a weapon.
        Assert.Equal((gun.Type, gun.ViewID), (s.Player.Weapon.GetWeaponType(), s.Player.Weapon.GetWeaponViewID()));
        AssertStatTexts();
        Assert.Equal(1, Advertisement.ShowCount);
        // An analytics event is expected only for dialog-confirmed drum purchases, not for the
        // upgrade row or the satellite.
        Assert.Equal(dialog && tab >= 0 ? 1 : 0, UnityEngine.Analytics.Analytics.CustomEvents.Count);
        Assert.Equal(dialog, store.subRecommendationGame.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StatPreview_GreenForAGain_RedForALoss()
    {
        Open();
        s.Player.Skin.PutOnForeLimbs(eSkinCategory.Organic, eSkinType.Type1, 1);
        Text[] impact = store.UI.txtSkinParamsImpact;
        // Impact colours are compared as exact RGB fractions of 255, so the expected values must
        // match the label colours exactly.
        Color green = new Color(83 / 255f, 191 / 255f, 45 / 255f), red = new Color(240 / 255f, 78 / 255f, 78 / 255f);

        // Against worn Organic Type1 id 1, element 4 previews +3 on stat 1. Stats 0 and 2 also
        // preview a gain, while stat 4 is hidden for a skin part.
        Drum(0, 1, 0).SelectElement(4);
        Assert.Equal(("+3", green), (impact[1].text, impact[1].color));
        Assert.True(impact[0].text.StartsWith("+") && impact[2].text.StartsWith("+") && !impact[4].gameObject.activeSelf);

        Drum(0, 1, 0).SelectElement(0);
        Assert.Equal(("-1", red), (impact[1].text, impact[1].color));

        // Switching to a weapon shows only the weapon's stat 4, +25, and hides the skin stat rows.
        Drum(1, 0, 1).SelectElement(2);
        Assert.Equal(("+25", green), (impact[4].text, impact[4].color));
        Assert.False(impact[1].gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    // The exchange's open button, then a frame.
    MI_StoreCurrencyExchange Exchange()
    {
        // The exchange must start closed; opening it twice in a test would fail here, so later
        // reopening calls openExchangeMenu directly.
        Assert.False(s.Exchange.gameObject.activeSelf);
        s.Exchange.openExchangeMenu();
        Engine.Step();
        return s.Exchange;
    }

    [Fact]
    public void CurrencyExchange_StepsShowCost_AcceptPaysAtRate_CancelClears()
    {
        Open(0, 3);
        MI_StoreCurrencyExchange ex = Exchange();
        // While the exchange is open the store's player camera is off; it comes back only after
        // the exchange is cancelled.
        Assert.False(store.PlayerStoreCamera[0].activeSelf);

        // Argument 1 adds a step and 0 removes one, so three ups and one down leave 2 level
        // points. At 1000 DNA each that shows 2000, and accepting leaves 3 - 2 = 1 point and 0 +
        // 2000 DNA.
        ex.exchangeLVLToDNA(1);
        ex.exchangeLVLToDNA(1);
        ex.exchangeLVLToDNA(1);
        ex.exchangeLVLToDNA(0);
        Assert.Equal("2000", ex.TxtCount[0].text);
        Assert.Equal("It costs: 2 <sprite name=LVLIcon>", ex.txtCosts.text);
        ex.exchangeMenuAccept();
        Assert.Equal((1, 2000), (data.GetPlayerLVLPoints(), data.GetPlayerDNA()));
        Assert.False(ex.gameObject.activeSelf);

        ex.openExchangeMenu();
        // The reverse direction prices one level point at 1500 DNA.
        ex.exchangeDNAToLVL(1);
        Assert.Equal("It costs: 1500 <sprite name=DNAIcon>", ex.txtCosts.text);
        ex.exchangeMenuCancel();
        // Cancel deletes both pending exchange keys, so the accept that follows finds nothing to
        // pay and balances stay at 1 and 2000.
        Assert.False(PlayerPrefs.HasKey("Exchange_Point") || PlayerPrefs.HasKey("Exchange_Type"));
        ex.exchangeMenuAccept();
        Assert.Equal((1, 2000), (data.GetPlayerLVLPoints(), data.GetPlayerDNA()));
        Assert.True(store.PlayerStoreCamera[0].activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RotateStoreMonster_ByDragging_UntilReleased()
    {
        Open();
        MI_StoreRotatePlayer rotate = s.RotatePanel;

        // A 192-pixel drag to the right turns the monster to 330 degrees, 30 degrees against the
        // drag. Moving after release must leave that angle.
        Input.mousePosition = new Vector3(960, 540, 0);
        rotate.OnClickDownToPanel();
        Input.mousePosition = new Vector3(1152, 540, 0);
        Engine.Step();
        Assert.Equal(330f, s.Player.transform.eulerAngles.y, 1);

        rotate.OnClickUpToPanel();
        Input.mousePosition = new Vector3(1900, 540, 0);
        Engine.Step();
        Assert.Equal(330f, s.Player.transform.eulerAngles.y, 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AfterADeath_TheStoreFirstOpened_RotatesTheMonsterAndExchanges()
    {
        s = SceneBuilder.Build();
        s.GameManager.StartGame();
        Engine.Step();
        // The player dies in a running game before the store opens, so rotation and the exchange
        // must work on an inactive player. One level point becomes 1000 DNA on top of whatever the
        // round left.
        s.Player.TakeDamage(1000, s.Enemies.First(e => e.gameObject.activeSelf));
        Engine.Step();
        Assert.False(s.Player.gameObject.activeSelf);
        data.SetPlayerLVLPoints(1);
        int dna = data.GetPlayerDNA();
        store.Open();
        Engine.Step();

        Input.mousePosition = new Vector3(960, 540, 0);
        s.RotatePanel.OnClickDownToPanel();
        Input.mousePosition = new Vector3(1152, 540, 0);
        Engine.Step();
        Assert.Equal(330f, s.Player.transform.eulerAngles.y, 1);
        MI_StoreCurrencyExchange ex = Exchange();
        ex.exchangeLVLToDNA(1);
        ex.exchangeMenuAccept();
        Assert.Equal((0, dna + 1000), (data.GetPlayerLVLPoints(), data.GetPlayerDNA()));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DailyReward_HidesMenuMonster_ShowsRewardAndPays_CloseBringsTheMonsterBack()
    {
        s = SceneBuilder.Build();
        MI_MenuDailyReward menu = s.Menu.Main.DailyRewardMenu;
        // The first claim pays the default 100 DNA, hides the menu monster's camera and shows the
        // amount. Close restores the camera and hides the menu.
        s.UIElements.btnDailyReward.onClick();

        Assert.False(s.Menu.Main.PlayerMenuCamera[0].activeSelf);
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(100, data.GetPlayerDNA());
        Assert.Equal("+100 <sprite name=DNAIcon>", menu.txtReward.text);
        menu.OnClickClose();
        Assert.True(s.Menu.Main.PlayerMenuCamera[0].activeSelf);
        Assert.False(menu.gameObject.activeSelf);

        // Changing the scene's reward amount is picked up on the next click: 100 + 250 = 350.
        s.DailyReward = 250;
        s.UIElements.btnDailyReward.onClick();
        Assert.Equal(350, data.GetPlayerDNA());
        Assert.Equal("+250 <sprite name=DNAIcon>", menu.txtReward.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EachTab_ShowsItsOwnPanelAlone()
    {
        Open();
        PanelDrums[] panels = store.UI.PanelDrums, parts = store.UI.AllSkinElementsPanels.ToArray();
        for (int tab = 0; tab < panels.Length; tab++)
        {
            store.OnClickDrumTab(tab);
            // Tab 0 shows its own panel plus the chosen sub panel (2 here); every other tab shows
            // only its own panel.
            if (tab == 0) store.OnClickSubSkinTab(2);
            IEnumerable<GameObject> shown = panels.Concat(parts).Select(p => p.DrumTabPanel).Where(p => p.activeInHierarchy);
            Assert.Equal(tab == 0 ? new[] { panels[0].DrumTabPanel, parts[2].DrumTabPanel } : new[] { panels[tab].DrumTabPanel }, shown);
        }
    }
    #endregion

    #region Rules
    [Fact]
    public void NewPlayerWithoutFirstStart_WipesKeys_WritesDefaultsAgain()
    {
        Open();
        PlayerPrefs.SetString("Data_Name", "Bob");
        // With FirstStart set, a new player keeps the 5000 DNA and the custom name.
        Assert.Equal(5000, NewPlayer().PlayerData.GetPlayerDNA());
        Assert.Equal("Bob", PlayerPrefs.GetString("Data_Name"));

        // Clearing FirstStart makes the next player wipe stored keys and write defaults: DNA 0,
        // name "Player" and FirstStart back to 1.
        PlayerPrefs.SetInt("FirstStart", 0);
        Assert.Equal(0, NewPlayer().PlayerData.GetPlayerDNA());
        Assert.Equal("Player", PlayerPrefs.GetString("Data_Name"));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstStart"));
    }

    [Theory]
    [InlineData(0, 1, 0, 0, 4)]
    [InlineData(1, 0, 1, 1, 2)]
    [InlineData(2, 0, 0, 1, 2)]
    public void AnOwnedElement_IsWornWithoutCharge(int tab, int sub, int drum, int owned, int other)
    {
        Open();
        Click(tab, sub, drum, owned);
        StoreDrum d = Click(tab, sub, drum, other);
        int dna = data.GetPlayerDNA(), ads = Advertisement.ShowCount;

        d.SelectElement(owned);
        store.OnClickBuy();

        Assert.False(store.InfoDialog.gameObject.activeSelf);
        Assert.True(d.IsElementWeared(owned));
        Assert.False(d.IsElementWeared(other));
        Assert.Equal((dna, ads), (data.GetPlayerDNA(), Advertisement.ShowCount));
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(0, 2, 0, 5, "+300 <sprite name=DNAIcon>")]
    [InlineData(4, 0, 5000, 1, "+1 <sprite name=LVLIcon>")]
    [InlineData(-1, 0, 5000, 0, "+1 <sprite name=LVLIcon>")]
    public void TooLittleMoney_ChangesNothing_OpensNotEnoughPanel(int tab, int drum, int dna, int lvl, string label)
    {
        Open(dna, lvl);
        if (tab < 0)
        {
            store.OnClickImproveParam(0);
        }
        else
        {
            Assert.False(Click(tab, 2, drum, 1).IsElementBought(1));
        }

        Assert.Equal((dna, lvl, 0), (data.GetPlayerDNA(), data.GetPlayerLVLPoints(), s.Player.ImproveParam.GetImproveParam(0)));
        Assert.True(store.NoEnoughMoney.gameObject.activeSelf);
        Assert.Equal(label, store.NoEnoughMoney.txtButtonPurchase.text);
        Assert.NotEqual("", store.NoEnoughMoney.txtButtonWatchVideo.text);
        // The not-enough panel hides the player camera, and no ad plays for a failed purchase.
        Assert.False(store.PlayerStoreCamera[0].activeSelf);
        Assert.Equal(0, Advertisement.ShowCount);
    }

    [Theory]
    [InlineData(true, "+1 <sprite name=LVLIcon>")]
    [InlineData(false, "+500 <sprite name=DNAIcon>")]
    public void Exchange_WithTooLittle_OpensNotEnoughPanel_KeepsPending(bool lvlToDna, string label)
    {
        Open(1000, 0);
        MI_StoreCurrencyExchange ex = Exchange();
        if (lvlToDna) ex.exchangeLVLToDNA(1); else ex.exchangeDNAToLVL(1);
        ex.exchangeMenuAccept();

        Assert.Equal((1000, 0), (data.GetPlayerDNA(), data.GetPlayerLVLPoints()));
        Assert.Equal(label, store.NoEnoughMoney.txtButtonPurchase.text);
        Assert.True(store.NoEnoughMoney.gameObject.activeSelf);
        Assert.True(ex.gameObject.activeSelf);
        // The pending amount survives the failed accept: 1000 DNA for one point sold, or 1 point
        // bought.
        Assert.Equal(lvlToDna ? 1000 : 1, PlayerPrefs.GetInt("Exchange_Point"));
    }

    [Fact]
    public void ThePremiumEdition_ShowsNoAdAfterAPurchase()
    {
        Open();
        VersionControl.Version = VersionControl.eVersion.Premium;
        // Version is a shared static, so finally restores F2P even if the purchase throws, keeping
        // later tests on the ad-showing edition.
        try { Click(2, 0, 0, 0); }
        finally { VersionControl.Version = VersionControl.eVersion.F2P; }
        Assert.Equal(1, s.Player.Abilities.AbilityStatus[0]);
        Assert.Equal(0, Advertisement.ShowCount);
    }

    [Fact]
    public void Lootbox_DrawsOnlyWeaponsNotBoughtNorFullyDiscounted()
    {
        Open();
        // With grenade launcher view 0 bought and a discount of 10 stored for MachineGun view 1,
        // every one of ten draws must be grenade launcher view 1. Buying that too leaves nothing
        // to draw, giving null.
        s.Player.WeaponData.Buy(WeaponsManager.eType.GrenadeLauncher, 0);
        PlayerPrefs.SetInt("Lootbox_WeaponDiscount_MachineGun_1", 10);
        for (int i = 0; i < 10; i++)
        {
            WeaponType w = EnemyWeapons.Link.GetRandomWeapon(0, true);
            Assert.Equal((WeaponsManager.eType.GrenadeLauncher, 1), (w.Type, w.ViewID));
        }

        s.Player.WeaponData.Buy(WeaponsManager.eType.GrenadeLauncher, 1);
        Assert.Null(EnemyWeapons.Link.GetRandomWeapon(0, true));
    }
    #endregion
}
