/*
 * Holds the monster balance numbers and skin stats, and refreshes them from Unity Remote Settings.
 * Start applies the current remote values once and subscribes HandleRemoteUpdate to
 * RemoteSettings.Updated, so later fetches apply them again; OnDestroy removes the subscription.
 * HandleRemoteUpdate writes the skin damage, health, speed and cost tables into
 * PrefabsMonsterSkin.Link and overwrites the base stats and formula coefficients, which the
 * getters hand to other code.
 */
using System;
using UnityEngine;

public class RemoteSettingsMonster : MonoBehaviour
{
    /// <summary>
    /// Connect scripts with same scripts 
    /// </summary>
    public static RemoteSettingsMonster Link { get; private set; }


    /// <summary>
    /// These defaults hold until a remote update supplies a key, and each GetFloat below falls back
    /// to the current value, so a missing key keeps whatever was set before.
    /// </summary>
    private float _BasicSpeed = 7;
    private float _SpeedFormulaCoef = 0.15f;
    private float _SpeedNormalizedCoef = 0.07f;

    private float _BasicDamage = 20;
    private float _DamageFormulaCoef = 1.05f;
    private float _DamageNormalizedCoef = 0.2f;

    private float _BasicMaxHealth = 100;
    private float _MaxHealthFormulaCoef = 1.05f;
    private float _MaxHealthNormalizedCoef = 1;

    /// <summary>
    /// Scales every level threshold in Player.GetNeedExpForLevel; for example, at 3 the level 1
    /// threshold is 4 × 3 = 12 experience.
    /// </summary>
    public float NextLevelExpMultiplier = 3f;
    

    void Awake()
    {
        // Link is set in Awake so other components can reach this object before remote values load
        // in Start; until then they read the field defaults.
        Link = this;
    }

    // Use this for initialization
    void Start()
    {
        ReadData();
    }

    public void ReadData()
    {
        // The first call applies whatever values RemoteSettings already holds, and the
        // subscription then applies them again on every later update.
        HandleRemoteUpdate();
        RemoteSettings.Updated += HandleRemoteUpdate;
    }

    void OnDestroy()
    {
        // Unsubscribing here keeps RemoteSettings.Updated from calling into a destroyed object.
        RemoteSettings.Updated -= HandleRemoteUpdate;
    }

    private void HandleRemoteUpdate()
    {
        // Each key fills one stat of one skin element across all categories; misc elements only
        // get a cost.
        FillSkinParam("SkinParam_BodyDamage", MonsterSkin.eSkinElement.Body);
        FillSkinParam("SkinParam_BodyHealth", MonsterSkin.eSkinElement.Body);
        FillSkinParam("SkinParam_BodySpeed", MonsterSkin.eSkinElement.Body);
        FillSkinParam("SkinParam_BodyCost", MonsterSkin.eSkinElement.Body);

        FillSkinParam("SkinParam_ForeLimbsDamage", MonsterSkin.eSkinElement.ForeLimbs);
        FillSkinParam("SkinParam_ForeLimbsHealth", MonsterSkin.eSkinElement.ForeLimbs);
        FillSkinParam("SkinParam_ForeLimbsSpeed", MonsterSkin.eSkinElement.ForeLimbs);
        FillSkinParam("SkinParam_ForeLimbsCost", MonsterSkin.eSkinElement.ForeLimbs);

        FillSkinParam("SkinParam_HindLimbsDamage", MonsterSkin.eSkinElement.HindLimbs);
        FillSkinParam("SkinParam_HindLimbsHealth", MonsterSkin.eSkinElement.HindLimbs);
        FillSkinParam("SkinParam_HindLimbsSpeed", MonsterSkin.eSkinElement.HindLimbs);
        FillSkinParam("SkinParam_HindLimbsCost", MonsterSkin.eSkinElement.HindLimbs);

        FillSkinParam("SkinParam_MiscCost", MonsterSkin.eSkinElement.Misc);

        _BasicDamage = RemoteSettings.GetFloat("Monster_BasicDamage", _BasicDamage);
        _BasicSpeed = RemoteSettings.GetFloat("Monster_BasicSpeed", _BasicSpeed);
        _BasicMaxHealth = RemoteSettings.GetFloat("Monster_BasicMaxHealth", _BasicMaxHealth);

        _DamageFormulaCoef = RemoteSettings.GetFloat("Monster_DamageFormulaCoef", _DamageFormulaCoef);
        _DamageNormalizedCoef = RemoteSettings.GetFloat("Monster_DamageNormalizedCoef", _DamageNormalizedCoef);
        _SpeedFormulaCoef = RemoteSettings.GetFloat("Monster_SpeedFormulaCoef", _SpeedFormulaCoef);
        _SpeedNormalizedCoef = RemoteSettings.GetFloat("Monster_SpeedNormalizedCoef", _SpeedNormalizedCoef);
        _MaxHealthFormulaCoef = RemoteSettings.GetFloat("Monster_MaxHealthFormulaCoef", _MaxHealthFormulaCoef);
        _MaxHealthNormalizedCoef = RemoteSettings.GetFloat("Monster_MaxHealthNormalizedCoef", _MaxHealthNormalizedCoef);
        
        NextLevelExpMultiplier = RemoteSettings.GetFloat("Monster_ExpToNextLevelMul", NextLevelExpMultiplier);
    }

    private void FillSkinParam(string stringData, MonsterSkin.eSkinElement typeElement)
    {
        // The remote string becomes a flat integer array, read category by category and type by
        // type, with the element index changing fastest.
        int[] data = Helper.ReadDataFromStringToInt(RemoteSettings.GetString(stringData));
        
        int currentCategory = 0, currentTypeCategory = 0, currentElementType = 0;
        for (int i = 0; i < data.Length; i++)
        {
            // Reading stops after categories × types × elements values, and a shorter array leaves
            // the remaining entries unchanged.
            if (i >= GameConstants.FORM_COUNT_CATEGORIES * GameConstants.FORM_COUNT_ELEMENTS_IN_TYPE *
                GameConstants.FORM_COUNT_TYPES_IN_CATEGORY)
                break;
            
            if (typeElement == MonsterSkin.eSkinElement.ForeLimbs)
            {
                // The stat is chosen by the first word found in the key, checked in the order
                // Damage, Health, Speed, Cost.
                if (stringData.Contains("Damage"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].ForeLimbs[currentElementType].DamageImpact = data[i];
                else if (stringData.Contains("Health"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].ForeLimbs[currentElementType].MaxHealthImpact = data[i];
                else if (stringData.Contains("Speed"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].ForeLimbs[currentElementType].SpeedImpact = data[i];
                else if (stringData.Contains("Cost"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].ForeLimbs[currentElementType].CostDNA = data[i];
            }

            else if (typeElement == MonsterSkin.eSkinElement.Body)
            {
                if (stringData.Contains("Damage"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].Body[currentElementType].DamageImpact = data[i];
                else if (stringData.Contains("Health"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].Body[currentElementType].MaxHealthImpact = data[i];
                else if (stringData.Contains("Speed"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].Body[currentElementType].SpeedImpact = data[i];
                else if (stringData.Contains("Cost"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].Body[currentElementType].CostDNA = data[i];
            }

            else if (typeElement == MonsterSkin.eSkinElement.HindLimbs)
            {
                if (stringData.Contains("Damage"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].HindLimbs[currentElementType].DamageImpact = data[i];
                else if (stringData.Contains("Health"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].HindLimbs[currentElementType].MaxHealthImpact = data[i];
                else if (stringData.Contains("Speed"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].HindLimbs[currentElementType].SpeedImpact = data[i];
                else if (stringData.Contains("Cost"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].HindLimbs[currentElementType].CostDNA = data[i];
            }
            else if (typeElement == MonsterSkin.eSkinElement.Misc)
            {
                // Misc elements only take the Cost key; Damage, Health and Speed keys are never
                // read into them.
                if (stringData.Contains("Cost"))
                    PrefabsMonsterSkin.Link.Skin[currentCategory].TypeElement[currentTypeCategory].Misc[currentElementType].CostDNA = data[i];
            }

            // The element index advances first, then the type, then the category; with 3 elements
            // and 2 types, index 7 lands on category 1, type 0, element 1.
            currentElementType++;

            if (currentElementType == GameConstants.FORM_COUNT_ELEMENTS_IN_TYPE)
            {
                currentTypeCategory++;
                currentElementType = 0;
            }

            // The type index rolls over into the next category after FORM_COUNT_TYPES_IN_CATEGORY
            // types.
            if (currentTypeCategory == GameConstants.FORM_COUNT_TYPES_IN_CATEGORY)
            {
                // After the last type of a category, the walk moves to the first type and element
                // of the next category.
                currentCategory++;

                currentTypeCategory = 0;
                currentElementType = 0;
            }
        }
    }

    /// <summary>
    /// The getters return the latest remote value or the default above; nothing here clamps them.
    /// </summary>
    public float GetBasicSpeed()
    {
        return _BasicSpeed;
    }

    public float GetSpeedFormulaCoef()
    {
        return _SpeedFormulaCoef;
    }
    public float GetSpeedNormalizedCoef()
    {
        return _SpeedNormalizedCoef;
    }

    public float GetBasicDamage()
    {
        return _BasicDamage;
    }

    public float GetDamageFormulaCoef()
    {
        return _DamageFormulaCoef;
    }
    public float GetDamageNormalizedCoef()
    {
        return _DamageNormalizedCoef;
    }

    public float GetBasicMaxHealth()
    {
        return _BasicMaxHealth;
    }

    public float GetMaxHealthFormulaCoef()
    {
        return _MaxHealthFormulaCoef;
    }
    public float GetMaxHealthNormalizedCoef()
    {
        return _MaxHealthNormalizedCoef;
    }
}
