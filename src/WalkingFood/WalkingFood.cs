/*
 * Shared base for walking food: it caches physics, AI handler and animation parts, holds rewards
 * and speeds, respawns the object and pays rewards when something eats it. Subclasses call
 * BaseAwake first, because Spawn, collision handling and the getters read the cached fields. Spawn
 * resets the AI to standard physics and Idle and moves the object through the inherited
 * SpawnObject. It then zeroes the velocity, announces the spawn and turns off collisions with the
 * giant worm pool. BaseOnCollisionEnter decides by collider tag who gets the HP and DNA reward and
 * updates the PlayerPrefs tallies.
 */
using UnityEngine;
using SporeAI;
using StandartPhysics;

namespace WalkingFood
{
    public class WalkingFood : WorldObjectSpawner, IBehaviourObject, IStandartPhysics
    {
        public GameObject PrefabObject;

        [HideInInspector]
        public Handler Handler;

        public int RewardDNA;
        public int RewardHP;

        public float SpeedIdle = 4;
        public float SpeedRun = 6;

        #region Physics
        [HideInInspector]
        public StandartPhysics.Motion MotionSystem;

        [HideInInspector]
        public Rigidbody rigidBody;

        [HideInInspector]
        public CapsuleCollider Collider;

        [HideInInspector]
        public Vector3 ColliderRadius;
        #endregion

        #region Animator
        [HideInInspector]
        public AnimationController AnimationController;
        #endregion



        #region Transform
        /// <summary>
        /// Cached in BaseAwake; GetTransform returns null before that.
        /// </summary>
        Transform _transform;
        #endregion

        #region Basic Func
        public void BaseAwake()
        {
            rigidBody = GetComponent<Rigidbody>();
            Collider = GetComponent<CapsuleCollider>();
            // The radius is computed once and passed as clearance to SpawnObject on every respawn.
            ColliderRadius = GetObjectRadius(gameObject);

            Handler = GetComponent<Handler>();

            // Each instance gets its own Motion and AnimationController.
            MotionSystem = new StandartPhysics.Motion();

            AnimationController = new AnimationController(gameObject);

            _transform = transform;
        }

        public void BaseStart()
        {
        }
        public void BaseUpdate()
        {
        }

        /// <summary>
        /// Applies a remote integer array by position: [0] RewardDNA, [1] RewardHP, [2] SpeedIdle,
        /// [3] SpeedRun. A shorter array leaves the later fields unchanged, and an empty array
        /// changes nothing. Speeds arrive as whole numbers.
        /// </summary>
        public void SetBaseParams(int[] arrayParams)
        {

            if (arrayParams.Length > 0)
                RewardDNA = arrayParams[0];
            if (arrayParams.Length > 1)
                RewardHP = arrayParams[1];
            if (arrayParams.Length > 2)
                SpeedIdle = arrayParams[2];
            if (arrayParams.Length > 3)
                SpeedRun = arrayParams[3];
        }



        /// <summary>
        /// The control system and Idle behaviour are set and the idle goal is cleared before the
        /// object is moved. Velocity is zeroed after the move so old momentum does not carry into
        /// the new life. The spawned event fires once all of this is done, so listeners such as
        /// Runner.OnRunnerSpawned see the new life.
        /// </summary>
        public void Spawn(ISporeAIController controller)
        {
            Delegates.ChangeBotControllSystem(controller, ControlSystem.StandartPhysics);
            Delegates.ChangeBotBehaviour(controller, SporeAI.Handler.BehaviourType.Idle);
            Handler.IdleBehaviourHandler.ResetGoal();
            SpawnObject(gameObject, ColliderRadius, GameConstants.DistanceEnemySpawnRegardingPlayer);
            rigidBody.velocity = Vector3.zero;

            Delegates.Behaviour_OnControllerSpawned(controller);

            IgnoreAllWormsCollider();
        }


        /// <summary>
        /// Ignores collisions between this collider and every giant worm in the pool; this repeats
        /// on each spawn.
        /// </summary>
        public void IgnoreAllWormsCollider()
        {
            foreach (TrapFirework firework in TrapsManager.Link.PoolGigantWorms)
            {
                Physics.IgnoreCollision(Collider, firework.GetCollider());
            }
        }



        /// <summary>
        /// Reads transform directly instead of the cached _transform, so it also works before
        /// BaseAwake.
        /// </summary>
        public Vector3 GetPosition()
        {
            return transform.position;
        }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public Transform GetTransform()
        {
            return _transform;
        }

        public Rigidbody GetRigidbody()
        {
            return rigidBody;
        }

        public IAnimationController GetAnimationController()
        {
            return AnimationController;
        }

        public StandartPhysics.Motion GetMotionSystem()
        {
            return MotionSystem;
        }

        /// <summary>
        /// Always true for walking food.
        /// </summary>
        public bool IsBotVisitOnCemetery()
        {
            return true;
        }

        /// <summary>
        /// Returns true when the collider is tagged Player, Enemy or Slider, which means the food
        /// was eaten and the caller should respawn it; any other tag returns false. A Slider
        /// collision pays no reward, while Player and Enemy collisions do.
        /// </summary>
        public bool BaseOnCollisionEnter(Collision other)
        {
            if (other == null)
                return false;

            if (other.collider.tag == "Player" || other.collider.tag == "Enemy" || other.collider.tag == "Slider")
            {
                if (other.collider.tag == "Player")
                {
                    Player player = other.collider.GetComponent<Player>();

                    // The HP reward applies in every game mode.
                    player.AddHealth(RewardHP);

                    // Multiplier: 1 by default, 2 with the MulDNA buff or the Double DNA ability
                    // alone, 4 with both. Example: RewardDNA 5 with both gives 20.
                    int bonusCoef = 1;
                    if (player.Buffs.IsBuffActive(Buffs.BuffsTypes.MulDNA))
                        bonusCoef = 2;
                    if (player.Abilities.IsNowUsedAbility(Abilities.eType.Double_DNA))
                        if (bonusCoef > 1)
                            bonusCoef += 2;
                        else
                            bonusCoef = 2;

                    // Only Classic mode credits DNA straight to the player; all modes add to the
                    // round and level tallies in PlayerPrefs.
                    if (GameMode.Link.GetGameMode() == GameMode.eGameMode.Classic)
                    {
                        player.PlayerData.AddPlayerDNA(RewardDNA * bonusCoef);

                        PlayerPrefs.SetInt("Data_GotDNAperRound", PlayerPrefs.GetInt("Data_GotDNAperRound") + (RewardDNA * bonusCoef));
                        PlayerPrefs.SetInt("Data_AccumDNAforLevel", PlayerPrefs.GetInt("Data_AccumDNAforLevel") + (RewardDNA * bonusCoef));
                    }
                    else if(GameMode.Link.GetGameMode() == GameMode.eGameMode.Scavenger)
                    {
                        // Scavenger and the other non-Classic modes also raise OnDNAUpdated after
                        // adding to the tallies.
                        PlayerPrefs.SetInt("Data_GotDNAperRound", PlayerPrefs.GetInt("Data_GotDNAperRound") + (RewardDNA * bonusCoef));
                        PlayerPrefs.SetInt("Data_AccumDNAforLevel", PlayerPrefs.GetInt("Data_AccumDNAforLevel") + (RewardDNA * bonusCoef));

                        GameInterfaceDelegates.OnDNAUpdated();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("Data_GotDNAperRound", PlayerPrefs.GetInt("Data_GotDNAperRound") + (RewardDNA * bonusCoef));
                        PlayerPrefs.SetInt("Data_AccumDNAforLevel", PlayerPrefs.GetInt("Data_AccumDNAforLevel") + (RewardDNA * bonusCoef));

                        GameInterfaceDelegates.OnDNAUpdated();
                    }

                    // The Scavenger win check uses the round tally after this reward; the message
                    // shows twice the tally, so 150 collected is announced as 300.
                    if (GameMode.Link.GetGameMode() == GameMode.eGameMode.Scavenger && (PlayerPrefs.GetInt("Data_GotDNAperRound") >= GameModeManager.Link.ActualNeedMoneyForWinScavengerMode()))
                    {
                        GameModeManager.Link.OnPlayerWin("You win! You get " +PlayerPrefs.GetInt("Data_GotDNAperRound") *2 + " DNA");
                    }
                }
                else if (other.collider.tag == "Enemy")
                {
                    Enemy enemy = other.collider.GetComponent<Enemy>();

                    enemy.AddHealth(RewardHP);

                    // Enemies get HP but no DNA, and the walking-food death event names the enemy
                    // that ate it.
                    Delegates.Behaviour_OnWalkingFoodDeath(enemy);
                }

                return true;
            }

            return false;
        }
        #endregion
    }

}
