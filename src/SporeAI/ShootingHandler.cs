/*
 * Chooses a target for an enemy bot and fires at it each frame, with an aim error that shrinks
 * over time. Zone entries, exits and deaths all lead into DecideAboutShooting. It targets the
 * nearest alive monster in the detection zone. Failing that, it may, with just under even odds,
 * take the last monster that entered the shooting zone; otherwise it stops. Each new target resets
 * a countdown, and the remaining time decides whether the next shot gets a wide, half-width or
 * zero random offset. OnEnable and OnDisable must be paired so the event subscriptions do not
 * outlive the handler.
 */
#region

using UnityEngine;

#endregion

namespace SporeAI
{
    public class ShootingHandler
    {
        private Handler _Handler;
        public float DecreaseAccuracyTime = 0.1f;
        /// <summary>
        /// Seconds of inaccuracy at category 0. Each category subtracts DecreaseAccuracyTime from
        /// this.
        /// </summary>
        public static int MaximumAccuracyAfterTime = 4;

        private bool isShooting;
        private float startShootingTime;
        /// <summary>
        /// Half-width of the square on the ground plane within which the aiming origin is shifted.
        /// </summary>
        private static float AccuracyRadius = 7;

        private Vector3 randomOffset = Vector3.zero;
        private IBehaviourObject _ShootingGoal;

        private Enemy enemyController;
        private Monster LastEnteredShootingZoneMonster;
        /// <summary>
        /// Set after each shot so the next shot rolls a fresh offset instead of reusing the last
        /// one.
        /// </summary>
        private bool _IsGenerateNewRandomOffset = false;

        public ShootingHandler(Handler handler)
        {
            this._Handler = handler;

            if (_Handler.Controller is Enemy)
            {
                enemyController = (Enemy) _Handler.Controller;
            }
        }

        internal void Update()
        {
            // Only Enemy controllers shoot. For any other controller, the handler stays idle.
            if (enemyController == null)
            {
                return;
            }

            if (enemyController.MonsterStatus != Monster.eMonsterStatus.Alive)
            {
                return;
            }

            if (enemyController.MonsterFreeze == FreezeStatus.StatusType.Freezed)
            {
                return;
            }

            if (isShooting && _ShootingGoal != null)
            {
                if (startShootingTime > 0)
                {
                    startShootingTime -= Time.deltaTime;
                }

                if (enemyController.Weapon.IsCanShoot())
                {
                    if (_IsGenerateNewRandomOffset)
                    {
                        // MaximumAccuracyAfterTime / 2 is integer division, which gives 2 with the
                        // value 4. Example: a countdown of 3.8 gives offsets of up to ±7 until it
                        // falls to 2, then up to ±3.5 until it reaches 0, then exact aim. The
                        // offset shifts the shooter's position, not the target's.
                        if (startShootingTime > MaximumAccuracyAfterTime / 2)
                        {
                            randomOffset = new Vector3(
                                UnityEngine.Random.Range(-AccuracyRadius, AccuracyRadius),
                                0,
                                UnityEngine.Random.Range(-AccuracyRadius, AccuracyRadius)
                            );
                            _IsGenerateNewRandomOffset = false;
                        }
                        else if (startShootingTime > 0)
                        {
                            randomOffset = new Vector3(
                                UnityEngine.Random.Range(-AccuracyRadius / 2, AccuracyRadius / 2),
                                0,
                                UnityEngine.Random.Range(-AccuracyRadius / 2, AccuracyRadius / 2)
                            );
                            _IsGenerateNewRandomOffset = false;
                        }
                        else
                        {
                            randomOffset = Vector3.zero;
                        }
                    }

                    Vector3 shotDirection = Helper.GenerateDirectionFromPosition(
                        (enemyController.GetPosition() + randomOffset), _ShootingGoal.GetPosition());
                    enemyController.HandsAnimation(shotDirection);
                    enemyController.Weapon.Fire(shotDirection);
                    _IsGenerateNewRandomOffset = true;
                }
                
                // The shooting animation stays on while a goal exists, even on frames when the
                // weapon cannot fire.
                enemyController.animationController.Shooting(true);
            }
            else
            {
                enemyController.animationController.Shooting(false);
            }
        }

        internal void OnEnable()
        {
            DelegatesManager.OnMonsterDeath += OnEnemyDeath;
            Delegates.OnMonsterLeftFollowZone += OnEnemyLeftFollowZone;
        }

        internal void OnDisable()
        {
            DelegatesManager.OnMonsterDeath -= OnEnemyDeath;
            Delegates.OnMonsterLeftFollowZone -= OnEnemyLeftFollowZone;
        }

        private void OnEnemyLeftFollowZone(ISporeAIController delegateOwner, Monster whoLeft)
        {
            // The event is broadcast for every bot, so only the owner's handler reacts.
            if (!_Handler.Controller.Equals(delegateOwner))
            {
                return;
            }

            if (_ShootingGoal == null)
            {
                return;
            }

            // Only the current target leaving matters. Identity is compared by GameObject
            // reference.
            if (!ReferenceEquals(whoLeft.gameObject, _ShootingGoal.GetGameObject()))
            {
                return;
            }

            DecideAboutShooting();
        }

        public void OnEnemyLeftShootingZone (Monster whoLeft)
        {
            if (_ShootingGoal == null)
            {
                return;
            }

            if (!ReferenceEquals(whoLeft.gameObject, _ShootingGoal.GetGameObject()))
            {
                return;
            }

            DecideAboutShooting();
        }

        private void OnEnemyDeath(Monster monster, IDamageReason killer)
        {
            if (_ShootingGoal == null)
            {
                return;
            }

            if (!ReferenceEquals(monster.gameObject, _ShootingGoal.GetGameObject()))
            {
                return;
            }

            DecideAboutShooting();
        }

        private void StopShooting()
        {
            isShooting = false;
            _ShootingGoal = null;
        }

        internal void OnEnemyFellIntoShootingZone (Monster monster)
        {
            LastEnteredShootingZoneMonster = monster;
            DecideAboutShooting();
        }

        internal void OnEnemyFellIntoDetectionZone(Monster monster)
        {
            // The entering monster is not needed, because the decision rescans the whole detection
            // zone.
            DecideAboutShooting();
        }

        private void DecideAboutShooting()
        {
            if (enemyController == null)
            {
                return;
            }

            if (_Handler.DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone.Count > 0)
            {
                Monster target = null;
                // Monsters 999 units or more away are never chosen.
                float minDst = 999;

                foreach (Monster mon in _Handler.DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone)
                {
                    if (mon.MonsterStatus != Monster.eMonsterStatus.Alive)
                    {
                        continue;
                    }

                    float dst = Vector3.Distance(_Handler.Controller.GetTransform().position, mon.bodyTransform.position);
                    if (dst < minDst)
                    {
                        target = mon;
                        minDst = dst;
                    }
                }

                if (target != null)
                {
                    isShooting = true;
                    _ShootingGoal = target;
                    // Example: level 25 with 10 levels per category is category 2, which gives 4 −
                    // 0.1 × 2 = 3.8 seconds of inaccuracy. Category 40 and above gives zero or
                    // less, so aim is exact at once.
                    startShootingTime = MaximumAccuracyAfterTime - (DecreaseAccuracyTime * EnemyForms.Link.GetMonsterCategoryFromLevel(enemyController.Level));
                    return;
                }
            }

            // Skipped while already shooting. So a decision made mid-shot, with nobody in the
            // detection zone, falls through to StopShooting.
            if (LastEnteredShootingZoneMonster != null && !isShooting)
            {
                // Range with ints returns 0 to 99, so only 51 to 99 pass, a 49% chance. On
                // failure, the monster stays remembered for the next decision.
                if (UnityEngine.Random.Range(0, 100) > 50)
                {
                    isShooting = true;
                    _ShootingGoal = LastEnteredShootingZoneMonster;
                    LastEnteredShootingZoneMonster = null;
                    startShootingTime = MaximumAccuracyAfterTime - (DecreaseAccuracyTime * EnemyForms.Link.GetMonsterCategoryFromLevel(enemyController.Level));
                    return;
                }
            }

            StopShooting();
        }
    }
}
