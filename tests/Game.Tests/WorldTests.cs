/*
 * Builds a scene for a game mode, then drives it frame by frame through Engine.Step and synthetic
 * trigger, collision and particle events, checking the results in PlayerPrefs counters, health,
 * buffs and positions. Every test calls Play first, which replaces the shared static player P, so
 * the helpers and assertions all read the player of the scene just built. Many tests end by
 * requiring Engine.Exceptions to be empty, so an error thrown during any frame fails them even
 * when the gameplay checks pass.
 */
using System.Linq;
using UnityEngine;
using CnControls;
using Xunit;
using Mode = GameMode.eGameMode;
using BT = Buffs.BuffsTypes;
using Sat = Satellites.Satellites;
using AT = Abilities.eType;
using FT = FoodManager.fType;

public class WorldTests
{
    /// <summary>
    /// Reassigned by every Play call; reading it before Play in a test gives the previous test's
    /// player.
    /// </summary>
    static Player P;

    /// <summary>
    /// With start false the round is not started, so tests can buy satellites first and call
    /// StartGame themselves; otherwise one frame is stepped so start-of-round work has run before
    /// any assertion.
    /// </summary>
    static Scene Play(Mode mode = Mode.Classic, bool start = true)
    {
        Scene s = SceneBuilder.Build(mode);
        P = s.Player;
        if (start)
        {
            GameManager.Link.StartGame();
            Engine.Step();
        }
        return s;
    }

    /// <summary>
    /// At the default 0.02 s a frame, 50 steps are one second and 3000 steps are one minute.
    /// </summary>
    static void Steps(int n, float dt = 0.02f) { for (int i = 0; i < n; i++) Engine.Step(dt); }

    // Long waits go undisturbed by the other bots.
    static void KeepBots(Scene s, int count) { foreach (Enemy e in s.Enemies.Skip(count)) e.gameObject.SetActive(false); }

    /// <summary>
    /// Tests read "Data_DNA" as the spendable balance, "Data_GotDNAperRound" as the round total and
    /// "Data_LVLPoints" as level points.
    /// </summary>
    static int Get(string key) => PlayerPrefs.GetInt(key);
    /// <summary>
    /// First throws if no active standard food exists, so tests using it need a scene that spawns
    /// some.
    /// </summary>
    static Food Standard(Scene s) => s.Food.First(f => f.FoodType == FT.Standart && f.gameObject.activeSelf);
    static int Remains(Scene s) => s.Food.Count(f => f.FoodType == FT.MonsterRemains && f.gameObject.activeSelf);
    /// <summary>
    /// Horizontal distance only: (3, 5, 4) against the origin gives 5, because height is dropped.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, 0, a.z - b.z).magnitude;

    [Fact]
    public void EatingFood_PaysHealsPlaysEffectAndRespawns()
    {
        Scene s = Play();
        P.TakeDamage(20);
        Food food = Standard(s);
        Vector3 spot = food.transform.position;
        Engine.SendTrigger(food.gameObject, P.gameObject);
        Assert.Equal(5, Get("Data_DNA"));
        // The expected 85 combines the 20 damage taken above with the heal from eating.
        Assert.Equal(85, P.GetHealth());
        Assert.Single(AudioManager.Link.sourceSound.Played);
        // The query is lazy; GetEatFoodEffect is only called, PoolSize times, when Assert.Single
        // enumerates it.
        var effects = Enumerable.Range(0, EffectsManager.Link.PoolSize).Select(_ => EffectsManager.Link.GetEatFoodEffect());
        Assert.Single(effects, p => p.isPlaying && Flat(p.transform.position, spot) < 0.01f);
        // A moved position shows the food respawned rather than staying put.
        Assert.NotEqual(spot, food.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WalkingFood_FleesIsEatenAndDropsRemainsWhenShot()
    {
        Scene s = Play();
        KeepBots(s, 1);
        Enemy bot = s.Enemies[0];
        bot.Freeze(100);
        WalkingFood.Slider slider = s.Slider;
        Vector3 start = slider.transform.position;
        // The bot is put back 3 units along +x before every frame, so the slider keeps a fixed
        // threat to flee from toward -x.
        for (int i = 0; i < 50; i++)
        {
            bot.transform.position = start + new Vector3(3, 0, 0);
            Engine.Step();
        }
        Assert.True(slider.transform.position.x < start.x - 0.5f);
        // Half health leaves room for RewardHP to show up as a gain.
        bot.SetHealth(bot.GetMaxHealth() / 2);
        float health = bot.GetHealth();
        Engine.SendCollisionEnter(slider.gameObject, bot.gameObject);
        Assert.Equal(health + slider.RewardHP, bot.GetHealth());
        Assert.True(Flat(slider.transform.position, start) > 5);
        // Three hits should leave 225; against the 300 the runner respawns with, that is 75 %,
        // which crosses one threshold and drops exactly one remains.
        for (int i = 0; i < 3; i++) Engine.SendParticleHit(P.Weapon.BulletsTrail, s.Runner.gameObject);
        Assert.Equal(225, s.Runner.Health);
        Assert.Equal(1, Remains(s));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuffRock_BuffLastsItsDurationThenEnds()
    {
        Scene s = Play();
        KeepBots(s, 0);
        Random.InitState(0); // the rock draws IncSpeed
        Engine.SendTrigger(s.BuffRock.gameObject, P.gameObject);
        Assert.True(P.Buffs.IsBuffActive(BT.IncSpeed));
        // 7 * 1.4 = 9.8, the same boosted speed the Acceleration case expects below.
        Assert.Equal(7 * 1.4f, P.GetActualSpeed(), 3);
        Assert.False(s.BuffRock.isActive);
        Assert.False(s.BuffRock.Visual.activeSelf);
        // 95 steps of 0.1 s is 9.5 s, still buffed; 10 more reach 10.5 s, by which the buff must
        // end, so its duration lies between the two.
        Steps(95, 0.1f);
        Assert.True(P.Buffs.IsBuffActive(BT.IncSpeed));
        Steps(10, 0.1f);
        Assert.False(P.Buffs.IsBuffActive(BT.IncSpeed));
        Assert.Equal(7, P.GetActualSpeed(), 3);
        Assert.True(s.BuffRock.isActive);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BotsStayOnTheFieldForAMinute_WallsStopThePlayerWhoStillMovesAlongThem()
    {
        Scene s = Play();
        // 3000 frames is 60 s; each bot must stay within 49.5 of the centre on both axes.
        Steps(3000);
        Assert.All(s.Enemies, e => Assert.True(System.Math.Abs(e.transform.position.x) <= 49.5f && System.Math.Abs(e.transform.position.z) <= 49.5f));

        CnInputManager.SetAxis("Horizontal", 1);
        // 1000 frames (20 s) of holding right must leave the player pressed against the wall,
        // between 48.5 and 49.
        Steps(1000);
        Vector3 atWall = P.transform.position;
        Assert.InRange(atWall.x, 48.5f, 49f);
        CnInputManager.SetAxis("Horizontal", 0);
        CnInputManager.SetAxis("Vertical", 1);
        Steps(50);
        // Exact x equality while z gains more than 1 in one second shows the player slides along
        // the wall instead of sticking to it.
        Assert.Equal(atWall.x, P.transform.position.x);
        Assert.True(P.transform.position.z > atWall.z + 1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Traps_WormKillsBotAndCemeteryHurtsAndRestocks()
    {
        Scene s = Play();
        KeepBots(s, 2);
        Enemy bot = s.Enemies[0];
        Vector3 was = bot.transform.position;
        // The worm relocates the bot without killing it: status stays Alive but its position
        // changes.
        Engine.SendCollisionEnter(s.Worm.gameObject, bot.gameObject);
        Assert.Equal(Monster.eMonsterStatus.Alive, bot.MonsterStatus);
        Assert.NotEqual(was, bot.transform.position);
        Enemy other = s.Enemies[1];
        float health = other.GetHealth();
        Food eaten = s.Cemetery.FoodInZone[0];
        // Eating one zone food first leaves the cemetery short, which the restock check below
        // depends on.
        Engine.SendTrigger(eaten.gameObject, other.gameObject);
        for (int i = 0; i < 100; i++)
        {
            other.transform.position = s.Cemetery.transform.position;
            Engine.Step();
        }
        Assert.True(other.GetHealth() < health);
        Assert.True(other.Buffs.IsBuffActive(BT.TakeDamage));
        // 200 more frames (4 s) must refill the zone to 10 active foods.
        Steps(200);
        Assert.Equal(10, s.Cemetery.FoodInZone.Count(f => f.gameObject.activeSelf));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Abilities_ButtonUsesBoughtAbilityForItsTimeThenCoolsDown()
    {
        Scene s = Play();
        KeepBots(s, 0);
        MI_MenuGame button = MI_Menu.Link.GetComponentInChildren<MI_MenuGame>();
        // Nothing has been bought yet, so the click leaves damage at 20.
        button.OnClickAbility();
        Assert.Equal(20, P.GetDamageFromImprove());
        PlayerPrefs.SetInt("Data_DNA", 500);
        P.Abilities.BuyAbility(AT.Strengthening);
        button.OnClickAbility();
        Assert.Equal(40, P.GetDamageFromImprove());
        // 6.1 s later the ability must have ended, and an immediate click does nothing while it
        // cools down.
        Steps(61, 0.1f);
        Assert.Equal(20, P.GetDamageFromImprove());
        button.OnClickAbility();
        Assert.Equal(20, P.GetDamageFromImprove());
        // After 50 more seconds the cooldown is over and the click works again.
        Steps(500, 0.1f);
        button.OnClickAbility();
        Assert.Equal(40, P.GetDamageFromImprove());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Quest_FivePlatformsCompleteTheQuestAndItRestarts()
    {
        Scene s = Play(Mode.Quest);
        PlayerQuest q = s.Quest;
        Assert.All(q.PoolFirstPlatforms, p => Assert.True(p.activeSelf));
        Engine.SendTrigger(q.PoolFirstPlatforms[2], P.gameObject);
        // Each stage is checked before its platform is triggered: 10 from the first platform, then
        // 20, 30 and 40 as quest platforms are reached, with one active platform at a time.
        for (int stage = 0; stage < 4; stage++)
        {
            Assert.Equal(10 * (stage + 1), Get("Data_DNA"));
            Assert.True(q.PlayerArrow.activeSelf);
            Assert.Single(q.PoolFirstPlatforms.Concat(q.PoolQuestPlatforms), p => p.activeSelf);
            Engine.Step();
            Engine.SendTrigger(q.PoolQuestPlatforms[stage], P.gameObject);
        }
        // The fourth quest platform adds 100 on top of 40, and one level point.
        Assert.Equal(140, Get("Data_DNA"));
        Assert.Equal(1, Get("Data_LVLPoints"));
        Assert.All(s.Enemies, e => Assert.Equal(FreezeStatus.StatusType.Freezed, e.MonsterFreeze));
        // 31 s later the quest has restarted with all first platforms active again.
        Steps(310, 0.1f);
        Assert.All(q.PoolFirstPlatforms, p => Assert.True(p.activeSelf));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Satellite_FollowsPlayerAndHitsNearestMonster()
    {
        Scene s = Play(start: false);
        PlayerPrefs.SetInt("Data_DNA", 2000);
        PlayerPrefs.SetInt("Data_LVLPoints", 2);
        P.Satellites.BuySatellite(Sat.eType.Techno_Disciple);
        GameManager.Link.StartGame();
        KeepBots(s, 1);
        Satellites.Handler satellite = P.Satellites.PlayerSatellite;
        Enemy bot = s.Enemies[0];
        bot.Freeze(100);
        float health = bot.GetHealth();
        // 490 frames is 9.8 s with the bot held at (5, 0, 5) from the player, about 7.07 away; no
        // hit must land yet.
        for (int i = 0; i < 490; i++)
        {
            bot.transform.position = P.transform.position + new Vector3(5, 0, 5);
            Engine.Step();
        }
        Assert.True(Flat(satellite.transform.position, P.transform.position) < 4.1f);
        Assert.Equal(health, bot.GetHealth());
        Steps(50);
        // One more second must cost the bot exactly 20 * 0.2 = 4 health.
        Assert.Equal(health - 20 * 0.2f, bot.GetHealth(), 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(Mode.Classic, false, false, false, 5, 5)]
    [InlineData(Mode.Classic, false, true, false, 10, 10)]
    [InlineData(Mode.Classic, false, false, true, 10, 10)]
    [InlineData(Mode.Classic, false, true, true, 20, 20)]
    [InlineData(Mode.Scavenger, true, false, false, 0, 7)]
    [InlineData(Mode.Survive, true, true, false, 0, 30)]
    public void Food_DnaByModeAndMultipliers(Mode mode, bool remains, bool mulBuff, bool doubleDna, int balance, int round)
    {
        Scene s = Play(mode);
        Food food = Standard(s);
        if (remains)
        {
            food.FoodType = FT.MonsterRemains;
            food.AddsDNA = 15;
        }
        if (mulBuff) P.Buffs.ActivateBuff(BT.MulDNA);
        if (doubleDna) P.Abilities.UseAbility(AT.Double_DNA);
        Engine.SendTrigger(food.gameObject, P.gameObject);
        Assert.Equal(balance, Get("Data_DNA"));
        Assert.Equal(round, Get("Data_GotDNAperRound"));
        Assert.Equal(!remains, food.gameObject.activeSelf);
    }

    [Fact]
    public void WalkingFood_DnaMultipliesAndGoesToRoundOutsideClassic()
    {
        Scene s = Play(Mode.Survive);
        P.Buffs.ActivateBuff(BT.MulDNA);
        P.Abilities.UseAbility(AT.Double_DNA);
        Engine.SendCollisionEnter(s.Runner.gameObject, P.gameObject);
        // Both multipliers are on and the whole 80 goes to the round total, none to the balance.
        Assert.Equal(0, Get("Data_DNA"));
        Assert.Equal(80, Get("Data_GotDNAperRound"));
    }

    [Fact]
    public void Food_BotEatsButDeadBotDoesNot()
    {
        Scene s = Play();
        Enemy bot = s.Enemies[0];
        bot.TakeDamage(10);
        float health = bot.GetHealth();
        Food food = Standard(s);
        Vector3 spot = food.transform.position;
        Engine.SendTrigger(food.gameObject, bot.gameObject);
        Assert.Equal(health + 5, bot.GetHealth());
        Assert.NotEqual(spot, food.transform.position);
        // A dead bot must neither heal nor move the food.
        bot.MonsterStatus = Monster.eMonsterStatus.Death;
        spot = food.transform.position;
        Engine.SendTrigger(food.gameObject, bot.gameObject);
        Assert.Equal(health + 5, bot.GetHealth());
        Assert.Equal(spot, food.transform.position);
    }

    [Fact]
    public void Runner_RemainsAtEachThresholdOncePerLife()
    {
        Scene s = Play();
        WalkingFood.Runner runner = s.Runner;
        runner.TakeDamage(61); // 80 %
        runner.TakeDamage(30); // 70 %
        Assert.Equal(1, Remains(s));
        // 300 - 61 - 30 - 195 leaves 14, which is 4.7 % of 300.
        runner.TakeDamage(195); // 4.7 %: 60, 40, 20 and three at 5
        Assert.Equal(7, Remains(s));
        // The last 14 points kill the runner; after respawning at 300, another 61 drops one more
        // remains, so each threshold is paid once per life.
        runner.TakeDamage(14); // dies, respawns
        Assert.Equal(300, runner.Health);
        runner.TakeDamage(61);
        Assert.Equal(8, Remains(s));
    }

    [Fact]
    public void Buffs_BotsOnlyGetDecelerationAndTakeDamage()
    {
        Scene s = Play();
        Enemy bot = s.Enemies[0];
        float speed = bot.GetActualSpeed();
        foreach (BT type in System.Enum.GetValues(typeof(BT)))
            bot.Buffs.ActivateBuff(type);
        // Every buff type is activated, but only the last two flags stay set on a bot, and speed
        // drops to 40 %.
        Assert.Equal(new[] { false, false, false, false, false, true, true }, bot.Buffs.BuffID);
        Assert.Equal(speed * 0.4f, bot.GetActualSpeed(), 3);
    }

    [Fact]
    public void BonusDna_PaysPlayerBuffsBonus_AlsoInARoundAfterADeath()
    {
        Scene s = Play();
        P.Buffs.ActivateBuff(BT.BonusDNA);
        // The bonus is paid at once and leaves no active buff behind.
        Assert.Equal(50, Get("Data_DNA"));
        Assert.False(P.Buffs.IsBuffActive(BT.BonusDNA));

        // Dying, waiting 10 frames and starting a new round must not stop the bonus from paying
        // again.
        P.TakeDamage(1000, s.Enemies[0]);
        Steps(10);
        GameManager.Link.StartGame();
        Engine.Step();
        P.Buffs.ActivateBuff(BT.BonusDNA);
        Assert.Equal(100, Get("Data_DNA"));
    }

    [Theory]
    [InlineData(AT.Strengthening, null, 40, 7, 70)]
    [InlineData(AT.Acceleration, null, 20, 9.8f, 70)]
    [InlineData(null, BT.IncDamage, 40, 7, 70)]
    public void AbilityOrBuff_ChangesItsStat(AT? ability, BT? buff, float damage, float speed, float health)
    {
        Play();
        if (ability != null) P.Abilities.UseAbility(ability.Value);
        if (buff != null) P.Buffs.ActivateBuff(buff.Value);
        P.TakeDamage(30);
        Assert.Equal(damage, P.GetDamageFromImprove(), 3);
        Assert.Equal(speed, P.GetActualSpeed(), 3);
        Assert.Equal(health, P.GetHealth());
    }

    [Fact]
    public void Cemetery_BotDyingThereDropsRemains()
    {
        Scene s = Play();
        KeepBots(s, 1);
        Enemy bot = s.Enemies[0];
        bot.Freeze(100);
        bot.SetHealth(1);
        // At most 30 frames in the cemetery, stopping once the bot is dead; the extra step lets
        // the drop appear.
        for (int i = 0; i < 30 && bot.MonsterStatus != Monster.eMonsterStatus.Death; i++)
        {
            bot.transform.position = s.Cemetery.transform.position;
            Engine.Step();
        }
        Engine.Step();
        Assert.Equal(1, Remains(s));
    }

    [Fact]
    public void Satellite_BuyNeedsLevelPointsThenIsBoughtSelectedAndSaved()
    {
        Play(start: false);
        Sat sat = P.Satellites;
        PlayerPrefs.SetInt("Data_DNA", 3000);
        // Without level points the purchase fails: no satellite and DNA unchanged.
        sat.BuySatellite(Sat.eType.Divine_Companion);
        GameManager.Link.StartGame();
        Assert.Null(sat.PlayerSatellite);
        Assert.Equal(3000, Get("Data_DNA"));
        PlayerPrefs.SetInt("Data_LVLPoints", 3);
        sat.BuySatellite(Sat.eType.Divine_Companion);
        // With 3 level points the purchase takes all 3000 DNA and records status and selection
        // under index 2.
        Assert.Equal(0, Get("Data_DNA"));
        Assert.Equal(Sat.eType.Divine_Companion, sat.GetSelectedSatellite());
        Assert.Equal(1, Get("Satellite_Status_2"));
        Assert.Equal(2, Get("Satellite_Selected"));
    }
}
