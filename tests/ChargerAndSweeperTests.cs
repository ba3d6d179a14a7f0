/*
 * Runs small battles of charging, sweeping and hero units and checks their animation order, damage
 * multiples, splash spread and status effects. Each test either builds a whole battle with
 * Scenes.Battle or calls Scenes.Managers(1) and then places units one by one with Scenes.Place,
 * sometimes through the Field helper. Dw gives the unit data that every assertion reads. Time
 * moves forward through Engine.Step, Engine.Run or Until, and Until is always asserted true within
 * a bound given in seconds. Damage is measured with Lost against zeroed armour, and every test
 * ends with NoErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestRun;

/// <summary>Chargers, sweepers and heroes, through the start's own scene building.</summary>
public class ChargerAndSweeperTests
{
    /// <summary>A unit of side 1 at the origin and foes of side 2 at the given points, with no armour.</summary>
    static (Data_单位主属性Dw unit, List<Data_单位主属性Dw> foes) Field(string unit, string foe, params Vector2[] at)
    {
        // The managers go in first, and only then the units: the unit on side 1 at the origin and
        // the foes on side 2 at the given points.
        Scenes.Managers(1);
        var u = Dw(Scenes.Place(unit, 1, Vector2.zero));
        var foes = at.Select(p => Dw(Scenes.Place(foe, 2, p))).ToList();
        // Armour is zeroed so that each damage assertion can compare Lost directly with multiples
        // of the attacker's attack value.
        foreach (var f in foes) f.护甲_物理 = 0;
        return (u, foes);
    }

    [Theory]
    [InlineData("普通僵尸", false)]
    [InlineData("铁门僵尸", true)]
    public void PrinceChargesAfterWalkingAndRunAttacksForTripleDamageUnlessResisted(string foeName, bool resists)
    {
        // Scenes.Battle returns the first list's unit first and then the foes, so units[0] is the
        // attacker and units[1] its foe.
        var units = Scenes.Battle(new[] { "王子" }, new[] { foeName });
        var prince = Dw(units[0]);
        var ai = units[0].GetComponent<AI_王子Wz>();
        var foe = Dw(units[1]);
        // The theory data must agree with the foe's own charge-resist flag, or the branch below
        // would check the wrong case.
        Assert.Equal(resists, foe.特性_抵御冲锋);

        // Run begins and then ends; the animation it ends in picks the case: "stand" when the foe
        // resists, "run_attack" when it does not.
        Assert.True(Until(() => prince.当前动画 == "run", 5));
        Assert.True(Until(() => prince.当前动画 != "run", 5));
        Assert.Equal(resists ? "stand" : "run_attack", prince.当前动画);
        Assert.True(Until(() => foe.生命值 < foe.生命值_上限, 3));
        // A resisted charge must stay under 1.5 times attack. An unresisted one must go over 2.5
        // times the sum of attack and armour-break attack, so with 20 and 10 the loss must pass
        // 75.
        if (resists) Assert.True(Lost(foe) < ai.攻击力 * 1.5f);
        else Assert.True(Lost(foe) > (ai.攻击力 + ai.破甲攻击力) * 2.5f);
        NoErrors();
    }

    [Fact]
    public void DarkPrinceHitsEveryEnemyNearItsTargetAndItsShieldBreaksOnce()
    {
        var units = Scenes.Battle(new[] { "黑暗王子" }, new[] { "普通僵尸", "普通僵尸", "普通僵尸" });
        var prince = Dw(units[0]);
        var zombies = units.Skip(1).Select(Dw).ToList();
        // Health of 300 and a shield of 10 are set before the fight begins, so the shield breaks
        // early in it.
        prince.生命值 = 300;
        prince.护盾值 = 10;

        Assert.True(Until(() => zombies.Any(z => z.生命值 < z.生命值_上限), 8));
        // All three zombies, not only the first one hit, must have lost health, which shows the
        // hit reached the units near the target.
        Assert.All(zombies, z => Assert.True(z.生命值 < z.生命值_上限));

        // A display index of -1 on the shield slot means the slot shows nothing, and this is the
        // point where the shield has broken.
        Assert.True(Until(() => prince.Arm.armature.GetSlot("盾牌").displayIndex == -1, 5));
        Assert.Equal(prince.生命值_上限, prince.生命值);
        // Exactly one effect is alive just after the break. Lowering health and running 0.2
        // seconds more must not add a second one, so the break fires once.
        Assert.Single(Engine.Live<Dust基本特效Dust>());
        prince.生命值 = 100;
        Engine.Run(0.2f);
        Assert.True(prince.生命值 <= 100);
        Assert.Single(Engine.Live<Dust基本特效Dust>());
        NoErrors();
    }

    [Fact]
    public void BananaRunAttackStunsTheTargetAndTheUnitsAroundIt()
    {
        var units = Scenes.Battle(new[] { "霸王蕉" }, new[] { "小鬼僵尸", "小鬼僵尸", "小鬼僵尸" });
        var banana = Dw(units[0]);
        var ai = units[0].GetComponent<AI_霸王蕉Bwj>();
        var zombies = units.Skip(1).Select(Dw).ToList();

        Assert.True(Until(() => banana.当前动画 == "run", 4));
        // This waits for the first stun on any zombie. The target is read only after that, so it
        // is the unit the run attack struck.
        Assert.True(Until(() => zombies.Any(z => z.状态_震晕 > 0), 4));
        var target = Dw(banana.当前目标);
        // Every zombie must hold more than 2.5 seconds of stun. The target must lose over 1.5
        // times attack, and each neighbour must lose less than the target.
        Assert.All(zombies, z => Assert.True(z.状态_震晕 > 2.5f));
        Assert.True(Lost(target) > ai.攻击力 * 1.5f);
        Assert.All(zombies.Where(z => z != target), z => Assert.True(Lost(z) < Lost(target)));
        NoErrors();
    }

    [Fact]
    public void BananaDamageGrowsWithItsShield()
    {
        var units = Scenes.Battle(new[] { "霸王蕉" }, new[] { "普通僵尸" });
        var banana = Dw(units[0]);
        var ai = units[0].GetComponent<AI_霸王蕉Bwj>();
        var zombie = Dw(units[1]);
        zombie.护甲_物理 = 0;
        // The chained assignment raises both health and its cap to 2000, so the zombie outlives
        // the hit that is measured.
        zombie.生命值 = zombie.生命值_上限 = 2000;
        // The zombie's attack is zeroed so its hits deal nothing, and the shield set next stays at
        // half of its cap.
        units[1].GetComponent<AI_普通僵尸Ptjs>().攻击力 = 0;
        banana.护盾值 = banana.护盾值_上限 / 2;

        Assert.True(Until(() => zombie.生命值 < zombie.生命值_上限, 8));
        Assert.Equal("run_attack", banana.当前动画);
        // The loss must fall within five below twice 2.5 times attack; with attack 20 that is from
        // 95 to 100.
        Assert.InRange(Lost(zombie), ai.攻击力 * 2.5f * 2 - 5, ai.攻击力 * 2.5f * 2);
        NoErrors();
    }

    [Theory]
    [InlineData(true, 20)]
    [InlineData(false, 0)]
    public void BananaKillsOfLivingUnitsGiveShield(bool living, float shield)
    {
        var units = Scenes.Battle(new[] { "霸王蕉" }, new[] { "普通僵尸" });
        var banana = Dw(units[0]);
        var zombie = Dw(units[1]);
        // Health of 10 makes any hit a kill. The living flag from the theory data then decides
        // whether the unit gains 20 shield or none.
        zombie.生命值 = 10;
        zombie.类型_生物 = living;

        Assert.True(Until(() => zombie.生命值 <= 0, 8));
        Assert.Equal(shield, banana.护盾值);
        NoErrors();
    }

    [Fact]
    public void ZealotRegeneratesShieldWhenNotAttackingChargesAtMidRangeAndSwingsBothClips()
    {
        var units = Scenes.Battle(new[] { "狂热者" }, new[] { "普通僵尸" });
        var zealot = Dw(units[0]);
        var ai = units[0].GetComponent<AI_狂热者Krz>();
        // The shield starts at 0, so any shield seen once the unit begins running must have been
        // regained before its first attack.
        zealot.护盾值 = 0;

        Assert.True(Until(() => zealot.当前动画 == "run", 6));
        Assert.True(zealot.护盾值 > 0);
        float distance = Vector2.Distance(units[0].transform.position, zealot.当前目标.transform.position);
        // At the moment the run starts, the distance to the target must lie between 2.5 and 8
        // times the attack range.
        Assert.InRange(distance, ai.攻击范围 * 2.5f, ai.攻击范围 * 8);

        var clips = new HashSet<string>();
        bool grewWhileAttacking = false;
        // The loop stops after 20 seconds of stepped frames or once both clips have been seen,
        // whichever comes first.
        for (float t = 0; t < 20 && clips.Count < 2; t += Engine.FrameDeltaTime)
        {
            float before = zealot.护盾值;
            bool attacking = zealot.当前动画 == "attack";
            Engine.Step();
            // A frame counts only when the animation is "attack" both before and after the step.
            // Shield growth is then checked only on frames spent wholly attacking.
            if (attacking && zealot.当前动画 == "attack")
            {
                clips.Add(zealot.Arm.animation.lastAnimationName);
                grewWhileAttacking |= zealot.护盾值 > before;
            }
        }
        Assert.Equal(new HashSet<string> { "attack0", "attack1" }, clips);
        Assert.False(grewWhileAttacking);
        NoErrors();
    }

    [Fact]
    public void ZealotChargesAgainOnlyOnceItsChargeTimerRefills()
    {
        var units = Scenes.Battle(new[] { "狂热者" }, Enumerable.Repeat("小鬼僵尸", 6).ToList());
        var zealot = Dw(units[0]);
        var ai = units[0].GetComponent<AI_狂热者Krz>();
        var starts = new List<float>();
        // Was takes the animation after each step, so a start time is stored only on the frame the
        // unit enters "run" from another animation.
        for (string was = ""; Time.time < 12; was = zealot.当前动画)
        {
            Engine.Step();
            if (zealot.当前动画 == "run" && was != "run") starts.Add(Time.time);
        }
        Assert.True(starts.Count >= 2);
        // Each gap between starts must be at least the charge timer's cap less 0.05, a margin for
        // frame stepping.
        for (int i = 1; i < starts.Count; i++) Assert.True(starts[i] - starts[i - 1] >= ai.冲锋间隔_上限 - 0.05f);
        NoErrors();
    }

    [Theory]
    [InlineData("普通僵尸", false)]
    [InlineData("铁门僵尸", true)]
    public void FootballRunAttacksForTwoAndAHalfWithSplashButStopsBeforeResistors(string foeName, bool resists)
    {
        var units = Scenes.Battle(new[] { "橄榄球僵尸" }, new[] { foeName, foeName });
        var football = Dw(units[0]);
        var ai = units[0].GetComponent<AI_橄榄球僵尸Glqjs>();
        var foes = units.Skip(1).Select(Dw).ToList();
        foreach (var f in foes) f.护甲_物理 = 0;

        Assert.True(Until(() => football.当前动画 == "run", 4));
        Assert.True(Until(() => football.当前动画 != "run", 4));
        Assert.Equal(resists ? "stand" : "run_attack", football.当前动画);
        if (!resists)
        {
            var target = Dw(football.当前目标);
            Assert.True(Until(() => target.生命值 < target.生命值_上限, 1));
            // The target must lose 2.5 times attack and each other foe exactly one attack, both
            // compared to three decimal places.
            Assert.Equal(ai.攻击力 * 2.5f, Lost(target), 3);
            Assert.All(foes.Where(f => f != target), f => Assert.Equal(ai.攻击力, Lost(f), 3));
        }
        NoErrors();
    }

    [Fact]
    public void MechDoublesDamageOnPinnedUnitsAndEverySwingSplashesAroundItself()
    {
        Scenes.Managers(1);
        var mech = Dw(Scenes.Place("僵尸路障机甲", 1, Vector2.zero));
        var ai = mech.GetComponent<AI_僵尸路障机甲Jslzjj>();
        // Two shooters and one zombie stand 1.6 to the right, at y 0, 1.2 and -1.2, so all three
        // are near the unit.
        var pinned = new[] { new Vector2(1.6f, 0), new Vector2(1.6f, 1.2f) }.Select(p => Dw(Scenes.Place("豌豆射手", 2, p))).ToList();
        var zombie = Dw(Scenes.Place("普通僵尸", 2, new Vector2(1.6f, -1.2f)));
        foreach (var u in pinned.Append(zombie)) u.护甲_物理 = 0;

        Assert.True(Until(() => pinned.Any(p => p.生命值 < p.生命值_上限), 5));
        var target = Dw(mech.当前目标);
        // The target loses twice attack and the other shooter one attack. The zombie loses half an
        // attack, so with attack 30 the losses are 60, 30 and 15.
        Assert.Equal(ai.攻击力 * 2, Lost(target), 3);
        Assert.Equal(ai.攻击力, Lost(pinned.Single(p => p != target)), 3);
        Assert.Equal(ai.攻击力 * 0.5f, Lost(zombie), 3);
        NoErrors();
    }

    [Theory]
    [InlineData(单位属性_行动模式.前进)]
    [InlineData(单位属性_行动模式.待命)]
    public void MechWalksUpToATargetBehindItOrBeyondItsPostAndHitsIt(单位属性_行动模式 mode)
    {
        // The foe is placed at (-4, 1), behind the unit, while the post stays at the origin for
        // both modes in the theory data.
        var (mech, foes) = Field("僵尸路障机甲", "豌豆射手", new Vector2(-4, 1));
        mech.单位行动模式 = mode;
        mech.待命点 = Vector2.zero;
        Assert.True(Until(() => foes[0].生命值 < foes[0].生命值_上限, 10));
        NoErrors();
    }

    [Fact]
    public void UshabtiHitsItsTargetAndUpToTenNearbyEnemiesWithFallingDamage()
    {
        // Twelve zombies are stacked 0.05 apart in y at x 1.6, more than the target plus ten
        // others.
        var (unit, zombies) = Field("乌沙比特", "普通僵尸", Enumerable.Range(0, 12).Select(i => new Vector2(1.6f, 0.05f * i)).ToArray());

        Assert.True(Until(() => zombies.Any(z => z.生命值 < z.生命值_上限), 6));
        var target = Dw(unit.当前目标);
        var others = zombies.Where(z => z != target && z.生命值 < z.生命值_上限).ToList();
        Assert.Equal(10, others.Count);
        Assert.True(Lost(target) > Lost(others[0]));
        // The others keep their placement order, rising in y, and each must lose strictly less
        // than the one before it.
        for (int i = 1; i < others.Count; i++) Assert.True(Lost(others[i]) < Lost(others[i - 1]));
        NoErrors();
    }

    [Theory]
    [InlineData(1, 2f, 1.5f)]
    [InlineData(2, 1f, 0.75f)]
    public void KnightDoublesDamageOnSmallUnitsAndSweepsUpToThreeMore(int size, float main, float sweep)
    {
        var (knight, zombies) = Field("骑士僵尸", "普通僵尸", Enumerable.Range(0, 5).Select(i => new Vector2(1.6f, 0.1f * i)).ToArray());
        var ai = knight.GetComponent<AI_骑士僵尸Qsjs>();
        // Size comes from the theory data. Size 1 expects twice attack on the target and 1.5 times
        // on the swept units; size 2 expects 1 and 0.75.
        foreach (var z in zombies) z.体型 = size;

        Assert.True(Until(() => zombies.Any(z => z.生命值 < z.生命值_上限), 6));
        var target = Dw(knight.当前目标);
        Assert.Equal(ai.攻击力 * main, Lost(target), 3);
        var swept = zombies.Where(z => z != target && z.生命值 < z.生命值_上限).ToList();
        Assert.Equal(3, swept.Count);
        // The swept loss is compared with the floor of attack times the sweep factor; attack 25 at
        // 0.75 gives 18.75, floored to 18.
        Assert.All(swept, z => Assert.Equal(MathF.Floor(ai.攻击力 * sweep), Lost(z)));
        NoErrors();
    }

    [Fact]
    public void DeerStompsItsTargetForFiveTimesAndFreezesItAndTheEnemiesAroundIt()
    {
        // Two zombies stand close, at (2.2, 0) and (2.2, 2), one farther at (4.5, 0) and one far
        // off at (9, 0). The first three must freeze and the last must stay untouched.
        var (deer, zombies) = Field("独眼巨鹿", "普通僵尸", new Vector2(2.2f, 0), new Vector2(2.2f, 2f), new Vector2(4.5f, 0), new Vector2(9f, 0));
        var ai = deer.GetComponent<AI_独眼巨鹿Dyjl>();

        Assert.True(Until(() => zombies.Any(z => z.生命值 < z.生命值_上限), 6));
        var target = Dw(deer.当前目标);
        Assert.Same(zombies[0], target);
        // The target loses five times attack and its two neighbours one attack each.
        Assert.Equal(ai.攻击力 * 5, Lost(target), 3);
        Assert.All(zombies.Take(3), z => Assert.InRange(z.状态_冻结, 2.9f, 3));
        Assert.Equal(ai.攻击力, Lost(zombies[1]), 3);
        Assert.Equal(ai.攻击力, Lost(zombies[2]), 3);
        Assert.Equal(0, Lost(zombies[3]));
        Assert.Equal(0, zombies[3].状态_冻结);
        NoErrors();
    }

    [Fact]
    public void PikaHeroEntersInRedyThenChasesAndStrikes()
    {
        var units = Scenes.Battle(new[] { "皮卡超人" }, new[] { "普通僵尸" });
        var hero = Dw(units[0]);
        var zombie = Dw(units[1]);
        // One step is enough to check the entry state: "redy" with the flying collision type.
        Engine.Step();
        Assert.Equal("redy", hero.当前动画);
        Assert.Equal(单位属性_碰撞类型.飞行, hero.单位碰撞类型);

        Assert.True(Until(() => hero.单位碰撞类型 == 单位属性_碰撞类型.地面, 2));
        Assert.Equal("redy", hero.当前动画);
        // At landing the unit is still in "redy" and stands at x equal to -6, to three decimals.
        // Only after that does it move to "stand".
        Assert.Equal(-6, units[0].transform.position.x, 3);
        Assert.True(Until(() => hero.当前动画 != "redy", 2));
        Assert.Equal("stand", hero.当前动画);
        Assert.True(Until(() => zombie.生命值 < zombie.生命值_上限, 8));
        NoErrors();
    }

    [Fact]
    public void DancerSummonedInRedyStandsUpThenBites()
    {
        var units = Scenes.Battle(new[] { "舞者僵尸" }, new[] { "普通僵尸" });
        var dancer = Dw(units[0]);
        var zombie = Dw(units[1]);
        dancer.当前动画 = "redy";
        // SendMessage runs the unit's FixedUpdate at once, right after "redy" is forced. The next
        // step then shows the "redy0" clip.
        units[0].SendMessage("FixedUpdate");
        Engine.Step();
        Assert.Equal("redy0", dancer.Arm.animation.lastAnimationName);

        Assert.True(Until(() => dancer.当前动画 != "redy", 2));
        Assert.Equal(-6, units[0].transform.position.x, 3);
        Assert.True(Until(() => zombie.生命值 < zombie.生命值_上限, 8));
        NoErrors();
    }
}
