using UnityEngine;

/// <summary>
/// Discounts that lootboxes give on store items, in steps of 10 % (10 = free), saved per item in
/// PlayerPrefs; 0 when an item has none.
/// </summary>
public class LootboxData
{
    public LootboxData(Player player)
    {
    }

    public int GetWeaponDiscount(Weapons.WeaponsManager.eType type, int viewID)
    {
        return PlayerPrefs.GetInt("Lootbox_WeaponDiscount_" + type + "_" + viewID);
    }

    public int GetSkinElementDiscount(MonsterSkin.eSkinElement part, ActiveMonsterSkinElement element)
    {
        return PlayerPrefs.GetInt("Lootbox_SkinDiscount_" + part + "_" + element.SkinCategory + "_" + element.SkinType + "_" + element.SkinIndex);
    }
}
