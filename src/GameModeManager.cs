using UnityEngine;

/// <summary>
/// Scene singleton of the mode rules: the Scavenger DNA target and the win.
/// </summary>
public class GameModeManager : MonoBehaviour
{
    public static GameModeManager Link { get; private set; }

    /// <summary>
    /// Round DNA target of Scavenger mode.
    /// </summary>
    private int _needMoneyForWinScavengerMode = 300;

    private void Awake()
    {
        Link = this;
    }

    /// <summary>
    /// DNA that the round counter (Data_GotDNAperRound) must reach to win Scavenger mode.
    /// </summary>
    public int ActualNeedMoneyForWinScavengerMode()
    {
        return _needMoneyForWinScavengerMode;
    }

    /// <summary>
    /// Called on every bite once the target is reached, so only the first call of a round acts:
    /// it ends the round and pays twice the round DNA, as the message promises.
    /// </summary>
    public void OnPlayerWin(string message)
    {
        if (GameManager.Link.GetGameStatus() != GameManager.eGameStatus.Game)
            return;

        int reward = PlayerPrefs.GetInt("Data_GotDNAperRound") * 2;

        GameManager.Link.EndGame(message);

        GameManager.Link.player.PlayerData.AddPlayerDNA(reward);
        PlayerPrefs.SetInt("Data_GotDNAperRound", 0);
    }
}
