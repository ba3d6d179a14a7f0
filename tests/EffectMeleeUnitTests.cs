/*
 * Runs melee units that carry effects, mines and striking plants through duels and small battles.
 * Each test checks exact health losses, effects spawned, body types and animation clips. Duel puts
 * the unit on side 1 at the origin and a foe on side 2 at a given gap. Hold makes a foe stay where
 * it was placed. Minefield builds a mine with one near and one far foe for the mine tests. Attack
 * values are often zeroed, so the fixed losses that remain come only from the other damage parts
 * the test checks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestRun;

/// <summary>Melee units with effects, mines and striking plants, through the start's own scene building.</summary>
public class EffectMeleeUnitTests
{
    static (GameObject unit, GameObject foe) Duel(string unit, string foe, float gap)
    {
        Scenes.Managers(1);
        // The managers are created before both units are placed; the gap sets the foe's x.
        return (Scenes.Place(unit, 1, new Vector2(0, 0)), Scenes.Place(foe, 2, new Vector2(gap, 0)));
    }

    /// <summary>A foe that stands its ground where it is placed.</summary>
    static Data_单位主属性Dw Hold(GameObject go)
    {
        Data_单位主属性Dw data = Dw(go);
        // Holding mode and a post at the unit's own position keep it from walking toward the
        // attacker, so distances set in each test stay as placed.
        data.单位行动模式 = 单位属性_行动模式.坚守;
        data.待命点 = go.transform.position;
        return data;
    }

    [Theory]
    [InlineData("不朽者")]
    [InlineData("胖墩僵尸")]
    public void AdvancesAlongItsWayWithNoTarget(string name)
    {
        Scenes.Managers(1);
        GameObject unit = Scenes.Place(name, 1, Vector2.zero);
        // With no foe placed, two seconds of running must leave the unit walking and past x equal
        // to 1.
        Engine.Run(2);
        Assert.Equal("walk", Dw(unit).当前动画);
        Assert.True(unit.transform.position.x > 1);
        NoErrors();
    }

    [Fact]
    public void ImmortalBlastsTheTargetPiercesHeavyArmourAndShieldsItsFirstWound()
    {
        var (unit, foe) = Duel("不朽者", "机械僵尸", 2);
        var ai = unit.GetComponent<AI_不朽者Bxz>();
        // With attack zeroed, the loss is (int)(10 * 2.25), that is 22.5 truncated to 22.
        ai.攻击力 = 0;
        Data_单位主属性Dw target = Dw(foe), self = Dw(unit);
        Assert.True(Until(() => target.生命值 < target.生命值_上限, 4));
        Assert.Equal(target.生命值_上限 - (int)(10 * 2.25f), target.生命值);
        // The explosion effect must sit within 0.1 of the foe, so it marks the target's spot.
        Assert.Contains(Engine.Live<Dust基本特效Dust>(), fx => fx.name.StartsWith("弹药爆炸") && Vector2.Distance(fx.transform.position, foe.transform.position) < 0.1f);

        Assert.True(Until(() => self.生命值 < self.生命值_上限, 4));
        // One step after the unit first takes damage, its shield cap and shield must both be 100,
        // with the charged flag set.
        Engine.Step();
        Assert.Equal(100, self.护盾值_上限);
        Assert.Equal(100, self.护盾值);
        Assert.True(ai.充能状态);
        NoErrors();
    }

    [Fact]
    public void ImmortalsChargedShieldBrokenEarlyGivesBackItsExtraCap()
    {
        // A gap of 20 keeps the two units from fighting, so only the direct damage calls below
        // change the shield.
        var (unit, foe) = Duel("不朽者", "机械僵尸", 20);
        Data_单位主属性Dw self = Dw(unit);
        输出.输出_伤害(unit, foe, 1, 1, 攻击类型_物理类型.物理, 攻击类型_武器类型.近战);
        Engine.Step();
        Assert.Equal(100, self.护盾值_上限);
        输出.输出_伤害(unit, foe, 150, 150, 攻击类型_物理类型.物理, 攻击类型_武器类型.近战);
        Engine.Step();
        // A first damage of 1 raises the cap to 100. A following damage of 150 breaks the shield
        // and takes the cap back down to 0.
        Assert.Equal(0, self.护盾值_上限);
        NoErrors();
    }

    [Fact]
    public void SiegeTankDeploysAndShellsTheTargetWithSplash()
    {
        var units = Scenes.Battle(new[] { "攻城坦克" }, new[] { "普通僵尸", "普通僵尸", "普通僵尸" });
        var ai = units[0].GetComponent<AI_攻城坦克Gctk>();
        ai.攻击力 = 0;
        ai.破甲攻击力 = 20;
        var zombies = units.Skip(1).Select(Dw).ToList();
        // The unit must be in "stand_qd" with a static body after 1.5 seconds, before any damage
        // is checked.
        Engine.Run(1.5f);
        Assert.Equal("stand_qd", Dw(units[0]).当前动画);
        Assert.Equal(RigidbodyType2D.Static, units[0].GetComponent<Rigidbody2D>().bodyType);

        Assert.True(Until(() => zombies.Any(z => z.生命值 < z.生命值_上限), 4));
        var lost = zombies.Select(z => z.生命值_上限 - z.生命值).OrderBy(x => x).ToList();
        // Losses are sorted, so the order of the zombies does not matter. With armour-break attack
        // 20, the target takes 40 and each of the two others 18.
        Assert.Equal(new float[] { 18, 18, 40 }, lost);
        Assert.Contains(Engine.Live<Dust基本特效Dust>(), fx => fx.name.StartsWith("弹药爆炸_大"));
        NoErrors();
    }

    [Fact]
    public void SiegeTankPacksUpWithNoTarget()
    {
        var (tank, foe) = Duel("攻城坦克", "普通僵尸", 9);
        Hold(foe);
        Engine.Run(1.5f);
        Assert.Equal(RigidbodyType2D.Static, tank.GetComponent<Rigidbody2D>().bodyType);
        // Setting the foe's health to 0 removes the only target, which should start the "sq0" clip
        // and then turn the body dynamic again.
        Dw(foe).生命值 = 0;
        Assert.True(Until(() => Dw(tank).Arm.animation.lastAnimationName == "sq0", 2));
        Assert.True(Until(() => tank.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic, 2));
        NoErrors();
    }

    [Fact]
    public void SiegeTankCloseHitIsPlainAgainstLightArmourAndBlasts()
    {
        var (tank, foe) = Duel("攻城坦克", "普通僵尸", 2);
        tank.GetComponent<AI_攻城坦克Gctk>().攻击力 = 0;
        Data_单位主属性Dw target = Dw(foe);
        Assert.True(Until(() => target.生命值 < target.生命值_上限, 4));
        // With attack zeroed, a close hit takes 5. The effect must be a plain explosion, not one
        // whose name starts with the large variant.
        Assert.Equal(target.生命值_上限 - 5, target.生命值);
        Assert.Contains(Engine.Live<Dust基本特效Dust>(), fx => fx.name.StartsWith("弹药爆炸") && !fx.name.StartsWith("弹药爆炸_大"));
        NoErrors();
    }

    [Fact]
    public void HammerTankDoublesOnLargeMachinesAndRepairsItself()
    {
        var (tank, foe) = Duel("铁锤坦克", "机械僵尸", 2);
        tank.GetComponent<AI_铁锤坦克Tctk>().攻击力 = 0;
        Data_单位主属性Dw self = Dw(tank), target = Dw(foe);
        // Health 300 leaves room for the repair to show.
        self.生命值 = 300;
        float before = 0;
        // The closure stores the unit's own health on every frame before the hit. Before therefore
        // holds the value just ahead of the hitting frame, which the 15 repair is measured from.
        Assert.True(Until(() => { bool hit = target.生命值 < target.生命值_上限; if (!hit) before = self.生命值; return hit; }, 4));
        Assert.Equal(target.生命值_上限 - 10, target.生命值);
        Assert.Equal(before + 15, self.生命值);
        NoErrors();
    }

    [Fact]
    public void NewspaperZombieDropsItsPaperAndTurnsAggressive()
    {
        var units = Scenes.Battle(new[] { "读报僵尸" }, new[] { "豌豆射手" });
        Data_单位主属性Dw self = Dw(units[0]);
        // Physical armour reaching 0 is taken as the drop. At that moment there is no target,
        // health is one below its cap, and the animation is "fn".
        Assert.True(Until(() => self.护甲_物理 == 0, 4));
        Assert.Null(self.当前目标);
        Assert.Equal(self.生命值_上限 - 1, self.生命值);
        Assert.Equal("fn", self.当前动画);
        Assert.Contains(Engine.Live<Dust基本特效Dust>(), fx => fx.name.StartsWith("报纸"));
        Engine.Run(1.5f);
        Assert.Equal("walk_fn", self.当前动画);
        Assert.Equal(units[1], self.当前目标);
        NoErrors();
    }

    [Fact]
    public void NewspaperZombieBitesWithItsAttackMultiplierOnce()
    {
        var (unit, foe) = Duel("读报僵尸", "豌豆射手", 1);
        Data_单位主属性Dw self = Dw(unit), target = Dw(foe);
        target.护甲_物理 = 0;
        self.状态_攻击倍率 = 1.5f;
        // One point of damage puts the unit in the same state the drop leaves behind, so it bites
        // with its multiplier from the start.
        self.生命值 -= 1;
        Assert.True(Until(() => target.生命值 < target.生命值_上限, 6));
        // The loss must be attack times 1.5 exactly once, so a bite of 20 takes 30.
        Assert.Equal(unit.GetComponent<AI_读报僵尸Dbjs>().攻击力 * 1.5f, Lost(target), 3);
        NoErrors();
    }

    [Fact]
    public void NewspaperZombieOnStandbyRushesToItsPostAndStopsThere()
    {
        Scenes.Managers(1);
        var self = Dw(Scenes.Place("读报僵尸", 2, Vector2.zero));
        self.单位行动模式 = 单位属性_行动模式.待命;
        // The unit starts on side 2 at the origin with its post 4 to the left. After six seconds
        // it must stand within 0.5 of that post.
        self.待命点 = new Vector2(-4, 0);
        self.生命值 -= 1;
        Engine.Run(6);
        Assert.Equal("stand_fn", self.当前动画);
        Assert.True(Vector2.Distance(self.transform.position, self.待命点) < 0.5f);
        NoErrors();
    }

    [Fact]
    public void FatZombieEatsOnceAtHalfHealth()
    {
        Scenes.Managers(1);
        GameObject unit = Scenes.Place("胖墩僵尸", 1, Vector2.zero);
        Data_单位主属性Dw self = Dw(unit);
        self.生命值 = 140;
        Engine.Run(3);
        // Health goes from 140 to 240 within three seconds and the food slot is hidden. A second
        // drop to 140 gives no further gain.
        Assert.Equal(240, self.生命值);
        Assert.Equal(-1, self.Arm.armature.GetSlot("食物").displayIndex);
        self.生命值 = 140;
        Engine.Run(2);
        Assert.Equal(140, self.生命值);
        NoErrors();
    }

    [Fact]
    public void SnapdragonLungesForDoubleDamageAndHealsOnTheKill()
    {
        var (unit, foe) = Duel("利齿荚", "普通僵尸", 5);
        var ai = unit.GetComponent<AI_利齿荚Lcj>();
        ai.攻击力 = 0;
        // The attack timer is put at its cap, so the first strike comes within the two seconds
        // allowed.
        ai.攻击间隔 = ai.攻击间隔_上限;
        Data_单位主属性Dw self = Dw(unit), target = Dw(foe);
        self.生命值 = 300;
        Assert.True(Until(() => target.生命值 < target.生命值_上限, 2));
        Assert.Equal("attack_zj", self.当前动画);
        Assert.Equal(target.生命值_上限 - 10, target.生命值);

        // Health 5 makes the next hit a kill, and the timer is refilled. The kill must raise the
        // unit from 300 to 320.
        target.生命值 = 5;
        ai.攻击间隔 = ai.攻击间隔_上限;
        Assert.True(Until(() => target.生命值 <= 0, 3));
        Assert.Equal(320, self.生命值);
        NoErrors();
    }

    [Fact]
    public void SnapdragonSpellHoldsTheGroundedFoesNearItsTarget()
    {
        Scenes.Managers(1);
        var ai = Scenes.Place("利齿荚", 1, Vector2.zero).GetComponent<AI_利齿荚Lcj>();
        // The skill timer is put at its cap. Three foes at x 8, 0.7 apart in y, must each get a
        // tangle effect.
        ai.技能间隔 = ai.技能间隔_上限;
        ai.攻击力 = 0;
        var foes = new[] { 0f, 0.7f, -0.7f }.Select(y => Dw(Scenes.Place("普通僵尸", 2, new Vector2(8, y)))).ToList();
        Assert.True(Until(() => Engine.Live<Dust利齿荚缠绕Cr>().Count == 3, 2));
        Engine.Run(1);
        Vector3 held = foes[0].transform.position;
        Engine.Run(0.5f);
        Assert.All(foes, f => Assert.True(f.状态_缠绕 > 0));
        // The position taken after one more second must be unchanged half a second later, while
        // all three foes still hold tangle time.
        Assert.Equal(held, foes[0].transform.position);
        NoErrors();
    }

    [Fact]
    public void OakRootsOnceAtHalfHealthAndFightsWithItsRootedClips()
    {
        var (oak, foe) = Duel("橡树", "普通僵尸", 1.2f);
        Hold(foe);
        Data_单位主属性Dw self = Dw(oak);
        // Health 200 is set before the foe comes near. The unit must then be fixed, hold a static
        // body and play "attack_dk0".
        self.生命值 = 200;
        Assert.True(Until(() => self.当前动画 == "attack_dk", 4));
        Assert.True(self.固定不动);
        Assert.Equal(RigidbodyType2D.Static, oak.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal("attack_dk0", self.Arm.animation.lastAnimationName);
        NoErrors();
    }

    [Fact]
    public void RootedOakOnStandbyPlaysItsRootedStandOnce()
    {
        Scenes.Managers(1);
        var self = Hold(Scenes.Place("橡树", 1, Vector2.zero));
        self.单位行动模式 = 单位属性_行动模式.待命;
        self.生命值 = 200;
        Assert.True(Until(() => self.当前动画 == "stand_dk", 4));
        // The animation state is kept as an object. The same instance one second later shows the
        // rooted stand was not started again.
        var state = self.Arm.animation.lastAnimationState;
        Engine.Run(1);
        Assert.Same(state, self.Arm.animation.lastAnimationState);
        NoErrors();
    }

    [Fact]
    public void GhostPepperHitsEveryCloseFoeEachTimeItsTimerFills()
    {
        Scenes.Managers(1);
        Scenes.Place("幽灵椒", 1, Vector2.zero);
        // Three held foes stand at x 1, 0.8 apart in y, all near the plant.
        var foes = new[] { 0f, 0.8f, -0.8f }.Select(y => Hold(Scenes.Place("普通僵尸", 2, new Vector2(1, y)))).ToList();
        Assert.True(Until(() => foes.Any(f => f.生命值 < f.生命值_上限), 2));
        Assert.All(foes, f => Assert.True(f.生命值 < f.生命值_上限));
        float first = foes[0].生命值;
        // After 1.1 seconds more the first foe must have lost health again, so the damage repeats.
        Engine.Run(1.1f);
        Assert.True(foes[0].生命值 < first);
        NoErrors();
    }

    [Fact]
    public void BoxingCabbagePunchesThenPunchesHardForDoubleDamage()
    {
        var (cabbage, foe) = Duel("拳击白菜", "普通僵尸", 1.5f);
        cabbage.GetComponent<AI_拳击白菜Qjbc>().攻击力 = 0;
        Data_单位主属性Dw target = Hold(foe);
        // Knockback resistance 0 is set while the foe is held. The first loss is 5; a total of 15
        // then means the harder punch took 10.
        target.击退抗性 = 0;
        Assert.True(Until(() => target.生命值 < target.生命值_上限, 3));
        Assert.Equal(target.生命值_上限 - 5, target.生命值);
        Assert.True(Until(() => target.生命值 < target.生命值_上限 - 5, 1));
        Assert.Equal(target.生命值_上限 - 15, target.生命值);
        NoErrors();
    }

    [Fact]
    public void BombImpBlowsItselfUpFullNearAndFortyPercentFarther()
    {
        Scenes.Managers(1);
        Data_单位主属性Dw imp = Dw(Scenes.Place("炸弹小鬼僵尸", 1, Vector2.zero));
        Data_单位主属性Dw near = Hold(Scenes.Place("普通僵尸", 2, new Vector2(1.5f, 0)));
        Data_单位主属性Dw far = Hold(Scenes.Place("普通僵尸", 2, new Vector2(3, 0)));
        near.护甲_物理 = far.护甲_物理 = 0;
        Assert.True(Until(() => near.生命值 < near.生命值_上限, 2));
        // The near foe at x 1.5 loses 120 and the far one at x 3 loses 41, while the unit ends at
        // health 0.
        Assert.Equal(near.生命值_上限 - 120, near.生命值);
        Assert.Equal(far.生命值_上限 - 41, far.生命值);
        Assert.Equal(0, imp.生命值);
        NoErrors();
    }

    /// <summary>The wall the blast aims at and one just inside the inner ring's edge each show one number.</summary>
    [Theory]
    [InlineData("炸弹小鬼僵尸", 2.1f)]
    [InlineData("土豆地雷", 2.3f)]
    public void BlastRingsHitEachUnitOnce(string name, float edge)
    {
        Scenes.Managers(1);
        Scenes.Place(name, 1, Vector2.zero);
        // One wall is the blast's aim at 1.5 and the other sits at the theory's edge distance.
        var walls = new[] { Scenes.Place("坚果墙", 2, new Vector2(1.5f, 0)), Scenes.Place("坚果墙", 2, new Vector2(edge, 0)) };
        Assert.True(Until(() => walls.Any(w => Lost(Dw(w)) > 0), 10));
        // Each damage text is traced back to the object that spawned it. Assert.Single then
        // demands exactly one number per wall.
        var shown = Engine.Live<Text伤害文字>().Select(t => Engine.SpawnerOf(t.gameObject).gameObject);
        Assert.All(walls, w => Assert.Single(shown, s => s == w));
        NoErrors();
    }

    static (Data_单位主属性Dw mine, Data_单位主属性Dw near, Data_单位主属性Dw far) Minefield(float nearAt)
    {
        Scenes.Managers(1);
        GameObject mine = Scenes.Place("土豆地雷", 1, Vector2.zero);
        // The preparation time is set to 1 so the mine is ready within the tests' time bounds.
        mine.GetComponent<AI_土豆地雷Tddl>().准备时间 = 1;
        Data_单位主属性Dw near = Hold(Scenes.Place("普通僵尸", 2, new Vector2(nearAt, 0)));
        Data_单位主属性Dw far = Hold(Scenes.Place("普通僵尸", 2, new Vector2(3.5f, 0)));
        near.护甲_物理 = far.护甲_物理 = 0;
        return (Dw(mine), near, far);
    }

    [Fact]
    public void PotatoMineArmsThenBlastsTwoRings()
    {
        var (mine, near, far) = Minefield(1.5f);
        Engine.Run(0.5f);
        // Half a second in, the mine is still in "stand_redy".
        Assert.Equal("stand_redy", mine.当前动画);
        Assert.True(Until(() => mine.当前动画 == "stand" || mine.当前动画 == "death", 2));
        Assert.True(Until(() => near.生命值 < near.生命值_上限, 2));
        Assert.Equal(0, near.生命值);
        // The near foe at 1.5 dies and the far one at 3.5 loses 81.
        Assert.Equal(far.生命值_上限 - 81, far.生命值);
        Engine.Run(1);
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // checks that the mine is gone.
        Assert.True(mine == null);
        NoErrors();
    }

    [Fact]
    public void ArmedPotatoMineKilledStillPlaysItsDeathAndBlasts()
    {
        var (mine, near, far) = Minefield(2);
        Assert.True(Until(() => mine.当前动画 == "stand", 3));
        // Killing the mine while it stands ready must still clear both foes within one second, as
        // in the blast above.
        mine.生命值 = 0;
        Engine.Run(1);
        Assert.True(mine == null);
        Assert.Equal(0, near.生命值);
        Assert.Equal(far.生命值_上限 - 81, far.生命值);
        NoErrors();
    }
}
