using System;

/// <summary>
/// Static hooks of the game events. Each starts with a do-nothing lambda, so calling it with no
/// subscribers does nothing instead of throwing.
/// </summary>
public static class DelegatesManager
{
    #region Monsters
    /// <summary>
    /// (dead monster, killer): the killer is the attacking Monster or another damage reason, may
    /// be null.
    /// </summary>
    public static Action<Monster, IDamageReason> OnMonsterDeath = (Monster a, IDamageReason b) => { return; };
    /// <summary>
    /// (attacker, victim).
    /// </summary>
    public static Action<Monster, Monster> OnMonsterKillMonster = (Monster a, Monster b) => { return; };
    /// <summary>
    /// (victim, attacker or null, damage).
    /// </summary>
    public static Action<Monster, Monster, int> OnMonsterTakeDamage = (Monster a, Monster b, int c) => { return; };
    public static Action<Monster> OnMonsterUnFreezed = (Monster a) => { return; };
    public static Action OnEnemyFreeze = () => { return; };
    public static Action<Food> OnMonsterEatFood = (Food a) => { return; };
    #endregion

    #region Player
    public static Action OnNewGameStarted = () => { return; };
    public static Action OnPlayerCompletedQuest = () => { return; };
    public static Action OnPlayerTakeBuffBonus = () => { return; };
    public static Action OnPlayerUseAbility = () => { return; };
    public static Action OnPlayerEatFood = () => { return; };
    public static Action<ImproveParams.ImproveParamTypes> OnPlayerImproveMonsterParams = (ImproveParams.ImproveParamTypes a) => { return; };
    /// <summary>
    /// (DNA amount, level points amount) of an exchange.
    /// </summary>
    public static Action<int, int> OnPlayerExchangeCurrency = (int a, int b) => { return; };
    #endregion
}
