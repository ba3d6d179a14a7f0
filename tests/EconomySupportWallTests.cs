/*
 * Builds battles with Scenes.Battle, or places units by hand after Scenes.Managers(1), then
 * advances time with Engine.Run or Engine.Step. The tests cover money, pollen, confusion, walls,
 * the robot and the marine. The checks read unit fields, UI Text, played sound names and live
 * components. Each test ends with NoErrors().
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestRun;

/// <summary>Economy, support and wall units, through the start's own scene building.</summary>
public class EconomySupportWallTests
{
    [Fact]
    public void SunflowerAddsFiveToTheMoneyLabelOnEachAttack()
    {
        Scenes.Battle(new[] { "向日葵" }, new[] { "普通僵尸" });
        Engine.Run(4);
        // 金额 must read 5 after 4 seconds and 10 after 7.5. The Text object named "金额" must show
        // the same 10 with a leading "$".
        Assert.Equal(5, Find.Get画布管理器().金额);
        Engine.Run(3.5f);
        Assert.Equal(10, Find.Get画布管理器().金额);
        Assert.Equal("$10", Engine.Live<Text>().Single(t => t.gameObject.name == "金额").text);
        NoErrors();
    }

    [Fact]
    public void PollenBudGivesPollenToAlliesInRangeAndHealsTheHurtOnes()
    {
        Scenes.Managers(1);
        var bud = Dw(Scenes.Place("香苞苞", 1, Vector2.zero));
        var hurt = Dw(Scenes.Place("豌豆射手", 1, new Vector2(2, 0)));
        var full = Dw(Scenes.Place("豌豆射手", 1, new Vector2(2, 1.5f)));
        var far = Dw(Scenes.Place("豌豆射手", 1, new Vector2(9, 0)));
        hurt.生命值 = 200;

        // The units stand at (2,0), (2,1.5) and (9,0) from the 香苞苞. After 1.5 s the hurt one rises
        // from 200 to 210 and reaches 220 two seconds later, so each pulse heals 10. The unhurt
        // one in range gets pollen and 状态_抗性_投射物 0.7. The far one and the bud itself get nothing.
        Engine.Run(1.5f);
        Assert.Equal(210, hurt.生命值);
        Assert.Equal(full.生命值_上限, full.生命值);
        Assert.InRange(full.状态_香苞苞花粉, 2, 3);
        Assert.Equal(0.7f, full.状态_抗性_投射物, 4);
        Assert.Equal(0, far.状态_香苞苞花粉);
        Assert.Equal(0, bud.状态_香苞苞花粉);
        Engine.Run(2);
        Assert.Equal(220, hurt.生命值);
        NoErrors();
    }

    [Fact]
    public void PollenCutsProjectileDamageButNotMelee()
    {
        Scenes.Managers(1);
        var unit = Dw(Scenes.Place("豌豆射手", 1, Vector2.zero));
        输出.输出_状态(unit.gameObject, "香苞苞花粉", 3);
        Engine.Step();
        输出.输出_伤害(unit.gameObject, null, 20, 0, 攻击类型_物理类型.物理, 攻击类型_武器类型.投射物);
        Assert.Equal(286, unit.生命值);
        // The melee hit that follows must take the full 20, from 286 to 266, so the pollen does
        // not reach melee damage.
        输出.输出_伤害(unit.gameObject, null, 20, 0, 攻击类型_物理类型.物理, 攻击类型_武器类型.近战);
        Assert.Equal(266, unit.生命值);
        NoErrors();
    }

    [Fact]
    public void MushroomConfusesEnemiesInRangeWhenItDiesAndTheyBiteEachOther()
    {
        Scenes.Managers(1);
        var mushroom = Scenes.Place("迷糊菇", 1, Vector2.zero);
        var near1 = Dw(Scenes.Place("普通僵尸", 2, new Vector2(1.5f, 0)));
        var near2 = Dw(Scenes.Place("普通僵尸", 2, new Vector2(1.5f, 1.5f)));
        var far = Dw(Scenes.Place("普通僵尸", 2, new Vector2(14, 0)));
        Dw(mushroom).生命值 = 30;

        Engine.Run(3);
        // A destroyed GameObject compares equal to null under Object's == operator, so this holds
        // once the 30-health mushroom has been destroyed.
        Assert.True(mushroom == null);
        // Only the zombies 1.5 away get 迷惑, for 4 to 6 seconds; the one at 14 gets none. Three
        // seconds later at least one of the two near zombies must have lost 生命值.
        Assert.InRange(near1.状态_迷惑, 4, 6);
        Assert.InRange(near2.状态_迷惑, 4, 6);
        Assert.Equal(0, far.状态_迷惑);
        Engine.Run(3);
        Assert.True(near1.生命值 < near1.生命值_上限 || near2.生命值 < near2.生命值_上限);
        NoErrors();
    }

    [Fact]
    public void WallIsChewedAndPlaysHitAndBigHitOnBlows()
    {
        Scenes.Managers(1);
        var wall = Dw(Scenes.Place("坚果墙", 1, Vector2.zero));
        var zombie = Dw(Scenes.Place("普通僵尸", 2, new Vector2(2, 0)));
        Scenes.Place("普通僵尸", 2, new Vector2(2, 1.5f));
        var clips = new HashSet<string>();
        // The clip name is collected every frame for 6 seconds, so every clip the wall played is
        // checked, not just the last one.
        for (float t = 0; t < 6; t += Engine.FrameDeltaTime)
        {
            Engine.Step();
            clips.Add(wall.Arm.animation.lastAnimationName);
        }
        Assert.True(wall.生命值 < wall.生命值_上限);
        Assert.Equal(wall.gameObject, zombie.当前目标);
        Assert.Contains("bighit0", clips);
        Assert.True(clips.Contains("hit0") || clips.Contains("hit1"));
        NoErrors();
    }

    [Fact]
    public void RobotWalksUndoesItsFirstHealthLossOnceAndMakesNoiseOnItsTimer()
    {
        var units = Scenes.Battle(new[] { "吵吵机器人" }, new[] { "豌豆射手" });
        var robot = units[0].GetComponent<AI_吵吵机器人Ccjqr>();
        Assert.NotNull(robot.护盾单位);

        Engine.Run(2.5f);
        // 生命值 reads 150 after 2.5 s, with 护盾单位 destroyed and 护盾 off. Two seconds later it reads
        // 130, so only the first loss is undone.
        Assert.Equal(150, robot.Data.生命值);
        Assert.True(robot.护盾单位 == null);
        Assert.False(robot.护盾);
        Engine.Run(2);
        Assert.Equal(130, robot.Data.生命值);
        Assert.True(units[0].transform.position.x > -3.5f);
        Assert.Equal(2, Engine.Played.Count(c => c.name.StartsWith("机器人噪音")));
        NoErrors();
    }

    [Fact]
    public void MarineShootsFromCodeOnItsCooldownAndStimsWhenClose()
    {
        var units = Scenes.Battle(new[] { "陆战队员" }, new[] { "普通僵尸" });
        var marine = Dw(units[0]);
        var zombie = Dw(units[1]);

        Engine.Run(5.5f);
        // The marine's only loss is exactly 6, paid for 强化剂, and that sound plays once. Each of
        // the 3 to 5 rifle sounds must cost the zombie at least 7. No Data_投射物主属性Tsw stays live,
        // so the shots leave no projectile objects.
        Assert.Equal(marine.生命值_上限 - 6, marine.生命值);
        Assert.True(marine.状态_强化剂 > 0);
        int shots = Engine.Played.Count(c => c.name == "步枪射击");
        Assert.InRange(shots, 3, 5);
        Assert.True(zombie.生命值 <= zombie.生命值_上限 - shots * 7);
        Assert.Single(Engine.Played, c => c.name == "强化剂");
        Assert.Empty(Engine.Live<Data_投射物主属性Tsw>());
        NoErrors();
    }

    [Fact]
    public void MarineUnderAFlagWalksBackAndHoldsFireUntilWithinThreeOfItsPoint()
    {
        Scenes.Managers(1);
        var marine = Dw(Scenes.Place("陆战队员", 1, Vector2.zero));
        var zombie = Dw(Scenes.Place("普通僵尸", 2, new Vector2(4, 0)));
        marine.单位行动模式 = 单位属性_行动模式.旗帜;
        Engine.Step();
        // 待命点 is set one Step after switching to 旗帜 mode, and it sits at (-5,0), behind the
        // marine.
        marine.待命点 = new Vector2(-5, 0);

        Engine.Run(1);
        // For the first second the marine must walk back without harming the zombie at 4. Five
        // seconds later it must have hit the zombie and stand within 3 of 待命点.
        Assert.Equal(zombie.生命值_上限, zombie.生命值);
        Assert.True(marine.transform.position.x < 0);
        Engine.Run(5);
        Assert.True(zombie.生命值 < zombie.生命值_上限);
        Assert.InRange(Vector2.Distance(marine.transform.position, marine.待命点), 0, 3);
        NoErrors();
    }
}
