/*
 * Checks that values pushed through RemoteSettings and applied by ForceUpdate retune a live scene,
 * that some take effect only on a rebuilt scene, and that blank lists leave everything unchanged.
 * Further tests step small UI components and effects frame by frame with Engine.Step and compare
 * positions, angles and particle state with hand-computed values. Two static helpers build the
 * scene first: SwitchPanel returns a panel with two page objects, and Debugger wires a
 * PlayerDebugger to the scene's player and worm animators with fixed upgrade levels and skin.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Remote tuning through the RemoteSettings stand-in, the small widgets and the editor debugger.
/// </summary>
public class TuningTests
{
    [Fact]
    public void RemoteUpdate_RetunesStatsSkinTableBuffsFormsWalkersAndBots()
    {
        Scene scene = SceneBuilder.Build();
        Player player = scene.Player;
        Assert.Equal(20f, player.GetDamageFromImprove(), 3);

        RemoteSettings.SetFloat("Monster_BasicDamage", 30);
        RemoteSettings.SetFloat("Monster_ExpToNextLevelMul", 6);
        // Commas, semicolons and spaces all separate list values. Values fill body slots in order,
        // so the fourth, 14, lands in category 0, type 1, body 0, three bodies per type.
        RemoteSettings.SetString("SkinParam_BodyDamage", "11, 12; 13 14");
        // The tenth value, 99, reaches category 1's first misc element, so category 0 holds nine
        // misc entries before it.
        RemoteSettings.SetString("SkinParam_MiscCost", "7 7 7 7 7 7 7 7 7 99");
        RemoteSettings.SetFloat("BuffRock_BuffDuration", 4);
        RemoteSettings.SetFloat("BuffDeceleration_Factor", 0.25f);
        RemoteSettings.SetInt("Enemy_LevelsToOneCategory", 5);
        RemoteSettings.SetString("Sliders_CommonParams", "7, 8, 2, 3");
        RemoteSettings.SetString("Runners_CommonParams", "9 10");
        RemoteSettings.SetFloat("Enemy_DecreaseAccuracyTimeForCategory", 0.3f);
        RemoteSettings.ForceUpdate();

        // Base damage 30 plus 0.2 of the worn body's new impact 11.
        Assert.Equal(32.2f, player.GetDamageFromImprove(), 3);
        // With the multiplier set to 6, level 1 needs 24 exp.
        Assert.Equal(24, player.GetNeedExpForLevel(1));
        SkinCategoryData[] skin = PrefabsMonsterSkin.Link.Skin;
        Assert.Equal(14, skin[0].TypeElement[1].Body[0].DamageImpact);
        Assert.Equal(99, skin[1].TypeElement[0].Misc[0].CostDNA);

        player.Buffs.ActivateBuff(Buffs.BuffsTypes.Deceleration);
        // The deceleration buff takes its duration from the BuffRock key and its speed factor from
        // its own key.
        Assert.Equal(4f, player.Buffs.BuffActiveTimer[(int)Buffs.BuffsTypes.Deceleration]);
        Assert.Equal(0.25f, player.Buffs.GetSpeedScaleFactor());
        // Five levels per category put level 12 in category 2, counting whole groups of five.
        Assert.Equal(2, EnemyForms.Link.GetMonsterCategoryFromLevel(12));
        // The four slider values map in order to DNA reward, HP reward, idle speed and run speed;
        // runners take two.
        Assert.Equal(new[] { 7f, 8, 2, 3 }, new[] { scene.Slider.RewardDNA, scene.Slider.RewardHP, scene.Slider.SpeedIdle, scene.Slider.SpeedRun });
        Assert.Equal(new[] { 9, 10 }, new[] { scene.Runner.RewardDNA, scene.Runner.RewardHP });
        foreach (Enemy bot in scene.Enemies.Where(e => e.gameObject.activeSelf))
        {
            Assert.Equal(0.3f, bot.GetComponent<SporeAI.Handler>().ShootingHandler.DecreaseAccuracyTime);
        }

        // Food counts and ability coefficients are read once, when the scene starts: the next launch.
        RemoteSettings.SetInt("AmountOfFood", 4);
        RemoteSettings.SetInt("AmountOfCemeteryFoodOnOneCem", 3);
        RemoteSettings.SetFloat("Ability_StrengtheningCoef", 3);
        // Damage stays 32.2 on the rebuilt scene, so earlier remote values persist into the next
        // launch.
        scene = SceneBuilder.Build(relaunch: true);
        Assert.Equal(4, scene.FoodManager.GetStandartFood().Count);
        Assert.Equal(3, scene.FoodManager.GetCemeteryFood().Count);
        Assert.Equal(3f, scene.Player.Abilities.StrengtheningCoef);
        Assert.Equal(32.2f, scene.Player.GetDamageFromImprove(), 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RemoteUpdate_EmptyOrMissingKeysChangeNothing()
    {
        Scene scene = SceneBuilder.Build();
        float damage = scene.Player.GetDamageFromImprove();
        int exp = scene.Player.GetNeedExpForLevel(2);
        MonsterSkinElement body = PrefabsMonsterSkin.Link.Skin[1].TypeElement[2].Body[2];
        int impact = body.DamageImpact, cost = body.CostDNA;
        int slider = scene.Slider.RewardDNA;

        RemoteSettings.SetString("SkinParam_BodyDamage", "");
        // An empty string and a list of only separators must both be ignored, leaving the previous
        // values.
        RemoteSettings.SetString("Sliders_CommonParams", " ; ");
        RemoteSettings.ForceUpdate();

        Assert.Equal(damage, scene.Player.GetDamageFromImprove());
        Assert.Equal(exp, scene.Player.GetNeedExpForLevel(2));
        Assert.Equal(impact, body.DamageImpact);
        Assert.Equal(cost, body.CostDNA);
        Assert.Equal(slider, scene.Slider.RewardDNA);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void UIRotating_TurnsBySpeedDegreesASecond()
    {
        SceneBuilder.Build();
        UIRotating spinner = new GameObject("Spinner").AddComponent<UIRotating>();
        spinner.Speed = 30;

        // Two half-second frames at 30 degrees a second add up to 30 degrees.
        Engine.Step(0.5f);
        Engine.Step(0.5f);

        Assert.Equal(30f, spinner.transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void UISwitchElements_DragsTheFirstElementWithThePointer()
    {
        UISwitchElements panel = SwitchPanel();
        Input.mousePosition = new Vector3(960, 540, 0);
        panel.OnClickDownToPanel();

        // A 192-pixel drag, a tenth of the 1920-pixel width implied by 576 being 0.3, moves the
        // first element 5 units, so one full width is 50. After release the pointer no longer
        // moves it.
        Input.mousePosition = new Vector3(960 + 192, 540, 0);
        Engine.Step();
        Assert.Equal(5f, panel.Elements[0].transform.localPosition.x, 3);

        panel.OnClickUpToPanel();
        Input.mousePosition = new Vector3(1900, 540, 0);
        Engine.Step();
        Assert.Equal(5f, panel.Elements[0].transform.localPosition.x, 3);
    }

    [Fact]
    public void UISwitchElements_PastMinusTenSlidesAwayOnItsOwnThenStops()
    {
        UISwitchElements panel = SwitchPanel();
        Transform first = panel.Elements[0].transform;
        Input.mousePosition = new Vector3(960, 540, 0);
        panel.OnClickDownToPanel();

        // 0.3 of the screen to the left is -15; the slide adds its first -10 in the same frame.
        Input.mousePosition = new Vector3(960 - 576, 540, 0);
        Engine.Step();
        Assert.Equal(-25f, first.localPosition.x, 3);

        // The pointer is ignored while it slides; it keeps sliding once let go.
        Input.mousePosition = new Vector3(1900, 540, 0);
        Engine.Step();
        Assert.Equal(-35f, first.localPosition.x, 3);
        panel.OnClickUpToPanel();

        // Sixty frames from -35 end at -455, so the slide adds -10 for only 42 more frames and
        // then stops.
        for (int i = 0; i < 60; i++)
        {
            Engine.Step();
        }
        Assert.Equal(-455f, first.localPosition.x, 3);
    }

    [Fact]
    public void MoveObjectOnArc_RemainsDroppedByAHitRunnerFlyAlongTheCurveFor115Seconds()
    {
        Scene scene = SceneBuilder.Build();
        Vector3 from = scene.Runner.transform.position;

        // 300 health down to 230 passes the 80 % mark: one remains object, animated.
        scene.Runner.TakeDamage(70);
        // Exactly one active remains object must appear; Single fails on none or more.
        Food remains = scene.Food.Single(f => f.FoodType == FoodManager.fType.MonsterRemains && f.gameObject.activeSelf);
        Transform t = remains.transform;

        Engine.Step(0.25f);
        Engine.Step(0.25f);
        Engine.Step(0.25f);
        // After three quarter-second frames the remains are 1.5 up the arc; two more land them,
        // and a sixth frame must not move them.
        Assert.Equal(1.5f, t.localPosition.y, 3);

        Engine.Step(0.25f);
        Engine.Step(0.25f);
        Vector3 landed = t.localPosition;
        Engine.Step(0.25f);
        Assert.Equal(landed, t.localPosition);
        // Each frame moves step (0.25) x elapsed time: 0.25 x (0 + 0.25 + 0.5 + 0.75 + 1).
        Assert.Equal(0.625f, new Vector3(landed.x - from.x, 0, landed.z - from.z).magnitude, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MonsterEatEffect_PlaysAndStopsItsParticles()
    {
        SceneBuilder.Build();
        GameObject obj = new GameObject("EatEffect");
        ParticleSystem particles = obj.AddComponent<ParticleSystem>();
        MonsterEatEffect effect = obj.AddComponent<MonsterEatEffect>();

        // Show starts the particle system on the same object and Hide stops it.
        effect.Show();
        Assert.True(particles.isPlaying);
        effect.Hide();
        Assert.False(particles.isPlaying);
    }

    [Fact]
    public void PlayerDebugger_InTheEditorForcesUpgradesAndSkinEveryFrameAndPlaysTheWormAnimation()
    {
        Scene scene = SceneBuilder.Build();
        // isEditor is a static switch; the debugger acts only while it is true.
        Application.isEditor = true;
        PlayerDebugger debugger = Debugger(scene);

        Engine.Step();
        // Setting Damage to 9 between frames is overwritten on the next frame by the debugger's
        // fixed level 3.
        scene.Player.ImproveParam.SetImproveParam(ImproveParams.ImproveParamTypes.Damage, 9);
        Engine.Step();

        Assert.Equal(3, scene.Player.ImproveParam.GetImproveParam(ImproveParams.ImproveParamTypes.Damage));
        Assert.Equal(2, scene.Player.ImproveParam.GetImproveParam(ImproveParams.ImproveParamTypes.MaxHealth));
        Assert.Equal(1, scene.Player.ImproveParam.GetImproveParam(ImproveParams.ImproveParamTypes.Speed));
        Assert.Equal(MonsterSkin.eSkinCategory.Techno, scene.Player.Skin.GetBodyIndex().SkinCategory);
        Assert.Equal(2, scene.Player.Skin.GetHindLimbsIndex().SkinIndex);

        // Triggers Eat on the worm animator and DeathInWorm on the player animator.
        debugger.PlayerAnimation();
        Assert.Contains("Eat", debugger.WormAnim.Triggers);
        Assert.Contains("DeathInWorm", debugger.PlayerAnim.Triggers);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayerDebugger_OutsideTheEditorDoesNothing()
    {
        Scene scene = SceneBuilder.Build();
        ActiveMonsterSkinElement body = scene.Player.Skin.GetBodyIndex();
        Debugger(scene);

        Engine.Step();

        Assert.Equal(0, scene.Player.ImproveParam.GetImproveParam(ImproveParams.ImproveParamTypes.Damage));
        // The player's body entry must be the same instance, not merely an equal one, proving no
        // skin was applied.
        Assert.Same(body, scene.Player.Skin.GetBodyIndex());
    }

    static UISwitchElements SwitchPanel()
    {
        SceneBuilder.Build();
        UISwitchElements panel = new GameObject("SwitchPanel").AddComponent<UISwitchElements>();
        // Two pages are enough for one to be dragged and slide away past -10.
        panel.Elements = new[] { new GameObject("Page0"), new GameObject("Page1") };
        return panel;
    }

    static PlayerDebugger Debugger(Scene scene)
    {
        PlayerDebugger debugger = new GameObject("PlayerDebugger").AddComponent<PlayerDebugger>();
        debugger.player = scene.Player;
        debugger.imprDamage = 3;
        debugger.imprHealth = 2;
        debugger.imprSpeed = 1;
        // Body, fore limbs and hind limbs each use a different category, type and id, so the
        // asserts can tell which were applied.
        debugger.Body = new ActiveMonsterSkinElement(MonsterSkin.eSkinCategory.Techno, MonsterSkin.eSkinType.Type2, 1);
        debugger.ForeLimbs = new ActiveMonsterSkinElement(MonsterSkin.eSkinCategory.Organic, MonsterSkin.eSkinType.Type3, 0);
        debugger.HindLimbs = new ActiveMonsterSkinElement(MonsterSkin.eSkinCategory.Organic, MonsterSkin.eSkinType.Type1, 2);
        debugger.WormAnim = scene.Worm.GetComponent<Animator>();
        debugger.PlayerAnim = scene.Player.GetComponent<Animator>();
        return debugger;
    }
}
