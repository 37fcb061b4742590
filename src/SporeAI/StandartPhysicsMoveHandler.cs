/*
 * Moves a bot by a stored direction every frame while its control system is StandartPhysics. It
 * switches rigidbody constraints when the control system changes. It starts inactive, so nothing
 * moves until the ChangeBotControllSystem event names this bot's controller.
 */
using UnityEngine;

namespace SporeAI
{

    public class StandartPhysicsMoveHandler
    {
        Handler _handler;

        /// <summary>
        /// False by default, so Update does nothing until the switch event arrives.
        /// </summary>
        bool IsActive;
        Vector3 direction;

        public StandartPhysicsMoveHandler(Handler handler)
        {
            _handler = handler;
        }

        public void Update()
        {
            if (!IsActive)
            {
                return;
            }

            if (!_handler.Controller.IsCanMove())
            {
                return;
            }

            _handler.Controller.Move(direction);
        }

        public void OnBotChangedControllSystem(ISporeAIController enemy, int CSystem)
        {
            if (!_handler.Controller.Equals(enemy))
            {
                return;
            }

            if (CSystem == ControlSystem.StandartPhysics)
            {
                IsActive = true;
                // Only X and Z tilt are locked. Position stays free, and the body can still turn
                // about Y.
                _handler.Controller.GetRigidbody().constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ);
            }
            else
            {
                IsActive = false;
                // Every position and rotation axis is frozen, so the rigidbody holds still while
                // this handler is inactive.
                _handler.Controller.GetRigidbody().constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ);
            }
        }

        public void SetDirection(Vector3 direction)
        {
            // Kept and reapplied on each Update until replaced.
            this.direction = direction;
        }

        public void OnEnable()
        {
            Delegates.ChangeBotControllSystem += OnBotChangedControllSystem;
        }

        public void OnDisable()
        {
            Delegates.ChangeBotControllSystem -= OnBotChangedControllSystem;
        }

    }

}
