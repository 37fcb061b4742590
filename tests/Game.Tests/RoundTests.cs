/*
 * Drives whole rounds through GameManager and the CnControls sticks. Scenes come from
 * SceneBuilder, and stick axes are set with CnInputManager.SetAxis and take effect over
 * Engine.Step, each step counted as 0.02 s in the expected numbers. Round DNA is staged in the
 * Data_GotDNAperRound PlayerPrefs key after the round starts, since starting zeroes it. The tests
 * then check how much of it reaches the player's DNA on death or win in each game mode. ActiveBot
 * picks an attacker, and Walk measures movement.
 */
using System.Linq;
using UnityEngine;
using CnControls;
using Xunit;

/// <summary>
/// A round starts from the menu, the sticks move, aim and shoot, and the round ends.
/// </summary>
public class RoundTests
{
    /// <summary>
    /// Builds a scene for the mode and steps once after StartGame, so the round is already in Game
    /// status when the test begins.
    /// </summary>
    static Scene Play(GameMode.eGameMode mode = GameMode.eGameMode.Classic)
    {
        Scene scene = SceneBuilder.Build(mode);
        scene.GameManager.StartGame();
        Engine.Step();
        return scene;
    }

    /// <summary>
    /// Picks the first enemy whose object is active; First throws when none is, failing the test.
    /// </summary>
    static Enemy ActiveBot(Scene scene)
    {
        return scene.Enemies.First(e => e.gameObject.activeSelf);
    }

    [Fact]
    public void StartGame_SpawnsPlayerBotsAndFood_AndRaisesNewGame()
    {
        Scene scene = SceneBuilder.Build();
        Player player = scene.Player;
        // The menu's mode button: the bots were spawned for Classic at load.
        scene.GameMode.SetGameMode(GameMode.eGameMode.Survive);
        bool raised = false;
        System.Action onNewGame = () => raised = true;
        DelegatesManager.OnNewGameStarted += onNewGame;
        // A max-health upgrade bought in the store and a hit taken in the menu.
        player.ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.MaxHealth, 4);
        player.TakeDamage(30);
        // A leftover per-round DNA value that starting the round must clear to zero.
        PlayerPrefs.SetInt("Data_GotDNAperRound", 70);
        Assert.Equal(GameManager.eGameStatus.Menu, scene.GameManager.GetGameStatus());

        scene.GameManager.StartGame();
        Engine.Step();
        DelegatesManager.OnNewGameStarted -= onNewGame;

        Assert.Equal(GameManager.eGameStatus.Game, scene.GameManager.GetGameStatus());
        Assert.True(raised);
        Assert.Equal(0, PlayerPrefs.GetInt("Data_GotDNAperRound"));
        // Max health above 100 comes from the upgrade, and health is refilled to it despite the 30
        // damage taken in the menu.
        Assert.True(player.GetMaxHealth() > 100);
        Assert.Equal(player.GetMaxHealthFromImprove(), player.GetMaxHealth());
        Assert.Equal(player.GetMaxHealth(), player.GetHealth());
        Assert.Contains(player.SpawnPoints, p => p.transform.position == player.transform.position);
        Assert.Equal(Monster.eMonsterStatus.Alive, player.MonsterStatus);
        var bots = scene.Enemies.Where(e => e.gameObject.activeSelf).ToList();
        // The bot count follows the mode chosen after loading, not the Classic mode the scene was
        // built with.
        Assert.Equal(GameConstants.GameMode_CountBot(GameMode.eGameMode.Survive), bots.Count);
        Assert.All(bots, b => Assert.True(b.GetHealth() > 0 && b.MonsterStatus == Monster.eMonsterStatus.Alive));
        Assert.Contains(scene.Food, f => f.gameObject.activeSelf && f.FoodType == FoodManager.fType.Standart);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LeftStick_MovesOnlyInGame_AtTheSpeedOfUpgradesAndBuffs()
    {
        Scene scene = SceneBuilder.Build();
        Player player = scene.Player;
        Vector3 start = player.transform.position;
        CnInputManager.SetAxis("Horizontal", 1);
        // In the menu, ten steps with the stick held leave the player in place.
        for (int i = 0; i < 10; i++) Engine.Step();
        Assert.Equal(start, player.transform.position);

        scene.GameManager.StartGame();
        Engine.Step();
        float plain = Walk(player, 10);
        Assert.True(plain > 0);
        // Expected distance is actual speed × 0.4 × 0.02 s × 10 steps; a speed of 5 gives 0.4
        // units.
        Assert.Equal(player.GetActualSpeed() * 0.4f * 0.02f * 10, plain, 3);

        player.ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.Speed, 5);
        float upgraded = Walk(player, 10);
        Assert.True(upgraded > plain);
        player.Buffs.ActivateBuff(Buffs.BuffsTypes.IncSpeed);
        // The buff multiplies the upgraded speed by AccelerationCoef over the same ten steps.
        Assert.Equal(upgraded * player.Abilities.AccelerationCoef, Walk(player, 10), 3);
        Assert.Empty(Engine.Exceptions);
    }

    static float Walk(Player player, int frames)
    {
        // Both axes are set on each call so stick state from earlier steps can't turn the walk;
        // only the x displacement is returned.
        CnInputManager.SetAxis("Horizontal", 1);
        CnInputManager.SetAxis("Vertical", 0);
        Vector3 from = player.transform.position;
        for (int i = 0; i < frames; i++) Engine.Step();
        Vector3 d = player.transform.position - from;
        return d.x;
    }

    [Fact]
    public void NoWeapon_RoundStarts_RightStickTurnsTheArrow_NoWeaponDamageBonus_PlayerDies()
    {
        Scene scene = SceneBuilder.Build();
        Player player = scene.Player;
        // A monster without a weapon child, which Start and Spawn allow.
        player.Weapon = null;
        scene.GameManager.StartGame();
        Engine.Step();
        // The arrow is found by tag, so without an object tagged ShootingArrow the later lines
        // fail on null.
        GameObject arrow = GameObject.FindGameObjectWithTag("ShootingArrow");

        CnInputManager.SetAxis("Horizontal2", -1);
        CnInputManager.SetAxis("Vertical2", 0);
        for (int i = 0; i < 5; i++) Engine.Step();
        // Even without a weapon, the right stick turns the arrow; held to -x, it settles at a yaw
        // of 180 within five steps.
        Assert.Equal(180f, arrow.transform.eulerAngles.y, 3);
        Assert.Equal(0f, player.ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.WeaponDamage));

        // A 1000-point hit from an active bot still kills the weaponless player without any
        // exception.
        player.TakeDamage(1000, ActiveBot(scene));
        Assert.Equal(Monster.eMonsterStatus.Death, player.MonsterStatus);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RightStick_AimsFiresOnCooldownAndHitDamagesBot_ArrowKeepsHeading()
    {
        Scene scene = Play();
        Player player = scene.Player;
        Weapons.Weapon weapon = player.GetComponentInChildren<Weapons.Weapon>();
        Enemy bot = ActiveBot(scene);
        GameObject arrow = GameObject.FindGameObjectWithTag("ShootingArrow");

        CnInputManager.SetAxis("Horizontal2", 0);
        CnInputManager.SetAxis("Vertical2", 1);
        // One step with the stick held up fires at once: the aim is 0 on x and 1 on z, one shot
        // sound plays, and the weapon is then on cooldown.
        Engine.Step();
        Assert.Equal(0f, weapon.GetActualDirection().x, 3);
        Assert.Equal(1f, weapon.GetActualDirection().z, 3);
        Assert.False(weapon.IsCanShoot());
        Assert.Single(weapon.SrcAudio.Played);

        float health = bot.GetHealth();
        Engine.SendParticleHit(weapon.BulletsTrail, bot.gameObject);
        Assert.Equal(health - weapon.Params.Damage, bot.GetHealth(), 3);

        // Held: the next shot waits for the cooldown (ShootFrequency seconds).
        CnInputManager.SetAxis("Horizontal2", -1);
        CnInputManager.SetAxis("Vertical2", 0);
        // One step short of the cooldown: a ShootFrequency of 0.5 gives 25 - 1 = 24 steps, or 0.48
        // s. So there is still one sound while the aim already follows the stick to -x, and five
        // more steps pass the cooldown for the second shot.
        int frames = Mathf.FloorToInt(weapon.Params.ShootFrequency / 0.02f) - 1;
        for (int i = 0; i < frames; i++) Engine.Step();
        Assert.Single(weapon.SrcAudio.Played);
        Assert.Equal(-1f, weapon.GetActualDirection().x, 3);
        for (int i = 0; i < 5; i++) Engine.Step();
        Assert.Equal(2, weapon.SrcAudio.Played.Count);

        // The arrow points at 180 for the -x aim and keeps that heading once the stick is
        // released, while staying on the player's position.
        float heading = arrow.transform.eulerAngles.y;
        Assert.Equal(180f, heading, 3);
        CnInputManager.SetAxis("Horizontal2", 0);
        for (int i = 0; i < 5; i++) Engine.Step();
        Assert.Equal(heading, arrow.transform.eulerAngles.y, 3);
        Assert.Equal(player.transform.position, arrow.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayerDeath_EndsRoundAndPaysRoundDNA_ScavengerWinEndsOnce()
    {
        Scene scene = Play(GameMode.eGameMode.Survive);
        Player player = scene.Player;
        int dna = player.PlayerData.GetPlayerDNA();
        // Set after Play because starting zeroes this key; the Survive death adds the staged 40 to
        // the player's DNA.
        PlayerPrefs.SetInt("Data_GotDNAperRound", 40);
        player.TakeDamage(1000, ActiveBot(scene));
        Assert.Equal(GameManager.eGameStatus.GameOver, scene.GameManager.GetGameStatus());
        Assert.Equal(dna + 40, player.PlayerData.GetPlayerDNA());
        Assert.False(player.gameObject.activeSelf);

        scene = Play(GameMode.eGameMode.Scavenger);
        player = scene.Player;
        dna = player.PlayerData.GetPlayerDNA();
        // Staging the round DNA at the Scavenger win target means a single bite wins.
        int target = GameModeManager.Link.ActualNeedMoneyForWinScavengerMode();
        PlayerPrefs.SetInt("Data_GotDNAperRound", target);
        Food[] food = scene.Food.Where(f => f.gameObject.activeSelf && f.FoodType == FoodManager.fType.Standart).Take(2).ToArray();
        Engine.SendTrigger(food[0].gameObject, player.gameObject);
        Assert.Equal(GameManager.eGameStatus.GameOver, scene.GameManager.GetGameStatus());
        // A win pays double. With a target of 100 and food worth 5, the player gains 2 × (100 + 5)
        // = 210, and the game-over text shows the same number.
        Assert.Equal(dna + 2 * (target + food[0].AddsDNA), player.PlayerData.GetPlayerDNA());
        Assert.Equal("You win! You get " + 2 * (target + food[0].AddsDNA) + " DNA", scene.GameManager.GameOverText.text);
        // A second bite after GameOver, with the target staged again, must pay nothing more.
        PlayerPrefs.SetInt("Data_GotDNAperRound", target);
        Engine.SendTrigger(food[1].gameObject, player.gameObject);
        Assert.Equal(dna + 2 * (target + food[0].AddsDNA), player.PlayerData.GetPlayerDNA());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LethalHitInMenu_EndsNothing_AndPlayRestoresFullHealth()
    {
        Scene scene = SceneBuilder.Build(GameMode.eGameMode.Survive);
        Player player = scene.Player;
        PlayerPrefs.SetInt("Data_GotDNAperRound", 40);
        int dna = player.PlayerData.GetPlayerDNA();
        // In Menu status a lethal hit ends nothing: no GameOver, the player stays active, and no
        // round DNA is paid even after a Step.
        player.TakeDamage(1000, ActiveBot(scene));
        Engine.Step();
        Assert.Equal(GameManager.eGameStatus.Menu, scene.GameManager.GetGameStatus());
        Assert.True(player.gameObject.activeSelf);
        Assert.Equal(dna, player.PlayerData.GetPlayerDNA());

        // Starting the round afterwards brings the player back alive at full health.
        scene.GameManager.StartGame();
        Engine.Step();
        Assert.Equal(player.GetMaxHealth(), player.GetHealth());
        Assert.Equal(Monster.eMonsterStatus.Alive, player.MonsterStatus);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ClassicDeath_ShowsReasonAndPaysNothingMore_BotDeathKeepsRound()
    {
        Scene scene = Play();
        Player player = scene.Player;
        Enemy bot = ActiveBot(scene);
        // A bot's death leaves the round in Game status.
        bot.TakeDamage(1000, player);
        Assert.Equal(GameManager.eGameStatus.Game, scene.GameManager.GetGameStatus());

        // In Classic the round's DNA was already credited bite by bite.
        PlayerPrefs.SetInt("Data_GotDNAperRound", 40);
        int dna = player.PlayerData.GetPlayerDNA();
        // Death with no attacker and Cemetery as the reason: the game-over text is that reason's
        // text, and the menu is shown.
        player.TakeDamage(1000, null, scene.Cemetery);
        Assert.Equal(GameManager.eGameStatus.GameOver, scene.GameManager.GetGameStatus());
        Assert.Equal(dna, player.PlayerData.GetPlayerDNA());
        Assert.Equal(scene.Cemetery.GetDamageReason(), scene.GameManager.GameOverText.text);
        Assert.True(scene.GameManager.GameOverText.gameObject.activeSelf);
        Assert.True(scene.GameManager.MenuInterface.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayAfterDeath_BringsThePlayerBack_ToMoveAndShoot()
    {
        Scene scene = Play(GameMode.eGameMode.Quest);
        Player player = scene.Player;
        player.TakeDamage(1000, ActiveBot(scene));
        // Ten steps after death the player is still inactive; only the StartGame below brings it
        // back.
        for (int i = 0; i < 10; i++) Engine.Step();
        Assert.False(player.gameObject.activeSelf);

        // Staged before StartGame, so the zero asserted below shows starting cleared it.
        PlayerPrefs.SetInt("Data_GotDNAperRound", 40);
        scene.GameManager.StartGame();
        Engine.Step();
        Assert.Equal(GameManager.eGameStatus.Game, scene.GameManager.GetGameStatus());
        Assert.True(player.gameObject.activeSelf);
        Assert.Equal(Monster.eMonsterStatus.Alive, player.MonsterStatus);
        Assert.Equal(player.GetMaxHealth(), player.GetHealth());
        Assert.Equal(0, PlayerPrefs.GetInt("Data_GotDNAperRound"));
        Assert.True(Walk(player, 10) > 0);
        // Holding the right stick for one step fires, leaving the weapon on cooldown.
        CnInputManager.SetAxis("Horizontal2", 1);
        Engine.Step();
        Assert.False(player.Weapon.IsCanShoot());

        // A second death pays and ends this round too.
        int dna = player.PlayerData.GetPlayerDNA();
        PlayerPrefs.SetInt("Data_GotDNAperRound", 15);
        // The freshly staged 15 is paid on this death, so a restarted round settles its DNA just
        // as the first one did.
        player.TakeDamage(1000, ActiveBot(scene));
        Assert.Equal(GameManager.eGameStatus.GameOver, scene.GameManager.GetGameStatus());
        Assert.Equal(dna + 15, player.PlayerData.GetPlayerDNA());
        Assert.Empty(Engine.Exceptions);
    }
}
