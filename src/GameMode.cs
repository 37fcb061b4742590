using UnityEngine;

/// <summary>
/// Scene singleton holding the mode of the next round. Classic by default.
/// </summary>
public class GameMode : MonoBehaviour
{
    public enum eGameMode
    {
        /// <summary>
        /// DNA goes straight to the player.
        /// </summary>
        Classic,
        /// <summary>
        /// Collect the round's DNA target to win double.
        /// </summary>
        Scavenger,
        /// <summary>
        /// More and stronger bots.
        /// </summary>
        Survive,
        /// <summary>
        /// Chain of quest platforms.
        /// </summary>
        Quest
    }

    public static GameMode Link { get; private set; }

    private eGameMode _gameMode = eGameMode.Classic;

    private void Awake()
    {
        Link = this;
    }

    public eGameMode GetGameMode()
    {
        return _gameMode;
    }

    /// <summary>
    /// Set by the menu's mode buttons before the round starts; the bots read it on StartGame.
    /// </summary>
    public void SetGameMode(eGameMode gameMode)
    {
        _gameMode = gameMode;
    }
}
