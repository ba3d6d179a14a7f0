/*
 * Runs shooters in battles or single placements and checks splash losses, status timers, heights,
 * projectile spin and animation slots. Loss gives a unit's 生命值_上限 minus 生命值 through Dw. Step loops
 * are bounded, for example at 250 or 300 frames, and also stop on their own exit condition, so a
 * test cannot loop forever. Each test ends by requiring Engine.Logs to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestRun;

/// <summary>The shooters and their projectiles, through the start's own scene building.</summary>
public class ShooterTests
{
    static float Loss(GameObject unit) => Dw(unit).生命值_上限 - Dw(unit).生命值;

    [Fact]
    public void MelonSplashesFullDamageNearTheImpactAnd40PercentFartherOut()
    {
        var units = Scenes.Battle(new[] { "西瓜投手" }, new[] { "普通僵尸", "普通僵尸", "普通僵尸", "普通僵尸" });
        Engine.Run(3.5f);
        var losses = units.Skip(1).Select(Loss).ToList();
        // Among the four zombies, one loss must fall in 38–40 and another in 14–16, about 40
        // percent of the full hit.
        Assert.Contains(losses, l => l >= 38 && l <= 40);
        Assert.Contains(losses, l => l >= 14 && l <= 16);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void CeleryShellSpinsAndHitsAFloatingTargetAtItsHeight()
    {
        var units = Scenes.Battle(new[] { "芹菜大炮" }, new[] { "漂浮普通僵尸" });
        bool spun = false;
        // Steps until the floating zombie is hurt, up to 250 frames. It notes whether any shell's
        // Arm ever tips far enough that its up vector's y falls below 0.9.
        for (int i = 0; i < 250 && Loss(units[1]) == 0; i++)
        {
            Engine.Step();
            spun |= Engine.Live<Ba_芹菜大炮子弹Qcdpzd>().Any(s => s.Data.Arm.transform.up.y < 0.9f);
        }
        Assert.True(Loss(units[1]) > 0);
        Assert.True(spun);
        // Exactly one shell must be spent, with 生命值 at or below 0, and its 高度 must lie between 1
        // and 2.
        var shell = Engine.Live<Ba_芹菜大炮子弹Qcdpzd>().Single(s => s.Data.生命值 <= 0);
        Assert.InRange(shell.Data.高度, 1, 2);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void JasmineShotsFreezeAndSlowWithoutDamageAndPassFliers()
    {
        var units = Scenes.Battle(new[] { "冰雪茉莉" }, new[] { "普通僵尸" });
        var flier = Dw(Scenes.Place("飞行普通僵尸", 2, new Vector2(0, 0)));
        flier.高度 = 0.75f; // level with the shot: only its kind keeps it from being hit
        // After four seconds the zombie must keep full health, carry 状态_冰冻 between 2 and 3 and run
        // its animation under 0.7 timeScale. The flier must stay unfrozen.
        Engine.Run(4);
        var zombie = Dw(units[1]);
        Assert.Equal(zombie.生命值_上限, zombie.生命值);
        Assert.InRange(zombie.状态_冰冻, 2, 3);
        Assert.True(zombie.Arm.animation.timeScale < 0.7f);
        Assert.Equal(0, flier.状态_冰冻);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void JasmineShotComesDownAtItsTargetAndSparesTheUnitsBehind()
    {
        // Six zombies face one 冰雪茉莉. The front one, units[0], must be frozen, while units 3 to 5
        // stay clear.
        var units = Scenes.Battle(Enumerable.Repeat("普通僵尸", 6).ToList(), new[] { "冰雪茉莉" });
        Engine.Run(4);
        Assert.True(Dw(units[0]).状态_冰冻 > 0);
        Assert.All(units.Skip(3).Take(3), u => Assert.Equal(0, Dw(u).状态_冰冻));
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void MusketeerHitsGroundFloatingAndFlyingTargetsAndStaggersOnBlows()
    {
        var units = Scenes.Battle(new[] { "火枪手" }, new[] { "普通僵尸", "漂浮普通僵尸", "飞行普通僵尸" });
        Engine.Run(6);
        // All three foe kinds must take damage within six seconds. The blow checks then expect
        // hit0 at 打击抗性 and bighit0 at twice it.
        Assert.All(units.Skip(1), u => Assert.True(Loss(u) > 0));
        var musketeer = Dw(units[0]);
        units[0].SendMessage("打击响应", musketeer.打击抗性);
        Engine.Step();
        Assert.Equal("hit0", musketeer.Arm.animation.lastAnimationName);
        units[0].SendMessage("打击响应", musketeer.打击抗性 * 2);
        Engine.Step();
        Assert.Equal("bighit0", musketeer.Arm.animation.lastAnimationName);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void MarauderDoublesOnArmourConcussesEveryHitAndPaysHealthForTheStim()
    {
        var units = Scenes.Battle(new[] { "劫掠者" }, new[] { "铁甲普通僵尸", "普通僵尸" });
        Engine.Run(4.5f);
        // The armoured foe must lose 34–40 by 4.5 seconds, and the plain one 18–20 after two more.
        Assert.InRange(Loss(units[1]), 34, 40);
        Engine.Run(2);
        Assert.InRange(Loss(units[2]), 18, 20);
        Assert.True(Dw(units[1]).状态_震荡弹 > 0 && Dw(units[2]).状态_震荡弹 > 0);
        var marauder = Dw(units[0]);
        // Both foes must carry 状态_震荡弹. The marauder's health must be exactly 12 below maximum
        // while 状态_强化剂 is active.
        Assert.Equal(marauder.生命值_上限 - 12, marauder.生命值);
        Assert.True(marauder.状态_强化剂 > 0);
        Assert.Empty(Engine.Logs);
    }

    [Theory]
    [InlineData("普通僵尸")]
    [InlineData("漂浮普通僵尸")]
    [InlineData("飞行普通僵尸")]
    public void UndeadShootsEveryKindAndSinksWhenDead(string foe)
    {
        var units = Scenes.Battle(new[] { "亡灵" }, new[] { foe });
        Engine.Run(6);
        Assert.True(Loss(units[1]) > 0);
        var undead = Dw(units[0]);
        undead.生命值 = 0;
        Engine.Run(0.3f);
        // 0.3 seconds after its health is set to 0 the undead must be partway down, between 0.01
        // and 1.49 high, and at 0 after 0.5 more.
        Assert.InRange(undead.高度, 0.01f, 1.49f);
        Engine.Run(0.5f);
        Assert.Equal(0, undead.高度);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void StalkerKitesHitsArmourHarderRegeneratesItsShieldAndBlinksWhenHitWithoutOne()
    {
        var units = Scenes.Battle(new[] { "追猎者" }, new[] { "豌豆射手", "铁甲普通僵尸" });
        var stalker = Dw(units[0]);
        Engine.Run(2.3f);
        Assert.True(Loss(units[2]) > 16); // 攻击力 16, ×1.5 on armour 6
        float shield = stalker.护盾值;
        // Fire must have brought the shield below maximum, and it must rise again within half a
        // second.
        Assert.True(shield < stalker.护盾值_上限);
        Engine.Run(0.5f);
        Assert.True(stalker.护盾值 > shield);
        Vector2 before = stalker.transform.position;
        // before is refreshed each step, so when the first Dust appears it holds the position from
        // just before the blink step.
        for (int i = 0; i < 150 && Engine.Live<Dust基本特效Dust>().Count == 0; i++)
        {
            before = stalker.transform.position;
            Engine.Step();
        }
        Assert.Single(Engine.Live<Dust基本特效Dust>());
        // The single blink step must move more than 4 in x and leave the stalker left of −6.
        Assert.True(Mathf.Abs(stalker.transform.position.x - before.x) > 4);
        Assert.Equal(stalker.生命值_上限, stalker.生命值); // the blow that found no shield did no harm
        Assert.True(stalker.transform.position.x < -6);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void XBowStandsStillAndItsBoltsPierceHalvingPerUnitPassed()
    {
        Scenes.Managers(1);
        var xbow = Scenes.Place("X连弩", 1, new Vector2(-6, 0));
        var foes = new List<Data_单位主属性Dw>();
        for (int i = 0; i < 3; i++)
        {
            // Three zombies stand at x 2, 3.5 and 5, held by 坚守 with zero armour.
            var foe = Dw(Scenes.Place("普通僵尸", 2, new Vector2(2 + 1.5f * i, 0)));
            foe.护甲_物理 = 0;
            foe.单位行动模式 = 单位属性_行动模式.坚守;
            foes.Add(foe);
        }
        // Steps until the farthest is hurt or 300 frames pass. Losses of 40, 20 and 10 show the
        // bolt halving per unit passed, and the bow must stay at (−6, 0, 0).
        for (int i = 0; i < 300 && foes[2].生命值 == foes[2].生命值_上限; i++) Engine.Step();
        Assert.Equal(new float[] { 40, 20, 10 }, foes.Select(f => f.生命值_上限 - f.生命值));
        Assert.Equal(new Vector3(-6, 0, 0), xbow.transform.position);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void RailgunChargesThreeTimesBeforeEachShotAndItsShellBlastsEveryoneNear()
    {
        var units = Scenes.Battle(new[] { "电磁炮" }, new[] { "普通僵尸", "普通僵尸", "普通僵尸" });
        var gun = units[0].GetComponent<AI_电磁炮Dcp>();
        var slots = new[] { "环光1", "环光2", "环光3" }.Select(s => Dw(units[0]).Arm.armature.GetSlot(s)).ToArray();
        int charged = 0;
        // Tracks the highest 充能 seen until the first foe is hurt.
        for (int i = 0; i < 250 && Loss(units[1]) == 0; i++)
        {
            Engine.Step();
            charged = System.Math.Max(charged, gun.充能);
        }
        // 充能 must peak at 3 and be 0 just after the shot, with all three 环光 slots hidden at −1.
        // After 1.1 seconds it must be 1, with only 环光1 showing at index 0.
        Assert.Equal(3, charged);
        Assert.All(units.Skip(1), u => Assert.True(Loss(u) > 0));
        Assert.Equal(0, gun.充能);
        Assert.All(slots, s => Assert.Equal(-1, s.displayIndex));
        Engine.Run(1.1f);
        Assert.Equal(1, gun.充能);
        Assert.Equal(new[] { 0, -1, -1 }, slots.Select(s => s.displayIndex));
        Assert.Empty(Engine.Logs);
    }
}
