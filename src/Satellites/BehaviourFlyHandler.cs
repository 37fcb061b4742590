/*
 * Keeps a satellite hovering near its owner whenever it is not attacking. Each Update aims at a
 * fixed point offset from the owner, at height Handler.offsetUnderMonster, and moves toward it
 * until within 0.1 units. IsFollow reports whether the satellite is more than RadiusNearPoint away
 * from that point.
 */
namespace Satellites
{
    using UnityEngine;

    public class BehaviourFlyHandler
    {
        private static float RadiusNearPoint = 4;
        private static float Angle = 150;
        
        private Handler _handler;

        private int _pathAngle;

        private bool isGoalMoving;

        public BehaviourFlyHandler(Handler handler)
        {
            _handler = handler;
        }

        public bool IsFollow => isGoalMoving;

        public void Update()
        {
            if (_handler.MotionSystem == null)
                return;
           
            if(_handler.OwnerMonster == null)
                return;

            // While AttackHandler is chasing a target, it alone steers the satellite.
            if (_handler.AttackHandler.IsAttack)
                return;

            var playerPosition = new Vector3(_handler.OwnerMonster.GetPosition().x, Handler.offsetUnderMonster,
                _handler.OwnerMonster.GetPosition().z);

            Vector3 randomPos;
            // The angle is constant, so the offset is always (4·sin150°, 0, 4·cos150°) ≈ (2, 0,
            // -3.46) from the owner.
            randomPos.x = RadiusNearPoint * Mathf.Sin(Angle * Mathf.Deg2Rad);
            randomPos.y = 0;
            randomPos.z = RadiusNearPoint * Mathf.Cos(Angle * Mathf.Deg2Rad);

            playerPosition += randomPos;

            var directionToRandPos = Helper.GenerateDirectionFromPosition(_handler.GetTransform().position,
                playerPosition);


            if (Vector3.Distance(_handler.GetTransform().position, playerPosition) > RadiusNearPoint)
            {
                isGoalMoving = true;
            }
            else
            {
                isGoalMoving = false;
            }

            if (Vector3.Distance(_handler.GetTransform().position, playerPosition) > 0.1f)
            {
                _handler.Move(directionToRandPos);
            }
        }

        public Vector3 GenerateRandomPosNearGoal(Vector3 goalPos)
        {
            var randomPos = Vector3.zero;

            var radius = RadiusNearPoint;
            var angle = _pathAngle;
            
            
            randomPos.x = goalPos.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
            randomPos.y = goalPos.y;
            randomPos.z = goalPos.z + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
            
            // Each call advances the angle by 5 degrees, so 72 calls trace one full circle of
            // radius RadiusNearPoint around the goal.
            _pathAngle += 5;

            return randomPos;
        }
    }
}
