using UnityEngine;

/// <summary>
/// Sand worm, the death trap: a live monster that runs into it is eaten. Walking food ignores its
/// collider (WalkingFood.IgnoreAllWormsCollider).
/// </summary>
public class TrapFirework : MonoBehaviour, ITrap
{
    private Collider _collider;
    private Animator _animator;

    private void Awake()
    {
        _collider = GetComponent<Collider>();
        _animator = GetComponentInChildren<Animator>();
    }

    public Collider GetCollider()
    {
        return _collider;
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.collider.tag != "Player" && other.collider.tag != "Enemy")
            return;

        Monster monster = other.collider.GetComponent<Monster>();
        if (monster.MonsterStatus != Monster.eMonsterStatus.Alive)
            return;

        _animator.SetTrigger("Eat");
        monster.animator.SetTrigger("DeathInWorm");

        // The death handlers are not virtual, so the victim's own one is called.
        if (monster is Enemy)
        {
            ((Enemy)monster).OnDeathFromWorm();
        }
        else if (monster is Player)
        {
            ((Player)monster).OnDeathFromWorm();
        }
    }
}
