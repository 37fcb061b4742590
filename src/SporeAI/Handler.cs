/*
 * MonoBehaviour root of the bot AI: it builds the behaviour handlers, ticks them every frame and
 * gives them a single Move entry point. Awake fetches the controller and NavMeshAgent before
 * building the handlers, because their constructors read Controller. Each behaviour-change event
 * turns on the matching one of follow, idle and run-away and turns the other two off. Move uses
 * the NavMeshAgent while it is enabled and otherwise passes a direction to the physics move
 * handler. The control-system event toggles the agent to choose between the two.
 */
using UnityEngine;
using UnityEngine.AI;

namespace SporeAI
{
    /// <summary>
    /// The attribute makes Unity add FindObjectsInArea, which Awake connects to the detection
    /// handler.
    /// </summary>
    [RequireComponent(typeof(FindObjectsInArea))]
    public class Handler : MonoBehaviour
    {
        /// <summary>
        /// This scales the controller's actual speed into NavMeshAgent speed; for example, an
        /// actual speed of 5 gives an agent speed of 2.
        /// </summary>
        private static float SpeedSyncCoef = 0.4f;

        public ISporeAIController Controller;
        public NavMeshAgent Agent;

        internal IdleBehaviourHandler IdleBehaviourHandler;
        internal DetectionAreaHandler DetectionAreaHandler;
        internal FollowHandler FollowHandler;
        internal StandartPhysicsMoveHandler StandartPhysicsMoveHandler;
        internal RunAwayHandler RunAwayHandler;
        internal ShootingHandler ShootingHandler;

        void Awake()
        {
            Controller = gameObject.GetComponent<ISporeAIController>();
            Agent = gameObject.GetComponent<NavMeshAgent>();

            FollowHandler = new FollowHandler(this);
            RunAwayHandler = new RunAwayHandler(this);
            DetectionAreaHandler = new DetectionAreaHandler(this);
            IdleBehaviourHandler = new IdleBehaviourHandler(this);
            ShootingHandler = new ShootingHandler(this);
            StandartPhysicsMoveHandler = new StandartPhysicsMoveHandler(this);

            // Connecting the scanner here makes its reports start flowing into the detection
            // sub-handlers.
            GetComponent<FindObjectsInArea>().SetDetectionHandler(DetectionAreaHandler);
        }

        void Update()
        {
            // Within a frame the order is follow, run-away, idle, shooting, then physics movement,
            // so the physics handler runs after any SetDirection call made this frame.
            FollowHandler.Update();
            RunAwayHandler.Update();
            IdleBehaviourHandler.Update();
            ShootingHandler.Update();
            StandartPhysicsMoveHandler.Update();
        }

        void OnEnable()
        {
            FollowHandler.OnEnable();
            IdleBehaviourHandler.OnEnable();
            StandartPhysicsMoveHandler.OnEnable();
            ShootingHandler.OnEnable();
            RunAwayHandler.OnEnable();
            Delegates.ChangeBotControllSystem += OnBotChangeControllSystem;
            RemoteSettings.Updated += HandleRemoteUpdate;
            // The cached remote value is applied at once instead of waiting for the next Updated
            // event.
            HandleRemoteUpdate();
        }

        void OnDisable()
        {
            FollowHandler.OnDisable();
            IdleBehaviourHandler.OnDisable();
            StandartPhysicsMoveHandler.OnDisable();
            ShootingHandler.OnDisable();
            RunAwayHandler.OnDisable();
            Delegates.ChangeBotControllSystem -= OnBotChangeControllSystem;
            RemoteSettings.Updated -= HandleRemoteUpdate;
        }

        public enum BehaviourType
        {
            Idle,
            Attack,
            RunAway,
        }

        void HandleRemoteUpdate()
        {
            ShootingHandler.DecreaseAccuracyTime = RemoteSettings.GetFloat(
                "Enemy_DecreaseAccuracyTimeForCategory", ShootingHandler.DecreaseAccuracyTime);
            // This keeps six times the accuracy-decrease time within MaximumAccuracyAfterTime. For
            // example, with a maximum of 3 and a remote value of 1, 6 > 3, so the time becomes
            // 0.5.
            if ((ShootingHandler.DecreaseAccuracyTime * 6) > SporeAI.ShootingHandler.MaximumAccuracyAfterTime)
            {
                ShootingHandler.DecreaseAccuracyTime = (SporeAI.ShootingHandler.MaximumAccuracyAfterTime / 6f);
            }
        }


        public void Move(Vector3 position)
        {
            // Every handler moves through here, so neither agent nor physics movement happens
            // while the controller reports it cannot move.
            if (!Controller.IsCanMove())
                return;

            if (Agent != null && Agent.enabled)
            {
                Agent.speed = Controller.GetActualSpeed() * SpeedSyncCoef;
                Agent.SetDestination(position);
                // The animation speed is the actual speed relative to the basic speed from
                // RemoteSettingsMonster, giving 1 at basic speed.
                Controller.GetMotionSystem().MoveAnimationStatus(new StandartPhysics.MoveAnimationParams(Controller.GetAnimationController(),
                    Controller.GetActualSpeed() / RemoteSettingsMonster.Link.GetBasicSpeed()));
            }
            else
            {
                // Without an enabled agent, only a direction toward the position is passed on, not
                // the position itself.
                StandartPhysicsMoveHandler.SetDirection(
                    Helper.GenerateDirectionFromPosition(Controller.GetTransform().position, position));
            }
        }

        public void SetActiveNavMeshSystem(bool active)
        {
            if (Agent == null)
                return;

            if (active)
            {
                Agent.enabled = true;
            }
            else
            {
                Agent.enabled = false;
            }
        }

        public void OnBotChangeControllSystem(ISporeAIController controller, int CSystem)
        {
            if (!Controller.Equals(controller))
                return;

            // Only the StandartPhysics system disables the agent; any other system value enables
            // it, and nothing happens when Agent is null.
            if (CSystem == ControlSystem.StandartPhysics)
            {
                SetActiveNavMeshSystem(false);
            }
            else
            {
                SetActiveNavMeshSystem(true);
            }
        }
    }
}
