using UnityEngine;
using CnControls;


/// <summary>
///     Класс игрока
///     Contains player and data for cooperation with him
/// </summary>
public class Player : Monster
{
    /// <summary>
    /// Контроллер для баффов игрока, баффы, которые получает игрок в основном(Складывают опыт, Delay для скинов, Цвет для его кожи)
    /// Controller for buffs and PlayerBuff system, Buffs that player receive, add experience, delay for skins, etc
    /// </summary>
    internal PlayerBuffs PlayerBuffs;
    
    /// <summary>
    /// Контроллер для данных игрока
    /// Controller for data player 
    /// </summary>
    internal PlayerData PlayerData;
    
    /// <summary>
    /// Контроллер для Ачивок игрока
    /// Controller for achievements
    /// </summary>
    internal AchievementData AchievementData;
    
    /// <summary>
    /// Контроллер для Данных о лутбоксах
    /// Controller for data about box
    /// </summary>
    internal LootboxData LootboxData;
    
    /// <summary>
    /// Контроллер для Данных об оружиях
    /// Controller for data about weapons
    /// </summary>
    internal Weapons.WeaponData WeaponData;

    /// <summary>
    /// Satellites bought and selected; the companion of the round is its PlayerSatellite.
    /// </summary>
    internal Satellites.Satellites Satellites;

    /// <summary>
    /// Враг, который в данный момент преследует
    /// Enemy, which pursuit now
    /// </summary>
    internal Enemy EnemyThatPursuit;
    
    /// <summary>
    /// Объект со 2d анимаций обьекта, который меняет кол-во денег, которое появляется в мире
    /// Object, that change DNA animation, create it
    /// </summary>
    public PopupVisualCurrency PopUpCurrency;
    
    /// <summary>
    /// Анимация, Когда Игрок ест
    /// Animation, when player eat
    /// </summary>
    MonsterEatEffect EatEffect;
    
    
    /// <summary>
    /// Точки появления
    /// Spawn points
    /// </summary>
    public GameObject[] SpawnPoints;


    private GameObject ShootingArrow;

    private Vector3 lastShootingDirection;

    /// <summary>
    /// Инициализация некоторых объектов в Scene
    /// Initialisation some objects in Scene
    /// </summary>
    private void Awake()
    {
        BaseAwake();
        ShootingArrow = GameObject.FindGameObjectWithTag("ShootingArrow");
        
        GameObject popUp = GameObject.FindGameObjectWithTag("VisualCurrency");
        
        if ( popUp != null)
        {
            PopUpCurrency = popUp.GetComponent<PopupVisualCurrency>();
        }

       
    }

    /// <summary>
    /// Инициализация данных, контроллера, появление, и загрузка игрока
    /// Initialisation data, controller, spawn, and load player
    /// </summary>
    private void Start()
    {
        // Any run where the "FirstStart" flag is not 1 wipes every saved key, so this must run
        // before anything below reads PlayerPrefs.
        if (PlayerPrefs.GetInt("FirstStart") != 1)
        {
            PlayerPrefs.DeleteAll();
        }
 
        // These components must exist before PlayerData, WeaponData and LootboxData are built,
        // since each of those receives this player.
        bodyTransform = transform;
        rigidBody = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        animationController = new MonsterAnimationController(animator);
        Abilities = new Abilities(this);
        Satellites = new Satellites.Satellites(this);
        ImproveParam = new ImproveParams(this);
        Buffs = new Buffs(this);
        PlayerBuffs = new PlayerBuffs(this);
        Skin = new MonsterSkin(this);
        PlayerData = new PlayerData(this);
        AchievementData = new AchievementData();
        WeaponData = new Weapons.WeaponData(this);
        Weapon = Helper.FindComponentInChildWithTag<Weapons.Weapon>(bodyTransform, "Weapon");
        // The first-start data is loaded after WeaponData exists and before LootboxData is
        // created; keep that order if the constructors read saved keys.
        PlayerData.LoadFirstStartData();
        LootboxData = new LootboxData(this);

        
        CreateStatusBarUnderMonster();
        // The status bar stays hidden until Spawn shows it, so the player has no bar before
        // entering a game.
        StatusBar.Hide();
        
        // Set only after every controller above is built, so code gated on isLoaded never sees
        // half-initialised fields.
        isLoaded = true;
        
        StatusBar.UpdateNickName(PlayerPrefs.GetString("Data_Name"));
        Collider = GetComponent<Collider>();
        if(Weapon != null)
            Weapon.ChangeWeaponType(WeaponData.GetSelectedWeapon().Type, WeaponData.GetSelectedWeapon().ViewID);
        
    }

    /// <summary>
    /// Обновление передвижения каждый ФиксиксУпдейт
    /// Update movement every fix update
    /// </summary>
    private void FixedUpdate()
    {
        // Movement runs only while a game is in progress, so stick input in menus never moves the
        // body.
        if (GameManager.Link == null || GameManager.Link.GetGameStatus() != GameManager.eGameStatus.Game) return;

        MovePlayer();
    }

    /// <summary>
    /// Обновление контроллера, если он есть
    /// Updates controller, if it exist
    /// </summary>
    private void Update()
    {
        BaseUpdate();
        
        if (Buffs != null)
            Buffs.Update();
        

        // Firing runs in Update rather than FixedUpdate, so the aim arrow and shots follow the
        // stick every rendered frame.
        WeaponFire();
    }

    /// <summary>
    /// Спавн игрока
    /// Spawn player
    /// </summary>
    public void Spawn()
    {
        if(Weapon != null)
            Weapon.ChangeWeaponType(WeaponData.GetSelectedWeapon().Type, WeaponData.GetSelectedWeapon().ViewID);
        Skin.UpdateSkin(false);
        // Random.Range with ints excludes the upper bound, so every index is valid; an empty
        // SpawnPoints array throws here.
        int randomPoint = UnityEngine.Random.Range(0, SpawnPoints.Length);
        bodyTransform.position = SpawnPoints[randomPoint].transform.position;
        gameObject.SetActive(true);
        StatusBar.HideIcon();
        SetHealth(GetMaxHealth());
        MonsterStatus = eMonsterStatus.Alive;
        MonsterFreeze = FreezeStatus.StatusType.UnFreezed;
        // Status, freeze and buffs are reset on every spawn, so nothing from a previous life
        // carries over.
        Buffs.DeActivateAllBuffs();
        
        StatusBar.Show();
        GameObject healEffect = Helper.GetChildObjectWithTag(bodyTransform, "HealEffect");
        if(healEffect != null)
            healEffect.SetActive(false);
        // Clearing velocity stops momentum from the last life from pushing the body off its spawn
        // point.
        rigidBody.velocity = Vector3.zero;
    }

    /// <summary>
    /// Передвижения игрока
    /// Player moving
    /// </summary>
    void MovePlayer()
    {
        if (MonsterFreeze == FreezeStatus.StatusType.Freezed)
            return;
        Vector3 tempDirection = new Vector3(CnInputManager.GetAxis("Horizontal"), 0, CnInputManager.GetAxis("Vertical"));

        // The stick input is turned into the body's local frame so the leg animation matches the
        // facing, while Move still takes the world direction.
        Vector3 directionLocalMove = Quaternion.Euler(0, -bodyTransform.localEulerAngles.y, 0) * tempDirection;

        animationController.LegsMove(directionLocalMove);
        Move(tempDirection);
    }

    void WeaponFire()
    {
        if (MonsterFreeze == FreezeStatus.StatusType.Freezed)
            return;

        Vector3 tempWeaponFireDir = new Vector3(CnInputManager.GetAxis("Horizontal2"), 0, CnInputManager.GetAxis("Vertical2"));
        // This is the aim stick in the body's local frame; with the stick released, the last real
        // aim is used so the body keeps facing it.
        Vector3 Body_Direction_Local_Move = Quaternion.Euler(0, -bodyTransform.localEulerAngles.y, 0) * tempWeaponFireDir;

        if (tempWeaponFireDir.magnitude == 0)
            Body_Direction_Local_Move = Quaternion.Euler(0, -bodyTransform.localEulerAngles.y, 0) * lastShootingDirection;

        animationController.BodyMove(Body_Direction_Local_Move);

        float angle = Helper.NormalizeAngle(Mathf.Atan2(Body_Direction_Local_Move.z, Body_Direction_Local_Move.x) * Mathf.Rad2Deg);

        // When the local aim angle falls in the back half (over 180 degrees), the body turns 90
        // degrees toward it; repeated frames finish the turn.
        if (angle > 270)
            bodyTransform.localEulerAngles = new Vector3(0, bodyTransform.localEulerAngles.y + 90, 0);

        else if (angle > 180)
            bodyTransform.localEulerAngles = new Vector3(0, bodyTransform.localEulerAngles.y - 90, 0);


        // Shots fire only while the aim stick is pushed; the stored direction only steers the body
        // and the arrow.
        if (tempWeaponFireDir.magnitude > 0)
        {
            if(Weapon != null)
                Weapon.Fire(tempWeaponFireDir);
            animationController.Shooting(true);
        }
        Vector3 ShootingArrowPos = bodyTransform.position;
        
        if (ShootingArrow != null)
        {

                    Vector3 arrowDirection = tempWeaponFireDir.normalized;
            if (tempWeaponFireDir.magnitude == 0)
            {
                arrowDirection = lastShootingDirection;
            }
            else
            {
                // The raw stick vector is stored here, not the normalised one, and it is never
                // cleared, so the arrow keeps its last heading after release.
                lastShootingDirection = tempWeaponFireDir;
            }
            
            // Atan2 counts angles counter-clockwise from +x, while a Unity Y rotation turns
            // clockwise seen from above, hence the sign flip.
            float angleY = Helper.NormalizeAngle(Mathf.Atan2(arrowDirection.z, arrowDirection.x) * Mathf.Rad2Deg*-1);

            ShootingArrow.transform.eulerAngles = new Vector3(0,angleY,0);
            ShootingArrow.transform.position = ShootingArrowPos;
        }


    }

    /// <summary>
    /// The level is recomputed from experience on every call and cached in Level.
    /// </summary>
    public int GetPlayerLevel()
    {
        Level = GeneratePlayerLevel();
        return Level;
    }

    int GeneratePlayerLevel()
    {
        int lvl = 0;

        // The level is the count of thresholds reached, starting from 0, which needs 0 exp, so the
        // result is at least 1; with multiplier 3, 12 exp gives level 2 and 39 gives level 3.
        while (PlayerData.GetPlayerExp() >= GetNeedExpForLevel(lvl))
        {
            lvl++;
        }

        return lvl;
    }

    public int GetNeedExpForLevel(int levelID)
    {
        // Level ids below 1 need no experience, which lets the level loop always pass its first
        // step.
        if (levelID < 1) return 0;

        float a = 4f;
        float x = levelID;

        // With a = 4 the raw values are 4, 13 and 28 for levels 1 to 3; the remote multiplier
        // scales them, giving 12, 39 and 84 at the default of 3.
        return Mathf.RoundToInt((a * Mathf.Pow(x, 2f) - x * (x - 1f) / 2f * (a - x + (2f * x - 1f) / 3f)) * RemoteSettingsMonster.Link.NextLevelExpMultiplier);
    }

    public void OnPlayerDeath(Monster monster, IDamageReason killer)
    {
        // Every monster death is broadcast, so deaths of other monsters are ignored.
        if (monster != this) return;

        MonsterStatus = eMonsterStatus.Death;
        gameObject.SetActive(false);
        if(Weapon != null)
            Weapon.HideWeapon();
    }
    
    
    
    /// <summary>
    /// Player kill someone
    /// </summary>
    /// <param name="attacker">Attacker</param>
    /// <param name="victim">Victim</param>
    public void OnPlayerKillEnemy(Monster attacker, Monster victim)
    {
        // Every kill is broadcast, so only kills made by this player grant experience.
        if(attacker != this) return;

        // The level popup shows only when adding experience returns true.
        if (PlayerData != null && PlayerData.AddPlayerExp(GameConstants.ExpForKillEnemy(victim.Level, attacker.Level)))
            PopUpCurrency.Show(true, Currency.eCurrency.LVL, bodyTransform.position);
    }

    private void OnEnable()
    {
        DelegatesManager.OnMonsterDeath += OnPlayerDeath;
        DelegatesManager.OnMonsterKillMonster += OnPlayerKillEnemy;
    }

    private void OnDisable()
    {
        DelegatesManager.OnMonsterDeath -= OnPlayerDeath;
        DelegatesManager.OnMonsterKillMonster -= OnPlayerKillEnemy;
    }

    private void OnDestroy()
    {
        PlayerBuffs.Destroy();
        Buffs.Destroy();
    }

    public void OnDeathFromWorm()
    {
        // A worm death outside active play is ignored, so it cannot fire a death event in menus.
        if(GameManager.Link.GetGameStatus() == GameManager.eGameStatus.Game)
            DelegatesManager.OnMonsterDeath(this, new TextDamageReason("Sand worm has killed you!", "Worm"));
    }
}
