using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skin a monster wears: one element per body part, taken from the PrefabsMonsterSkin tables.
/// The worn elements give the stat impacts; the player's choice and purchases are saved.
/// </summary>
public class MonsterSkin
{
    public enum eSkinElement
    {
        Body,
        ForeLimbs,
        HindLimbs,
        Misc
    }

    public enum eSkinCategory
    {
        Organic,
        Techno
    }

    public enum eSkinType
    {
        Type1,
        Type2,
        Type3
    }

    /// <summary>
    /// Mirrors ImproveParams.ImproveParamTypes; skins only change Damage, MaxHealth and Speed.
    /// </summary>
    public enum ImpactParams
    {
        Damage,
        MaxHealth,
        Speed,
        Misc,
        WeaponDamage
    }

    #region Variables
    internal SkinnedMeshRenderer Body;
    internal SkinnedMeshRenderer ForeLimbs;
    internal SkinnedMeshRenderer HindLimbs;

    Monster monster;

    /// <summary>
    /// Worn element per part, indexed by eSkinElement (Body, ForeLimbs, HindLimbs).
    /// </summary>
    ActiveMonsterSkinElement[] wornElements = new ActiveMonsterSkinElement[3];
    #endregion

    /// <summary>
    /// Runs before the player's data and weapon exist, so it only finds the part renderers (children
    /// tagged "Body", "ForeLimbs", "HindLimbs") and wears the default element on each part.
    /// </summary>
    public MonsterSkin(Monster monster)
    {
        this.monster = monster;

        Body = Helper.FindComponentInChildWithTag<SkinnedMeshRenderer>(monster.transform, "Body");
        ForeLimbs = Helper.FindComponentInChildWithTag<SkinnedMeshRenderer>(monster.transform, "ForeLimbs");
        HindLimbs = Helper.FindComponentInChildWithTag<SkinnedMeshRenderer>(monster.transform, "HindLimbs");

        for (int i = 0; i < wornElements.Length; i++)
        {
            wornElements[i] = new ActiveMonsterSkinElement();
        }
    }

    #region Wear
    public void PutOnBody(eSkinCategory category, eSkinType type, int index, bool isSave = true)
    {
        PutOn(eSkinElement.Body, category, type, index, isSave);
    }

    public void PutOnForeLimbs(eSkinCategory category, eSkinType type, int index, bool isSave = true)
    {
        PutOn(eSkinElement.ForeLimbs, category, type, index, isSave);
    }

    public void PutOnHindLimbs(eSkinCategory category, eSkinType type, int index, bool isSave = true)
    {
        PutOn(eSkinElement.HindLimbs, category, type, index, isSave);
    }

    /// <summary>
    /// Wears the element on a part (not Misc) and shows its mesh. For the player the choice is saved
    /// when isSave is set, and max health follows the new impacts.
    /// </summary>
    internal void PutOn(eSkinElement part, eSkinCategory category, eSkinType type, int index, bool isSave)
    {
        wornElements[(int)part] = new ActiveMonsterSkinElement(category, type, index);
        GetRenderer(part).sharedMesh = PrefabsMonsterSkin.Link.GetElements(part, category, type)[index].Mesh;

        if (!(monster is Player))
        {
            return;
        }

        if (isSave)
        {
            PlayerPrefs.SetInt("Skin_Wear_" + part + "_Cat", (int)category);
            PlayerPrefs.SetInt("Skin_Wear_" + part + "_Type", (int)type);
            PlayerPrefs.SetInt("Skin_Wear_" + part + "_Index", index);
        }

        // The max health formula reads the weapon's impact, so it waits until the weapon exists.
        if (monster.Weapon != null)
        {
            monster.SetMaxHealth(monster.GetMaxHealthFromImprove());
        }
    }

    /// <summary>
    /// Wears the saved elements of the player (the default element where nothing is saved).
    /// </summary>
    internal void LoadSavedSkin()
    {
        for (int part = 0; part < wornElements.Length; part++)
        {
            PutOn((eSkinElement)part,
                (eSkinCategory)PlayerPrefs.GetInt("Skin_Wear_" + (eSkinElement)part + "_Cat"),
                (eSkinType)PlayerPrefs.GetInt("Skin_Wear_" + (eSkinElement)part + "_Type"),
                PlayerPrefs.GetInt("Skin_Wear_" + (eSkinElement)part + "_Index"), false);
        }
    }

    /// <summary>
    /// Shows the worn meshes again (HideSkin clears them on death, a store preview replaces them).
    /// </summary>
    public void UpdateSkin(bool isSave)
    {
        for (int part = 0; part < wornElements.Length; part++)
        {
            ActiveMonsterSkinElement element = wornElements[part];
            PutOn((eSkinElement)part, element.SkinCategory, element.SkinType, element.SkinIndex, isSave);
        }
    }

    /// <summary>
    /// Shows an element's mesh without wearing it (store preview); UpdateSkin undoes it.
    /// </summary>
    internal void ShowElement(MonsterSkinElement element)
    {
        if (element.PartType != eSkinElement.Misc)
        {
            GetRenderer(element.PartType).sharedMesh = element.Mesh;
        }
    }

    SkinnedMeshRenderer GetRenderer(eSkinElement part)
    {
        switch (part)
        {
            case eSkinElement.Body:
                return Body;
            case eSkinElement.ForeLimbs:
                return ForeLimbs;
            default:
                return HindLimbs;
        }
    }

    public ActiveMonsterSkinElement GetForeLimbsIndex()
    {
        return wornElements[(int)eSkinElement.ForeLimbs];
    }

    public ActiveMonsterSkinElement GetBodyIndex()
    {
        return wornElements[(int)eSkinElement.Body];
    }

    public ActiveMonsterSkinElement GetHindLimbsIndex()
    {
        return wornElements[(int)eSkinElement.HindLimbs];
    }

    internal bool IsElementWeared(MonsterSkinElement element)
    {
        if (element.PartType == eSkinElement.Misc)
        {
            return false;
        }

        ActiveMonsterSkinElement worn = wornElements[(int)element.PartType];
        return worn.SkinCategory == element.Category && worn.SkinType == element.Type && worn.SkinIndex == element.Identifier;
    }
    #endregion

    #region Purchases
    /// <summary>
    /// The default element (Organic, Type1, 0) of every part is owned from the start.
    /// </summary>
    public bool IsElementBought(eSkinElement part, eSkinCategory category, eSkinType type, int index)
    {
        if (category == eSkinCategory.Organic && type == eSkinType.Type1 && index == 0)
        {
            return true;
        }

        return PlayerPrefs.GetInt(GetBoughtKey(part, category, type, index)) == 1;
    }

    /// <summary>
    /// Charges the element's DNA cost and wears it; does nothing when DNA is short. Misc elements are
    /// only marked as bought.
    /// </summary>
    public void BuySkinElement(MonsterSkinElement element)
    {
        Player player = (Player)monster;

        if (player.PlayerData.GetPlayerDNA() < element.CostDNA)
        {
            return;
        }

        player.PlayerData.AddPlayerDNA(-element.CostDNA);
        PlayerPrefs.SetInt(GetBoughtKey(element.PartType, element.Category, element.Type, element.Identifier), 1);

        if (element.PartType != eSkinElement.Misc)
        {
            PutOn(element.PartType, element.Category, element.Type, element.Identifier, true);
        }

        AudioManager.Link.playShopBuy();
    }

    string GetBoughtKey(eSkinElement part, eSkinCategory category, eSkinType type, int index)
    {
        return "Skin_Bought_" + part + "_" + category + "_" + type + "_" + index;
    }

    public List<MonsterSkinElement> GetMonsterSkinElements(eSkinElement part, eSkinCategory category, eSkinType type)
    {
        return new List<MonsterSkinElement>(PrefabsMonsterSkin.Link.GetElements(part, category, type));
    }
    #endregion

    #region Params
    /// <summary>
    /// Sum of the stat impacts of the three given elements (fore limbs, body, hind limbs). Misc and
    /// WeaponDamage are 0.
    /// </summary>
    public int GetImpactParam(ImpactParams param, ActiveMonsterSkinElement foreLimbs, ActiveMonsterSkinElement body, ActiveMonsterSkinElement hindLimbs)
    {
        return GetImpact(param, eSkinElement.ForeLimbs, foreLimbs)
            + GetImpact(param, eSkinElement.Body, body)
            + GetImpact(param, eSkinElement.HindLimbs, hindLimbs);
    }

    int GetImpact(ImpactParams param, eSkinElement part, ActiveMonsterSkinElement element)
    {
        if (element == null)
        {
            return 0;
        }

        MonsterSkinElement data = PrefabsMonsterSkin.Link.GetElements(part, element.SkinCategory, element.SkinType)[element.SkinIndex];

        switch (param)
        {
            case ImpactParams.Damage:
                return data.DamageImpact;
            case ImpactParams.MaxHealth:
                return data.MaxHealthImpact;
            case ImpactParams.Speed:
                return data.SpeedImpact;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Full value of a stat (ImproveParams.ImproveParamTypes): basic value plus the improvement.
    /// </summary>
    public float GetActualTotalValue(int type)
    {
        ImproveParams.ImproveParamTypes paramType = (ImproveParams.ImproveParamTypes)type;
        return monster.ImproveParam.GetBasicValueForImprove(paramType) + monster.ImproveParam.GetImproveValue(paramType);
    }
    #endregion
}
