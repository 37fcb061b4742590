using UnityEngine;

/// <summary>
/// Drives a monster's Animator: legs blend by the local move direction, upper body by the local aim
/// direction, shooting, death.
/// </summary>
public class MonsterAnimationController : IAnimationController
{
    private Animator _animator;

    public MonsterAnimationController(Animator animator)
    {
        _animator = animator;
    }

    /// <summary>
    /// Walk animation plays faster with speed bonuses; standing resets the rate to normal.
    /// </summary>
    public void Move(float speedCoef, bool isMoving)
    {
        _animator.SetBool("Move", isMoving);
        _animator.speed = isMoving ? speedCoef : 1f;
    }

    /// <summary>
    /// Direction in the body's local frame; zero gives idle legs.
    /// </summary>
    public void LegsMove(Vector3 localDirection)
    {
        _animator.SetFloat("LegsX", localDirection.x);
        _animator.SetFloat("LegsZ", localDirection.z);
    }

    /// <summary>
    /// Aim direction in the body's local frame.
    /// </summary>
    public void BodyMove(Vector3 localDirection)
    {
        _animator.SetFloat("BodyX", localDirection.x);
        _animator.SetFloat("BodyZ", localDirection.z);
    }

    public void Shooting(bool isShooting)
    {
        _animator.SetBool("Shooting", isShooting);
    }

    /// <summary>
    /// The "Death" clip carries the events HideEnemySkin, SpawnMonsterRemainsAfterDeath and
    /// SpawnMonsterAfterDeathAnimation.
    /// </summary>
    public void Death()
    {
        _animator.SetTrigger("Death");
    }

    /// <summary>
    /// Back to idle at normal rate (freeze and unfreeze). The death trigger is kept, so a dying
    /// bot still respawns.
    /// </summary>
    public void ResetAnimation()
    {
        _animator.SetBool("Move", false);
        _animator.SetBool("Shooting", false);
        _animator.SetFloat("LegsX", 0f);
        _animator.SetFloat("LegsZ", 0f);
        _animator.SetFloat("BodyX", 0f);
        _animator.SetFloat("BodyZ", 0f);
        _animator.speed = 1f;
    }
}
