/*
 * Runs a battle of two 普通僵尸 against one 豌豆射手 for 45 seconds, then a 陆战队员 battle played through
 * Player and Show. The second test checks which unit each printed number is attached to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The first battle, through the start's own scene building.</summary>
public class FirstBattleTests
{
    [Fact]
    public void PeasHitTheZombiesAndTheZombiesBiteTheShooterUntilItLeaves()
    {
        var units = Scenes.Battle(new[] { "普通僵尸", "普通僵尸" }, new[] { "豌豆射手" });
        var zombie = units[0].GetComponent<Data_单位主属性Dw>();
        var shooter = units[2].GetComponent<Data_单位主属性Dw>();
        var manager = Find.Get战斗管理器();

        Engine.Run(5);
        Assert.True(zombie.生命值 < zombie.生命值_上限);
        Assert.Equal(shooter.生命值_上限, shooter.生命值);

        Engine.Run(40);
        Assert.True(shooter.生命值 <= 0);
        Assert.True(units[2] == null);
        Assert.DoesNotContain(units[2], manager.Obj单位集);
        // Lines that start with "warning" are allowed; any other line in Engine.Logs fails the
        // test.
        Assert.DoesNotContain(Engine.Logs, l => !l.StartsWith("warning"));
    }

    [Fact]
    public void EachNumberIsPrintedUnderTheUnitItWasShownOver()
    {
        Scenes.Battle(new[] { "陆战队员" }, new[] { "普通僵尸" });
        var lines = new List<string>();
        // Show collects every printed line for 15 seconds of play. The orange numbers must appear
        // on 普通僵尸#1 and never on 陆战队员#1.
        new Player(new Show(lines.Add)).Pass(15);
        var shown = lines.Where(l => l.Contains(" shows ")).ToList();
        Assert.Contains(shown, l => l.Contains("普通僵尸#1") && l.Contains("orange"));
        Assert.DoesNotContain(shown, l => l.Contains("陆战队员#1") && l.Contains("orange"));
    }
}
