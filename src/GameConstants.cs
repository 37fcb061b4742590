/// <summary>
/// Fixed numbers of the game rules. Values that remote settings can change are only the fallbacks
/// here.
/// </summary>
public static class GameConstants
{
    #region Playfield
    /// <summary>
    /// The playfield is centred on the world origin: x in ±fieldWidth/2, z in ±fieldHeight/2.
    /// </summary>
    public const float fieldWidth = 100f;
    public const float fieldHeight = 100f;

    /// <summary>
    /// Minimum distance from the player for a spawning bot or walking food; more than the bots'
    /// 15-unit shoot zone.
    /// </summary>
    public const float DistanceEnemySpawnRegardingPlayer = 25f;
    #endregion

    #region Monster forms
    /// <summary>
    /// One per MonsterSkin.eSkinCategory value.
    /// </summary>
    public static readonly int FORM_COUNT_CATEGORIES = Helper.EnumUtil.GetCountEnumElements<MonsterSkin.eSkinCategory>();
    /// <summary>
    /// At most 3: the start rows of the enemy form tables hold 3 values.
    /// </summary>
    public const int FORM_COUNT_TYPES_IN_CATEGORY = 3;
    /// <summary>
    /// Skin elements of one type; the remote skin table rolls over into the next type on it.
    /// </summary>
    public const int FORM_COUNT_ELEMENTS_IN_TYPE = 3;
    #endregion

    #region Buffs
    /// <summary>
    /// One-off DNA of the bonus DNA buff.
    /// </summary>
    public const int defaultBuffBonusDNA = 50;
    /// <summary>
    /// Seconds a buff stays active.
    /// </summary>
    public const float defaultReloadBuffDuration = 10f;
    #endregion

    #region Currency exchange
    /// <summary>
    /// DNA got for one level point.
    /// </summary>
    public const int CurrencyExchangeLVLToDNA = 1000;
    /// <summary>
    /// DNA paid for one level point; more than the other way, so exchanging back and forth loses.
    /// </summary>
    public const int CurrencyExchangeDNAToLVL = 1500;
    #endregion

    #region Quest
    /// <summary>
    /// Seconds before a finished quest starts again.
    /// </summary>
    public const float DelayPlayerQuest = 30f;
    public const int RewardForFinishQuest = 100;
    public const int AddMoneyForQuest = 10;
    #endregion

    /// <summary>
    /// EnemyManager spawns this many bots (indices 0..count - 1), so the Enemy pool needs at least
    /// count objects.
    /// </summary>
    public static int GameMode_CountBot(GameMode.eGameMode mode)
    {
        switch (mode)
        {
            case GameMode.eGameMode.Survive:
                return 9;
            default:
                return 5;
        }
    }

    /// <summary>
    /// Experience for a kill: more for a stronger victim, at least 1.
    /// </summary>
    public static int ExpForKillEnemy(int victimLevel, int attackerLevel)
    {
        return System.Math.Max(1, 2 * victimLevel - attackerLevel);
    }
}
