/*
 * Walking food that moves in whatever direction its AI handler passes to Move and respawns when
 * something eats it. Through the shared Delegates events it switches to RunAway with the nearest
 * detected monster as the behaviour object, or to Idle when none is detected. Unlike Runner it
 * keeps no timers or health. Only base parameters come from RemoteSettings, read at Start and on
 * every remote update.
 */
using UnityEngine;
using SporeAI;
using StandartPhysics;

namespace WalkingFood
{
    public class Slider : WalkingFood, ISporeAIController
    {
        /// <summary>
        /// Prefix for remote keys, giving "Sliders_CommonParams".
        /// </summary>
        public static string RS_PrefixType = "Sliders_";
        
        private void Awake()
        {
            BaseAwake();
        }

        private void Start()
        {
            // Remote parameters are applied before the first Spawn, so the first life already uses
            // them.
            HandleRemoteUpdate();
            BaseStart();
            Spawn(this);
        }

        /// <summary>
        /// Death plays the monster-damage effect and then respawns the same object.
        /// </summary>
        public void OnDeath()
        {
            EffectsManager.Link.SpawnEffect(EffectsManager.eType.MonsterDamage, GetTransform().position);
            Spawn(this);
        }

        private void Update()
        {
            BaseUpdate();
        }




        void HandleRemoteUpdate()
        {

            // Values missing from the parsed array keep their previous values, since SetBaseParams
            // writes only the indices that exist.
            int[] commParamsArr = Helper.ReadDataFromStringToInt(RemoteSettings.GetString(RS_PrefixType + "CommonParams"));
            SetBaseParams(commParamsArr);
        }





        public float GetActualSpeed()
        {
            if (Handler.IdleBehaviourHandler.IsIdleBehaviour)
                return SpeedIdle;
            else
                return SpeedRun;
        }

        public float GetBasicSpeed()
        {
            return SpeedIdle;
        }

        /// <summary>
        /// Passes the handler's direction through unchanged and always supplies the actual speed,
        /// so the slider has no separate stopping branch.
        /// </summary>
        public void Move(Vector3 direction)
        {
            if (MotionSystem == null)
                return;

            MotionSystem.Move(new MoveParams(this, direction, GetBasicSpeed(), GetActualSpeed(), AnimationController));
        } 

        public bool IsCanMove()
        {
            return true;
        }

        /// <summary>
        /// Events for other controllers are ignored. With no enemies the slider goes back to Idle;
        /// otherwise the closest enemy under 999 units becomes the RunAway target. There is no
        /// cooldown, so every detection event can choose a new target.
        /// </summary>
        public void DecideAboutBehaviour(ISporeAIController controller)
        {
            if (!gameObject.Equals(controller.GetTransform().gameObject))
                return;

            if (Handler.DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone.Count < 1)
            {
                Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.Idle);
                return;
            }


            Monster enemyRunAway = null;
            float distance = 999;
            foreach (Monster enemy in Handler.DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone)
            {
                float actualDistance = Vector3.Distance(GetTransform().position, enemy.bodyTransform.position);
                if (actualDistance < distance)
                {
                    enemyRunAway = enemy;
                    distance = actualDistance;
                }
            }

            if (enemyRunAway != null)
            {
                Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.RunAway, enemyRunAway);
            }
        }


        /// <summary>
        /// Clears the idle goal on any behaviour change of this slider.
        /// </summary>
        private void OnChangedBotBehaviour(ISporeAIController delegateOwner, SporeAI.Handler.BehaviourType type, IBehaviourObject behObject = null)
        {
            if (!delegateOwner.Equals(Handler.Controller))
                return;

            Handler.IdleBehaviourHandler.ResetGoal();
        }

        private void OnEnable()
        {
            Delegates.Behaviour_DetectedEnemyInDetectionZone += DecideAboutBehaviour;
            Delegates.Behaviour_OnEnemyLeftFollowZone += DecideAboutBehaviour;
            Delegates.ChangeBotBehaviour += OnChangedBotBehaviour;

            RemoteSettings.Updated += HandleRemoteUpdate;

        }
        private void OnDisable()
        {
            Delegates.Behaviour_DetectedEnemyInDetectionZone -= DecideAboutBehaviour;
            Delegates.Behaviour_OnEnemyLeftFollowZone -= DecideAboutBehaviour;
            Delegates.ChangeBotBehaviour -= OnChangedBotBehaviour;

            RemoteSettings.Updated -= HandleRemoteUpdate;

        }


        /// <summary>
        /// No Monster check is made here: any collider tagged Player, Enemy or Slider makes
        /// BaseOnCollisionEnter pay out and return true, and the slider respawns.
        /// </summary>
        void OnCollisionEnter(Collision other)
        {
            if (other == null)
                return;

            if (BaseOnCollisionEnter(other))
            {
                OnDeath();
            }
        }
    }
}
