using UnityEngine;

namespace StandartPhysics
{
    /// <summary>
    /// One movement request for Motion.Move.
    /// </summary>
    public class MoveParams
    {
        public IStandartPhysics Object;
        public Vector3 Direction;
        /// <summary>
        /// Speed that plays the walk animation at normal rate.
        /// </summary>
        public float BasicSpeed;
        public float ActualSpeed;
        public IAnimationController AnimationController;

        public MoveParams(IStandartPhysics obj, Vector3 direction, float basicSpeed, float actualSpeed, IAnimationController animationController)
        {
            Object = obj;
            Direction = direction;
            BasicSpeed = basicSpeed;
            ActualSpeed = actualSpeed;
            AnimationController = animationController;
        }
    }
}
