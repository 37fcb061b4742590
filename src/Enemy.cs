/*
 * Drives one AI-controlled monster. Awake and OnEnable subscribe it to global freeze, death and
 * SporeAI behaviour events, and each handler first checks that the event concerns this enemy. On
 * death it stops the nav agent and hides the weapon, then either plays the death animation or,
 * after a worm kill, respawns at once. Spawn toggles the object, resets the AI to idle NavMesh
 * control, then rerolls level, improvement points, skin, weapon, health and scale. That order
 * matters because each later step reads Level or the improvements. DecideAboutBehaviour turns the
 * detected-enemy list into run-away, attack or idle orders.
 */
using UnityEngine;
using System.Collections.Generic;
using static Helper;
using Weapons;
using static Buffs;

/// <summary>
/// Awake fetches the SporeAI.Handler and most methods use it, so Unity is told to add one alongside
/// this component.
/// </summary>
[RequireComponent(typeof(SporeAI.Handler))]
public class Enemy : Monster, ISporeAIController {
    SporeAI.Handler _Handler;
    private float findEnemyTimer = 0.0f;
    [System.NonSerialized]
    internal Player linkToPlayer; // Must be not serialized in unity inspector!!! Else they cloned on spawn
    /// <summary>
    /// GenerLevelDistrib compares this index with defaultRange to choose between the higher-level
    /// roll and the lower-level roll.
    /// </summary>
    public int EnemyIndexNumber; // Serialized ONLY for showing it in editor
    private AudioSource _AudioSource;
    /// <summary>
    /// Seconds left on the countdown in EnemyRandomSounds; it is rerolled to between 5 and 15 when
    /// it runs out.
    /// </summary>
    private float _delayRandSound = 5f;
    private GameObject _SleepEffect;
    /// <summary>
    /// Size measure from WorldObjectSpawner, taken once in Start and reused by every Spawn when
    /// placing the enemy.
    /// </summary>
    private Vector3 _ColliderRadius;
    /// <summary>
    /// Monster that last killed this enemy. OnEnemyDeath sets it and Spawn clears it; while it is
    /// set, SpawnMonsterRemainsAfterDeath drops remains.
    /// </summary>
    private Monster _killer;

    /// <summary>
    /// Start runs after Awake, so BaseAwake and the handler lookup are already done here. Spawn
    /// depends on linkToPlayer, _SleepEffect and _ColliderRadius, which are all set in this method.
    /// </summary>
    void Start()
    {
        bodyTransform = transform;

        rigidBody = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        animationController = new MonsterAnimationController(animator);
        ImproveParam = new ImproveParams(this);
        Buffs = new Buffs(this);
        Skin = new MonsterSkin(this);

        Weapon = Helper.FindComponentInChildWithTag<Weapon>(bodyTransform, "Weapon");
        linkToPlayer = GameObject.FindWithTag("Player").GetComponent<Player>();
        if (linkToPlayer == null) Debug.LogError("Player not found");

        _AudioSource = GetComponent<AudioSource>();

        CreateStatusBarUnderMonster();

        isLoaded = true;

        _SleepEffect = Helper.GetChildObjectWithTag(bodyTransform, "MonsterSleepEffect");
        if (_SleepEffect == null) Debug.LogError("Sleep effect not found");
        // The sleep effect starts hidden; OnEnemyFreeze shows it and OnEnemyUnfreezed or Spawn
        // hide it again.
        _SleepEffect.SetActive(false);

        _ColliderRadius = WorldObjectSpawner.GetObjectRadius(this.gameObject);
        Collider = GetComponent<Collider>();
    }

    /// <summary>
    /// Freeze events are subscribed here and dropped only in OnDestroy, so a disabled enemy stays
    /// subscribed to them. Death and behaviour events instead follow OnEnable and OnDisable.
    /// </summary>
    void Awake() {
        BaseAwake();
        _Handler = GetComponent<SporeAI.Handler>();
        DelegatesManager.OnEnemyFreeze += OnEnemyFreeze;
        DelegatesManager.OnMonsterUnFreezed += OnEnemyUnfreezed;
    }

    void OnDestroy()
    {
        DelegatesManager.OnEnemyFreeze -= OnEnemyFreeze;
        DelegatesManager.OnMonsterUnFreezed -= OnEnemyUnfreezed;
        Buffs.Destroy();
    }

    /// <summary>
    /// OnMonsterDeath is raised for every monster, so the identity check comes first and other
    /// monsters' deaths are ignored.
    /// </summary>
    private void OnEnemyDeath(Monster monster, IDamageReason killer = null)
    {
        if (monster != this) return;
        // isStopped is only touched on an enabled agent; Spawn clears it under the same condition.
        if (_Handler.Agent.enabled) _Handler.Agent.isStopped = true;
        MonsterStatus = eMonsterStatus.Death;
        Weapon.HideWeapon();

        // A kill whose damager name is "Worm" skips the death animation and respawns straight
        // away; every other kill plays the death animation instead.
        if (killer != null && killer.GetDamagerName() == "Worm") SpawnMonsterAfterDeathAnimation();
        else animationController.Death();

        // Collision between the killing monster and this corpse is switched off. Spawn switches it
        // back on before clearing _killer.
        if (killer is Monster)
        {
            _killer = (Monster) killer;
            Physics.IgnoreCollision(_killer.Collider.GetComponent<Collider>(), this.Collider, true);
        }
    }

    private void SpawnMonsterAfterDeathAnimation() {
        Spawn();
    }

    /// <summary>
    /// Remains are dropped only if a monster killed this enemy or the TakeDamage buff is active.
    /// They appear at the current position with this enemy's Level.
    /// </summary>
    public void SpawnMonsterRemainsAfterDeath() {
        if (_killer != null || Buffs.IsBuffActive(BuffsTypes.TakeDamage)) {
            Vector3 spawnPos = transform.position;
            FoodManager.Link.SpawnMonsterRemains(spawnPos, Level, false);
        }
    }

    void Update() {
        BaseUpdate();
        EnemyRandomSounds();
    }

    void EnemyRandomSounds()
    {
        // The countdown only advances while the sound setting equals 1. Once it reaches zero or
        // below, it is reset to a value from 5 to 15 seconds.
        if (PlayerPrefs.GetInt("Settings_Sound") == 1) {
            if (_delayRandSound > 0f) _delayRandSound -= Time.deltaTime;
            else _delayRandSound = 5f + Random.Range(0f, 10f);
        }
    }

    /// <summary>
    /// Assigning the clip and calling Play restarts the source, so a new call cuts off any clip
    /// that is still playing.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        _AudioSource.clip = clip;
        _AudioSource.Play();
    }

    internal void OnEatFood(GameObject objFood) {
        FoodManager.Link.SpawnStandartFood(objFood);
    }

    /// <summary>
    /// Respawn: toggle the object off and on, reset AI, place it away from the player, then reroll
    /// all stats.
    /// </summary>
    internal void Spawn() {
        // Resumes an agent that was stopped at death; a disabled agent is left alone.
        if (_Handler.Agent.enabled) _Handler.Agent.isStopped = false;

        /* Checking on link to player */
        if (linkToPlayer == null) {
            Debug.LogError("Enemy don't spawned. Link to player object is null");
            return;
        }

        // Turning the object off and on runs OnDisable and then OnEnable, which drops and re-adds
        // the death and behaviour subscriptions.
        base.gameObject.SetActive(false);

        base.gameObject.SetActive(true);
        // After the toggle, so that a bot that was hidden is subscribed and hears the reset too.
        SporeAI.Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.Idle, null);
        // Movement returns to NavMesh control, which also undoes a switch to StandartPhysics made
        // by a death trap.
        SporeAI.Delegates.ChangeBotControllSystem(this, SporeAI.ControlSystem.NavMeshAgent);
        // Only a FreezeTime above 100 is cleared here, and the sleep effect is hidden along with
        // it.
        if (FreezeTime > 100f) {
            UnFreeze();
            _SleepEffect.SetActive(false);
        }

        SpawnObject(gameObject, _ColliderRadius, GameConstants.DistanceEnemySpawnRegardingPlayer, 5f);

        // Integer Random.Range excludes its upper bound, so any index of EnemyNames can come up
        // and none past the end.
        int nickIndex = Random.Range(0, EnemyManager.Link.EnemyNames.Count);
        StatusBar.UpdateNickName(EnemyManager.Link.EnemyNames[nickIndex]);

        // changeSetLevel is a roll from 0 to 99 that GenerLevelDistrib maps to a level.
        int changeSetLevel = Random.Range(0, 100);
        Level = GenerLevelDistrib(changeSetLevel, linkToPlayer.PlayerData.GetReceivedLVLPoints());

        // These steps must follow the Level assignment: improvements, skin and weapon are all
        // drawn for the new Level.
        SetEnemyRandomImprove();
        SetEnemyRandomSkin();
        SetRandomWeapon();
        // Max health comes from the improvement points set just above. Health then starts between
        // half the max and just under it; for example, a max of 100 gives 50 to 99.
        SetMaxHealth(GetMaxHealthFromImprove());
        SetHealth((GetMaxHealth()/2) + Random.Range(0, (int)GetMaxHealth()/2));
        SetEnemyFormSize();
        StatusBar.HideIcon();

        MonsterStatus = eMonsterStatus.Alive;

        // Restores the collision that OnEnemyDeath switched off, while the killer reference is
        // still available.
        if (_killer != null) Physics.IgnoreCollision(_killer.Collider.GetComponent<Collider>(), this.Collider, false);
        _killer = null;
        Buffs.DeActivateAllBuffs();

        var healEffect = Helper.GetChildObjectWithTag(bodyTransform, "HealEffect");
        if (healEffect != null) healEffect.SetActive(false);

        // Clears any velocity left over from before the respawn.
        rigidBody.velocity = Vector3.zero;
    }
    /// <summary>
    /// Resets damage, max health and speed to 0, then hands out Level − 1 points one at a time to a
    /// random parameter; Level 4 gives 3 points. The counter caps the total at 52: the 52nd pass
    /// zeroes howMuchPoints but still adds its point, so Level 60 ends with 52 points.
    /// </summary>
    private void SetEnemyRandomImprove() {
        int howMuchPoints = Level - 1;
        int preventInfinilLoop = 0; // To prevent infinity loop. When enemy has attack, health and speed is full, and some errors, to prevent generating points
        ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.Damage, 0);
        ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.MaxHealth, 0);
        ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.Speed, 0);

        while (howMuchPoints>0) {
            if (preventInfinilLoop > 50) howMuchPoints = 0;
            preventInfinilLoop++;

            // Any index other than damage and max health goes to speed.
            int randParam = Random.Range(0, EnumUtil.GetCountEnumElements<ImproveParams.ImproveParamTypes>());
            if (randParam == (int)ImproveParams.ImproveParamTypes.Damage) {
                ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.Damage, ImproveParam.GetImproveParam(ImproveParams.ImproveParamTypes.Damage) + 1);
            } else if (randParam == (int)ImproveParams.ImproveParamTypes.MaxHealth) {
                ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.MaxHealth, ImproveParam.GetImproveParam(ImproveParams.ImproveParamTypes.MaxHealth) + 1);
            } else {
                ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.Speed, ImproveParam.GetImproveParam(ImproveParams.ImproveParamTypes.Speed) + 1);
            }
            howMuchPoints--;
        }
    }
    /// <summary>
    /// Each body part is drawn separately from EnemyForms for the current Level, so Level must be
    /// set before this runs.
    /// </summary>
    private void SetEnemyRandomSkin() {
        var rndBody = EnemyForms.Link.GetRandomFormPart(MonsterSkin.eSkinElement.Body, Level);
        var rndForeLimbs = EnemyForms.Link.GetRandomFormPart(MonsterSkin.eSkinElement.ForeLimbs, Level);
        var rndHindLimbs = EnemyForms.Link.GetRandomFormPart(MonsterSkin.eSkinElement.HindLimbs, Level);

        Skin.PutOnBody(rndBody.SkinCategory, rndBody.SkinType, rndBody.SkinIndex);
        Skin.PutOnForeLimbs(rndForeLimbs.SkinCategory, rndForeLimbs.SkinType, rndForeLimbs.SkinIndex);
        Skin.PutOnHindLimbs(rndHindLimbs.SkinCategory, rndHindLimbs.SkinType, rndHindLimbs.SkinIndex);
    }
    /// <summary>
    /// The weapon type and its view are drawn for the current Level.
    /// </summary>
    private void SetRandomWeapon() {
        var weapontype = EnemyWeapons.Link.GetRandomWeapon(Level);
        Weapon.ChangeWeaponType(weapontype.Type, weapontype.ViewID);
    }
    public void HideEnemySkin() {
        EffectsManager.Link.SpawnEffect(EffectsManager.eType.Death, bodyTransform.localPosition);
        HideSkin();
    }
    /// <summary>
    /// Copies the player's x scale and adjusts it by the level gap. An enemy 3 or more levels above
    /// gets ×1.3, and 2 above gets ×1.15. If the player is 7 or more above the enemy it gets ×0.7,
    /// 3 to 6 above ×0.8, and 1 to 2 above ×0.9. Otherwise the scale matches the player's. For
    /// example, player scale 1 at level 8 against enemy level 1 gives 0.7.
    /// </summary>
    private void SetEnemyFormSize() {
        bodyTransform.gameObject.SetActive(true);

        float playerFormSize = linkToPlayer.bodyTransform.localScale.x;

        if ((Level - linkToPlayer.Level) >= 3) playerFormSize = playerFormSize * 1.3f;
        else if ((Level - linkToPlayer.Level) >= 2) playerFormSize = playerFormSize * 1.15f;

        else if ((linkToPlayer.Level - Level) >= 7) playerFormSize = playerFormSize * 0.7f;
        else if ((linkToPlayer.Level - Level) >= 3) playerFormSize = playerFormSize * 0.8f;
        else if ((linkToPlayer.Level - Level) >= 1) playerFormSize = playerFormSize * 0.9f;

        bodyTransform.localScale = new Vector3(playerFormSize, playerFormSize, playerFormSize);
    }

    /// <summary>
    /// Rotating by the negative local yaw turns a world direction into one relative to the body's
    /// facing before it reaches the animation controller.
    /// </summary>
    public void LegsAnimation(Vector3 direction)
    {
        var mat = Quaternion.Euler(0, -bodyTransform.localEulerAngles.y, 0);
        Vector3 finalDirVec = mat * direction;

        animationController.LegsMove(finalDirVec);
    }
    /// <summary>
    /// After the same yaw conversion, the atan2 angle of the body-relative direction, passed
    /// through Helper.NormalizeAngle, decides a 90° turn. Above 270 the body turns +90° of yaw,
    /// from just above 180 up to 270 it turns −90°, and any other angle leaves it unchanged.
    /// </summary>
    public void HandsAnimation(Vector3 direction)
    {
        var mat = Quaternion.Euler(0, -bodyTransform.localEulerAngles.y, 0);
        Vector3 finalDirVec = mat * direction;

        animationController.BodyMove(finalDirVec);

        float angle = Helper.NormalizeAngle((Mathf.Atan2(finalDirVec.z, finalDirVec.x) * Mathf.Rad2Deg));
        if (angle > 270f) {
            bodyTransform.localEulerAngles = new Vector3(0, bodyTransform.localEulerAngles.y+90f, 0);
        } else if (angle > 180f) {
            bodyTransform.localEulerAngles = new Vector3(0, bodyTransform.localEulerAngles.y-90f, 0);
        }
    }
    private int GenerLevelDistrib(int changeSetLevel, int playerReceiveLVLPoints) { // playerReceiveLVLPoints must be 0 - 15
        // defaultRange is how many enemies, counted by EnemyIndexNumber, take the higher-level
        // roll. It is 2, or the player's monster category when that is 2 or more, capped at 6,
        // with 4 added in Survive mode; category 4 in Survive gives 8.
        int maxEnemyLevel = Mathf.FloorToInt(1.2f * playerReceiveLVLPoints + 2);
        int defaultRange = 2;

        int categoryNum = EnemyForms.Link.GetMonsterCategoryFromLevel(linkToPlayer.Level);
        if (categoryNum >= 2) defaultRange = categoryNum;
        if (categoryNum > 6) defaultRange = 6;
        if (GameMode.Link.GetGameMode() == GameMode.eGameMode.Survive) defaultRange += 4;

        /* Formula 2L-2X+1/(L-l)(2), х - 1, 3, 5.. в степени старших уровней. для младших 1, 5, 7.. */
        if (EnemyIndexNumber < defaultRange) {  // For higher levels
            int range = 0;
            // The roll is compared with cumulative percentages, walking from maxEnemyLevel down to
            // points + 1. Level i gets (2·max − 2i + 1)/(max − points)² of 100, so the top level
            // gets the smallest slice. With 3 points, max = floor(1.2·3 + 2) = 5, giving slices of
            // 25 for level 5 and 75 for level 4. Rolls 0 to 25 therefore give level 5 and rolls 26
            // to 99 give level 4.
            for (int i = maxEnemyLevel; i >= playerReceiveLVLPoints+1; i--) {
                range = range + Mathf.RoundToInt(((2 * maxEnemyLevel - 2 * i + 1) / (Mathf.Pow(maxEnemyLevel - playerReceiveLVLPoints, 2))) * 100);
                if (changeSetLevel <= range) {
                    return i;
                }
            }
            return maxEnemyLevel;

        } else {    // for lover levels
            int range = 0;
            // Level i gets (2i − 1)/points² of 100, rounded. With 3 points the cumulative marks
            // are −11, 0, 33 and 89. A roll of 0 gives level 1, 1 to 33 gives 2, 34 to 89 gives 3,
            // and 90 to 99 fall through to 3.
            for (int i = 0; i <= playerReceiveLVLPoints; i++) {
                range = range + Mathf.RoundToInt(((2 * i - 1) / Mathf.Pow(playerReceiveLVLPoints, 2)) * 100);
                if (changeSetLevel <= range) {
                    return i;
                }
            }
            return playerReceiveLVLPoints;
        }
    }
    private void OnEnable()
    {
        DelegatesManager.OnMonsterDeath += OnEnemyDeath; // For preventing call in inactive scripts
        // All five behaviour events route to DecideAboutBehaviour, which itself filters by
        // controller.
        SporeAI.Delegates.Behaviour_DetectedEnemyInDetectionZone   += DecideAboutBehaviour;
        SporeAI.Delegates.Behaviour_OnEnemyDeath                   += DecideAboutBehaviour;
        SporeAI.Delegates.Behaviour_OnEnemyLeftFollowZone          += DecideAboutBehaviour;
        SporeAI.Delegates.Behaviour_OnWalkingFoodDeath             += DecideAboutBehaviour;
        SporeAI.Delegates.Behaviour_OnWalkingFoodLeftFollowZone    += DecideAboutBehaviour;
    }

    private void OnDisable()
    {
        DelegatesManager.OnMonsterDeath -= OnEnemyDeath;
        SporeAI.Delegates.Behaviour_DetectedEnemyInDetectionZone   -= DecideAboutBehaviour;
        SporeAI.Delegates.Behaviour_OnEnemyDeath                   -= DecideAboutBehaviour;
        SporeAI.Delegates.Behaviour_OnEnemyLeftFollowZone          -= DecideAboutBehaviour;
        SporeAI.Delegates.Behaviour_OnWalkingFoodDeath             -= DecideAboutBehaviour;
        SporeAI.Delegates.Behaviour_OnWalkingFoodLeftFollowZone    -= DecideAboutBehaviour;
    }

    /// <summary>
    /// OnEnemyFreeze carries no target, so every subscribed enemy freezes for 30 at once, drops its
    /// current path and shows the sleep effect.
    /// </summary>
    void OnEnemyFreeze() {
        Freeze(30f);
        if (_Handler.Agent.enabled) _Handler.Agent.ResetPath();
        _SleepEffect.SetActive(true);
    }

    /// <summary>
    /// Unfreeze events name a monster, so only this enemy's sleep effect is hidden.
    /// </summary>
    void OnEnemyUnfreezed(Monster monster)
    {
        if (monster != this) return;
        _SleepEffect.SetActive(false);
    }

    /// <summary>
    /// Sends a worm death through OnEnemyDeath with damager name "Worm", which triggers the
    /// immediate respawn.
    /// </summary>
    public void OnDeathFromWorm() {
        OnEnemyDeath(this, new TextDamageReason("Sand worm has killed you!", "Worm"));
    }

    /// <summary>
    /// Unity calls this on every physics step while the contact lasts, passing the touched object
    /// to OnCollStay.
    /// </summary>
    void OnCollisionStay(Collision other)
    {
        OnCollStay(other.collider.gameObject);
    }

    /// <summary>
    /// Below 30% health the answer is false; from 70% it is true on 71 of 100 rolls, from 40% to
    /// 70% on 31 of 100, and otherwise false.
    /// </summary>
    public bool IsBotVisitOnCemetery()
    {
        float healthTakeDamageRatio = Health / MaxHealth;
        if(healthTakeDamageRatio < 0.3f) return false;

        if (healthTakeDamageRatio >= 0.7f &&
            Random.Range(0,100) <= 70) return true;

        // A ratio of exactly 0.7 that fails the first roll still gets this second roll.
        if (healthTakeDamageRatio >= 0.4f &&
            healthTakeDamageRatio <= 0.7f &&
            Random.Range(0,100) <= 30) return true;

        return false;
    }

    /// <summary>
    /// Every bot's behaviour events reach this handler, so it acts only when the controller is this
    /// object. With no detected enemies the bot goes idle. Otherwise it takes the nearest enemy not
    /// yet passed over and rolls run away, attack or ignore, stopping at the first run-away or
    /// attack order. An ignored enemy is added to possibleEnemyToTest so the next pass picks the
    /// next nearest. Once every detected enemy has been ignored, the bot goes idle.
    /// </summary>
    public void DecideAboutBehaviour(ISporeAIController controller)
    {
        if(!this.gameObject.Equals(controller.GetTransform().gameObject)) return;

        if (_Handler.DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone.Count < 1)
        {
            SporeAI.Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.Idle, null);
        }
        else
        {
            List<Monster> possibleEnemyToTest = new List<Monster>();
            bool behaviourSetted = false;
            do
            {
                Monster nearbyEnemy = null;
                // Starting at 999 means only enemies nearer than 999 units can be chosen.
                float distance = 999f;

                // Searching for the closest target!
                foreach (Monster monst in _Handler.DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone)
                {
                    if (ListHelp.IsHasElementInList(possibleEnemyToTest, monst)) continue;

                    float currentMeasuredDistance = Vector3.Distance(GetTransform().position, monst.bodyTransform.position);
                    if (currentMeasuredDistance < distance) // find nearby target!
                    {
                        nearbyEnemy = monst;
                        distance = currentMeasuredDistance;
                    }
                }

                float runawayProbability  = 0.7f;
                float attackProbability   = 0.2f;
                float ignoreProbability   = 0.1f;

                if(nearbyEnemy != null)
                {
                    if (nearbyEnemy is Player){
                        Player player = (Player)nearbyEnemy;
                        player.GetPlayerLevel();
                    }

                    // The weights depend on the bot's state (idle, already following, or neither)
                    // and on whether the enemy is much stronger. In every case they sum to 1.
                    if (_Handler.IdleBehaviourHandler.IsIdleBehaviour)
                    {
                        // An enemy counts as much stronger at level 1.2·Level + 3 or above, for
                        // example 9 or more against a level-5 bot.
                        if(nearbyEnemy.Level >= 1.2 * Level + 3)
                        {
                            runawayProbability  = 0.7f;
                            attackProbability   = 0.2f;
                            ignoreProbability   = 0.1f;
                        }
                        else
                        {
                            runawayProbability  = 0.1f;
                            attackProbability   = 0.8f;
                            ignoreProbability   = 0.1f;
                        }
                    }
                    else if (_Handler.FollowHandler.IsAlreadyFollow())
                    {
                        if(nearbyEnemy.Level >= 1.2 * Level + 3)
                        {
                            runawayProbability  = 0.6f;
                            attackProbability   = 0.1f;
                            ignoreProbability   = 0.3f;
                        }
                        else
                        {
                            runawayProbability  = 0.1f;
                            attackProbability   = 0.3f;
                            ignoreProbability   = 0.6f;
                        }
                    }
                    else
                    {
                        if(nearbyEnemy.Level >= 1.2 * Level + 3)
                        {
                            runawayProbability  = 0.6f;
                            attackProbability   = 0.1f;
                            ignoreProbability   = 0.3f;
                        }
                        else
                        {
                            runawayProbability  = 0.5f;
                            attackProbability   = 0.2f;
                            ignoreProbability   = 0.3f;
                        }
                    }

                    float probabilityDenominator  = attackProbability + ignoreProbability + runawayProbability;
                    // The marker falls in [0, sum]. With weights of 0.1 run away, 0.8 attack and
                    // 0.1 ignore, markers up to 0.1 mean run away, up to 0.9 mean attack, and
                    // anything above means ignore.
                    float probabilityMarker       = Random.Range(0f, probabilityDenominator);

                    if(probabilityMarker <= runawayProbability)
                    {
                        SporeAI.Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.RunAway, nearbyEnemy);
                        behaviourSetted = true;
                        // break leaves the do-while loop, so no further enemies are tested.
                        break;
                    }
                    else if(probabilityMarker <= runawayProbability + attackProbability)
                    {
                        SporeAI.Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.Attack, nearbyEnemy);
                        behaviourSetted = true;
                        break;
                    }
                    else
                    {
                        // The ignored enemy is excluded from the next nearest-enemy search.
                        possibleEnemyToTest.Add(nearbyEnemy);
                    }
                }
            } while(!behaviourSetted && possibleEnemyToTest.Count < _Handler.DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone.Count);

            if(!behaviourSetted && possibleEnemyToTest.Count >= _Handler.DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone.Count)
            {
                SporeAI.Delegates.ChangeBotBehaviour(this, SporeAI.Handler.BehaviourType.Idle, null);
            }
        }
    }

    /// <summary>
    /// Speed is the product of the buff scale, the improvement speed and the level coefficient.
    /// </summary>
    public override float GetActualSpeed() {
        return (Buffs.GetSpeedScaleFactor() * GetSpeedFromImprove() * GetOlderBotSpeedCoef());
    }

    /// <summary>
    /// When the enemy is higher, this is the ratio of enemy level to player level, capped at 1.2; 6
    /// against 5 gives 1.2 and 11 against 10 gives 1.1. An equal or lower level gives 1.
    /// </summary>
    internal float GetOlderBotDamageCoef() {
        if (Level>linkToPlayer.Level) {
            float coef = Level / (float)linkToPlayer.Level;
            if (coef > 1.2f) coef = 1.2f;
            return coef;
        } else {
            return 1f;
        }
    }
    /// <summary>
    /// Same rule as the damage coefficient; GetActualSpeed uses it.
    /// </summary>
    internal float GetOlderBotSpeedCoef() {
        if (Level>linkToPlayer.Level) {
            float coef = Level / (float)linkToPlayer.Level;
            if (coef > 1.2f) coef = 1.2f;
            return coef;
        } else {
            return 1f;
        }
    }

    /// <summary>
    /// Picks a random x and z within 100 units of the player's local position and keeps the given
    /// y. Each axis is then clamped to half the field width or height around the origin.
    /// </summary>
    internal Vector3 FindPosNearPlayer(float y) {
        Vector3 posFound;
        Vector3 playerPos = linkToPlayer.bodyTransform.localPosition;
        posFound = new Vector3(
            UnityEngine.Random.Range(playerPos.x - 100f, playerPos.x + 100f),
            y,
            UnityEngine.Random.Range(playerPos.z - 100f, playerPos.z + 100f)
            );

        if (posFound.x > GameConstants.fieldWidth/2) posFound.x = GameConstants.fieldWidth/2;
        if (posFound.x < -GameConstants.fieldWidth/2) posFound.x = -GameConstants.fieldWidth/2;
        if (posFound.z > GameConstants.fieldHeight/2) posFound.z = GameConstants.fieldHeight/2;
        if (posFound.z < -GameConstants.fieldHeight/2) posFound.z = -GameConstants.fieldHeight/2;

        return posFound;
    }

    internal struct structEnemy
    {
        internal GameObject     enemyObj;
        internal Transform      enemyTrs;
        internal Enemy          enemyController;
    }
}
