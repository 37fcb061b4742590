using UnityEngine;

namespace StandartPhysics
{
    /// <summary>
    /// Physics movement of monsters, walking food and satellites, with the matching walk
    /// animation.
    /// </summary>
    public class Motion
    {
        /// <summary>
        /// Same factor as the NavMesh agent speed (SporeAI.Handler), so physics-driven and
        /// agent-driven movers go equally fast.
        /// </summary>
        private static float SpeedSyncCoef = 0.4f;

        public Motion()
        {
        }

        /// <summary>
        /// Sets the rigidbody velocity from direction and speed, keeping its vertical part; an
        /// object without a rigidbody (or with a kinematic one) is moved by its transform.
        /// Rotation is left to the callers.
        /// </summary>
        public void Move(MoveParams moveParams)
        {
            Vector3 direction = moveParams.Direction;
            Rigidbody rigidbody = moveParams.Object.GetRigidbody();

            if (rigidbody != null && !rigidbody.isKinematic)
            {
                Vector3 velocity = direction * moveParams.ActualSpeed * SpeedSyncCoef;
                velocity.y = rigidbody.velocity.y;
                rigidbody.velocity = velocity;
            }
            else
            {
                Transform transform = moveParams.Object.GetTransform();
                transform.position = transform.position + direction * moveParams.ActualSpeed * Time.deltaTime;
            }

            if (moveParams.AnimationController != null)
            {
                // A zero actual speed shows idle even with a direction (Runner standing).
                moveParams.AnimationController.Move(moveParams.ActualSpeed / moveParams.BasicSpeed,
                    direction.magnitude > 0 && moveParams.ActualSpeed > 0);
            }
        }

        /// <summary>
        /// Animation only, for objects that the NavMesh agent moves.
        /// </summary>
        public void MoveAnimationStatus(MoveAnimationParams animationParams)
        {
            if (animationParams.AnimationController != null)
            {
                animationParams.AnimationController.Move(animationParams.SpeedCoef, true);
            }
        }
    }
}
