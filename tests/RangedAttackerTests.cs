/*
 * Builds battles with Scenes.Battle, or places single units after Scenes.Managers(1), then waits
 * with Until. The tests treat Until as true once its condition holds within the given seconds.
 * They then inspect live projectiles, summoned units, animation names, slot display indices and
 * health. Dw gives a placed GameObject's Data_单位主属性Dw. Projectiles and summons are found by
 * component type through Engine.Live, and their Data field carries the unit data read. Each test
 * ends with NoErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestRun;

/// <summary>Ranged and summoning attackers, through the start's own scene building.</summary>
public class RangedAttackerTests
{
    [Theory]
    [InlineData("刺蛇")]
    [InlineData("蟑螂")]
    public void ShootsFromRangeAndStrikesWithinTwoPlusTheTargetsSize(string name)
    {
        var units = Scenes.Battle(new[] { name }, new[] { "普通僵尸" });
        var unit = Dw(units[0]);
        var foe = Dw(units[1]);
        // Reach is 2 plus the foe's x碰撞体积. With 0.5 it is 2.5, so a start at 2.5 or less must be
        // attack_jz and one beyond must be attack.
        float reach = 2 + foe.x碰撞体积;
        var starts = new List<(string clip, float distance, bool foeHurt)>();
        string was = null;
        Assert.True(Until(() =>
        {
            // A start is recorded only when 当前动画 changes into attack or attack_jz. It keeps the
            // distance at that frame and whether the foe was already hurt.
            if (unit.当前动画 != was && (unit.当前动画 == "attack" || unit.当前动画 == "attack_jz"))
                starts.Add((unit.当前动画, Vector2.Distance(unit.transform.position, foe.transform.position), foe.生命值 < foe.生命值_上限));
            was = unit.当前动画;
            return starts.Any(s => s.clip == "attack_jz");
        }, 15));
        // At least one ranged start happened over a unit beyond reach. The first close start must
        // find the foe already hurt, and every start must match the distance rule.
        Assert.Contains(starts, s => s.clip == "attack" && s.distance > reach + 1);
        var close = starts.First(s => s.clip == "attack_jz");
        Assert.True(close.distance <= reach && close.foeHurt);
        Assert.All(starts, s => Assert.Equal(s.distance <= reach ? "attack_jz" : "attack", s.clip));
        NoErrors();
    }

    [Fact]
    public void TvHeadShotsRiseToAFlyingTargetsHeight()
    {
        var units = Scenes.Battle(new[] { "电视头僵尸" }, new[] { "气球僵尸" });
        var balloon = Dw(units[1]);
        Assert.True(Until(() => Engine.Live<Ba_豌豆子弹Wdzd>().Any(), 5));
        var shot = Engine.Live<Ba_豌豆子弹Wdzd>()[0].Data;
        // The first shot must climb, with 高度速度 positive.
        Assert.True(shot.高度速度 > 0);
        // 0.85 → 2 is beyond the balloon's y碰撞体积 of 1, so only an aimed shot can hit it.
        Assert.True(Until(() => balloon.生命值 < balloon.生命值_上限, 2));
        NoErrors();
    }

    [Fact]
    public void TennisZombieThrowsItsRacketOnceForFiveTimesDamageThenBites()
    {
        var units = Scenes.Battle(new[] { "网球僵尸" }, new[] { "普通僵尸" });
        var ai = units[0].GetComponent<AI_网球僵尸Wqjs>();
        var foe = Dw(units[1]);
        Assert.True(Until(() => foe.生命值 < foe.生命值_上限, 2));
        // The loss must exceed four hits after armour, taken as 1 − 护甲_物理/10. For example, 攻击力 10
        // against armour 2 gives 4 × 10 × 0.8 = 32.
        Assert.True(foe.生命值_上限 - foe.生命值 > 4 * ai.攻击力 * (1 - foe.护甲_物理 / 10f));
        // 弹药 at 0 and the 球拍 slot at displayIndex −1 mark the racket as spent and hidden; 球拍掷出
        // must play only once.
        Assert.Equal(0, ai.弹药);
        Assert.Equal(-1, ai.Data.Arm.armature.GetSlot("球拍").displayIndex);
        float afterThrow = foe.生命值;
        Assert.True(Until(() => foe.生命值 < afterThrow, 12));
        Assert.Equal("attack", ai.Data.当前动画);
        Assert.Single(Engine.Played, c => c.name == "球拍掷出");
        NoErrors();
    }

    [Fact]
    public void TennisZombieWithNoTargetWalksAlongItsAdvanceDirection()
    {
        Scenes.Managers(1);
        var unit = Dw(Scenes.Place("网球僵尸", 1, Vector2.zero));
        Engine.Run(2);
        // Alone, the unit must be in 前进, playing walk, and past x 0.5 after two seconds.
        Assert.Equal(单位属性_行动模式.前进, unit.单位行动模式);
        Assert.Equal("walk", unit.当前动画);
        Assert.True(unit.transform.position.x > 0.5f);
        NoErrors();
    }

    [Fact]
    public void DiscoZombieShootsAndSummonsADancerThatEntersInRedy()
    {
        var units = Scenes.Battle(new[] { "迪斯科僵尸" }, new[] { "普通僵尸" });
        var foe = Dw(units[1]);
        Assert.True(Until(() => Engine.Live<AI_舞者僵尸Wzjs>().Any(), 7));
        Assert.True(foe.生命值 < foe.生命值_上限);
        var dancer = Engine.Live<AI_舞者僵尸Wzjs>()[0].Data;
        Assert.Equal(1, dancer.阵营);
        // The summoned dancer joins side 1 in redy, started as the redy0 clip. It must leave redy
        // within 1.5 seconds and be listed in Obj单位集.
        Assert.Equal("redy", dancer.当前动画);
        Assert.Equal("redy0", dancer.Arm.animation.lastAnimationName);
        Assert.True(Until(() => dancer.当前动画 != "redy", 1.5f));
        Assert.Contains(dancer.gameObject, Find.Get战斗管理器().Obj单位集);
        NoErrors();
    }

    [Fact]
    public void DiscoZombieKeepsAtMostFourDancersAlive()
    {
        Scenes.Managers(1);
        var disco = Scenes.Place("迪斯科僵尸", 1, Vector2.zero).GetComponent<AI_迪斯科僵尸Dskjs>();
        // With 施法间隔_上限 cut to 0.5, many casts can come due in 12 seconds. Even so, both 随从 and the
        // live dancers must number exactly four.
        disco.施法间隔_上限 = 0.5f;
        Engine.Run(12);
        Assert.Equal(4, disco.随从.Count);
        Assert.Equal(4, Engine.Live<AI_舞者僵尸Wzjs>().Count);
        NoErrors();
    }

    [Fact]
    public void ArtilleryShellsTurnTowardTheirTargetAndSpeedUp()
    {
        Scenes.Managers(1);
        Scenes.Place("炮兵僵尸", 1, new Vector2(-5, 0));
        // The foe at (4, 4) is up and right of the gun at (−5, 0), so a shell turning toward it
        // gains a y direction above 0.2.
        var foe = Dw(Scenes.Place("普通僵尸", 2, new Vector2(4, 4)));
        Assert.True(Until(() => Engine.Live<Ba_炮兵僵尸子弹Pbjszd>().Any(), 5));
        var shell = Engine.Live<Ba_炮兵僵尸子弹Pbjszd>()[0].Data;
        Assert.Equal(foe.gameObject, shell.目标);
        float speed = shell.移动速度;
        Engine.Run(0.3f);
        Assert.True(shell.移动速度 > speed);
        Assert.True(shell.移动方向.y > 0.2f);
        Assert.True(Until(() => foe.生命值 < foe.生命值_上限, 2));
        NoErrors();
    }

    [Fact]
    public void EngineerShellSplashesTheUnitsAroundTheOneItHits()
    {
        var units = Scenes.Battle(new[] { "工程师僵尸" }, new[] { "普通僵尸", "普通僵尸", "普通僵尸" });
        var foes = units.Skip(1).Select(Dw).ToList();
        Assert.True(Until(() => foes.Any(f => f.生命值 < f.生命值_上限), 5));
        // Once any foe is hurt, at least two must be, which a single-target hit cannot give.
        Assert.True(foes.Count(f => f.生命值 < f.生命值_上限) >= 2);
        NoErrors();
    }

    [Fact]
    public void EngineerSignRisesDrainsAndSpeedsUpNearbyRangedAllies()
    {
        var units = Scenes.Battle(new[] { "工程师僵尸", "刺蛇" }, new[] { "普通僵尸" });
        var hydra = Dw(units[1]);
        Assert.True(Until(() => Engine.Live<AI_工程师僵尸牌子Gcsjspz>().Any(), 10));
        var sign = Engine.Live<AI_工程师僵尸牌子Gcsjspz>()[0].Data;
        Assert.Equal(1, sign.阵营);
        // The sign must reach pz_redy within 0.1 seconds of appearing and pz_stand within a
        // second, facing 显示方向 1.
        Assert.True(Until(() => sign.当前动画 == "pz_redy", 0.1f));
        Assert.True(Until(() => sign.当前动画 == "pz_stand", 1));
        Assert.Equal(1, sign.显示方向);
        Engine.Run(1.5f);
        // After 1.5 seconds the sign must be below 90 percent of its maximum health. The 刺蛇 must
        // carry 状态_工程师加速 with 动画速度_攻击 at 1.5.
        Assert.True(sign.生命值 < sign.生命值_上限 * 0.9f);
        Assert.True(hydra.状态_工程师加速 > 0);
        Assert.Equal(1.5f, hydra.动画速度_攻击);
        NoErrors();
    }

    [Fact]
    public void FlamethrowerKeepsOneFlameThatBurnsEveryOverlappedFoeEverySixTenths()
    {
        var units = Scenes.Battle(new[] { "喷火器僵尸" }, new[] { "普通僵尸", "普通僵尸" });
        var foes = units.Skip(1).Select(Dw).ToList();
        Assert.True(Until(() => Engine.Live<Ba_喷火器僵尸子弹Phqjszd>().Any(), 10));
        var burns = new List<float>();
        float last = foes[0].生命值;
        // For 2.5 seconds, frame by frame, at most one flame may exist. Each drop in the first
        // foe's health is timed with Time.time.
        for (float t = 0; t < 2.5f; t += Engine.FrameDeltaTime)
        {
            Engine.Step();
            Assert.True(Engine.Live<Ba_喷火器僵尸子弹Phqjszd>().Count <= 1);
            if (foes[0].生命值 < last) burns.Add(Time.time);
            last = foes[0].生命值;
        }
        Assert.True(burns.Count >= 3);
        // Consecutive burns must be at least 0.6 seconds apart, less 0.001 for float rounding.
        // There must be at least three burns, and the second foe must be hurt too.
        Assert.All(burns.Zip(burns.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= 0.6f - 0.001f));
        Assert.True(foes[1].生命值 < foes[1].生命值_上限);
        NoErrors();
    }

    [Fact]
    public void FlamethrowerHoldingItsPostPutsOutItsFlameWhenItsTargetDies()
    {
        Scenes.Managers(1);
        var flamer = Dw(Scenes.Place("喷火器僵尸", 1, Vector2.zero));
        // 坚守 at its own position holds the flamer there. The fixed foe at 1.5 has 20 health, so it
        // dies within the five seconds.
        flamer.单位行动模式 = 单位属性_行动模式.坚守;
        flamer.待命点 = flamer.transform.position;
        var foe = Dw(Scenes.Place("普通僵尸", 2, new Vector2(1.5f, 0)));
        foe.固定不动 = true;
        foe.生命值 = 20;
        Assert.True(Until(() => foe.生命值 <= 0, 5));
        Engine.Run(0.5f);
        // Half a second after the death the flamer must be back in stand, with no flame left.
        Assert.Equal("stand", flamer.当前动画);
        Assert.Empty(Engine.Live<Ba_喷火器僵尸子弹Phqjszd>());
        NoErrors();
    }

    [Theory]
    [InlineData("刺蛇")]
    [InlineData("劫掠者")]
    [InlineData("沙奈朵")]
    [InlineData("追猎者")]
    [InlineData("火枪手")]
    [InlineData("战列巡洋舰")]
    [InlineData("电视头僵尸")]
    [InlineData("工程师僵尸")]
    public void PaysNoHeedToAFoeBeyondItsSight(string name)
    {
        Scenes.Managers(1);
        var unit = Dw(Scenes.Place(name, 1, Vector2.zero));
        // The wall stands at x 视野 + 10, ten units outside sight, so after 1.5 seconds 当前目标 must
        // still be null.
        Scenes.Place("坚果墙", 2, new Vector2(unit.视野 + 10, 0));
        Engine.Run(1.5f);
        Assert.Null(unit.当前目标);
        NoErrors();
    }

    [Fact]
    public void CaterpillarBitesOnlyFixedTargetsAndShootsFliers()
    {
        Scenes.Managers(1);
        var caterpillar = Scenes.Place("机械毛虫", 1, Vector2.zero).GetComponent<AI_机械毛虫Jxmc>();
        var zombie = Dw(Scenes.Place("普通僵尸", 2, new Vector2(2, -1.5f)));
        var shooter = Dw(Scenes.Place("豌豆射手", 2, new Vector2(2.5f, 0)));
        var balloon = Dw(Scenes.Place("气球僵尸", 2, new Vector2(-5, 3)));
        bool zombieTargeted = false;
        Assert.True(Until(() =>
        {
            // Latches true if the caterpillar ever targets the 普通僵尸 at (2, −1.5) during the wait.
            zombieTargeted |= caterpillar.Data.当前目标 == zombie.gameObject;
            return shooter.生命值 < shooter.生命值_上限 && balloon.生命值 < balloon.生命值_上限;
        }, 5));
        Assert.False(zombieTargeted);
        // The shooter must be 当前目标 and the balloon 飞行目标, and 毛虫钳击 must have played.
        Assert.Equal(shooter.gameObject, caterpillar.Data.当前目标);
        Assert.Equal(balloon.gameObject, caterpillar.飞行目标);
        Assert.Contains(Engine.Played, c => c.name == "毛虫钳击");
        NoErrors();
    }
}
