using UnityEngine;

namespace WalkingFood
{
    /// <summary>
    /// Walk and idle animation of a food creature; the Animator is on the object or a child.
    /// </summary>
    public class AnimationController : IAnimationController
    {
        private Animator _animator;

        public AnimationController(GameObject gameObject)
        {
            _animator = gameObject.GetComponentInChildren<Animator>();
        }

        /// <summary>
        /// Running plays the walk faster (run speed / idle speed); standing shows idle.
        /// </summary>
        public void Move(float speedCoef, bool isMoving)
        {
            _animator.SetBool("Move", isMoving);
            _animator.speed = isMoving ? speedCoef : 1f;
        }
    }
}
