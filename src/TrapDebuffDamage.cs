using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cemetery: hurts every live monster inside it and keeps itself stocked with cemetery food, which
/// lures healthy bots in. A bot that dies here drops remains (TakeDamage buff, see Enemy).
/// </summary>
public class TrapDebuffDamage : MonoBehaviour, ITrap, IDamageReason
{
    /// <summary>
    /// Cemetery food lying here now; FoodManager fills it.
    /// </summary>
    public List<Food> FoodInZone = new List<Food>();

    /// <summary>
    /// Half-size of the zone; the food is scattered within x - 2 of the centre.
    /// </summary>
    public Vector3 ColliderRadius;

    /// <summary>
    /// Health lost per second inside.
    /// </summary>
    public float DamagePerSecond = 5f;

    /// <summary>
    /// Seconds between damage ticks; the TakeDamage buff lasts one tick, so it ends soon after
    /// leaving.
    /// </summary>
    private static float DamageTickTime = 0.5f;

    /// <summary>
    /// Seconds between refills of the cemetery food.
    /// </summary>
    private static float FoodRefillTime = 5f;

    private float _damageTimer;
    private float _foodTimer;

    private void Awake()
    {
        ColliderRadius = WorldObjectSpawner.GetObjectRadius(gameObject);
    }

    private void Update()
    {
        if (_damageTimer > 0)
        {
            _damageTimer -= Time.deltaTime;
        }
        else
        {
            _damageTimer = DamageTickTime;
            DamageMonstersInZone();
        }

        // Not in Start: the food pools of FoodManager are built in its Start.
        if (_foodTimer > 0)
        {
            _foodTimer -= Time.deltaTime;
        }
        else
        {
            _foodTimer = FoodRefillTime;

            // Eaten cemetery food is only hidden, so it is dropped from the zone here.
            FoodInZone.RemoveAll(f => !f.gameObject.activeSelf);
            FoodManager.Link.SpawnCemeteryFood(this);
        }
    }

    void DamageMonstersInZone()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, ColliderRadius.x, -1, QueryTriggerInteraction.UseGlobal);

        List<Monster> monstersInZone = new List<Monster>();
        foreach (Collider col in colliders)
        {
            if (col.tag != "Player" && col.tag != "Enemy")
                continue;

            Monster monster = col.GetComponent<Monster>();
            if (monster.MonsterStatus != Monster.eMonsterStatus.Alive)
                continue;
            if (monstersInZone.Contains(monster))
                continue;

            monstersInZone.Add(monster);
        }

        foreach (Monster monster in monstersInZone)
        {
            monster.Buffs.ActivateBuff(Buffs.BuffsTypes.TakeDamage, DamageTickTime * 2);
            monster.TakeDamage(DamagePerSecond * DamageTickTime, null, this);
        }
    }

    public string GetDamageReason()
    {
        return "The cemetery has taken you!";
    }

    public string GetDamagerName()
    {
        return "Cemetery";
    }
}
