using UnityEngine;

/// <summary>
/// Gives the player extra DNA whenever the DNA buff is picked up. The bonus amount comes from
/// remote settings.
/// </summary>
public class PlayerBuffs {

    Player _player;

    public PlayerBuffs(Player player)
    {
        LoadRemoteSettings();
        // The handler unsubscribes itself after its first run, so only one settings update is
        // applied after construction.
        RemoteSettings.Updated += LoadRemoteSettings;
        GameInterfaceDelegates.OnBuffActivated += OnPlayerTakeOnceDNABuff;

        _player = player;
    }

    public void Destroy()
    {
        // The subscriptions are static and keep this object alive, so Destroy must be called when
        // the player goes away.
        GameInterfaceDelegates.OnBuffActivated -= OnPlayerTakeOnceDNABuff;
        RemoteSettings.Updated -= LoadRemoteSettings;
    }
    
    private int BonusDNACount = GameConstants.defaultBuffBonusDNA;

    private void LoadRemoteSettings()
    {
        BonusDNACount = RemoteSettings.GetInt("BuffRock_BonusDNACount", GameConstants.defaultBuffBonusDNA);

        RemoteSettings.Updated -= LoadRemoteSettings;
    }

    public void OnPlayerTakeOnceDNABuff(Monster monster, int buffID)
    {
        if (!(monster is Player))
        {
            return;
        }
        if (buffID != (int)Buffs.BuffsTypes.BonusDNA)
        {
            return;
        }

        PlayerPrefs.SetInt("Data_GotDNAperRound", PlayerPrefs.GetInt("Data_GotDNAperRound") + BonusDNACount);
        PlayerPrefs.SetInt("Data_AccumDNAforLevel", PlayerPrefs.GetInt("Data_AccumDNAforLevel") + BonusDNACount);

        _player.PopUpCurrency.Show(true, Currency.eCurrency.DNA, _player.bodyTransform.position);

        // Only Classic mode adds to the stored DNA balance. Other modes only record the per-round
        // counters above and refresh the display.
        if (GameMode.Link.GetGameMode() == GameMode.eGameMode.Classic)
        {
            _player.PlayerData.AddPlayerDNA(BonusDNACount);
        }
        else
        {
            GameInterfaceDelegates.OnDNAUpdated();
        }
    }
}
