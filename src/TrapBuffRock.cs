using UnityEngine;

/// <summary>
/// Buff rock: the first live monster to touch it takes a random buff, then the rock hides until it
/// reloads. Bots walk to it while idle; the buff itself only works on the player (see Buffs).
/// </summary>
public class TrapBuffRock : MonoBehaviour, ITrap, IGoalObject
{
    /// <summary>
    /// Visible rock, hidden while reloading.
    /// </summary>
    public GameObject Visual;

    public bool isActive = true;

    private float _reloadTime = GameConstants.defaultReloadBuffDuration;
    private float _reloadTimer;

    /// <summary>
    /// Buffs a rock can give.
    /// </summary>
    private static Buffs.BuffsTypes[] RockBuffs =
    {
        Buffs.BuffsTypes.BonusDNA,
        Buffs.BuffsTypes.MulDNA,
        Buffs.BuffsTypes.IncDamage,
        Buffs.BuffsTypes.IncSpeed,
        Buffs.BuffsTypes.GodMode
    };

    private void Update()
    {
        if (isActive)
            return;

        if (_reloadTimer > 0)
        {
            _reloadTimer -= Time.deltaTime;
        }
        else
        {
            isActive = true;
            Visual.SetActive(true);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (!isActive)
            return;

        if (col.tag != "Player" && col.tag != "Enemy")
            return;

        Monster monster = col.GetComponent<Monster>();
        if (monster.MonsterStatus != Monster.eMonsterStatus.Alive)
            return;

        monster.Buffs.ActivateBuff(RockBuffs[Random.Range(0, RockBuffs.Length)]);

        isActive = false;
        Visual.SetActive(false);
        _reloadTimer = _reloadTime;

        // Bots heading here pick a new goal.
        SporeAI.Delegates.OnGoalWasDestroyed(this, null);
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }
}
