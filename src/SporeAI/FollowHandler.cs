/*
 * Moves the bot toward one pursued object during attack behaviour. The target changes only through
 * SetPursuedObject, driven by three events filtered to this bot. A behaviour change to Attack sets
 * the target and any other type clears it; the pursued monster's death or its leaving the follow
 * zone also clears it. Update steers toward the target's current position every frame, so a moving
 * target is tracked. Events arrive only between OnEnable and OnDisable.
 */
using UnityEngine;

namespace SporeAI
{
    public class FollowHandler
    {
        Handler _handler;
        ISporeAIController _controller;
        IBehaviourObject _pursuedObject;

        public FollowHandler(Handler handler)
        {
            _handler = handler;
            _controller = _handler.Controller;
        }

        /// <summary>
        /// The stored object is compared with Equals. With nothing pursued the result is false,
        /// even for a null argument.
        /// </summary>
        public bool IsAlreadyFollow(IBehaviourObject gObj)
        {
            if (_pursuedObject == null)
            {
                return false;
            }
            if (_pursuedObject.Equals(gObj))
            {
                return true;
            }
            return false;
        }

        public bool IsAlreadyFollow()
        {
            if (_pursuedObject != null)
            {
                return true;
            }
            return false;
        }

        void SetPursuedObject(IBehaviourObject obj)
        {
            // Setting the same target again returns without raising the change event. Clearing
            // when nothing is pursued still runs, since IsAlreadyFollow(null) is false with no
            // target.
            if (IsAlreadyFollow(obj))
                return;
            _pursuedObject = obj;

            if (obj == null)
            {
                _controller.GetAnimationController().Move(1f, false);
            }

            // Listeners receive the new target, or null when pursuit stops.
            Delegates.OnEnemyChangePursuedObject(_controller, obj);
        }

        public void Update()
        {
            if (_pursuedObject != null)
            {
                // The whole frame is skipped, leg animation included, while the controller cannot
                // move; Handler.Move checks the same condition.
                if (!_controller.IsCanMove())
                    return;

                _handler.Move(_pursuedObject.GetPosition());
                // Only Enemy controllers get leg animation, aimed along the direction to the
                // target.
                if (_controller is Enemy)
                {
                    var enemy = (Enemy)_controller;
                    var moveDir = Helper.GenerateDirectionFromPosition(_controller.GetTransform().position,
                        _pursuedObject.GetPosition());
                    enemy.LegsAnimation(moveDir);
                }
            }
        }

        void OnEnemyDeath(Monster monster, IDamageReason killer)
        {
            if (_pursuedObject == null)
                return;
            // The match is by reference against the pursued object's game object, so only the
            // death of what this bot chases stops pursuit.
            if (!ReferenceEquals(monster.gameObject, _pursuedObject.GetGameObject()))
                return;
            SetPursuedObject(null);
            // The target is cleared before the death behaviour event fires, so listeners already
            // see no pursuit.
            Delegates.Behaviour_OnEnemyDeath(_controller);
        }

        void OnEnemyLeftFollowZone(ISporeAIController delegateOwner, Monster whoLeft)
        {
            if(!_controller.Equals(delegateOwner))
                return;
            if (IsAlreadyFollow(whoLeft))
            {
                SetPursuedObject(null);
                Delegates.Behaviour_OnEnemyLeftFollowZone(_controller);
            }
        }

        void OnEnemyChangeBehaviour(ISporeAIController enemy, Handler.BehaviourType type,
            IBehaviourObject behObj)
        {
            if(!enemy.Equals(_controller))
                return;

            if (type == Handler.BehaviourType.Attack)
            {
                SetPursuedObject(behObj);
            }
            else
            {
                SetPursuedObject(null);
            }
        }

        public void OnEnable()
        {
            Delegates.OnMonsterLeftFollowZone += OnEnemyLeftFollowZone;
            DelegatesManager.OnMonsterDeath += OnEnemyDeath;
            Delegates.ChangeBotBehaviour += OnEnemyChangeBehaviour;
        }

        public void OnDisable()
        {
            Delegates.OnMonsterLeftFollowZone -= OnEnemyLeftFollowZone;
            DelegatesManager.OnMonsterDeath -= OnEnemyDeath;
            Delegates.ChangeBotBehaviour -= OnEnemyChangeBehaviour;
        }
    }
}
