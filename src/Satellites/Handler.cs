namespace Satellites
{
    using UnityEngine;

    /// <summary>
    /// Companion of a monster: flies beside its owner and now and then strikes the nearest monster
    /// around. Builds its sub-handlers and forwards Update to them.
    /// </summary>
    [RequireComponent(typeof(FindObjectsInArea))]
    public class Handler : MonoBehaviour, IStandartPhysics
    {
        /// <summary>
        /// Flying height of every satellite.
        /// </summary>
        public static float offsetUnderMonster = 2;

        /// <summary>
        /// Speed while following the owner; the attack flight uses AttackHandler.AttackSpeed.
        /// </summary>
        public float FlySpeed = 8;

        public Monster OwnerMonster;

        public StandartPhysics.Motion MotionSystem;
        public AnimationController animationController;
        public AttackHandler AttackHandler;
        public BehaviourFlyHandler BehaviourFlyHandler;
        public DetectionAreaHandler DetectionAreaHandler;

        private Transform _transform;

        void Awake()
        {
            _transform = transform;

            MotionSystem = new StandartPhysics.Motion();
            animationController = new AnimationController(GetComponentInChildren<Animator>());

            AttackHandler = new AttackHandler(this);
            BehaviourFlyHandler = new BehaviourFlyHandler(this);
            DetectionAreaHandler = new DetectionAreaHandler(this);

            GetComponent<FindObjectsInArea>().SetDetectionHandler(DetectionAreaHandler);
        }

        void Update()
        {
            AttackHandler.Update();
            BehaviourFlyHandler.Update();
        }

        /// <summary>
        /// Places the satellite over its owner at flying height and shows it; a player's satellite
        /// takes the stats of the one selected.
        /// </summary>
        public void SpawnUnderMonster()
        {
            Player player = OwnerMonster as Player;
            if (player != null)
            {
                SatteliteElement data = PrefabsSatellites.Link.PoolSatellitesData[(int)player.Satellites.GetSelectedSatellite()];
                AttackHandler.AttackDamage = data.Damage;
                AttackHandler.AttackAreaRadius = data.Area;
                AttackHandler.AttackSpeed = data.AttackSpeed;
                FlySpeed = data.Speed;
            }

            Vector3 ownerPosition = OwnerMonster.GetPosition();
            _transform.position = new Vector3(ownerPosition.x, offsetUnderMonster, ownerPosition.z);
            gameObject.SetActive(true);
        }

        public void Move(Vector3 direction)
        {
            float speed = AttackHandler.IsAttack ? AttackHandler.AttackSpeed : FlySpeed;

            MotionSystem.Move(new StandartPhysics.MoveParams(this, direction, FlySpeed, speed, animationController));
        }

        public Transform GetTransform()
        {
            return _transform;
        }

        /// <summary>
        /// Satellites fly without a rigidbody, so Motion moves the transform.
        /// </summary>
        public Rigidbody GetRigidbody()
        {
            return null;
        }
    }
}
