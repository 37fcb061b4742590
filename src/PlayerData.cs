using System;
using UnityEngine;

/// <summary>
/// The player's saved progress: DNA, level points, experience, upgrades, abilities and satellites. Every value
/// lives in PlayerPrefs and is read from there on each call, so nothing goes stale.
/// </summary>
public class PlayerData
{
    Player player;

    public PlayerData(Player player)
    {
        this.player = player;
    }

    #region First start
    /// <summary>
    /// Writes the defaults once (keys missing from PlayerPrefs read as 0, so only the others are
    /// written), then loads the saved upgrades, abilities, satellites and skin into the player.
    /// </summary>
    public void LoadFirstStartData()
    {
        if (PlayerPrefs.GetInt("FirstStart") != 1)
        {
            PlayerPrefs.SetString("Data_Name", "Player");
            PlayerPrefs.SetInt("Settings_Sound", 1);
            PlayerPrefs.SetInt("FirstStart", 1);
            PlayerPrefs.Save();
        }

        // Written straight into the table: SetImproveParam would save all levels before the rest
        // are loaded.
        foreach (ImproveParams.ImproveParamTypes type in Enum.GetValues(typeof(ImproveParams.ImproveParamTypes)))
        {
            player.ImproveParam.ImproveParam[type] = PlayerPrefs.GetInt("Data_Improve_" + type);
        }

        for (int i = 0; i < player.Abilities.AbilityStatus.Length; i++)
        {
            player.Abilities.AbilityStatus[i] = PlayerPrefs.GetInt("Data_Ability_" + i);
        }
        player.Abilities.selectedAbility = (Abilities.eType)PlayerPrefs.GetInt("Data_SelectedAbility");
        player.Abilities.UpdateAbilitiesStatus();

        for (int i = 0; i < player.Satellites.SatelliteStatus.Length; i++)
        {
            player.Satellites.SatelliteStatus[i] = PlayerPrefs.GetInt("Satellite_Status_" + i);
        }
        player.Satellites.selectedSatellite = (Satellites.Satellites.eType)PlayerPrefs.GetInt("Satellite_Selected");

        player.Skin.LoadSavedSkin();

        // Fills Level, which the bots read.
        player.GetPlayerLevel();

        GameInterfaceDelegates.OnDNAUpdated();
        GameInterfaceDelegates.OnLVLUpdated();
    }
    #endregion

    #region Currencies
    public int GetPlayerDNA()
    {
        return PlayerPrefs.GetInt("Data_DNA");
    }

    public void SetPlayerDNA(int value)
    {
        PlayerPrefs.SetInt("Data_DNA", value);
        GameInterfaceDelegates.OnDNAUpdated();
    }

    /// <summary>
    /// A negative value spends DNA.
    /// </summary>
    public void AddPlayerDNA(int value)
    {
        SetPlayerDNA(GetPlayerDNA() + value);
    }

    public int GetPlayerLVLPoints()
    {
        return PlayerPrefs.GetInt("Data_LVLPoints");
    }

    public void SetPlayerLVLPoints(int value)
    {
        PlayerPrefs.SetInt("Data_LVLPoints", value);
        GameInterfaceDelegates.OnLVLUpdated();
    }

    /// <summary>
    /// A negative value spends level points.
    /// </summary>
    public void AddLVLPoints(int value)
    {
        SetPlayerLVLPoints(GetPlayerLVLPoints() + value);
    }

    /// <summary>
    /// Level points earned by playing (not exchanged); the bots' levels grow with them.
    /// </summary>
    public int GetReceivedLVLPoints()
    {
        return PlayerPrefs.GetInt("Data_ReceivedLVLPoints");
    }

    public void AddReceiveLVLPoints(int value)
    {
        PlayerPrefs.SetInt("Data_ReceivedLVLPoints", GetReceivedLVLPoints() + value);
    }
    #endregion

    #region Experience
    public int GetPlayerExp()
    {
        return PlayerPrefs.GetInt("Data_Exp");
    }

    /// <summary>
    /// Adds experience; each level gained gives one level point. True when a level was gained.
    /// </summary>
    public bool AddPlayerExp(int exp)
    {
        int levelBefore = player.GetPlayerLevel();
        PlayerPrefs.SetInt("Data_Exp", GetPlayerExp() + exp);
        int gainedLevels = player.GetPlayerLevel() - levelBefore;

        if (gainedLevels <= 0)
        {
            return false;
        }

        AddLVLPoints(gainedLevels);
        AddReceiveLVLPoints(gainedLevels);
        return true;
    }
    #endregion

    #region Upgrades and abilities
    public void SavePlayerImproveParams()
    {
        foreach (ImproveParams.ImproveParamTypes type in Enum.GetValues(typeof(ImproveParams.ImproveParamTypes)))
        {
            PlayerPrefs.SetInt("Data_Improve_" + type, player.ImproveParam.GetImproveParam(type));
        }
    }

    public void SaveSelectAbility()
    {
        PlayerPrefs.SetInt("Data_SelectedAbility", (int)player.Abilities.GetSelectedAbility());
    }

    public void SavePlayerAbilities()
    {
        for (int i = 0; i < player.Abilities.AbilityStatus.Length; i++)
        {
            PlayerPrefs.SetInt("Data_Ability_" + i, player.Abilities.AbilityStatus[i]);
        }
    }
    #endregion
}
