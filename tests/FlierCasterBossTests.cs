/*
 * Places fliers, casters and bosses after Scenes.Managers(1) with the local Place helper, or
 * builds a full battle. It then drives frames with Engine.Run, Engine.Step or loops, and checks
 * 生命值, 护盾值, 当前动画, 单位碰撞类型, played sound names and live effect components. The for loops cap their
 * Step count at 150 or 250, so a behaviour that never happens fails its assertion instead of
 * hanging. 执政官FirstStrike runs twice so two first strikes can be compared as a ratio.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestRun;

/// <summary>Fliers, casters and bosses, through the start's own scene building.</summary>
public class FlierCasterBossTests
{
    /// <summary>
    /// Joins x and y into one Vector2. y defaults to 0, so units placed without it share one line.
    /// </summary>
    static Data_单位主属性Dw Place(string name, int side, float x, float y = 0) => Dw(Scenes.Place(name, side, new Vector2(x, y)));

    /// <summary>
    /// True once any sound played so far has exactly this name.
    /// </summary>
    static bool Played(string sound) => Engine.Played.Any(c => c.name == sound);

    [Fact]
    public void 异龙FliesBacksOffBelowHalfHealthAndRegeneratesAfterThreeSeconds()
    {
        Scenes.Managers(1);
        var drake = Place("异龙", 1, 0);
        Place("普通僵尸", 2, 6);
        drake.生命值 = 90;
        Engine.Run(1);
        // After one second with a zombie 6 away, the drake must be airborne on layer 9, have moved
        // left of 0, and still hold 90. After three more seconds it must be above 90.
        Assert.True(drake.高度 > 0);
        Assert.Equal(9, drake.gameObject.layer);
        Assert.True(drake.transform.position.x < 0);
        Assert.Equal(90, drake.生命值);
        Engine.Run(3);
        Assert.True(drake.生命值 > 90);
        NoErrors();
    }

    [Fact]
    public void 异龙ShotLosesStrengthWithEachUnitItPierces()
    {
        Scenes.Managers(1);
        var first = Place("普通僵尸", 2, 1);
        var second = Place("普通僵尸", 2, 2.5f);
        first.护甲_物理 = second.护甲_物理 = 0;
        var shot = Object.Instantiate(Scenes.Prefabs.Get("异龙子弹"), Vector2.zero, Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();
        // The shot is built by hand. 16 speed × 0.25 life gives 4 units of travel, which reaches
        // both zombies at 1 and 2.5. With armour at 0, the first loses the full 50 and the second
        // only 20.
        shot.攻击力 = 50; shot.移动方向 = new Vector2(1, 0); shot.移动速度 = 16; shot.生命周期 = 0.25f; shot.生命值 = 3; shot.阵营 = 1;
        Engine.Run(0.3f);
        Assert.Equal(50, first.生命值_上限 - first.生命值);
        Assert.Equal(20, second.生命值_上限 - second.生命值);
        NoErrors();
    }

    [Fact]
    public void 战列巡洋舰WarpsInAsAFlierThenClosesAndFires()
    {
        var units = Scenes.Battle(new[] { "战列巡洋舰" }, new[] { "普通僵尸" });
        var ship = Dw(units[0]);
        var zombie = Dw(units[1]);
        Engine.Run(0.5f);
        // The ship shows "redy" and stays 地面 at 0.5 s, and is 飞行 by 1.5 s. By 5.5 s it must be
        // past x −6 and have hurt the zombie, with its firing sound played.
        Assert.Equal("redy", ship.当前动画);
        Assert.Equal(单位属性_碰撞类型.地面, ship.单位碰撞类型);
        Engine.Run(1);
        Assert.Equal(单位属性_碰撞类型.飞行, ship.单位碰撞类型);
        Engine.Run(4);
        Assert.True(ship.transform.position.x > -6);
        Assert.True(zombie.生命值 < zombie.生命值_上限);
        Assert.True(Played("战列巡洋舰射击"));
        NoErrors();
    }

    [Fact]
    public void 旋翼萝卜DivesFlyingAndHitsEveryoneWhereItLands()
    {
        Scenes.Managers(1);
        var radish = Place("旋翼萝卜", 1, 0);
        var ai = radish.GetComponent<AI_旋翼萝卜Xylb>();
        // Starting 攻击间隔 at its cap, and holding both zombies in place with 坚守 and 待命点 set to their
        // own positions, lets the loop run until the first zombie is hurt. flew records whether
        // any frame had 高度 above 1 while 飞行. At the end the radish must be back on 地面, showing
        // attack_zj, with the second zombie hurt too.
        ai.攻击间隔 = ai.攻击间隔_上限;
        var a = Place("普通僵尸", 2, 1.5f, 0.3f);
        var b = Place("普通僵尸", 2, 1.5f, -0.3f);
        a.单位行动模式 = b.单位行动模式 = 单位属性_行动模式.坚守;
        a.待命点 = a.transform.position; b.待命点 = b.transform.position;
        bool flew = false;
        for (int i = 0; i < 250 && a.生命值 == a.生命值_上限; i++)
        {
            Engine.Step();
            flew |= radish.高度 > 1 && radish.单位碰撞类型 == 单位属性_碰撞类型.飞行;
        }
        Assert.True(flew);
        Assert.Equal("attack_zj", radish.当前动画);
        Assert.True(b.生命值 < b.生命值_上限);
        Assert.Equal(单位属性_碰撞类型.地面, radish.单位碰撞类型);
        NoErrors();
    }

    [Fact]
    public void 旋翼萝卜DiveLandsOnAFoeThatStandsStill()
    {
        var units = Scenes.Battle(new[] { "旋翼萝卜" }, new[] { "坚果墙" });
        Assert.True(Until(() => Lost(Dw(units[1])) > 0, 20));
        NoErrors();
    }

    [Fact]
    public void 探机HitsAFlierWithAHalfSecondBeam()
    {
        Scenes.Managers(1);
        Place("探机", 1, 0);
        var drake = Place("异龙", 2, 3);
        // Steps until the drake is first hurt. Exactly one SpriteRenderer must be live then, and
        // none 0.52 s later, just past the half second.
        for (int i = 0; i < 150 && drake.生命值 == drake.生命值_上限; i++) Engine.Step();
        Assert.True(drake.生命值 < drake.生命值_上限);
        Assert.Single(Engine.Live<SpriteRenderer>());
        Engine.Run(0.52f);
        Assert.Empty(Engine.Live<SpriteRenderer>());
        NoErrors();
    }

    /// <summary>
    /// The target stands 3 away with a second zombie at 3.5. Both have no armour and are 固定不动, so
    /// the first strike's damage and splash can be read from their losses. Only 类型_生物 changes
    /// between calls.
    /// </summary>
    static float 执政官FirstStrike(bool living, out float splash)
    {
        Scenes.Managers(1);
        Place("执政官", 1, 0);
        var target = Place("普通僵尸", 2, 3);
        var near = Place("普通僵尸", 2, 3.5f);
        target.护甲_物理 = near.护甲_物理 = 0;
        target.类型_生物 = living;
        target.固定不动 = near.固定不动 = true;
        for (int i = 0; i < 150 && target.生命值 == target.生命值_上限; i++) Engine.Step();
        NoErrors();
        splash = near.生命值_上限 - near.生命值;
        return target.生命值_上限 - target.生命值;
    }

    [Fact]
    public void 执政官StrikesLivingUnitsHalfAgainHarderAndSplashesAroundTheTarget()
    {
        float machine = 执政官FirstStrike(false, out float splash);
        float living = 执政官FirstStrike(true, out _);
        // living/machine rounded to one decimal must be 1.5. The splash must be positive but
        // smaller than the direct hit.
        Assert.Equal(1.5f, living / machine, 1);
        Assert.True(splash > 0 && splash < machine);
    }

    [Fact]
    public void 执政官ShieldRegeneratesWhenNotAttacking()
    {
        Scenes.Managers(1);
        var archon = Place("执政官", 1, 0);
        // From 0, 护盾值 must reach 7 to 9 in two seconds, roughly 4 per second.
        archon.护盾值 = 0;
        Engine.Run(2);
        Assert.InRange(archon.护盾值, 7, 9);
        NoErrors();
    }

    [Fact]
    public void 巨像WalksIntoRangeAndSweepsTwoMarkersAcrossTheTarget()
    {
        var units = Scenes.Battle(new[] { "巨像" }, new[] { "普通僵尸" });
        var colossus = Dw(units[0]);
        var zombie = Dw(units[1]);
        // Steps until the first Ba_巨像射线轨迹Jxsxgj appears. There must be two of them, 6 apart in y
        // after rounding to whole numbers, with two live SpriteRenderers. One second later the
        // zombie is hurt and the markers are gone.
        for (int i = 0; i < 250 && !Engine.Live<Ba_巨像射线轨迹Jxsxgj>().Any(); i++) Engine.Step();
        var markers = Engine.Live<Ba_巨像射线轨迹Jxsxgj>();
        Assert.Equal(2, markers.Count);
        Assert.Equal(6, Mathf.Abs(markers[0].transform.position.y - markers[1].transform.position.y), 0);
        Assert.Equal(2, Engine.Live<SpriteRenderer>().Count);
        Assert.True(colossus.transform.position.x > -6);
        Engine.Run(1);
        Assert.True(zombie.生命值 < zombie.生命值_上限);
        Assert.Empty(Engine.Live<Ba_巨像射线轨迹Jxsxgj>());
        NoErrors();
    }

    [Theory]
    [InlineData("普通僵尸", 7f, "影子球")]
    [InlineData("瘦弱僵尸", 7f, "闪电")]
    [InlineData("普通僵尸", 1.2f, "精神波")]
    public void 沙奈朵SpendsSixtyShieldOnOneSpecialInItsOrder(string foe, float distance, string special)
    {
        Scenes.Managers(1);
        var caster = Place("沙奈朵", 1, 0);
        var target = Place(foe, 2, distance);
        target.固定不动 = true;
        target.单位行动模式 = 单位属性_行动模式.坚守;
        target.待命点 = target.transform.position;
        // The loop stops once 护盾值 falls to 200 or less, and expects it between 175 and 185. The
        // inline data pairs foe and distance with the special expected: 影子球 at 7 against 普通僵尸, 闪电
        // at 7 against 瘦弱僵尸, 精神波 at 1.2.
        for (int i = 0; i < 150 && caster.护盾值 > 200; i++) Engine.Step();
        Assert.InRange(caster.护盾值, 175, 185);
        if (special == "影子球")
        {
            var orb = Engine.Live<Ba_沙奈朵影子球Sncyzq>().Single().GetComponent<Data_投射物主属性Tsw>();
            // One Step comes first so that the orb's starting Arm scale is read after it has
            // settled. The scale must then grow over 0.3 s.
            Engine.Step();
            float scale = orb.Arm.transform.localScale.x;
            Engine.Run(0.3f);
            Assert.True(orb.Arm.transform.localScale.x > scale);
        }
        else
        {
            Assert.Equal(special, Engine.Live<Dust基本特效Dust>().Single().Name);
            Assert.True(target.生命值 < target.生命值_上限);
        }
        NoErrors();
    }

    [Fact]
    public void 沙奈朵FiresEnergyBallsBelowSixtyShieldAndRegenerates()
    {
        Scenes.Managers(1);
        var caster = Place("沙奈朵", 1, 0);
        var target = Place("普通僵尸", 2, 7);
        target.固定不动 = true;
        caster.护盾值 = 0;
        for (int i = 0; i < 150 && !Engine.Live<Ba_沙奈朵能量球Sndnlq>().Any(); i++) Engine.Step();
        Assert.Single(Engine.Live<Ba_沙奈朵能量球Sndnlq>());
        // Starting from 0, the first 能量球 appears alone, 护盾值 has already climbed above 0, and the
        // target is hurt within half a second.
        Assert.True(caster.护盾值 > 0);
        Engine.Run(0.5f);
        Assert.True(target.生命值 < target.生命值_上限);
        NoErrors();
    }

    [Fact]
    public void 彼岸花ChannelsABeamThatHitsTwoAndAHalfTimesHarderAfterFourSeconds()
    {
        Scenes.Managers(1);
        var flower = Place("彼岸花", 1, 0);
        var target = Place("普通僵尸", 2, 6);
        target.护甲_物理 = 0;
        target.生命值 = target.生命值_上限 = 5000;
        target.固定不动 = true;
        target.单位行动模式 = 单位属性_行动模式.坚守;
        target.待命点 = target.transform.position;
        Engine.Run(2);
        Assert.Equal("attack_spell", flower.当前动画);
        // Damage is measured over the third second and again over the seventh; the later second
        // must do 2.5 times the earlier one, rounded to one decimal. 5000 生命值 keeps the target
        // alive throughout.
        float before = target.生命值;
        Engine.Run(1);
        float early = before - target.生命值;
        Engine.Run(3);
        before = target.生命值;
        Engine.Run(1);
        Assert.Equal(2.5f, (before - target.生命值) / early, 1);
        Assert.Single(Engine.Live<SpriteRenderer>());
        NoErrors();
    }

    [Fact]
    public void 彼岸花DropsItsBeamWhenTheTargetStepsBeyondChannelRange()
    {
        Scenes.Managers(1);
        var flower = Place("彼岸花", 1, 0);
        flower.单位行动模式 = 单位属性_行动模式.坚守;
        flower.待命点 = flower.transform.position;
        var target = Place("普通僵尸", 2, 6);
        target.固定不动 = true;
        Assert.True(Until(() => Engine.Live<SpriteRenderer>().Any(), 3));
        // Moving the target from 6 to 12 must end the beam within 0.2 s and take the flower out of
        // attack_spell.
        target.transform.position = new Vector2(12, 0);
        Engine.Run(0.2f);
        Assert.Empty(Engine.Live<SpriteRenderer>());
        Assert.NotEqual("attack_spell", flower.当前动画);
        NoErrors();
    }

    [Fact]
    public void 斩草者机器人UsesItsThreeAttacksOnTheirOwnCooldowns()
    {
        var units = Scenes.Battle(new[] { "斩草者机器人" }, new[] { "普通僵尸", "普通僵尸", "普通僵尸" });
        Engine.Run(10);
        Assert.True(Played("斩草者机器人飞拳"));
        Assert.True(Played("斩草者机器人火球"));
        Assert.True(Played("斩草者机器人近战"));
        // u == null is checked first, so zombies destroyed during the ten seconds pass; the rest
        // must have lost 生命值.
        Assert.All(units.Skip(1), u => Assert.True(u == null || Dw(u).生命值 < Dw(u).生命值_上限));
        NoErrors();
    }

    [Fact]
    public void 斩草者机器人FiresTheFireballOnlyWithinItsOwnRange()
    {
        Scenes.Managers(1);
        var robot = Scenes.Place("斩草者机器人", 1, Vector2.zero).GetComponent<AI_斩草者720僵尸机器人Zczjqr>();
        Place("豌豆射手", 2, 8);
        robot.攻击间隔火球 = robot.攻击间隔火球_上限;
        robot.攻击间隔飞拳 = robot.攻击间隔飞拳_上限;
        // With both 攻击间隔火球 and 攻击间隔飞拳 at their caps and the foe 8 away, the animation after 0.6 s
        // must be attack_qt.
        Engine.Run(0.6f);
        Assert.Equal("attack_qt", robot.Data.当前动画);
        NoErrors();
    }

    [Fact]
    public void 世纪之花MarchesAndShootsPiercingShots()
    {
        Scenes.Managers(1);
        var flower = Place("世纪之花", 1, 0);
        var first = Place("普通僵尸", 2, 4);
        var second = Place("普通僵尸", 2, 3.6f, 0.4f);
        first.固定不动 = second.固定不动 = true;
        // The second zombie stands at 3.6, 0.4 off the line. Within 1.2 s both must be hurt and
        // the flower must have moved right of 0.
        Engine.Run(1.2f);
        Assert.True(flower.transform.position.x > 0);
        Assert.True(first.生命值 < first.生命值_上限);
        Assert.True(second.生命值 < second.生命值_上限);
        NoErrors();
    }

    [Fact]
    public void 世纪之花BurnsWhatTouchesItEveryHalfSecondAndFiveTimesHarderInFnWithoutShooting()
    {
        Scenes.Managers(1);
        var flower = Place("世纪之花", 1, 0);
        var touching = Place("普通僵尸", 2, 1);
        touching.护甲_物理 = 0;
        touching.生命值 = touching.生命值_上限 = 5000;
        touching.固定不动 = true;
        Engine.Run(0.3f);
        float first = touching.生命值_上限 - touching.生命值;
        Assert.True(first > 0);
        // After 0.8 s in all, the two burns must total 4 × first, one hit of first plus a second
        // three times as large.
        Engine.Run(0.5f);
        Assert.Equal(4 * first, touching.生命值_上限 - touching.生命值);

        flower.生命值 = 390;
        // Setting 生命值 to 390 must put the flower into fn within 0.4 s. The shot count is taken
        // then, to show that no shots follow.
        Engine.Run(0.4f);
        Assert.Equal("fn", flower.当前动画);
        int shots = Engine.Played.Count(c => c.name == "世纪之花射击");
        float before = touching.生命值;
        while (touching.生命值 == before) Engine.Step();
        Assert.Equal(5 * 3 * first, before - touching.生命值); // ×5 in fn, on the ×3 of every hit after the first
        Engine.Run(1);
        Assert.Equal(shots, Engine.Played.Count(c => c.name == "世纪之花射击"));
        NoErrors();
    }
}
