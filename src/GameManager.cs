using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene singleton of the round flow: the menu's Play button starts a round, the player's death or
/// a win ends it. Menu and arena share one scene, so the status starts as Menu.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum eGameStatus
    {
        Menu,
        Game,
        GameOver
    }

    public static GameManager Link { get; private set; }

    /// <summary>
    /// Main menu root, shown outside a round.
    /// </summary>
    public GameObject MenuInterface;

    /// <summary>
    /// Text of the round-end message ("You win!…" or the death reason).
    /// </summary>
    public Text GameOverText;

    private eGameStatus _gameStatus = eGameStatus.Menu;

    internal Player player;

    #region Main Functions
    private void Awake()
    {
        Link = this;
    }

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }

    private void OnEnable()
    {
        DelegatesManager.OnMonsterDeath += OnMonsterDeath;
    }

    private void OnDisable()
    {
        DelegatesManager.OnMonsterDeath -= OnMonsterDeath;
    }

    public eGameStatus GetGameStatus()
    {
        return _gameStatus;
    }
    #endregion

    #region Round
    /// <summary>
    /// Called by the menu's Play button.
    /// </summary>
    public void StartGame()
    {
        // The round counter starts from zero; the round-end rewards read it.
        PlayerPrefs.SetInt("Data_GotDNAperRound", 0);

        // Max health follows the upgrades bought in the store; Spawn then fills health to it.
        player.SetMaxHealth(player.GetMaxHealthFromImprove());
        player.Abilities.ResetUsedAbility();
        player.Spawn();

        // Bots are respawned so hits taken in the menu and new player levels are accounted for.
        EnemyManager.Link.SpawnAllEnemy();

        _gameStatus = eGameStatus.Game;

        if (MenuInterface != null)
            MenuInterface.SetActive(false);
        if (GameOverText != null)
            GameOverText.gameObject.SetActive(false);

        DelegatesManager.OnNewGameStarted();

        // The companion is made once; every round it comes under the player with the selected
        // satellite's stats, and shows only while the selected one is bought.
        Satellites.Satellites satellites = player.Satellites;
        if (satellites.IsSatelliteBought(satellites.selectedSatellite))
        {
            if (satellites.PlayerSatellite == null)
                satellites.PlayerSatellite = player.CreateSatellite();
            else
                satellites.PlayerSatellite.SpawnUnderMonster();
        }
        satellites.UpdatePlayerSatelliteAcive();
    }

    /// <summary>
    /// Ends the round with a message and returns to the menu; does nothing outside a round.
    /// </summary>
    public void EndGame(string message)
    {
        if (_gameStatus != eGameStatus.Game)
            return;

        _gameStatus = eGameStatus.GameOver;

        if (GameOverText != null)
        {
            GameOverText.text = message;
            GameOverText.gameObject.SetActive(true);
        }

        if (MenuInterface != null)
            MenuInterface.SetActive(true);
    }

    /// <summary>
    /// The player's death ends the round. Outside Classic mode the DNA of the round was only
    /// counted, so it is credited here.
    /// </summary>
    private void OnMonsterDeath(Monster monster, IDamageReason killer)
    {
        if (!(monster is Player))
            return;

        Player deadPlayer = (Player)monster;

        if (GameMode.Link.GetGameMode() != GameMode.eGameMode.Classic)
        {
            deadPlayer.PlayerData.AddPlayerDNA(PlayerPrefs.GetInt("Data_GotDNAperRound"));
        }

        EndGame(killer != null ? killer.GetDamageReason() : "");
    }
    #endregion
}
