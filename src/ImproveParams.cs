/*
 * Tracks how many upgrade steps a monster has bought for each stat and turns those counts into a
 * bonus added on top of a base value. The constructor seeds a zero count for every enum value, so
 * lookups by type always find an entry. SetImproveParam is the one write path, and AddImproveParam
 * routes through it. Each write fires the interface update delegate and, for a player, saves the
 * counts. GetImproveValue combines remote settings, skin and weapon impacts and the stored count
 * into the bonus that Monster adds to its base stats.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ImproveParams 
{
    Monster monster;

    /// <summary>
    /// Keys are the ImproveParamTypes values and values are bought step counts, starting at 0.
    /// </summary>
    internal Dictionary<ImproveParamTypes, int> ImproveParam;
    internal float AbilityCoef;

    public enum ImproveParamTypes
    {
        Damage,
        MaxHealth,
        Speed,
        Misc,
        WeaponDamage,
    }

    public static float ImproveParamSpeedCoef = 1.03f;
    public static float ImproveParamHealthCoef = 1.05f;
    public static float ImproveParamDamageCoef = 1.05f;

    public int ImproveParamCost = 1; //Стоимость одного улучшения


    public ImproveParams(Monster monster)
    {
        this.monster = monster;
         

        ImproveParam = new Dictionary<ImproveParamTypes, int>();
        // Seeding every enum value means the indexer in GetImproveParam never misses for a defined
        // type; Misc gets an entry even though no formula below uses its count.
        foreach (ImproveParamTypes type in Enum.GetValues(typeof(ImproveParamTypes)))
        {
            ImproveParam.Add(type, 0);
        }
    }

    public void AddImproveParam(ImproveParamTypes type, int value)
    {
        // Going through SetImproveParam means every change is announced and, for players, saved;
        // no range check is made, so a negative value lowers the count.
        SetImproveParam(type, GetImproveParam(type) + value);

    }

    public void SetImproveParam(ImproveParamTypes type, int value)
    {
        
        ImproveParam[type] = value;

        if (GameInterfaceDelegates.OnImproveParamsUpdate != null)
        {
            GameInterfaceDelegates.OnImproveParamsUpdate(type);
        }

        // Only a Player persists its counts; other monsters keep them in memory alone.
        if (monster is Player)
        {
            Player player = (Player)monster;
            player.PlayerData.SavePlayerImproveParams();
        }
            
    }

    public int GetImproveParam(ImproveParamTypes type)
    {
        return ImproveParam[type];
    }

    /// <summary>
    /// Returns the stat's starting value before upgrades; Misc matches no case and yields 0, and
    /// WeaponDamage yields 0 when no weapon is equipped, otherwise the damage from the manager's
    /// table entry for the weapon's type and view ID.
    /// </summary>
    public float GetBasicValueForImprove(ImproveParamTypes type)
    {
        float value = 0;

        switch (type)
        {
            case ImproveParamTypes.Damage:
                value = RemoteSettingsMonster.Link.GetBasicDamage();
                break;
            case ImproveParamTypes.Speed:
                value = RemoteSettingsMonster.Link.GetBasicSpeed();
                break;
            case ImproveParamTypes.MaxHealth:
                value = RemoteSettingsMonster.Link.GetBasicMaxHealth();
                break;
            case ImproveParamTypes.WeaponDamage:
                if (monster.Weapon == null)
                {
                    return 0;
                }
                Weapons.WeaponsManager.eType weaponType = monster.Weapon.GetWeaponType();
                int weaponViewID = monster.Weapon.GetWeaponViewID();
                value = Weapons.WeaponsManager.Link.Guns[(int)weaponType].Params[weaponViewID].Damage;
                break;
        }

        return value;
    }

    /// <summary>
    /// The value -999 for skinParams means "read the impact from the monster's current skin and
    /// weapon", and any other value is used in its place, so a caller can preview another skin;
    /// addToImproveParam adds extra steps to the count for a preview without storing them.
    /// </summary>
    public float GetImproveValue(ImproveParamTypes type, float skinParams = -999 , int addToImproveParam = 0)
    {
        float result = 0f;

        float value = 100f;

        float skinParam = skinParams;

        float formulaCoef = 1f;
        float normalCoef = 1f;

        switch (type)
        {
            case ImproveParamTypes.Damage:
                value = RemoteSettingsMonster.Link.GetBasicDamage();
                formulaCoef = RemoteSettingsMonster.Link.GetDamageFormulaCoef();
                normalCoef = RemoteSettingsMonster.Link.GetDamageNormalizedCoef();

                if (skinParam == -999)
                {
                    // A monster with no weapon adds no weapon impact.
                    skinParam = monster.Skin.GetImpactParam(MonsterSkin.ImpactParams.Damage, monster.Skin.GetForeLimbsIndex(), monster.Skin.GetBodyIndex(), monster.Skin.GetHindLimbsIndex());
                    if (monster.Weapon != null)
                        skinParam += monster.Weapon.GetImpactParam(MonsterSkin.ImpactParams.Damage);
                }
                break;
            case ImproveParamTypes.Speed:
                value = RemoteSettingsMonster.Link.GetBasicSpeed();
                formulaCoef = RemoteSettingsMonster.Link.GetSpeedFormulaCoef();
                normalCoef = RemoteSettingsMonster.Link.GetSpeedNormalizedCoef();

                if (skinParam == -999)
                {

                    skinParam = monster.Skin.GetImpactParam(MonsterSkin.ImpactParams.Speed, monster.Skin.GetForeLimbsIndex(), monster.Skin.GetBodyIndex(), monster.Skin.GetHindLimbsIndex());
                    if (monster.Weapon != null)
                        skinParam += monster.Weapon.GetImpactParam(MonsterSkin.ImpactParams.Speed);
                }

                break;
            case ImproveParamTypes.MaxHealth:
                value = RemoteSettingsMonster.Link.GetBasicMaxHealth();
                formulaCoef = RemoteSettingsMonster.Link.GetMaxHealthFormulaCoef();
                normalCoef = RemoteSettingsMonster.Link.GetMaxHealthNormalizedCoef();

                if (skinParam == -999)
                {
                    skinParam = monster.Skin.GetImpactParam(MonsterSkin.ImpactParams.MaxHealth, monster.Skin.GetForeLimbsIndex(), monster.Skin.GetBodyIndex(), monster.Skin.GetHindLimbsIndex());
                    if (monster.Weapon != null)
                        skinParam += monster.Weapon.GetImpactParam(MonsterSkin.ImpactParams.MaxHealth);
                }
                break;
            // For WeaponDamage a supplied skinParams replaces the weapon's base damage instead of
            // adding an impact, and skinParam is zeroed so the formula multiplies only the base
            // value.
            case ImproveParamTypes.WeaponDamage:
                if (monster != null && monster.Weapon != null)
                {
                    Weapons.WeaponParams p = Weapons.WeaponsManager.Link.Guns[(int)monster.Weapon.GetWeaponType()].Params[monster.Weapon.GetWeaponViewID()];
                    // For a player, the weapon selected in WeaponData overrides the entry looked
                    // up from the equipped weapon.
                    if (monster is Player)
                    {
                        Player player = (Player)monster;
                        p = Weapons.WeaponsManager.Link.Guns[(int)player.WeaponData.GetSelectedWeapon().Type].Params[player.WeaponData.GetSelectedWeapon().ViewID];
                    }


                    if (skinParam == -999)
                    { 
                        value = p.Damage;
                    }
                    else
                    { 
                        value = skinParams;
                    }
                    skinParam = 0;
                }
                else
                {
                    return 0;
                }

                formulaCoef = Weapons.WeaponsManager.Link.ImproveCoef;
                normalCoef = Weapons.WeaponsManager.Link.ImproveNormalCoef;
                break;
        }

        if (type == ImproveParamTypes.Speed)
        {
            // Speed grows linearly with steps: base 5, normalCoef 1, skinParam 0.5, formulaCoef
            // 0.2 and 3 steps give 5 + 0.5 + 0.6 = 6.1, a bonus of 1.1.
            result = value + normalCoef*skinParam + formulaCoef*(GetImproveParam(type) + addToImproveParam);
        }
        else if(type == ImproveParamTypes.Damage
            || type == ImproveParamTypes.MaxHealth
            || type == ImproveParamTypes.WeaponDamage)
        {
            // Damage, health and weapon damage grow geometrically: base 10, normalCoef 1,
            // skinParam 2, formulaCoef 1.05 and 2 steps give 12 × 1.1025 = 13.23, a bonus of 3.23.
            result = (value + normalCoef*skinParam)*Mathf.Pow( formulaCoef, GetImproveParam(type) + addToImproveParam);
        }

        // Subtracting the base leaves only the bonus, which callers add back to their own base
        // stat.
        return result - value;
    }
} 
