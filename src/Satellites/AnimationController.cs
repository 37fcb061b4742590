/*
 * Adapts a satellite's Animator to the animation interface: attacks fire the "Attack" trigger,
 * while movement calls leave the animator unchanged.
 */
namespace Satellites
{
    using UnityEngine;

    public class AnimationController : IAnimationController
    {
        private Animator _animator;

        public AnimationController(Animator animator)
        {
            _animator = animator;
        }

        public void Move(float speed, bool status)
        {
        }
        
        public void Attack()
        {
            _animator.SetTrigger("Attack");
        }
    }
}
