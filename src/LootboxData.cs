/// <summary>
/// Discounts that lootboxes give on store items, in steps of 10 % (10 = free). No lootbox gives one
/// yet, so every discount is 0.
/// </summary>
public class LootboxData
{
    public LootboxData(Player player)
    {
    }

    public int GetWeaponDiscount(Weapons.WeaponsManager.eType type, int viewID)
    {
        return 0;
    }

    public int GetSkinElementDiscount(MonsterSkin.eSkinElement part, ActiveMonsterSkinElement element)
    {
        return 0;
    }
}
