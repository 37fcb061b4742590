/*
 * Walking food that wanders while idle, flees from the nearest detected monster, drops remains as
 * it loses health and respawns on death. Idle movement alternates walking and staying phases of
 * random length, driven by timers that GetBehaviourDirection advances each time Move runs.
 * DecideAboutBehaviour is reached through the shared Delegates events. It picks the closest enemy,
 * sets an escape direction and timers, then switches the behaviour to RunAway; when the run-away
 * timer ends, the runner is switched back to Idle. Timing intervals and base parameters are read
 * from RemoteSettings at Start and again on every remote update.
 */
using UnityEngine;
using SporeAI;
using StandartPhysics;

namespace WalkingFood
{
    public class Runner : WalkingFood, ISporeAIController
    {

        /// <summary>
        /// Prefix for every RemoteSettings key this class reads, giving keys such as
        /// "Runners_CommonParams".
        /// </summary>
        public static string RS_PrefixType = "Runners_";

        enum eMovementMode
        {
            Walking,
            Staying
        }
        Vector3 _actualDirection;
        eMovementMode _MovementMode = eMovementMode.Staying;

        /// <summary>
        /// Each interval array is a [min, max] pair in seconds fed to Random.Range; a remote value
        /// replaces it only when at least two numbers are parsed.
        /// </summary>
        float[] IntervalWalkingTimeInOneDirection = new float[2] { 3, 5 };
        float walkingTimer = -1;

        float[] IntervalStayingTime = new float[2] { 1, 2 };
        float stayingTimer = -1;

        float[] IntervalRunAwayTime = new float[2] { 2, 5 };
        /// <summary>
        /// Seconds after a flight starts during which DecideAboutBehaviour returns at once, so new
        /// detection events cannot pick a new target mid-flight.
        /// </summary>
        float AfterStartRunAwayIgnoringDecideTime = 5;
        float runAwayTimer = -1;
        float ignoringDecideTimer = -1;


        float MaxHealth = 300;
        public float Health = 300;
        /// <summary>
        /// One flag per health threshold (80, 60, 40, 20 and 5 percent at indices 0 to 4), so each
        /// threshold drops its remains only once per life; OnRunnerSpawned clears them.
        /// </summary>
        bool[] isPresentSpawned = new bool[5];

        private void Awake()
        {
            BaseAwake();

        }

        private void Start()
        {
            // Remote parameters are applied before the first Spawn, so the first life already uses
            // the remote rewards and speeds.
            HandleRemoteUpdate();
            BaseStart();
            Spawn(this);
        }

        private void Update()
        {
            BaseUpdate();

            // This countdown runs in Update, independent of whether Move is called.
            if (ignoringDecideTimer > 0)
                ignoringDecideTimer -= Time.deltaTime;
        }

        /// <summary>
        /// Death plays the effect and respawns the same object; Spawn raises
        /// Behaviour_OnControllerSpawned, which brings health and the drop flags back through
        /// OnRunnerSpawned.
        /// </summary>
        public void OnDeath()
        {
            EffectsManager.Link.SpawnEffect(EffectsManager.eType.Death, GetTransform().position);
            Spawn(this);
        }

        /// <summary>
        /// Idle behaviour uses SpeedIdle, and any other behaviour, such as RunAway, uses SpeedRun.
        /// </summary>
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
        /// The direction argument is overwritten with the result of GetBehaviourDirection, which
        /// also advances the behaviour timers, so each Move call is one tick of the runner's own
        /// logic.
        /// </summary>
        public void Move(Vector3 direction)
        {
            if (MotionSystem == null)
                return;

            _actualDirection = GetBehaviourDirection();

            direction = _actualDirection;
            if (direction.magnitude == 0)//if no moving
            {
                // A zero direction is passed with an actual speed of 0.
                MotionSystem.Move(new MoveParams(this, direction, GetBasicSpeed(), 0, AnimationController));
            }
            else
            {
                MotionSystem.Move(new MoveParams(this, direction, GetBasicSpeed(), GetActualSpeed(), AnimationController));
            }
        }

        /// <summary>
        /// Advances the timer of the current mode and returns the stored direction; outside idle
        /// and run-away it returns the direction unchanged.
        /// </summary>
        Vector3 GetBehaviourDirection()
        {
            if (Handler.IdleBehaviourHandler.IsIdleBehaviour)
            {
                if (_MovementMode == eMovementMode.Walking)
                {
                    if (walkingTimer > 0)
                        walkingTimer -= Time.deltaTime;
                    else
                    {
                        // The walk is finished, so the runner stops and stays for a random time, 1
                        // to 2 seconds with the default interval.
                        _MovementMode = eMovementMode.Staying;

                        _actualDirection = Vector3.zero;
                        stayingTimer = Random.Range(IntervalStayingTime[0], IntervalStayingTime[1]);
                    }
                }
                else if (_MovementMode == eMovementMode.Staying)
                {
                    if (stayingTimer > 0)
                        stayingTimer -= Time.deltaTime;
                    else
                    {
                        _MovementMode = eMovementMode.Walking;

                        // A random horizontal heading, normalized so the speed does not depend on
                        // the random components.
                        _actualDirection = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f)).normalized;
                        walkingTimer = Random.Range(IntervalWalkingTimeInOneDirection[0], IntervalWalkingTimeInOneDirection[1]);
                    }
                }
            }
            else if (Handler.RunAwayHandler.IsRunAway())
            {
                // The escape direction set in DecideAboutBehaviour is kept until runAwayTimer runs
                // out.
                if (runAwayTimer > 0)
                    runAwayTimer -= Time.deltaTime;
                else
                {
                    // Leaving flight in Walking mode with a fresh walk timer keeps the runner
                    // moving along the escape direction for a few seconds of Idle before its first
                    // pause.
                    _MovementMode = eMovementMode.Walking;
                    walkingTimer = Random.Range(IntervalWalkingTimeInOneDirection[0], IntervalWalkingTimeInOneDirection[1]);

                    Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.Idle);
                }
            }


            return _actualDirection;
        }

        public bool IsCanMove()
        {
            return true;
        }



        /// <summary>
        /// Detection events are raised for every controller, and the first check drops those that
        /// belong to another object.
        /// </summary>
        public void DecideAboutBehaviour(ISporeAIController controller)
        {
            if (!gameObject.Equals(controller.GetTransform().gameObject))
                return;

            if (ignoringDecideTimer > 0)
                return;

            // With no enemies in the detection zone, the runner goes back to Idle.
            if (Handler.DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone.Count < 1)
            {
                Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.Idle);
                return;
            }

            Monster enemyRunAway = null;
            // Starting at 999 means enemies 999 units or farther are never chosen; on equal
            // distances the first enemy found is kept.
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
                // The direction the helper returns for these two positions is reversed, and it
                // becomes the heading for the whole flight.
                _actualDirection = Helper.GenerateDirectionFromPosition(GetTransform().position, enemyRunAway.GetTransform().position) * -1;
                runAwayTimer = Random.Range(IntervalRunAwayTime[0], IntervalRunAwayTime[1]);

                // Starts the cooldown that makes the early return above skip further decisions.
                ignoringDecideTimer = AfterStartRunAwayIgnoringDecideTime;

                Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.RunAway, enemyRunAway);
            }
        }

        /// <summary>
        /// Any behaviour change of this runner clears the idle goal, so an old idle target does not
        /// carry across the switch.
        /// </summary>
        private void OnChangedBotBehaviour(ISporeAIController delegateOwner, SporeAI.Handler.BehaviourType type, IBehaviourObject behObject = null)
        {
            if (!delegateOwner.Equals(Handler.Controller))
                return;

            Handler.IdleBehaviourHandler.ResetGoal();
        }

        /// <summary>
        /// Handlers are subscribed only while the object is enabled, and OnDisable removes the same
        /// set.
        /// </summary>
        private void OnEnable()
        {
            Delegates.Behaviour_DetectedEnemyInDetectionZone += DecideAboutBehaviour;
            Delegates.Behaviour_OnEnemyLeftFollowZone += DecideAboutBehaviour;
            Delegates.ChangeBotBehaviour += OnChangedBotBehaviour;
            Delegates.Behaviour_OnControllerSpawned += OnRunnerSpawned;

            RemoteSettings.Updated += HandleRemoteUpdate;

        }
        private void OnDisable()
        {
            Delegates.Behaviour_DetectedEnemyInDetectionZone -= DecideAboutBehaviour;
            Delegates.Behaviour_OnEnemyLeftFollowZone -= DecideAboutBehaviour;
            Delegates.ChangeBotBehaviour -= OnChangedBotBehaviour;
            Delegates.Behaviour_OnControllerSpawned -= OnRunnerSpawned;

            RemoteSettings.Updated -= HandleRemoteUpdate;

        }

        /// <summary>
        /// Raised for every spawned controller; only this runner's own spawn restores full health
        /// and re-arms all five drops.
        /// </summary>
        public void OnRunnerSpawned(ISporeAIController controller)
        {
            if (!controller.Equals(Handler.Controller))
                return;

            Health = MaxHealth;
            for (int i = 0; i < isPresentSpawned.Length; i++)
                isPresentSpawned[i] = false;
        }


        void HandleRemoteUpdate()
        {
            // CommonParams is parsed as integers and passed to SetBaseParams in the order reward
            // DNA, reward HP, idle speed, run speed.
            int[] commParamsArr = Helper.ReadDataFromStringToInt(RemoteSettings.GetString(RS_PrefixType+"CommonParams"));
            SetBaseParams(commParamsArr);

            float[] floatArr = Helper.ReadDataFromStringToFloat(RemoteSettings.GetString(RS_PrefixType + "IntervalWalkingTimeInOneDireciton"));
            if (floatArr.Length > 1)
                IntervalWalkingTimeInOneDirection = floatArr;

            floatArr = Helper.ReadDataFromStringToFloat(RemoteSettings.GetString(RS_PrefixType + "IntervalStayingTime"));
            if (floatArr.Length > 1)
                IntervalStayingTime = floatArr;

            floatArr = Helper.ReadDataFromStringToFloat(RemoteSettings.GetString(RS_PrefixType + "IntervalRunAwayTime"));
            if (floatArr.Length > 1)
                IntervalRunAwayTime = floatArr;

            // The current value is the fallback when the key is absent.
            AfterStartRunAwayIgnoringDecideTime = RemoteSettings.GetFloat(RS_PrefixType + "AfterStartRunAwayIgnoringDecideTime", AfterStartRunAwayIgnoringDecideTime);

        }




        /// <summary>
        /// Goes through SetHealth, so drops and death are checked on every hit.
        /// </summary>
        public void TakeDamage(float damage)
        {
            SetHealth(Health - damage);
        }
        /// <summary>
        /// Clamps health at 0, then checks each threshold once, so one large hit crosses several at
        /// once. Example: MaxHealth 300 and health dropping from 300 to 50 gives a ratio of about
        /// 0.17, which fires the 20, 40, 60 and 80 percent drops for four remains; a later hit down
        /// to 10 (ratio 0.033) adds three more.
        /// </summary>
        private void SetHealth(float hp)
        {
            if (hp <= 0)
                hp = 0;

            Health = hp;

            float hpProcess = Health / MaxHealth;

            if (hpProcess <= 0.05f && !isPresentSpawned[4])
            {
                SpawnPresent();
                SpawnPresent();
                SpawnPresent();
                isPresentSpawned[4] = true;
            }
            if (hpProcess <= 0.2f && !isPresentSpawned[3])
            {
                isPresentSpawned[3] = true;
                SpawnPresent();
            }
            if (hpProcess <= 0.4f && !isPresentSpawned[2])
            {
                isPresentSpawned[2] = true;
                SpawnPresent();
            }
            if (hpProcess <= 0.6f && !isPresentSpawned[1])
            {
                isPresentSpawned[1] = true;
                SpawnPresent();
            }
            if (hpProcess <= 0.8f && !isPresentSpawned[0])
            {
                isPresentSpawned[0] = true;
                SpawnPresent();
            }


            // Death comes after the drops, so a killing blow still releases every pending remain
            // before the respawn.
            if (hp <= 0)
                OnDeath();
        }

        /// <summary>
        /// Only collisions with objects carrying a Monster component go on; BaseOnCollisionEnter
        /// then pays the reward by tag, and true means the runner was eaten.
        /// </summary>
        void OnCollisionEnter(Collision other)
        {
            if (other == null)
                return;

            Monster colObject = other.collider.GetComponent<Monster>();
            if (colObject == null)
                return;

            if (BaseOnCollisionEnter(other))
            {
                OnDeath();
            }
        }

        /// <summary>
        /// Each call spawns remains at this object's local position with the same fixed arguments.
        /// </summary>
        void SpawnPresent()
        {
            FoodManager.Link.SpawnMonsterRemains(transform.localPosition, 10, true);
        }
    }
}
