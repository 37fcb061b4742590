/*
 * Builds the game's single scene in code and returns handles to its parts. It creates managers,
 * the level, the player, the bots, food pools, the quest platforms and the menu/store UI as
 * GameObjects with inspector fields assigned directly. Everything is created between
 * Engine.BeginScene and Engine.EndScene, and the order of creation is kept on purpose, with
 * EnemyManager last. After the load the mode is set and one frame is stepped; only then is the
 * food pool copied into the Scene. The private helpers make objects, fill the weapon, skin and
 * satellite tables, and build store panels with their drums.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// What SceneBuilder.Build put in the scene, for the host and the tests. The managers are also
/// reachable through their Link.
/// </summary>
public class Scene
{
    /// <summary>
    /// The Monster body carrying the Player component, placed at the origin.
    /// </summary>
    public Player Player;
    /// <summary>
    /// The bot pool in creation order, which is the order EnemyManager numbers them.
    /// </summary>
    public List<Enemy> Enemies = new List<Enemy>();
    /// <summary>
    /// FoodManager's pool after the first frame: standard food, monster remains, cemetery food.
    /// </summary>
    public List<Food> Food;
    /// <summary>
    /// Walking foods made by Walker: the Slider pays 10 DNA and 10 HP, the Runner 20 DNA and 10 HP.
    /// </summary>
    public WalkingFood.Slider Slider;
    public WalkingFood.Runner Runner;
    public TrapBuffRock BuffRock;
    public TrapDebuffDamage Cemetery;
    public TrapFirework Worm;
    public PlayerQuest Quest;
    public MI_Menu Menu;
    /// <summary>
    /// The store's currency exchange panel, closed until its open button (openExchangeMenu).
    /// </summary>
    public MI_StoreCurrencyExchange Exchange;
    /// <summary>
    /// The store's panel that turns the monster by dragging (its pointer down and up handlers).
    /// </summary>
    public MI_StoreRotatePlayer RotatePanel;
    /// <summary>
    /// The main menu's daily-reward button and text.
    /// </summary>
    public MI_UIElements UIElements;
    /// <summary>
    /// What the daily-reward button pays, read at each press.
    /// </summary>
    public int DailyReward = 100;
    /// <summary>
    /// Set directly during Build so tests need not go through each manager's Link.
    /// </summary>
    public GameManager GameManager;
    public GameMode GameMode;
    public EnemyManager EnemyManager;
    public FoodManager FoodManager;
}

/// <summary>
/// The engine's part of the game: creates the objects the one scene holds (menu and arena), sets
/// their inspector values and loads the scene. Art is blank placeholders.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Bots in the pool: the most any mode spawns (GameConstants.GameMode_CountBot).
    /// </summary>
    public const int EnemyCount = 9;
    /// <summary>
    /// Remains objects pooled under FoodContainer and added to FoodManager.poolFood before the
    /// scene loads.
    /// </summary>
    public const int MonsterRemainsCount = 10;
    /// <summary>
    /// Cells of a store drum: the most elements a drum holds (skin drums: categories x elements).
    /// </summary>
    const int DrumCells = 6;

    /// <summary>
    /// A fresh engine, the scene loaded (Awake, OnEnable) with the mode chosen, and one frame
    /// stepped so every Start has run. The game is in the menu. A relaunch is the next launch on
    /// the same phone: PlayerPrefs and the remote values already received stay.
    /// </summary>
    public static Scene Build(GameMode.eGameMode mode = GameMode.eGameMode.Classic, int seed = 1, bool relaunch = false)
    {
        // Otherwise no "FirstStart" key is set: like a first launch, Player.Start wipes PlayerPrefs
        // and PlayerData.LoadFirstStartData writes the defaults and the key.
        Engine.Reset(relaunch);
        // Both the current and the default thread culture are invariant, so number text such as
        // ToString("F1") uses a dot on every machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // Seeding Unity's Random means a run with the same seed repeats the same random draws.
        Random.InitState(seed);

        Scene scene = new Scene();
        // Objects created from here up to EndScene make up the loaded scene.
        Engine.BeginScene();

        #region Managers
        scene.GameManager = Add<GameManager>("GameManager");
        scene.GameMode = Add<GameMode>("GameMode");
        Add<GameModeManager>("GameModeManager");
        Add<RemoteSettingsMonster>("RemoteSettingsMonster");

        Weapons.WeaponsManager weapons = Add<Weapons.WeaponsManager>("WeaponsManager");
        // One bullets prefab, with a particle system and the collision handler, is shared by both
        // guns.
        GameObject bullets = Prefab("Bullets", typeof(ParticleSystem), typeof(Weapons.ParticleCollision));
        // The first gun's views deal 25, 30 and 35 damage and cost 0, 200 and 400.
        weapons.Guns.Add(Gun(bullets, 25, 15, 0.5f, 200));
        weapons.Guns.Add(Gun(bullets, 40, 12, 1.5f, 300));

        Add<PrefabsMonsterSkin>("PrefabsMonsterSkin").Skin = SkinTable();

        PrefabsAbilities abilities = Add<PrefabsAbilities>("PrefabsAbilities");
        // Every ability type gets one entry, and all cost 500 DNA.
        foreach (Abilities.eType type in System.Enum.GetValues(typeof(Abilities.eType)))
        {
            abilities.PoolAbilitiesData.Add(new AbilitiesElement { Type = type, CostDNA = 500 });
        }

        PrefabsSatellites satellites = Add<PrefabsSatellites>("PrefabsSatellites");
        satellites.prefabSatellite = Prefab("Satellite", typeof(FindObjectsInArea), typeof(Satellites.Handler), typeof(Animator));
        foreach (Satellites.Satellites.eType type in System.Enum.GetValues(typeof(Satellites.Satellites.eType)))
        {
            // Stats scale with the enum value plus one: a type with value 2 gets n = 3, so 30
            // damage, 3000 DNA and 3 level points.
            int n = (int)type + 1;
            satellites.PoolSatellitesData.Add(new SatteliteElement { Type = type, Damage = 10 * n, Area = 10, Speed = 8, AttackSpeed = 15, CostDNA = 1000 * n, CostLVLPoints = n });
        }

        PrefabsManager prefabs = Add<PrefabsManager>("PrefabsManager");
        prefabs.StatusBar = Prefab("StatusBar", typeof(MonsterStatusBar), typeof(Image), typeof(Text));
        // The bar sits 3 units above the monster it is attached to.
        prefabs.StatusBar.transform.localPosition = new Vector3(0, 3, 0);
        MonsterStatusBar statusBar = prefabs.StatusBar.GetComponent<MonsterStatusBar>();
        // The health bar and the nickname are components on the prefab's own object; only the icon
        // is a child.
        statusBar.HealthBar = prefabs.StatusBar.GetComponent<Image>();
        statusBar.NickName = prefabs.StatusBar.GetComponent<Text>();
        statusBar.Icon = Obj("Icon", prefabs.StatusBar.transform);

        EffectsManager effects = Add<EffectsManager>("EffectsManager");
        GameObject effect = Prefab("Effect", typeof(ParticleSystem));
        // All three effect slots and the eat effect point at the same prefab.
        effects.EffectPrefabs = new[] { effect, effect, effect };
        effects.EatFoodEffectPrefab = effect;

        AudioManager audio = Add<AudioManager>("AudioManager");
        audio.sourceSound = audio.gameObject.AddComponent<AudioSource>();
        // Every clip is a blank one-second AudioClip.
        audio.sourceSound.clip = Clip();
        audio.WeaponFire = new[] { Clip(), Clip() };
        audio.MonsterAttack = new[] { Clip() };
        audio.EatSound = Clip();
        audio.ShopBuySound = Clip();
        audio.TakeQuestPlatformSound = Clip();
        audio.QuestCompletedSound = Clip();

        Add<EnemyForms>("EnemyForms");
        Add<EnemyWeapons>("EnemyWeapons");
        Add<Analytics>("Analytics");
        // Tagged MainCamera, the tag Unity's Camera.main looks for.
        Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        #endregion

        #region Level: ground, borders, traps, containers, spawn points
        // The ground collider spans the whole field and is 1 unit thick.
        Obj("Ground").AddComponent<BoxCollider>().size = new Vector3(GameConstants.fieldWidth, 1, GameConstants.fieldHeight);
        // The four walls sit on the field's edges: the north and south walls run across the width,
        // the east and west walls along the height, each 2 high and 1 deep.
        Border(new Vector3(0, 0, GameConstants.fieldHeight / 2), new Vector3(GameConstants.fieldWidth, 2, 1));
        Border(new Vector3(0, 0, -GameConstants.fieldHeight / 2), new Vector3(GameConstants.fieldWidth, 2, 1));
        Border(new Vector3(GameConstants.fieldWidth / 2, 0, 0), new Vector3(1, 2, GameConstants.fieldHeight));
        Border(new Vector3(-GameConstants.fieldWidth / 2, 0, 0), new Vector3(1, 2, GameConstants.fieldHeight));
        // The baked navmesh: the field inside the walls, an agent's radius (0.5) off their inner faces.
        Engine.WalkableArea = new Bounds(Vector3.zero, new Vector3(GameConstants.fieldWidth - 2, 0, GameConstants.fieldHeight - 2));

        // A solid 10 by 10 trigger zone in the (30, 30) corner.
        scene.Cemetery = Add<TrapDebuffDamage>("Cemetery", new Vector3(30, 0, 30));
        BoxCollider cemeteryZone = scene.Cemetery.gameObject.AddComponent<BoxCollider>();
        cemeteryZone.size = new Vector3(10, 1, 10);
        cemeteryZone.isTrigger = true;

        scene.Worm = Add<TrapFirework>("Worm", new Vector3(-30, 0, -30));
        // The worm's capsule is not a trigger, so it blocks movement instead of reporting
        // overlaps.
        scene.Worm.gameObject.AddComponent<CapsuleCollider>().radius = 2;
        scene.Worm.gameObject.AddComponent<Animator>();

        scene.BuffRock = Add<TrapBuffRock>("BuffRock", new Vector3(30, 0, -30));
        // The rock's sphere is a trigger, and its Visual child is the part that can be shown or
        // hidden separately.
        scene.BuffRock.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        scene.BuffRock.Visual = Obj("Visual", scene.BuffRock.transform);

        TrapsManager traps = Add<TrapsManager>("TrapsManager");
        // Each trap pool holds the single trap built above; the heal pool is an empty list, not
        // null.
        traps.PoolDebuffDamage = new List<TrapDebuffDamage> { scene.Cemetery };
        traps.PoolGigantWorms = new List<TrapFirework> { scene.Worm };
        traps.PoolMonsterHeal = new List<GameObject>();

        // Only FoodContainer's transform is kept, to parent the monster remains built below.
        Transform foodContainer = Obj("FoodContainer", null, "FoodContainer").transform;
        Obj("CemeteryFoodContainer", null, "CemeteryFoodContainer");
        Obj("SatellitesContainer", null, "SatellitesContainer");

        GameObject[] spawnPoints = new GameObject[4];
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            spawnPoints[i] = Obj("SpawnPoint" + i);
            // The four points form a square around the origin: SpawnPoint0 (-10, -10), 1 (10,
            // -10), 2 (-10, 10) and 3 (10, 10) on x and z.
            spawnPoints[i].transform.position = new Vector3(i % 2 == 0 ? -10 : 10, 0, i < 2 ? -10 : 10);
        }
        #endregion

        #region Player
        Obj("ShootingArrow", null, "ShootingArrow");
        PopupVisualCurrency popup = Add<PopupVisualCurrency>("VisualCurrency");
        popup.gameObject.tag = "VisualCurrency";
        popup.IconDNA = Obj("IconDNA", popup.transform);
        popup.IconLVL = Obj("IconLVL", popup.transform);
        // Both currency icons start hidden.
        popup.IconDNA.SetActive(false);
        popup.IconLVL.SetActive(false);

        scene.Player = Monster("Player", "Player", Vector3.zero).AddComponent<Player>();
        scene.Player.SpawnPoints = spawnPoints;
        #endregion

        #region Bots and walking food
        for (int i = 0; i < EnemyCount; i++)
        {
            // Bots line up along z = 40 every 8 units, from Enemy0 at x = -40 to Enemy8 at x = 24.
            GameObject bot = Monster("Enemy" + i, "Enemy", new Vector3(-40 + 8 * i, 0, 40));
            bot.AddComponent<AudioSource>();
            // Bots are appended as they are created, so Scene.Enemies follows creation order.
            scene.Enemies.Add(bot.AddComponent<Enemy>());
            bot.AddComponent<FindObjectsInArea>();
            bot.AddComponent<SporeAI.Handler>();
            bot.AddComponent<NavMeshAgent>();
            Obj("MonsterSleepEffect", bot.transform, "MonsterSleepEffect").AddComponent<ParticleSystem>();

            // Events of the "Death" clip, in clip order: the respawn comes last.
            Animator animator = bot.GetComponent<Animator>();
            animator.AddClipEvent("Death", "HideEnemySkin");
            animator.AddClipEvent("Death", "SpawnMonsterRemainsAfterDeath");
            animator.AddClipEvent("Death", "SpawnMonsterAfterDeathAnimation");
        }

        scene.Slider = Walker<WalkingFood.Slider>("Slider", 10, 10);
        scene.Runner = Walker<WalkingFood.Runner>("Runner", 20, 10);
        #endregion

        #region Food
        FoodManager foodManager = scene.FoodManager = Add<FoodManager>("FoodManager");
        // The standard food prefab is worth 5 DNA and 5 HP through FoodObject.
        foodManager.FoodPrefab = FoodObject(Engine.CreatePrefab("Food"));
        foodManager.poolMeshStandartFood = new MeshFilter[3];
        GameObject foodMeshes = Engine.CreatePrefab("FoodMeshes");
        for (int i = 0; i < foodManager.poolMeshStandartFood.Length; i++)
        {
            // All three mesh filters sit on one prefab object, each with its own empty mesh.
            foodManager.poolMeshStandartFood[i] = foodMeshes.AddComponent<MeshFilter>();
            foodManager.poolMeshStandartFood[i].sharedMesh = new Mesh();
        }

        // Remains are pooled in the scene, not created by FoodManager; they fly out on an arc.
        AnimationCurve arc = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1.5f), new Keyframe(1.15f, 0));
        for (int i = 0; i < MonsterRemainsCount; i++)
        {
            GameObject remains = Obj("MonsterRemains" + i, foodContainer);
            // FoodObject first makes a 5 DNA, 5 HP standard food; the type is then changed to
            // remains, hidden after 20.
            Food food = FoodObject(remains).GetComponent<Food>();
            food.FoodType = FoodManager.fType.MonsterRemains;
            food.HideTime = 20;
            remains.AddComponent<MoveObjectOnArc>().curve = arc;
            // Added to the pool before the scene loads; the pool's full contents are read only
            // after the first frame.
            foodManager.poolFood.Add(food);
        }
        #endregion

        #region Quest
        scene.Quest = Add<PlayerQuest>("PlayerQuest");
        scene.Quest.PlayerArrow = Obj("PlayerArrow");
        // Three first platforms and four quest platforms, each an inactive 2 by 2 trigger pad.
        scene.Quest.PoolFirstPlatforms = Platforms("FirstPlatform", 3);
        scene.Quest.PoolQuestPlatforms = Platforms("QuestPlatform", 4);
        #endregion

        #region Menu and store
        scene.Menu = Add<MI_Menu>("Menu");
        scene.Menu.player = scene.Player;
        scene.Menu.Main = Add<MI_MenuMain>("MainMenu", Vector3.zero, scene.Menu.transform);
        scene.Menu.Main.PlayerMenuCamera = new[] { Obj("PlayerMenuCamera", scene.Menu.Main.transform) };
        scene.Menu.Main.DailyRewardMenu = Add<MI_MenuDailyReward>("DailyReward", Vector3.zero, scene.Menu.Main.transform);
        scene.Menu.Main.DailyRewardMenu.txtReward = Add<TextMeshProUGUI>("Reward", Vector3.zero, scene.Menu.Main.DailyRewardMenu.transform);
        // The daily reward popup starts hidden.
        scene.Menu.Main.DailyRewardMenu.gameObject.SetActive(false);
        scene.UIElements = Add<MI_UIElements>("UIElements", Vector3.zero, scene.Menu.Main.transform);
        scene.UIElements.txtDailyRewardText = Add<Text>("DailyRewardText", Vector3.zero, scene.UIElements.transform);
        scene.UIElements.btnDailyReward = Add<Button>("DailyRewardButton", Vector3.zero, scene.UIElements.transform);
        // The lambda reads scene.DailyReward when clicked, so setting the field after Build
        // changes the payout.
        scene.UIElements.btnDailyReward.onClick += () => scene.UIElements.ShowRewardUI(scene.DailyReward);
        // The gun count sizes the store's weapon tab, one drum per gun.
        scene.Menu.Store = Store(scene, weapons.Guns.Count);

        // Game over text and main menu are both handed to GameManager; the text starts hidden.
        scene.GameManager.MenuInterface = scene.Menu.Main.gameObject;
        scene.GameManager.GameOverText = Add<Text>("GameOverText", Vector3.zero, scene.Menu.transform);
        scene.GameManager.GameOverText.gameObject.SetActive(false);
        // In-game interface: its ability button calls MI_MenuGame.OnClickAbility.
        MI_MenuGame gameInterface = Add<MI_MenuGame>("GameInterface", Vector3.zero, scene.Menu.transform);
        Add<Button>("AbilityButton", Vector3.zero, gameInterface.transform);
        #endregion

        // Last, so its Start finds the player and the bots started.
        scene.EnemyManager = Add<EnemyManager>("EnemyManager");

        // The mode is set after the load and before the first step, so it is in place before any
        // Start runs.
        Engine.EndScene();
        scene.GameMode.SetGameMode(mode);
        Engine.Step();

        // Read only after the step, because the pool is filled during the first frame.
        scene.Food = foodManager.poolFood;
        return scene;
    }

    #region Objects
    /// <summary>
    /// worldPositionStays false keeps the child's local transform as made; the tag is set only when
    /// given.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        GameObject obj = new GameObject(name);
        if (parent != null)
        {
            obj.transform.SetParent(parent, false);
        }
        if (tag != null)
        {
            obj.tag = tag;
        }
        return obj;
    }

    /// <summary>
    /// The position is local to the parent, which equals world space when there is none; the
    /// default is the origin.
    /// </summary>
    static T Add<T>(string name, Vector3 position = default(Vector3), Transform parent = null) where T : Component
    {
        GameObject obj = Obj(name, parent);
        obj.transform.localPosition = position;
        return obj.AddComponent<T>();
    }

    /// <summary>
    /// Components are added in the order listed.
    /// </summary>
    static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        foreach (System.Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    static AudioClip Clip()
    {
        return new AudioClip { length = 1f };
    }

    static void Border(Vector3 position, Vector3 size)
    {
        // Every wall is named and tagged LevelBorder.
        GameObject border = Obj("LevelBorder", null, "LevelBorder");
        border.transform.position = position;
        border.AddComponent<BoxCollider>().size = size;
    }

    static GameObject[] Platforms(string name, int count)
    {
        GameObject[] platforms = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            platforms[i] = Obj(name + i);
            BoxCollider zone = platforms[i].AddComponent<BoxCollider>();
            zone.size = new Vector3(2, 0.2f, 2);
            zone.isTrigger = true;
            platforms[i].AddComponent<QuestPlatform>();
            // Platforms start inactive.
            platforms[i].SetActive(false);
        }
        return platforms;
    }
    #endregion

    #region Monsters and food
    /// <summary>
    /// Body of a player or bot: physics, animator, the three skin parts, the weapon (a direct
    /// child) and a heal effect.
    /// </summary>
    static GameObject Monster(string name, string tag, Vector3 position)
    {
        // The monster gets the caller's tag, so "Player" and "Enemy" bodies differ only by tag and
        // the components added later.
        GameObject monster = Obj(name, null, tag);
        monster.transform.position = position;
        // Freezing rotation keeps physics from tipping the body over.
        monster.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        monster.AddComponent<CapsuleCollider>();
        monster.AddComponent<Animator>();

        foreach (string part in new[] { "Body", "ForeLimbs", "HindLimbs" })
        {
            // Each skin part's object is both named and tagged with its part name.
            Obj(part, monster.transform, part).AddComponent<SkinnedMeshRenderer>();
        }

        // The weapon is a direct child, which is where GetComponentInChildren finds it.
        GameObject weaponObj = Obj("Weapon", monster.transform, "Weapon");
        weaponObj.AddComponent<MeshFilter>();
        Weapons.Weapon weapon = weaponObj.AddComponent<Weapons.Weapon>();
        weapon.SrcAudio = weaponObj.AddComponent<AudioSource>();
        // Smoke and muzzle effects are children of the weapon object.
        weapon.ShootingSmoke = Add<ParticleSystem>("ShootingSmoke", Vector3.zero, weaponObj.transform);
        weapon.MuzzleEffect = Add<ParticleSystem>("MuzzleEffect", Vector3.zero, weaponObj.transform);

        // The heal effect sits directly on the monster, not under the weapon.
        Obj("HealEffect", monster.transform, "HealEffect").AddComponent<ParticleSystem>();
        return monster;
    }

    /// <summary>
    /// A walking food creature; the AI hub goes on after the controller and the sensor.
    /// </summary>
    static T Walker<T>(string tag, int rewardDNA, int rewardHP) where T : WalkingFood.WalkingFood
    {
        // The tag also serves as the object's name.
        GameObject walker = Obj(tag, null, tag);
        walker.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        walker.AddComponent<CapsuleCollider>();
        walker.AddComponent<Animator>();
        // The walker component is added before FindObjectsInArea and the SporeAI handler, keeping
        // the order the summary requires.
        T food = walker.AddComponent<T>();
        food.RewardDNA = rewardDNA;
        food.RewardHP = rewardHP;
        walker.AddComponent<FindObjectsInArea>();
        walker.AddComponent<SporeAI.Handler>();
        return food;
    }

    /// <summary>
    /// Makes obj a standard food: a trigger with a mesh, worth 5 DNA and 5 HP.
    /// </summary>
    static GameObject FoodObject(GameObject obj)
    {
        // The object passed in is returned, so the same call serves both the food prefab and the
        // pooled remains.
        obj.tag = "Food";
        obj.AddComponent<MeshFilter>();
        obj.AddComponent<SphereCollider>().isTrigger = true;
        Food food = obj.AddComponent<Food>();
        food.AddsDNA = 5;
        food.AddsHP = 5;
        return obj;
    }
    #endregion

    #region Tables
    /// <summary>
    /// One weapon type with three views; each view is stronger and dearer.
    /// </summary>
    static Weapons.Gun Gun(GameObject particles, float damage, float radius, float shootFrequency, int cost)
    {
        // Each gun has three views, and each view has one mesh and one parameter set.
        Weapons.Gun gun = new Weapons.Gun { Particles = particles, Mesh = new Mesh[3], Params = new Weapons.WeaponParams[3] };
        for (int view = 0; view < gun.Mesh.Length; view++)
        {
            gun.Mesh[view] = new Mesh();
            // The second gun (40, 12, 1.5, 300) gets damage 40, 45 and 50 and costs 0, 300 and
            // 600; ImpactOnDamage equals the view index.
            gun.Params[view] = new Weapons.WeaponParams
            {
                Damage = damage + 5 * view,
                Radius = radius,
                Speed = 100,
                ShootFrequency = shootFrequency,
                Cost = cost * view,
                ImpactOnDamage = view
            };
        }
        return gun;
    }

    /// <summary>
    /// Skin[category].TypeElement[type].Part[index]; impacts and costs grow with category and index.
    /// </summary>
    static SkinCategoryData[] SkinTable()
    {
        // There is one entry per skin category, sized from the enum.
        int categories = Helper.EnumUtil.GetCountEnumElements<MonsterSkin.eSkinCategory>();
        SkinCategoryData[] skin = new SkinCategoryData[categories];
        for (int c = 0; c < categories; c++)
        {
            skin[c] = new SkinCategoryData { TypeElement = new SkinTypeData[GameConstants.FORM_COUNT_TYPES_IN_CATEGORY] };
            for (int t = 0; t < GameConstants.FORM_COUNT_TYPES_IN_CATEGORY; t++)
            {
                // Each of the four parts gets its own array with its own meshes, even though their
                // values match.
                skin[c].TypeElement[t] = new SkinTypeData { Body = SkinElements(c, t), ForeLimbs = SkinElements(c, t), HindLimbs = SkinElements(c, t), Misc = SkinElements(c, t) };
            }
        }
        return skin;
    }

    static MonsterSkinElement[] SkinElements(int category, int type)
    {
        MonsterSkinElement[] elements = new MonsterSkinElement[GameConstants.FORM_COUNT_ELEMENTS_IN_TYPE];
        for (int i = 0; i < elements.Length; i++)
        {
            // Impact counts elements across categories; if a type held 3 elements, category 1,
            // element 2 would have impact 5 and, in type 1, cost 100 × 6 = 600.
            int impact = category * GameConstants.FORM_COUNT_ELEMENTS_IN_TYPE + i;
            elements[i] = new MonsterSkinElement { Mesh = new Mesh(), DamageImpact = impact, MaxHealthImpact = impact, SpeedImpact = impact, CostDNA = 100 * (impact + type) };
        }
        return elements;
    }
    #endregion

    #region Store
    /// <summary>
    /// The store panel (inactive until opened) with its dialogs, texts and drums: PanelDrums per
    /// MI_MenuStore.eDrumTab and one skin panel per part under the Skin tab's panel, a drum per skin
    /// type or weapon type; the currency exchange and the rotate panel.
    /// </summary>
    static MI_MenuStore Store(Scene scene, int gunCount)
    {
        MI_MenuStore store = Add<MI_MenuStore>("Store", Vector3.zero, scene.Menu.transform);
        Transform t = store.transform;
        // The store UI lives on the store's own object.
        MI_StoreUI ui = store.UI = store.gameObject.AddComponent<MI_StoreUI>();
        store.Player = scene.Player;
        store.PlayerStoreCamera = new[] { Obj("PlayerStoreCamera", t) };

        store.InfoDialog = Add<MI_StoreInfoDialog>("InfoDialog", Vector3.zero, t);
        store.InfoDialog.StoreMenu = store;
        store.InfoDialog.txtDialog = Add<TextMeshProUGUI>("Text", Vector3.zero, store.InfoDialog.transform);
        store.InfoDialog.okButton = Obj("Ok", store.InfoDialog.transform);
        store.InfoDialog.cancelButton = Obj("Cancel", store.InfoDialog.transform);
        // The info, no-money and recommendation dialogs all start hidden.
        store.InfoDialog.gameObject.SetActive(false);

        store.NoEnoughMoney = Add<MI_StoreSub_NoEnoughMoney>("NoEnoughMoney", Vector3.zero, t);
        store.NoEnoughMoney.txtButtonWatchVideo = Add<TextMeshProUGUI>("WatchVideo", Vector3.zero, store.NoEnoughMoney.transform);
        store.NoEnoughMoney.txtButtonPurchase = Add<TextMeshProUGUI>("Purchase", Vector3.zero, store.NoEnoughMoney.transform);
        store.NoEnoughMoney.gameObject.SetActive(false);

        store.subRecommendationGame = Add<MI_StoreSub_RecommendationGame>("RecommendationGame", Vector3.zero, t);
        store.subRecommendationGame.gameObject.SetActive(false);

        // [0] greys the level-to-DNA side, [1] the DNA-to-level side, as their counts show.
        MI_StoreCurrencyExchange exchange = scene.Exchange = Add<MI_StoreCurrencyExchange>("CurrencyExchange", Vector3.zero, t);
        exchange.txtCosts = Add<TextMeshProUGUI>("Costs", Vector3.zero, exchange.transform);
        exchange.ObjInActive = new[] { Obj("LVLToDNAInactive", exchange.transform), Obj("DNAToLVLInactive", exchange.transform) };
        exchange.TxtCount = new[] { Add<Text>("LVLToDNACount", Vector3.zero, exchange.transform), Add<Text>("DNAToLVLCount", Vector3.zero, exchange.transform) };
        exchange.gameObject.SetActive(false);
        // The rotate panel stays active, unlike the dialogs.
        scene.RotatePanel = Add<MI_StoreRotatePlayer>("RotatePanel", Vector3.zero, t);

        ui.DNACount = Add<Text>("DNACount", Vector3.zero, t);
        ui.LVLPointCount = Add<Text>("LVLPointCount", Vector3.zero, t);
        ui.txtBuyButton = Add<Text>("BuyButton", Vector3.zero, t);
        ui.txtAbilityDesc = Add<Text>("AbilityDesc", Vector3.zero, t);
        ui.txtSatellitesDesc = Add<Text>("SatellitesDesc", Vector3.zero, t);
        ui.txtLevel = Add<Text>("Level", Vector3.zero, t);
        ui.imgLevelBar = Add<Image>("LevelBar", Vector3.zero, t);
        // The sprites are blank, one for each button or element state.
        ui.sprActiveButton = new Sprite();
        ui.sprActiveInButton = new Sprite();
        ui.sprBoughtElement = new Sprite();
        ui.sprAvailableElement = new Sprite();
        ui.sprUnAvailableElement = new Sprite();

        int improveParams = Helper.EnumUtil.GetCountEnumElements<ImproveParams.ImproveParamTypes>();
        // There is one slot per improve parameter; the Misc slot stays null.
        ui.txtSkinParams = new Text[improveParams];
        ui.txtSkinParamsImpact = new Text[improveParams];
        for (int i = 0; i < improveParams; i++)
        {
            // The Misc parameter has no text: MI_StoreUI skips its empty slot.
            if (i == (int)ImproveParams.ImproveParamTypes.Misc)
            {
                continue;
            }
            ui.txtSkinParams[i] = Add<Text>("SkinParam" + i, Vector3.zero, t);
            ui.txtSkinParamsImpact[i] = Add<Text>("SkinParamImpact" + i, Vector3.zero, t);
        }

        int skinTypes = GameConstants.FORM_COUNT_TYPES_IN_CATEGORY;
        // Drum counts follow MI_MenuStore.eDrumTab order. Tab 0 has no drums of its own, and its
        // panel holds the skin part panels; the second tab has one drum per gun.
        int[] drums = { 0, gunCount, 1, skinTypes, 1 };
        ui.PanelDrums = new PanelDrums[drums.Length];
        for (int tab = 0; tab < drums.Length; tab++)
        {
            // Each panel is named after its tab's enum name.
            ui.PanelDrums[tab] = Panel(((MI_MenuStore.eDrumTab)tab).ToString(), t, drums[tab]);
        }
        ui.AllSkinElementsPanels = new List<PanelDrums>();
        // Parts run from the first enum value up to HindLimbs inclusive, each with one drum per
        // skin type.
        for (int part = 0; part <= (int)MonsterSkin.eSkinElement.HindLimbs; part++)
        {
            ui.AllSkinElementsPanels.Add(Panel(((MonsterSkin.eSkinElement)part).ToString(), ui.PanelDrums[0].DrumTabPanel.transform, skinTypes));
        }

        // The store is deactivated only after all its children are built.
        store.gameObject.SetActive(false);
        return store;
    }

    static PanelDrums Panel(string name, Transform parent, int drumCount)
    {
        PanelDrums panel = new PanelDrums();
        // The tab panel holds the drums; the tab button is a sibling of it under the same parent.
        panel.DrumTabPanel = Obj(name + "Panel", parent);
        panel.DrumButton = Add<Image>(name + "Button", Vector3.zero, parent);
        panel.Drum = new StoreDrum[drumCount];
        for (int d = 0; d < drumCount; d++)
        {
            // Each drum has a select frame and DrumCells cells at x = 0 to 5, with the cell's
            // Image and cost Text on the same object.
            StoreDrum drum = panel.Drum[d] = Add<StoreDrum>("Drum" + d, Vector3.zero, panel.DrumTabPanel.transform);
            drum.SelectFrame = Obj("SelectFrame", drum.transform);
            drum.Cells = new Image[DrumCells];
            drum.CellCosts = new Text[DrumCells];
            for (int c = 0; c < DrumCells; c++)
            {
                GameObject cell = Obj("Cell" + c, drum.transform);
                cell.transform.localPosition = new Vector3(c, 0, 0);
                drum.Cells[c] = cell.AddComponent<Image>();
                drum.CellCosts[c] = cell.AddComponent<Text>();
            }
        }
        return panel;
    }
    #endregion
}
