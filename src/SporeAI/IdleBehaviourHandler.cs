/*
 * Drives a bot's wandering during idle behaviour. It keeps one goal, walks toward it each frame,
 * and chooses a new goal only when none is held or the held one is destroyed. Goal candidates come
 * from the detection area: the nearest ordinary food, the nearest active buff rock and, for bots
 * that visit the cemetery, cemetery food. A scene-wide food search is the fallback. While a goal
 * is chosen, nearby walking food can switch the bot to attack through the behaviour-change event,
 * which this handler also hears to turn idle off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SporeAI
{
    public class IdleBehaviourHandler
    {
        Handler _handler;
        ISporeAIController _controller;
        /// <summary>
        /// The goal is kept across frames until it is destroyed or reset. It is not cleared when
        /// idle turns off, so a later idle period resumes toward it.
        /// </summary>
        IGoalObject _actualGoal;
        public bool IsIdleBehaviour = false;

        public IdleBehaviourHandler(Handler handler)
        {
            _handler = handler;
            _controller = _handler.Controller;
        }

        public void Update()
        {
            if (!_controller.IsCanMove())
                return;
            
            if (!IsIdleBehaviour)
                return;

            if (_actualGoal == null)
            {
                // The search runs each frame while no goal is held. If nothing is found, the bot
                // stays put and searches again next frame.
                FindNewGoal();
            }
            if (_actualGoal != null)
            {
                _handler.Move(_actualGoal.GetPosition());
                if (_controller is Enemy)
                {
                    var enemy = (Enemy)_controller;
                    var moveDir = Helper.GenerateDirectionFromPosition(_controller.GetTransform().position, _actualGoal.GetPosition());
                    enemy.LegsAnimation(moveDir);
                }
            }
        }

        private void ActiveIdleBehaviour(bool status)
        {
            IsIdleBehaviour = status;
        }


        void FindNewGoal()
        {
            #region new goal choose system
            var findGoals = new List<IGoalObject>();
            var nearestFood = IdleGoalFounder.FindNearestFood(_controller.GetTransform().position, _handler.DetectionAreaHandler.DetectedFoodInArea.FoodInArea);
            if (nearestFood != null)
            {
                findGoals.Add(nearestFood);
            }

            var nearestBuffRock = IdleGoalFounder.FindNearestBuffRock(_controller.GetTransform().position, _handler.DetectionAreaHandler.DetectedTrapInArea.BuffRockInArea);
            if (nearestBuffRock != null)
            {
                findGoals.Add(nearestBuffRock);
            }

            if (_controller.IsBotVisitOnCemetery())
            {
                var nearestCrossFood = IdleGoalFounder.FindNearestCemeteryFood(_controller.GetTransform().position, _handler.DetectionAreaHandler.DetectedFoodInArea.FoodInArea);
                if (nearestCrossFood != null)
                {
                    findGoals.Add(nearestCrossFood);
                }
            }

            // This starts high so the first candidate always wins. When there is no candidate it
            // stays 9999 for the walking-food check below.
            float minDist = 9999;
            if (findGoals.Count > 0)
            {
                // Candidates are ordered food, buff rock, cemetery food, and the strict comparison
                // keeps the earlier one on a tie. Example: food at 12 and a buff rock at 7 make
                // the rock the goal, with minDist 7.
                _actualGoal = findGoals[0];
                foreach (var goal in findGoals)
                {
                    var dist = Vector3.Distance(goal.GetPosition(), _controller.GetTransform().position);
                    if (dist < minDist)
                    {
                        _actualGoal = goal;
                        minDist = dist;
                    }
                }
            } 

            // If there are no candidates, or the best lies beyond the scanner's maximum zone, the
            // goal becomes the nearest active standard food anywhere, which may be null. minDist
            // is left unchanged.
            if (findGoals.Count < 1 || minDist > FindObjectsInArea.maximumDetectionZone)
            {
                _actualGoal = IdleGoalFounder.FindLeastSomeFood(_controller.GetTransform().position);
            }

            var walkingFoodGoal = IdleGoalFounder.FindNearestWalkingFood(_controller, _handler);
            if (walkingFoodGoal != null)
            {
                var walkingFoodDist = Vector3.Distance(walkingFoodGoal.GetPosition(), _controller.GetTransform().position);
                // Walking food is compared with the best area candidate's distance, even when the
                // fallback replaced that goal. Example: a rock at 7 and walking food at 5 trigger
                // attack. With no candidates, any walking food within 9999 triggers.
                if (walkingFoodDist <= minDist)
                {
                    // This event is raised for this bot. This handler's OnBotChangeBehaviour then
                    // turns idle off and FollowHandler starts chasing the walking food, while
                    // _actualGoal stays set.
                    Delegates.ChangeBotBehaviour(_controller, Handler.BehaviourType.Attack, walkingFoodGoal);
                }
            }
            #endregion
        }

        public void OnGoalWasDestroyed(IGoalObject goal, ISporeAIController forSpecificBot = null)
        {
            // A null bot argument applies to every idle handler holding that goal; otherwise only
            // the named bot reacts.
            if(forSpecificBot!=null)
                if(!_controller.Equals(forSpecificBot))
                    return;

            if (_actualGoal != null)
            {
                if (_actualGoal.Equals(goal))
                {
                    // The replacement is chosen at once, whether or not idle is currently on.
                    FindNewGoal();
                }
            }
        }

        void OnEnemyDeath(Monster monster, IDamageReason killer)
        {
            // Only this bot's own death counts, matched by game object reference.
            if (!ReferenceEquals(monster.gameObject, _controller.GetTransform().gameObject))
                return;
            IsIdleBehaviour = false;
        }

        public void OnEnable()
        {
            Delegates.OnGoalWasDestroyed += OnGoalWasDestroyed;
            DelegatesManager.OnMonsterDeath += OnEnemyDeath;
            Delegates.ChangeBotBehaviour += OnBotChangeBehaviour;
        }

        public void OnDisable()
        {
            Delegates.OnGoalWasDestroyed -= OnGoalWasDestroyed;
            DelegatesManager.OnMonsterDeath -= OnEnemyDeath;
            Delegates.ChangeBotBehaviour -= OnBotChangeBehaviour;

        }

        void OnBotChangeBehaviour(ISporeAIController enemy, Handler.BehaviourType type, IBehaviourObject behObj = null)
        {
            if (!enemy.Equals(_controller))
                return;
            if (type == Handler.BehaviourType.Idle)
            {
                ActiveIdleBehaviour(true);
            }
            else
            {
                ActiveIdleBehaviour(false);
            }
        }

        /// <summary>
        /// Clearing the goal makes the next idle Update search for a new one.
        /// </summary>
        public void ResetGoal()
        {
            _actualGoal = null;
        }
    }
}
