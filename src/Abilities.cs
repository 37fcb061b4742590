/*
 * Tracks one monster's abilities: which ones are owned, which one is selected, and the single
 * ability in use along with its timer. UseAbility loads the timer with the action time plus the
 * inactive time. Update counts the timer down only during play. IsNowUsedAbility reports the
 * ability as in effect while the timer is still above its inactive part. Buying, granting and
 * selecting go through the Player's saved data and refresh PrefabsAbilities, so those paths only
 * act when the monster is a Player.
 */
using UnityEngine;
using static Helper;

public class NowUsedAbility
{
    public Abilities.eType Type;
    public float Time = 0.01f;
}

public class Abilities
{
    /// <summary>
    /// Indexed by (int)eType, so the order of these per-ability arrays must follow the enum order.
    /// Each value is the part of the timer that remains after the effect ends.
    /// </summary>
    public static int[] AbilityInActiveTime = {50, 50, 40, 50};
    public enum eType
    {
        Strengthening,
        Acceleration,
        Double_DNA,
        Invulnerability
    }

    public static int[] AbilityTimeOfAction = { 6, 6, 10, 6 };
    public static string[] Description = new string[]
    {  "Grants your monster increase in damage for 6 seconds",
        "Grants your monster increase in speed for 6 seconds",
        "Doubles your collected DNA",
        "Grants your monster immunity to the damage from spore monsters"};

    public float AccelerationCoef = 1.4f;
    public float StrengtheningCoef = 2f;

    /// <summary>
    /// Sized to the enum count. An entry of 1 marks the ability as owned.
    /// </summary>
    public int[] AbilityStatus = new int[EnumUtil.GetCountEnumElements<eType>()];

    public Abilities.eType selectedAbility;
    public NowUsedAbility UsedAbility;

    Monster monster;

    public Abilities(Monster monster)
    {
        this.monster = monster;
        this.UsedAbility = new NowUsedAbility();

        // Remote values override the field defaults. The defaults are the fallback when no remote
        // key is present.
        this.AccelerationCoef = RemoteSettings.GetFloat("Ability_AccelerationCoef", AccelerationCoef);
        this.StrengtheningCoef = RemoteSettings.GetFloat("Ability_StrengtheningCoef", StrengtheningCoef);
    }

    public string GetName(Abilities.eType ability)
    {
        return ability.ToString().Replace("_", " ");
    }

    public void UpdateAbilitiesStatus()
    {
        if (monster is Player)
        {
            Player p = (Player)monster;
            PrefabsAbilities.Link.UpdateAbilitiesStatus(p);
        }
    }

    public bool IsNowUsedAbility(Abilities.eType abilType)
    {
        // Example: Strengthening used with a timer of 6 + 50 = 56 stays in effect until the timer
        // drops to 50, which is about six seconds of play.
        if (this.UsedAbility.Type == abilType && this.UsedAbility.Time > Abilities.AbilityInActiveTime[(int)abilType])
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Выбирает заданную способность
    /// </summary>
    public void SelectAbility(Abilities.eType Ability)
    {
        this.selectedAbility = Ability;
        if (monster is Player)
        {
            Player p = (Player)monster;
            p.PlayerData.SaveSelectAbility();
        }
    }

    public Abilities.eType GetSelectedAbility()
    {
        return this.selectedAbility;
    }

    public void UseAbility(eType abilType)
    {
        UsedAbility.Type = abilType;
        UsedAbility.Time = AbilityTimeOfAction[(int)abilType] + AbilityInActiveTime[(int)abilType];

        DelegatesManager.OnPlayerUseAbility.Invoke();
    }

    public void ResetUsedAbility()
    {
        // Returns the timer to its initial value, which is far below any inactive time, so
        // IsNowUsedAbility reports false.
        UsedAbility.Time = 0.01f;
    }

    public void BuyAbility(eType Ability)
    {
        int abilityID = (int)Ability;

        if (monster is Player)
        {
            Player p = (Player)monster;

            // Too little DNA makes the purchase a silent no-op: nothing is deducted, granted or
            // played.
            if (p.PlayerData.GetPlayerDNA() < PrefabsAbilities.Link.PoolAbilitiesData[abilityID].CostDNA)
            {
                return;
            }

            p.PlayerData.AddPlayerDNA(-PrefabsAbilities.Link.PoolAbilitiesData[abilityID].CostDNA);
            GiveAbility(Ability);
            AudioManager.Link.playShopBuy();
        }
    }

    /// <summary>
    ///  Выдача способности
    /// </summary>
    /// <param name="Ability">Данные о способности из массива способностей из класса PrefabsAbilities</param>
    public void GiveAbility(eType Ability)
    {
        // Casts without a check, so this requires the monster to be a Player. Granting also
        // selects the ability, which saves the selection as well.
        Player p = (Player)monster;
        AbilityStatus[(int)Ability] = 1;
        p.PlayerData.SavePlayerAbilities();
        this.SelectAbility(Ability);
        PrefabsAbilities.Link.UpdateAbilitiesStatus(p);
    }

    public void Update()
    {
        if (GameManager.Link != null)
        {
            // Timers freeze outside the Game status. When there is no GameManager, they always
            // run.
            if (GameManager.Link.GetGameStatus() != GameManager.eGameStatus.Game)
            {
                return;
            }
        }

        if (UsedAbility.Time > 0)
        {
            UsedAbility.Time -= Time.deltaTime;
        }
        else if (UsedAbility.Time < 0)
        {
            UsedAbility.Time = 0;
        }
    }
}
