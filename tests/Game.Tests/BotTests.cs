/*
 * Drives the bot AI through a built scene: each test builds it with SceneBuilder, places objects
 * or sets handler state by hand, advances the host with Engine.Step and then asserts on positions,
 * handler state and weapon sounds. Private fields and methods are reached by reflection by name,
 * so renaming them breaks these tests only at run time. Random choices are checked in two ways: by
 * retrying until an outcome appears, or by counting thousands of rolls against expected shares
 * with a tolerance. Several tests touch static state shared across the run, such as PlayerPrefs,
 * RemoteSettings, Debug.Logs and the nickname file under Resources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using Xunit;
using SporeAI;

/// <summary>
/// Bots: spawn from the player's progress, decisions, shooting, freeze; then the rules under them.
/// </summary>
public class BotTests
{
    /// <summary>
    /// Each bot carries one SporeAI.Handler, whose sub-handlers (follow, idle, run-away, detection,
    /// shooting, agent) are what the tests inspect.
    /// </summary>
    static SporeAI.Handler AIHandler(Enemy e) => e.GetComponent<SporeAI.Handler>();

    /// <summary>
    /// GetField with NonPublic and Instance does not return private fields declared on a base
    /// class. A wrong name or such a field gives a NullReferenceException, and T must match the
    /// field's exact type for the unboxing cast.
    /// </summary>
    static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    /// <summary>
    /// Horizontal distance with height ignored, e.g. (3,5,4) against the origin gives 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, 0, a.z - b.z).magnitude;

    static void Steps(float seconds, float dt = 0.02f)
    {
        // t is a float sum, so rounding can add one step beyond seconds/dt.
        for (float t = 0; t < seconds; t += dt) Engine.Step(dt);
    }

    /// <summary>The first bot, the only one left active.</summary>
    static Enemy Alone(Scene s)
    {
        // Deactivates every other bot so they don't interfere; this assumes the scene has at least
        // one enemy.
        foreach (Enemy e in s.Enemies.Skip(1)) e.gameObject.SetActive(false);
        return s.Enemies[0];
    }

    /// <summary>
    /// A shot is counted by the weapon's AudioSource.Play calls, which the stub AudioSource records
    /// in Played.
    /// </summary>
    static int Shots(Enemy e) => e.Weapon.SrcAudio.Played.Count;

    [Fact]
    public void SceneStart_SpawnsCountBotNamedDressedArmedBotsAwayFromPlayer()
    {
        Scene s = SceneBuilder.Build();
        // The expected names are read from the same Resources file the game loads, so the test
        // follows whatever that file contains.
        List<string> names = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "BotNickNames.xml"))
            .Descendants("Nickname").Select(n => n.Value).ToList();
        int count = GameConstants.GameMode_CountBot(GameMode.eGameMode.Classic);

        foreach (Enemy e in s.Enemies.Take(count))
        {
            Assert.True(e.gameObject.activeSelf);
            Assert.Equal(Monster.eMonsterStatus.Alive, e.MonsterStatus);
            Assert.Contains(((MonsterStatusBar)e.StatusBar).NickName.text, names);
            // No level points yet: the higher band gives 1..2, the lower one 0.
            Assert.InRange(e.Level, 0, 2);
            // A freshly spawned bot's maximum health must equal the value computed from its
            // improvements.
            Assert.Equal(e.GetMaxHealthFromImprove(), e.MaxHealth);
            Assert.InRange(e.Health, e.MaxHealth / 2, e.MaxHealth);
            Assert.NotNull(e.Skin.Body.sharedMesh);
            Assert.NotNull(e.Skin.ForeLimbs.sharedMesh);
            Assert.NotNull(e.Skin.HindLimbs.sharedMesh);
            Assert.NotNull(e.Weapon.GetComponent<MeshFilter>().mesh);
            // Bots below the player's level are scaled to 0.9; the comparison uses 3 decimal
            // places.
            Assert.Equal(e.Level < s.Player.Level ? 0.9f : 1f, e.transform.localScale.x, 3);
            Assert.True(Flat(e.transform.position, s.Player.transform.position) >= GameConstants.DistanceEnemySpawnRegardingPlayer);
        }
        // Bots past the mode's count stay hidden.
        Assert.All(s.Enemies.Skip(count), e => Assert.False(e.gameObject.activeSelf));
        // Engine.Exceptions must be empty, meaning the host recorded no exception while the scene
        // ran.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MonsterArriving_BotChoosesAndChasesAttackTarget_IdlesWhenItLeaves()
    {
        Scene s = SceneBuilder.Build();
        Enemy bot = Alone(s);
        Player player = s.Player;
        bool attacks = false;
        // Each arrival is a new roll (attack is likely against a player of about the same level).
        for (int i = 0; i < 20 && !attacks; i++)
        {
            // The player is first moved 40 units away and then 6 units near, so each pass is a
            // fresh arrival into the bot's area and a fresh decision.
            player.transform.position = bot.transform.position + new Vector3(40, 0, 0);
            Steps(0.3f);
            player.transform.position = bot.transform.position + new Vector3(6, 0, 0);
            Steps(0.3f);
            attacks = AIHandler(bot).FollowHandler.IsAlreadyFollow(player);
        }
        Assert.True(attacks);
        Assert.False(AIHandler(bot).IdleBehaviourHandler.IsIdleBehaviour);

        // Keeps the player still for half a second; the gap must then shrink by more than 0.5
        // units.
        float before = Flat(bot.transform.position, player.transform.position);
        Steps(0.5f);
        Assert.True(Flat(bot.transform.position, player.transform.position) < before - 0.5f);

        // The player is moved back out of range; within 0.3 s the bot must drop the chase and
        // return to idle.
        player.transform.position = bot.transform.position + new Vector3(40, 0, 0);
        Steps(0.3f);
        Assert.False(AIHandler(bot).FollowHandler.IsAlreadyFollow());
        Assert.True(AIHandler(bot).IdleBehaviourHandler.IsIdleBehaviour);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BotShootsMonsterInDetectionZone_StopsWhenItDies()
    {
        Scene s = SceneBuilder.Build();
        // StartGame is called before any stepping, and the lone bot is placed 5 units from the
        // player.
        GameManager.Link.StartGame();
        Enemy bot = Alone(s);
        bot.transform.position = s.Player.transform.position + new Vector3(5, 0, 0);
        Steps(1f);
        Assert.True(Shots(bot) > 0);

        // The damage is large enough to kill the player.
        s.Player.TakeDamage(1000f, bot);
        Steps(0.1f);
        // The count is taken after a 0.1 s step, so shots fired around the moment of death are
        // already included; after that, 3 s must add none.
        int shots = Shots(bot);
        Steps(3f);
        Assert.Equal(shots, Shots(bot));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EnemyFreeze_EveryBotSleepsStillForThirtySecondsThenWakes()
    {
        Scene s = SceneBuilder.Build();
        List<Enemy> bots = s.Enemies.Where(e => e.gameObject.activeSelf).ToList();
        // Half a second of normal play runs before the freeze, so the check starts from bots that
        // were already moving.
        Steps(0.5f);

        DelegatesManager.OnEnemyFreeze();
        List<Vector3> at = bots.Select(e => e.transform.position).ToList();
        List<int> shots = bots.Select(Shots).ToList();
        // 29.5 s in 0.1 s steps stays inside the 30 s sleep; the next second of stepping crosses
        // it.
        Steps(29.5f, 0.1f);
        for (int i = 0; i < bots.Count; i++)
        {
            Assert.False(bots[i].IsCanMove());
            Assert.True(Helper.GetChildObjectWithTag(bots[i].transform, "MonsterSleepEffect").activeSelf);
            Assert.Equal(at[i], bots[i].transform.position);
            Assert.Equal(shots[i], Shots(bots[i]));
        }

        Steps(1f, 0.1f);
        Assert.All(bots, e => Assert.True(e.IsCanMove()));
        Assert.All(bots, e => Assert.False(Helper.GetChildObjectWithTag(e.transform, "MonsterSleepEffect").activeSelf));
        at = bots.Select(e => e.transform.position).ToList();
        Steps(1f);
        // Only one bot is required to have moved after waking, since an idle bot may stand still.
        Assert.Contains(bots, e => e.transform.position != at[bots.IndexOf(e)]);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(GameMode.eGameMode.Classic, 2)]
    [InlineData(GameMode.eGameMode.Survive, 6)]
    public void Spawn_FirstBotsFromHigherLevelBand_RestFromLower_PointsSpent_Idle_AwayFromPlayer(GameMode.eGameMode mode, int higher)
    {
        // Survive is chosen in the menu: the bots hidden in Classic spawn too.
        Scene s = SceneBuilder.Build();
        GameMode.Link.SetGameMode(mode);
        // The player's level points are set to 10, which fixes the level bands the assertions
        // below use.
        PlayerPrefs.SetInt("Data_ReceivedLVLPoints", 10);
        // Levels are random, so 20 spawns are checked to cover the range of rolls.
        for (int round = 0; round < 20; round++)
        {
            EnemyManager.Link.SpawnAllEnemy();
            List<Enemy> bots = s.Enemies.Where(e => e.gameObject.activeSelf).ToList();
            Assert.Equal(GameConstants.GameMode_CountBot(mode), bots.Count);
            foreach (Enemy e in bots)
            {
                // 10 points: higher band 11..floor(1.2*10+2), lower band up to 10.
                if (e.EnemyIndexNumber < higher) Assert.InRange(e.Level, 11, 14);
                else Assert.InRange(e.Level, 1, 10);
                // One improve point is spent per level above 1, e.g. level 12 must have 11 points
                // spread over its parameters.
                Assert.Equal(e.Level - 1, e.ImproveParam.ImproveParam.Values.Sum());
                Assert.True(AIHandler(e).IdleBehaviourHandler.IsIdleBehaviour);
                Assert.True(Flat(e.transform.position, s.Player.transform.position) >= GameConstants.DistanceEnemySpawnRegardingPlayer);
            }
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BrokenNicknameFile_IsLoggedNotThrown_LeavesNoNames()
    {
        Scene s = SceneBuilder.Build();
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "BotNickNames.xml");
        string good = File.ReadAllText(file);
        try
        {
            // Writes a truncated XML file; the private loader is then called by reflection so the
            // parse error happens during the test.
            File.WriteAllText(file, "<Nicknames><Nickname>Blob</Nick");
            typeof(EnemyManager).GetMethod("LoadEnemyNames", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(s.EnemyManager, null);
        }
        finally
        {
            // Restores the file even on failure, because other tests read the same file.
            File.WriteAllText(file, good);
        }
        Assert.Empty(s.EnemyManager.EnemyNames);
        // The XmlException must be logged through Debug.LogException, not thrown, and the name
        // list must be left empty.
        Assert.Contains(Debug.Logs, l => l.StartsWith("Exception: XmlException"));
    }

    [Theory]
    [InlineData(Handler.BehaviourType.Idle, false, 0.1, 0.8, 0.1)]
    [InlineData(Handler.BehaviourType.Idle, true, 0.7, 0.2, 0.1)]
    [InlineData(Handler.BehaviourType.Attack, false, 0.1, 0.3, 0.6)]
    [InlineData(Handler.BehaviourType.RunAway, false, 0.5, 0.2, 0.3)]
    public void DecideAboutBehaviour_RollsRunAttackIgnoreWithStateAndStrengthWeights(Handler.BehaviourType state, bool stronger, double run, double attack, double ignore)
    {
        Scene s = SceneBuilder.Build();
        Enemy bot = s.Enemies[0], other = s.Enemies[1];
        bot.Level = 5;
        other.Level = stronger ? 9 : 8; // stronger from 1.2 * 5 + 3
        // The zone is reduced to the single other bot, so each decision concerns only that bot.
        List<Monster> zone = AIHandler(bot).DetectionAreaHandler.DetectedEnemyInArea.EnemiesInDetectedZone;
        zone.Clear();
        zone.Add(other);

        int n = 5000, runs = 0, attacks = 0, ignores = 0;
        for (int i = 0; i < n; i++)
        {
            // Resets the state before every roll; an Idle state takes no target.
            SporeAI.Delegates.ChangeBotBehaviour(bot, state, state == Handler.BehaviourType.Idle ? null : other);
            bot.DecideAboutBehaviour(bot);
            // Outcomes are sorted in the order run away, then follow, then idle, so each roll
            // counts once.
            if (AIHandler(bot).RunAwayHandler.IsRunAway()) runs++;
            else if (AIHandler(bot).FollowHandler.IsAlreadyFollow(other)) attacks++;
            else if (AIHandler(bot).IdleBehaviourHandler.IsIdleBehaviour) ignores++;
        }
        // With n = 5000, the standard deviation at a share of 0.5 is about 0.007, so ±0.02 is
        // close to three deviations.
        Assert.InRange(runs / (double)n, run - 0.02, run + 0.02);
        Assert.InRange(attacks / (double)n, attack - 0.02, attack + 0.02);
        Assert.InRange(ignores / (double)n, ignore - 0.02, ignore + 0.02);
    }

    [Fact]
    public void RunAway_HeadsStraightAway_TurnsAsideAtNearLevelBorder()
    {
        Scene s = SceneBuilder.Build();
        Enemy bot = s.Enemies[0];
        GameObject eastBorder = GameObject.FindGameObjectsWithTag("LevelBorder").Single(b => b.transform.position.x > 40);
        // Off the x axis, far from the world origin: the turn is taken about the bot.
        bot.transform.position = new Vector3(45, 0, 5);
        s.Player.transform.position = new Vector3(40, 0, 5);

        SporeAI.Delegates.ChangeBotBehaviour(bot, Handler.BehaviourType.RunAway, s.Player);
        AIHandler(bot).RunAwayHandler.Update();
        // Fleeing from a player 5 units to the west, the destination is 4 units further east of
        // the bot, at x = 49.
        Assert.Equal(new Vector3(49, 0, 5), AIHandler(bot).Agent.destination);

        // Feeds the east border into detection by hand, as if seen at distance 5.
        AIHandler(bot).DetectionAreaHandler.ReceiveDetectedObjects(new List<DetectedObject> { new DetectedObject { gameObject = eastBorder, distance = 5 } });
        AIHandler(bot).RunAwayHandler.Update();
        // Reads the handler's private _destination instead of the agent destination.
        Vector3 way = Field<Vector3>(AIHandler(bot).RunAwayHandler, "_destination") - bot.transform.position;
        // The angle in the x–z plane must lie between about 45 and 89 degrees: turned north, away
        // from the border, without going straight sideways.
        Assert.InRange(Mathf.Atan2(way.z, way.x) * Mathf.Rad2Deg, 44.9f, 89f);
    }

    [Fact]
    public void FoodInSight_IsListedOnceUntilItLeavesTheArea()
    {
        Scene s = SceneBuilder.Build();
        Enemy bot = Alone(s);
        List<Food> seen = AIHandler(bot).DetectionAreaHandler.DetectedFoodInArea.FoodInArea;
        Food food = s.Food.First(f => f.FoodType == FoodManager.fType.Standart && f.gameObject.activeSelf);
        food.transform.position = bot.transform.position + new Vector3(6, 0, 0);

        Steps(1f);
        // Assert.Single with a value requires exactly one entry equal to the food, so repeated
        // sightings must not add duplicates.
        Assert.Single(seen, food);

        // Moving the food 30 units away must remove it from the list within half a second.
        food.transform.position = bot.transform.position + new Vector3(30, 0, 0);
        Steps(0.5f);
        Assert.DoesNotContain(food, seen);
    }

    [Fact]
    public void Shooting_AimScatterShrinksWithCountdown()
    {
        Scene s = SceneBuilder.Build();
        Enemy bot = Alone(s);
        bot.transform.position = s.Player.transform.position + new Vector3(5, 0, 0);
        // Stopping the agent keeps the range fixed at 5, so only the countdown changes the aim.
        AIHandler(bot).Agent.isStopped = true;
        bot.Weapon.Params = new Weapons.WeaponParams { ShootFrequency = 0 };

        var early = new List<Vector3>(); var middle = new List<Vector3>(); var late = new List<Vector3>();
        for (int frame = 0; frame < 250; frame++)
        {
            int shots = Shots(bot);
            Engine.Step();
            // Only frames where a shot was fired are sampled.
            if (Shots(bot) == shots) continue;
            // The countdown and offset are read after the shot. Each shot is bucketed as early
            // above 2, middle in (0,2], and late at 0 or below.
            float countdown = Field<float>(AIHandler(bot).ShootingHandler, "startShootingTime");
            Vector3 offset = Field<Vector3>(AIHandler(bot).ShootingHandler, "randomOffset");
            (countdown > 2 ? early : countdown > 0 ? middle : late).Add(offset);
        }
        // The spread is the largest absolute x or z offset in a bucket.
        float Spread(List<Vector3> l) => l.Max(o => Math.Max(Math.Abs(o.x), Math.Abs(o.z)));
        Assert.InRange(Spread(early), 3.5f, 7f);
        Assert.InRange(Spread(middle), 0.01f, 3.5f);
        // Once the countdown has run out, the aim has no scatter at all.
        Assert.Equal(0f, Spread(late));
    }

    [Theory]
    [InlineData(1f, false, false, "cemetery")]
    [InlineData(0.2f, false, false, "food")]
    [InlineData(0.2f, true, false, "rock")]
    [InlineData(1f, false, true, "walking")]
    public void IdleGoal_NearestFoodRockOrWalkingFood_CemeteryFoodOnlyWhenHealthy(float health, bool rock, bool walking, string expected)
    {
        Scene s = SceneBuilder.Build();
        Enemy bot = s.Enemies[0];
        DetectionAreaHandler d = AIHandler(bot).DetectionAreaHandler;
        Vector3 p = bot.transform.position;
        Food food = s.Food.First(f => f.FoodType == FoodManager.fType.Standart && f.gameObject.activeSelf);
        Food cemetery = s.Food.First(f => f.FoodType == FoodManager.fType.Cemetery);
        cemetery.gameObject.SetActive(true);
        // Food at 6 units, cemetery at 4, rock at 3 and the walking food at 2, so the nearest
        // candidate differs per row.
        food.transform.position = p + new Vector3(6, 0, 0);
        cemetery.transform.position = p + new Vector3(0, 0, 4);
        s.BuffRock.transform.position = p + new Vector3(0, 0, -3);
        s.Slider.transform.position = p + new Vector3(-2, 0, 0);

        // The detection lists are filled by hand, so only the chosen items are candidates.
        d.DetectedFoodInArea.FoodInArea.Clear();
        d.DetectedFoodInArea.FoodInArea.AddRange(new[] { food, cemetery });
        d.DetectedTrapInArea.BuffRockInArea.Clear();
        if (rock) d.DetectedTrapInArea.BuffRockInArea.Add(s.BuffRock);
        d.DetectedWalkingFoodInArea.WalkingFoodInArea.Clear();
        if (walking) d.DetectedWalkingFoodInArea.WalkingFoodInArea.Add(s.Slider);
        // Health is set as a fraction of maximum; the 0.2 rows leave the cemetery out of the
        // choice.
        bot.Health = health * bot.MaxHealth;

        SporeAI.Delegates.ChangeBotBehaviour(bot, Handler.BehaviourType.Idle, null);
        // ResetGoal comes before Update so the handler picks a new goal.
        AIHandler(bot).IdleBehaviourHandler.ResetGoal();
        AIHandler(bot).IdleBehaviourHandler.Update();

        if (expected == "cemetery")
        {
            // A healthy bot visits the cemetery on 71 of 100 rolls, else goes for the food.
            int n = 2000, visits = 0;
            for (int i = 0; i < n; i++)
            {
                AIHandler(bot).IdleBehaviourHandler.ResetGoal();
                AIHandler(bot).IdleBehaviourHandler.Update();
                if (AIHandler(bot).Agent.destination == cemetery.transform.position) visits++;
                else Assert.Equal(food.transform.position, AIHandler(bot).Agent.destination);
            }
            // A share of 0.71 with n = 2000 has a standard deviation near 0.01, so ±0.03 is about
            // three deviations.
            Assert.InRange(visits / (double)n, 0.68, 0.74);
            return;
        }
        if (expected == "walking")
        {
            Assert.True(AIHandler(bot).FollowHandler.IsAlreadyFollow(s.Slider));
            return;
        }
        Vector3 goal = expected == "cemetery" ? cemetery.transform.position : expected == "food" ? food.transform.position : s.BuffRock.transform.position;
        // With the rock present, it is the nearest item at 3 units and must be the goal; without
        // it, the food must be.
        Assert.Equal(goal, AIHandler(bot).Agent.destination);
    }

    [Theory]
    [InlineData(0.5f, 0.5f)]
    [InlineData(1f, 4f / 6)]
    public void RemoteAccuracyStep_ReachesSpawnedBots_CappedAtSixCategories(float remote, float expected)
    {
        Scene s = SceneBuilder.Build();
        RemoteSettings.SetFloat("Enemy_DecreaseAccuracyTimeForCategory", remote);
        // ForceUpdate raises Updated for listeners that are already subscribed.
        RemoteSettings.ForceUpdate();
        // Survive then shows the bots that were hidden when the update came.
        s.GameMode.SetGameMode(GameMode.eGameMode.Survive);
        GameManager.Link.StartGame();
        Engine.Step();
        // Every enemy, including those just shown, must carry the expected value to 3 decimal
        // places.
        Assert.All(s.Enemies, e => Assert.Equal(expected, AIHandler(e).ShootingHandler.DecreaseAccuracyTime, 3));
    }
}
