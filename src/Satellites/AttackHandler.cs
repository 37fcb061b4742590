/*
 * Drives a satellite's attack cycle. Update waits out ReloadTimer, then takes the nearest monster
 * from the detection handler, flies toward a point 2 units above it, and strikes once it is within
 * 1.5 units. After the strike the target is dropped and the reload restarts. IsAttack stays true
 * from the choice of target until the strike.
 */
namespace Satellites
{
    using UnityEngine;

    public class AttackHandler
    {
        private float ReloadTimer = 0;
        public bool IsAttack = false;
        public float AttackDamage = 10;
        public float AttackSpeed = 15;
        /// <summary>
        /// Also the radius DetectionAreaHandler uses to admit and drop enemies.
        /// </summary>
        public float AttackAreaRadius = 10;
        public float ReloadTime = 10;

        private Handler _handler;

        private Monster attackedEnemy;

        public AttackHandler(Handler handler)
        {
            _handler = handler;
            // The timer starts full, so a new satellite waits ReloadTime seconds, 10 by default,
            // before choosing its first target.
            ReloadTimer = ReloadTime;
           
        }

        public void Update()
        {
            if (_handler.MotionSystem == null)
                return;
           
            if (ReloadTimer <= 0)
            {
                if (attackedEnemy != null)
                {
                    var attackEnemyPos = new Vector3(attackedEnemy.GetPosition().x,
                        attackedEnemy.GetPosition().y + 2, attackedEnemy.GetPosition().z);
                    
                   var direction = Helper.GenerateDirectionFromPosition(_handler.GetTransform().position, attackEnemyPos);



                    if (Vector3.Distance(_handler.GetTransform().position, attackEnemyPos) < 1.5f)
                    {
                        Attack(attackedEnemy);

                    }
                    // Movement continues on the strike frame too, using the direction computed
                    // before the strike.
                    _handler.Move(direction);
                }
                else
                {
                    var nearestEnemy = FindNearestEnemy();

                    if (nearestEnemy != null)
                    {
                        attackedEnemy = nearestEnemy;
                        IsAttack = true;
                    }
                }
            }
            else
            {
                ReloadTimer -= Time.deltaTime;
            }
        }
       

        public void Attack(Monster attackedMonster)
        {
            _handler.animationController.Attack();
            
            // Damage is the owner's improved damage scaled by AttackDamage as a percentage: owner
            // damage 40 with AttackDamage 10 gives 40 × 0.1 = 4.
            attackedMonster.TakeDamage(_handler.OwnerMonster.GetDamageFromImprove() * (AttackDamage * 0.01f), _handler.OwnerMonster, null);
            EffectsManager.Link.SpawnEffect(EffectsManager.eType.MonsterDamage, attackedEnemy.GetPosition());
            attackedEnemy = null;
            ReloadTimer = ReloadTime;
            IsAttack = false;
        }

        public Monster FindNearestEnemy()
        {
            Monster result = null;
            
            var enemyList = _handler.DetectionAreaHandler.GetEnemyList();

            // Starting at 999 means only monsters closer than 999 units can be picked; an empty or
            // null list gives null.
            var distanceToEnemy = 999f;

            if (enemyList != null && enemyList.Count > 0)
            {
                foreach (var enemy in enemyList)
                {
                    var dist = Vector3.Distance(_handler.GetTransform().position, enemy.GetTransform().position);

                    if (dist < distanceToEnemy)
                    {
                        result = enemy;
                        distanceToEnemy = dist;

                        
                    }
                }
            }
            return result;
        }
    }
}
