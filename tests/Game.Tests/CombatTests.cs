/*
 * Exercises combat on a freshly built scene: each test builds one through Round or SceneBuilder,
 * positions monsters with Place, and triggers hits by sending particle or collision messages
 * through Engine. It then checks health, status, animation triggers and spawned objects. Events
 * subscribes to the three static DelegatesManager monster events for the length of an action, so a
 * test can assert which events fired and in what order. Many tests end by requiring
 * Engine.Exceptions to be empty, so anything recorded there during the test fails it too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Weapons;
using Xunit;

/// <summary>
/// Combat and progress: damage and death, kills and levels, contact fights, grenades and guns,
/// a bot's death and respawn, the player's death.
/// </summary>
public class CombatTests
{
    /// <summary>
    /// Starts the game and steps once before swapping the bots' weapons, then steps again. Tests
    /// therefore begin in a running round where every bot holds a machine gun.
    /// </summary>
    static Scene Round()
    {
        Scene s = SceneBuilder.Build();
        GameManager.Link.StartGame();
        Engine.Step();
        // Bots draw their guns at random; a bullet gun hits what it touches.
        foreach (Enemy bot in s.Enemies)
            bot.Weapon.ChangeWeaponType(Weapons.WeaponsManager.eType.MachineGun, 0);
        Engine.Step();
        return s;
    }

    /// <summary>
    /// The second argument is z, not y: Place(p, 30, 2, 0) puts the monster at (30, 0, 2). Only the
    /// yaw about the vertical axis is set; yaw 0 faces +z and 180 faces -z.
    /// </summary>
    static void Place(Monster m, float x, float z, float yaw)
    {
        m.transform.position = new Vector3(x, 0, z);
        m.transform.eulerAngles = new Vector3(0, yaw, 0);
    }

    /// <summary>
    /// Delivers a hit as if a particle of the shooter's bullet trail touched the target, skipping
    /// aiming, travel and cooldown, so the outcome comes from the shooter's weapon as currently set
    /// up.
    /// </summary>
    static void Shoot(Monster shooter, Monster target)
    {
        Engine.SendParticleHit(shooter.Weapon.BulletsTrail, target.gameObject);
    }

    /// <summary>
    /// A weapon counts as shown when its MeshFilter holds a mesh; the death and respawn tests use
    /// this to see the weapon hidden and restored.
    /// </summary>
    static bool WeaponShown(Monster m)
    {
        return m.Weapon.GetComponent<MeshFilter>().mesh != null;
    }

    /// <summary>
    /// Runs the action while the three monster events are logged, in order.
    /// </summary>
    static List<string> Events(Action action)
    {
        List<string> log = new List<string>();
        // Names the killer when the reason is a Monster and otherwise uses the reason's text, so a
        // trap death logs "death Enemy0 Trap".
        Action<Monster, IDamageReason> death = (m, k) => log.Add("death " + m.name + " " + (k is Monster ? ((Monster)k).name : k.GetDamageReason()));
        Action<Monster, Monster> kill = (a, v) => log.Add("kill " + a.name + " " + v.name);
        Action<Monster, Monster, int> damage = (v, a, n) => log.Add("damage " + v.name);
        DelegatesManager.OnMonsterDeath += death;
        DelegatesManager.OnMonsterKillMonster += kill;
        DelegatesManager.OnMonsterTakeDamage += damage;
        // Unsubscribing in finally keeps these static handlers from logging into later tests even
        // when an assertion inside the action throws.
        try
        {
            action();
        }
        finally
        {
            DelegatesManager.OnMonsterDeath -= death;
            DelegatesManager.OnMonsterKillMonster -= kill;
            DelegatesManager.OnMonsterTakeDamage -= damage;
        }
        return log;
    }

    #region Jobs
    [Fact]
    public void ShotLowersHealthAndBarThenKillingBlowRaisesDeathOnce()
    {
        Scene s = Round();
        Enemy bot = s.Enemies[0];
        float damage = s.Player.Weapon.Params.Damage;
        bot.SetMaxHealth(100);
        bot.Health = 60;

        List<string> log = Events(() =>
        {
            Shoot(s.Player, bot);
            Assert.Equal(60 - damage, bot.Health);
            // The fill is health over max health, compared to three decimals; with a damage of 25
            // it would read 35 / 100 = 0.35.
            Assert.Equal((60 - damage) / 100, ((MonsterStatusBar)bot.StatusBar).HealthBar.fillAmount, 3);
            for (int i = 0; i < 4; i++)
                Shoot(s.Player, bot);
        });

        // Five shots give three damage entries. The first two only hurt; the third kills and
        // raises death and kill before its own damage event; the two shots on the dead bot raise
        // nothing. With 60 health this holds only while 20 <= damage < 30.
        Assert.Equal(new[] { "damage Enemy0", "damage Enemy0", "death Enemy0 Player", "kill Player Enemy0", "damage Enemy0" }, log);
        // The dead bot's status bar is hidden.
        Assert.False(((MonsterStatusBar)bot.StatusBar).gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void KillByPlayerGivesExperienceAndShowsLevelPopup()
    {
        Scene s = Round();
        Enemy bot = s.Enemies[0];
        bot.Level = 7;
        bot.Health = 1;

        Shoot(s.Player, bot);

        // From level 1, the experience for a level-7 kill must reach the level-2 threshold of 12
        // but stay under level 3's 39, giving exactly one level and one point; changing
        // ExpForKillEnemy can break these numbers.
        Assert.Equal(GameConstants.ExpForKillEnemy(7, 1), s.Player.PlayerData.GetPlayerExp());
        Assert.Equal(2, s.Player.GetPlayerLevel());
        Assert.Equal(1, s.Player.PlayerData.GetPlayerLVLPoints());
        Assert.True(s.Player.PopUpCurrency.IconLVL.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HeadOnContactHitsBothAtMostEvery08Seconds()
    {
        Scene s = Round();
        Player p = s.Player;
        Enemy bot = s.Enemies[0];
        Place(p, 0, 0, 0);
        // The bot is 1.5 ahead of the player and facing -z, so the two face each other.
        Place(bot, 0, 1.5f, 180);

        Engine.SendCollisionStay(bot.gameObject, p.gameObject);
        float playerHealth = p.Health, botHealth = bot.Health;
        Assert.True(playerHealth < 100 && botHealth < bot.GetMaxHealth());

        // Each contact message counts one physics step (0.02 s) off the delay.
        for (int i = 0; i < 39; i++)
            Engine.SendCollisionStay(bot.gameObject, p.gameObject);
        // After the first hit, 39 messages make 0.78 s, under the delay, so no new damage. Three
        // more bring it to 0.84 s, and both are hit again.
        Assert.Equal(playerHealth, p.Health);
        for (int i = 0; i < 3; i++)
            Engine.SendCollisionStay(bot.gameObject, p.gameObject);
        Assert.True(p.Health < playerHealth && bot.Health < botHealth);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GrenadeDamagesEveryMonsterInTheBlastZoneButTheShooter()
    {
        Scene s = Round();
        Player p = s.Player;
        p.Weapon.ChangeWeaponType(WeaponsManager.eType.GrenadeLauncher, 0);
        Engine.Step();
        Enemy near = s.Enemies[0], edge = s.Enemies[1], far = s.Enemies[2];
        Place(p, 30, 2, 0);
        Place(near, 30, 0, 0);
        Place(edge, 33, 0, 0);
        Place(far, 40, 0, 0);
        float nearHealth = near.Health, edgeHealth = edge.Health, farHealth = far.Health;

        // The player stands at (30, 0, 2), two units from the blast point (30, 0, 0); edge is 3
        // units away and far 10. Full player health shows the shooter is excluded, and edge's loss
        // shows the zone reaches at least 3 units.
        p.Weapon.BulletsTrail.Emit(new Vector3(30, 0, 0));
        Shoot(p, near);

        Assert.Equal(nearHealth - p.Weapon.Params.Damage, near.Health);
        Assert.Equal(edgeHealth - p.Weapon.Params.Damage, edge.Health);
        Assert.Equal(farHealth, far.Health);
        Assert.Equal(100, p.Health);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void KilledBotPlaysDeathThenHidesDropsRemainsAndRespawns()
    {
        Scene s = Round();
        Player p = s.Player;
        Enemy bot = s.Enemies[0];
        Place(bot, 10, 20, 0);
        bot.Health = 1;

        Shoot(p, bot);

        // These checks run before any Step, so stopping, the Death trigger, ignored collision and
        // the hidden weapon must all follow from the hit itself.
        Assert.True(bot.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped);
        Assert.Equal("Death", bot.animator.Triggers[bot.animator.Triggers.Count - 1]);
        Assert.True(Physics.GetIgnoreCollision(p.Collider, bot.Collider));
        Assert.False(WeaponShown(bot));

        // One step must be enough for the death effect, the dropped remains and the respawn.
        Engine.Step();

        // Reads the private _poolEffects array, indexed by EffectsManager.eType. If the field is
        // renamed or made static, GetField returns null and this line throws.
        var pools = (List<ParticleSystem>[])typeof(EffectsManager).GetField("_poolEffects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(EffectsManager.Link);
        // Effect and remains are expected at the death spot (10, 0, 20), while the respawned bot
        // itself must be elsewhere.
        Assert.Contains(pools[(int)EffectsManager.eType.Death], e => e.isPlaying && e.transform.position == new Vector3(10, 0, 20));
        Assert.Contains(s.Food, f => f.gameObject.activeSelf && f.FoodType == FoodManager.fType.MonsterRemains && f.transform.position == new Vector3(10, 0, 20));
        Assert.Equal(Monster.eMonsterStatus.Alive, bot.MonsterStatus);
        Assert.True(bot.Health > 0);
        Assert.NotEqual(new Vector3(10, 0, 20), bot.transform.position);
        Assert.False(Physics.GetIgnoreCollision(p.Collider, bot.Collider));
        Assert.True(WeaponShown(bot) && bot.Skin.Body.sharedMesh != null);
        Assert.Contains(((MonsterStatusBar)bot.StatusBar).NickName.text, s.EnemyManager.EnemyNames);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayerKilledByBotGoesInactiveWithWeaponHidden()
    {
        Scene s = Round();
        s.Player.Health = 1;

        // One machine-gun hit on a player with 1 health ends the game with the bots' message.
        Shoot(s.Enemies[0], s.Player);

        Assert.False(s.Player.gameObject.activeSelf);
        Assert.False(WeaponShown(s.Player));
        Assert.Equal(Monster.eMonsterStatus.Death, s.Player.MonsterStatus);
        Assert.Equal("Enemies have got you", s.GameManager.GameOverText.text);
        Assert.Empty(Engine.Exceptions);
    }
    #endregion

    #region Rules
    [Theory]
    [InlineData("GodMode")]
    [InlineData("Invulnerability")]
    [InlineData("DeadAttacker")]
    public void BlockedHitLeavesHealthAndRaisesNoEvent(string block)
    {
        Scene s = Round();
        Enemy bot = s.Enemies[0];
        // Each case blocks the hit differently: a buff on the player, a player ability, or an
        // attacker already marked dead. The hit is still sent, yet health stays at 100 and not
        // even the damage event is raised.
        if (block == "GodMode")
            s.Player.Buffs.ActivateBuff(Buffs.BuffsTypes.GodMode);
        else if (block == "Invulnerability")
            s.Player.Abilities.UseAbility(Abilities.eType.Invulnerability);
        else
            bot.MonsterStatus = Monster.eMonsterStatus.Death;

        List<string> log = Events(() => Shoot(bot, s.Player));

        Assert.Equal(100, s.Player.Health);
        Assert.Empty(log);
    }

    [Fact]
    public void ZeroHealthOutsideGameRaisesOnlyTheDamageEvent()
    {
        // Without StartGame, health can reach zero and the damage event fires, but no death, kill
        // or Death trigger follows.
        Scene s = SceneBuilder.Build();
        Enemy bot = s.Enemies[0];
        bot.Health = 1;

        List<string> log = Events(() => Shoot(s.Player, bot));

        Assert.Equal(new[] { "damage Enemy0" }, log);
        Assert.Equal(Monster.eMonsterStatus.Alive, bot.MonsterStatus);
        Assert.DoesNotContain("Death", bot.animator.Triggers);
    }

    [Fact]
    public void BotKilledByNoMonsterGetsTheReasonDropsNoRemainsAndRespawns()
    {
        Scene s = Round();
        Enemy bot = s.Enemies[0];
        bot.Health = 1;

        // A null attacker with a text reason: the death event carries the reason text and comes
        // before the damage event, and no kill event is raised.
        List<string> log = Events(() => bot.TakeDamage(5, null, new TextDamageReason("Trap", "Trap")));
        Engine.Step();

        Assert.Equal(new[] { "death Enemy0 Trap", "damage Enemy0" }, log);
        Assert.Contains("Death", bot.animator.Triggers);
        // Unlike the shot kill, no remains drop for this death, yet one Step still brings the bot
        // back alive.
        Assert.DoesNotContain(s.Food, f => f.gameObject.activeSelf && f.FoodType == FoodManager.fType.MonsterRemains);
        Assert.Equal(Monster.eMonsterStatus.Alive, bot.MonsterStatus);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WormEatsBotWhichRespawnsAtOnceWithItsWeapon()
    {
        Scene s = Round();
        Enemy bot = s.Enemies[0];
        Vector3 before = bot.transform.position;

        // The worm's collision removes the bot without a Death trigger and respawns it within the
        // same call, with no Step between.
        Engine.SendCollisionEnter(s.Worm.gameObject, bot.gameObject);

        Assert.DoesNotContain("Death", bot.animator.Triggers);
        Assert.Equal(Monster.eMonsterStatus.Alive, bot.MonsterStatus);
        Assert.NotEqual(before, bot.transform.position);
        Assert.True(WeaponShown(bot));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WormKillsThePlayerOnlyInGame()
    {
        Scene s = SceneBuilder.Build();
        // Before StartGame the worm's contact leaves the player active; the same contact once the
        // round runs kills the player and ends the game.
        Engine.SendCollisionEnter(s.Worm.gameObject, s.Player.gameObject);
        Assert.True(s.Player.gameObject.activeSelf);

        GameManager.Link.StartGame();
        Engine.Step();
        Engine.SendCollisionEnter(s.Worm.gameObject, s.Player.gameObject);

        Assert.False(s.Player.gameObject.activeSelf);
        Assert.Equal(GameManager.eGameStatus.GameOver, GameManager.Link.GetGameStatus());
        Assert.Equal("Sand worm has killed you!", s.GameManager.GameOverText.text);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Player at the origin facing +z; the bot 1.5 ahead or behind, facing +z or -z.
    /// </summary>
    [Theory]
    [InlineData(-1.5f, 0f, false, true, false)]   // bot charges the player from behind
    [InlineData(1.5f, 0f, false, false, true)]    // player charges the bot from behind
    [InlineData(1.5f, 180f, true, false, true)]   // head-on, but a frozen bot deals nothing
    public void PlayerBotContactHitsByTheRules(float botZ, float botYaw, bool frozen, bool playerHit, bool botHit)
    {
        Scene s = Round();
        Enemy bot = s.Enemies[0];
        Place(s.Player, 0, 0, 0);
        Place(bot, 0, botZ, botYaw);
        if (frozen)
            bot.Freeze();
        float botHealth = bot.Health;

        // A monster deals damage when it faces the other. From behind, only the one in front is
        // hit; head-on, both are. A frozen bot deals nothing but is still hit.
        Engine.SendCollisionStay(bot.gameObject, s.Player.gameObject);

        Assert.Equal(playerHit, s.Player.Health < 100);
        Assert.Equal(botHit, bot.Health < botHealth);
    }

    [Theory]
    [InlineData(180f, true)]
    [InlineData(0f, false)]
    public void BotBotContactHitsBothHeadOnOnlyTheFrontOneFromBehind(float frontYaw, bool backHit)
    {
        Scene s = Round();
        Enemy back = s.Enemies[0], front = s.Enemies[1];
        Place(back, 0, 30, 0);
        Place(front, 0, 31.5f, frontYaw);
        float backHealth = back.Health, frontHealth = front.Health;

        // Back, at z 30, faces +z toward front at 31.5. Front either faces back (yaw 180, both
        // hit) or away (yaw 0, only front hit).
        Engine.SendCollisionStay(back.gameObject, front.gameObject);

        Assert.True(front.Health < frontHealth);
        Assert.Equal(backHit, back.Health < backHealth);
    }

    [Fact]
    public void GunDamagesOnlyWhatItHitsAndTheRunner()
    {
        Scene s = Round();
        Enemy hit = s.Enemies[0], beside = s.Enemies[1];
        Place(hit, 30, 0, 0);
        Place(beside, 31, 0, 0);
        float besideHealth = beside.Health, runnerHealth = s.Runner.Health;

        // Beside stands one unit from the hit bot yet keeps its health, unlike the grenade's
        // blast, and the runner takes exactly the weapon's damage.
        Shoot(s.Player, hit);
        Engine.SendParticleHit(s.Player.Weapon.BulletsTrail, s.Runner.gameObject);

        Assert.Equal(besideHealth, beside.Health);
        Assert.Equal(runnerHealth - s.Player.Weapon.Params.Damage, s.Runner.Health);
    }

    [Fact]
    public void LevelFollowsNeedExpAndEachNewLevelGivesAPoint()
    {
        Scene s = Round();
        Player p = s.Player;
        // Thresholds are cumulative totals. 11 stays at level 1, and one more reaches 12 for level
        // 2. Adding 72 makes 84, passing 39 and 84 in one call: level 4 and two more points, three
        // in all.
        Assert.Equal(new[] { 12, 39, 84 }, new[] { p.GetNeedExpForLevel(1), p.GetNeedExpForLevel(2), p.GetNeedExpForLevel(3) });

        Assert.False(p.PlayerData.AddPlayerExp(11));
        Assert.Equal(1, p.GetPlayerLevel());
        Assert.True(p.PlayerData.AddPlayerExp(1));
        Assert.Equal(2, p.GetPlayerLevel());
        Assert.True(p.PlayerData.AddPlayerExp(72));
        Assert.Equal(4, p.GetPlayerLevel());
        Assert.Equal(3, p.PlayerData.GetPlayerLVLPoints());
        Assert.Equal(3, p.PlayerData.GetReceivedLVLPoints());
    }

    [Fact]
    public void KillByABotGivesThePlayerNoExperience()
    {
        Scene s = Round();
        s.Enemies[1].Health = 1;

        // A bot-on-bot kill adds nothing to the player's experience, which starts at zero in a
        // fresh round.
        Shoot(s.Enemies[0], s.Enemies[1]);

        Assert.Equal(0, s.Player.PlayerData.GetPlayerExp());
    }

    [Fact]
    public void HitSoundOfThePlayerPlaysOnlyWhileSoundIsOn()
    {
        Scene s = Round();
        // The counts checked are totals across both shots: none while Settings_Sound is 0, exactly
        // one after the shot with it set to 1.
        List<AudioClip> played = AudioManager.Link.sourceSound.Played;

        PlayerPrefs.SetInt("Settings_Sound", 0);
        Shoot(s.Enemies[0], s.Player);
        Assert.Empty(played);

        PlayerPrefs.SetInt("Settings_Sound", 1);
        Shoot(s.Enemies[0], s.Player);
        Assert.Single(played);
    }
    #endregion
}
