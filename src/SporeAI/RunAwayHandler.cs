/*
 * Makes the bot flee from one object during run-away behaviour. Each frame it sets a destination
 * of ten times the bot-to-object direction, reversed, and moves there. A nearby level border
 * switches it, for three seconds, to a detour toward a point rotated off the last destination. The
 * behaviour-change event for this bot starts or stops fleeing, and the fled object leaving the
 * follow zone halts it.
 */
using UnityEngine;

namespace SporeAI
{
    public class RunAwayHandler
    {
        Handler _handler;
        /// <summary>
        /// This stays true after the fled object leaves the follow zone; Update is then halted by
        /// the null object instead.
        /// </summary>
        bool _IsRunAway = false;

        IBehaviourObject _ObjectFromRunAway;

        const float TimeForMoveToChangedDirection = 3f;
        /// <summary>
        /// A value of zero or less means no detour is active. A border report sets it to 3, and
        /// Update counts it down by frame time.
        /// </summary>
        float _MoveToChangedDirectionTimer = -1f;
        
        Vector3 _destination;
        Vector3 _newDestination;

        public RunAwayHandler(Handler handler)
        {
            _handler = handler;
        }

        public void Update()
        {
            if(!_IsRunAway)
                return;
            if(_ObjectFromRunAway == null)
                return;
            
            if (_MoveToChangedDirectionTimer <= 0)
            {
                // Example: with the bot at the origin and a direction of (1,0,0) toward the
                // object, the destination is (-10,0,0), with y then forced to 0.
                _destination = _handler.Controller.GetTransform().position + (Helper.GenerateDirectionFromPosition(_handler.Controller.GetTransform().position,
                                   _ObjectFromRunAway.GetPosition())*10 * -1);
                _destination.y = 0f;
            }
            else
            {
                // During a detour the destination is recomputed each frame as ten times the
                // direction toward _newDestination from the current position, so the bot keeps
                // heading that way.
                var moveDir = Helper.GenerateDirectionFromPosition(_handler.Controller.GetTransform().position, _newDestination);
                _destination = _handler.Controller.GetTransform().position +
                               (moveDir * 10);
            }


            _handler.Move(_destination);
            if (_handler.Controller is Enemy)
            {
                var enemy = (Enemy)_handler.Controller;
                var moveDir = Helper.GenerateDirectionFromPosition(_handler.Controller.GetTransform().position,
                    _destination);
                enemy.LegsAnimation(moveDir);
            }

            if (_MoveToChangedDirectionTimer > 0f)
            {
                // The timer is decremented after moving, and the frame after it reaches zero or
                // less the bot flees directly again.
                _MoveToChangedDirectionTimer -= Time.deltaTime;
            }
        }

        public void SetRunAwayFromObject(IBehaviourObject obj)
        {
            _ObjectFromRunAway = obj;
            _IsRunAway = true;
            // Resetting the timer drops any detour in progress, so a new flight starts straight
            // away from the new object.
            _MoveToChangedDirectionTimer = -1;
        }

        void OnChangedBotBehaviour(ISporeAIController delegateOwner, Handler.BehaviourType type,
            IBehaviourObject behObject = null)
        {
            if (!delegateOwner.Equals(_handler.Controller))
                return;

            if (type == Handler.BehaviourType.RunAway)
            {
                SetRunAwayFromObject(behObject);
            }
            else
            {
                _IsRunAway = false;
            }
        }

        public void OnLevelBorderWasDetected()
        {
            // Later border reports are ignored until the current detour ends, so the heading is
            // not rotated again on every scan.
            if (_MoveToChangedDirectionTimer > 0f)
            {
                return;
            }
            // Rotates the way from the bot to its last destination, a flat x/z vector, by a random
            // 45 to 89 degrees, since the integer range excludes 90.
            var position = _handler.Controller.GetTransform().position;
            _newDestination = position +
                Helper.RotateDirectionVector(new Vector2(_destination.x - position.x, _destination.z - position.z),
                    UnityEngine.Random.Range(45, 90));
            _MoveToChangedDirectionTimer = TimeForMoveToChangedDirection;
        }

        void OnEnemyLeftFollowZone(ISporeAIController delegateOwner, Monster whoLeft)
        {
            if(!_handler.Controller.Equals(delegateOwner))
                return;
            // Only the object being fled from ends the flight, and the left-follow-zone behaviour
            // event is then raised for this bot.
            if(!whoLeft.Equals(_ObjectFromRunAway))
                return;

            SetRunAwayFromObject(null);
            Delegates.Behaviour_OnEnemyLeftFollowZone(_handler.Controller);
        }

        public bool IsRunAway()
        {
            return _IsRunAway;
        }

        public void OnEnable()
        {
            Delegates.ChangeBotBehaviour += OnChangedBotBehaviour;
            Delegates.OnMonsterLeftFollowZone += OnEnemyLeftFollowZone;
        }

        public void OnDisable()
        {
            Delegates.ChangeBotBehaviour -= OnChangedBotBehaviour;
            Delegates.OnMonsterLeftFollowZone -= OnEnemyLeftFollowZone;
        }
    }
}
