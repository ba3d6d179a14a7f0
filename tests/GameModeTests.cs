/*
 * Drives whole scenes through a Player and checks canvas and battle-manager state found through
 * Find. Play loads the scene and wraps it in a Player whose Show callback discards its argument.
 * It then advances 0.1 seconds, so every test starts with that much time already spent. Enemies
 * keeps the live units with 阵营 2 and 生命值 above zero. Kill sends 5000 damage through 输出.输出_伤害 with
 * a null source. Every test ends with NoErrors, so a logged error fails it even when its
 * assertions pass.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestRun;

/// <summary>The formation and RPG scenes the start builds by name, played through its typed input.</summary>
public class GameModeTests
{
    static Player Play(string scene)
    {
        Scenes.Load(scene);
        var player = new Player(new Show(_ => { }));
        player.Pass(0.1f);
        return player;
    }

    /// <summary>
    /// GetComponentsInChildren without an argument returns only active children; the
    /// activeInHierarchy test also rejects a match under a hidden parent.
    /// </summary>
    static bool Shown(string name) =>
        Find.Get画布管理器().gameObject.GetComponentsInChildren<Transform>().Any(t => t.name == name && t.gameObject.activeInHierarchy);

    static List<Data_单位主属性Dw> Enemies() => Engine.Live<Data_单位主属性Dw>().Where(u => u.阵营 == 2 && u.生命值 > 0).ToList();

    static void Kill(Data_单位主属性Dw unit) =>
        输出.输出_伤害(unit.gameObject, null, 0, 5000, 攻击类型_物理类型.物理, 攻击类型_武器类型.近战);

    [Fact]
    public void FormationGivesStartingMoneyWaitsForTheStartButtonAndEndsInVictory()
    {
        var player = Play("摆阵");
        var ui = Find.Get画布管理器();
        var manager = Find.Get战斗管理器();
        // A second 0.1-second step puts 0.2 seconds in all before 金额 must read 70.
        player.Pass(0.1f);
        Assert.Equal(70, ui.金额);
        var zombie = Enemies()[0];
        // The zombie's x must be unchanged after a full second, so nothing moves before the start
        // button is pressed.
        float x = zombie.transform.position.x;
        player.Pass(1);
        Assert.Equal(x, zombie.transform.position.x);

        // Do reports whether the command ran; after the press both 开始战斗 and 卡牌框 must be hidden and
        // TIME游戏速度 must be 1.
        Assert.True(player.Do("press 开始战斗"));
        Assert.False(Shown("开始战斗"));
        Assert.False(Shown("卡牌框"));
        Assert.Equal(1, manager.TIME游戏速度);
        Assert.False(ui.胜利.activeSelf);

        player.Pass(20);
        Assert.Empty(Enemies());
        Assert.True(ui.胜利.activeSelf);
        Assert.Equal(0, manager.TIME游戏速度);
        NoErrors();
    }

    [Fact]
    public void RpgMoneyRisesByTenEveryFifteenSeconds()
    {
        var player = Play("守家");
        // With Play's 0.1, this reaches 14.9 seconds, short of fifteen, so 金额 is still 0; the next
        // 0.2 reaches 15.1 and must show exactly one rise of 10.
        player.Pass(14.8f);
        Assert.Equal(0, Find.Get画布管理器().金额);
        player.Pass(0.2f);
        Assert.Equal(10, Find.Get画布管理器().金额);
        NoErrors();
    }

    [Fact]
    public void TheHeroMovesByTheAxesAndShootsAtTheMouseUnlessItIsOverTheUi()
    {
        var player = Play("守家");
        GameObject hero = Find.Get战斗管理器().主角;
        float x = hero.transform.position.x;
        // Holding Horizontal at 1 for a second must carry the hero more than half a unit right,
        // with the main camera following past its starting x.
        player.Do("axis Horizontal 1");
        player.Do("wait 1");
        Assert.True(hero.transform.position.x > x + 0.5f);
        Assert.True(Camera.main.transform.position.x > x);

        player.Do("axis Horizontal 0");
        // The test expects screen point (100, 40) to lie over the UI, so holding there for half a
        // second must fire no Ba_亡灵子弹Wlzd.
        player.Do("mouse 100 40");
        player.Do("hold");
        player.Do("wait 0.5");
        Assert.Empty(Engine.Live<Ba_亡灵子弹Wlzd>());
        // At (1900, 540), still holding, exactly one shot must appear within 0.1 seconds, with
        // 移动方向.x above 0.9, almost straight right.
        player.Do("mouse 1900 540");
        player.Do("wait 0.1");
        var shot = Assert.Single(Engine.Live<Ba_亡灵子弹Wlzd>());
        Assert.True(shot.Data.移动方向.x > 0.9f);
        NoErrors();
    }

    [Fact]
    public void TheHouseFallingShowsDefeatAndFreezesTheGame()
    {
        var player = Play("守家");
        Kill(Find.Get画布管理器().房子.GetComponent<Data_单位主属性Dw>());
        player.Pass(0.1f);
        Assert.True(Find.Get画布管理器().失败.activeSelf);
        Assert.Equal(0, Find.Get战斗管理器().TIME游戏速度);
        NoErrors();
    }

    [Theory]
    [InlineData("戴夫")]
    [InlineData("房子")]
    public void TheHeroOrTheHouseFallingInABattleShowsDefeat(string name)
    {
        // units[0] is the 戴夫 or 房子 under test, and the 普通僵尸 comes after it.
        var units = Scenes.Battle(new[] { name }, new[] { "普通僵尸" });
        Kill(Dw(units[0]));
        Engine.Run(0.1f);
        Assert.True(Find.Get画布管理器().失败.activeSelf);
        NoErrors();
    }

    [Fact]
    public void TheSpawnerSendsItsWavesInOrderToTheTargetAndEndsAWaveEarlyWhenItIsDead()
    {
        var player = Play("守家");
        var spawner = Engine.Live<Data_出怪管理器Cgglq>().Single();
        // Nothing has spawned at 2.8 seconds (0.1 from Play plus 2.7). By 3.1 there must be
        // exactly one enemy, in 待命, with its 待命点 on the spawner's 目标点.
        player.Pass(2.7f);
        Assert.Empty(Enemies());
        player.Pass(0.3f);
        var first = Assert.Single(Enemies());
        Assert.Equal(单位属性_行动模式.待命, first.单位行动模式);
        Assert.Equal((Vector2)spawner.目标点.position, first.待命点);

        // Killing a wave and waiting a second must bring the next one, sized by its number: two
        // enemies for wave 2, then three for wave 3.
        for (int wave = 2; wave <= 3; wave++)
        {
            Enemies().ForEach(Kill);
            player.Pass(1);
            Assert.Equal(wave, Enemies().Count);
        }
        // Once the third wave is dead, three more seconds bring no one.
        Enemies().ForEach(Kill);
        player.Pass(3);
        Assert.Empty(Enemies());
        NoErrors();
    }

    [Fact]
    public void AWaveCountedForATypeWithNoPrefabStillEnds()
    {
        var player = Play("守家");
        // A count of 1 in the first slot of 数量2 is a type the test expects to have no prefab. The
        // second wave must still arrive with two enemies.
        Engine.Live<Data_出怪管理器Cgglq>().Single().数量2[0] = 1;
        player.Pass(3);
        Enemies().ForEach(Kill);
        player.Pass(1);
        Assert.Equal(2, Enemies().Count);
        NoErrors();
    }

    [Fact]
    public void NoMoreThanEightCopiesOfOneSoundPlayAtOnce()
    {
        Scenes.Managers(1);
        // A one-second clip: 44100 samples at 44100 Hz on one channel.
        AudioClip clip = AudioClip.Create("啃咬", 44100, 1, 44100, false);
        // Ten plays in one frame must leave eight AudioSources on the clip after a Step. All must
        // be gone 1.1 seconds later, just after the clip's length.
        for (int i = 0; i < 10; i++) 输出.输出_音效(clip);
        Engine.Step();
        Assert.Equal(8, Engine.Live<AudioSource>().Count(a => a.clip == clip));
        Engine.Run(1.1f);
        Assert.Empty(Engine.Live<AudioSource>());
        NoErrors();
    }

    [Fact]
    public void InitialiseAndLoadSceneRebuildTheScene()
    {
        var player = Play("摆阵");
        player.Do("press 开始战斗");
        player.Pass(3);
        var old = Find.Get画布管理器();

        // The old canvas must be destroyed, which Unity's overloaded == reports as null. 摆阵 must
        // come back in its pre-battle state: five units, speed 0, and 金额 70 after 0.2 seconds.
        player.Do("press 初始化");
        Assert.True(old == null);
        Assert.Equal("摆阵", Application.loadedLevelName);
        Assert.True(Shown("开始战斗"));
        Assert.Equal(0, Find.Get战斗管理器().TIME游戏速度);
        Assert.Equal(5, Engine.Live<Data_单位主属性Dw>().Count);
        player.Pass(0.2f);
        Assert.Equal(70, Find.Get画布管理器().金额);

        // The scene name follows the command; loading 守家 must set RPG模式 and provide a 主角.
        player.Do("press 加载场景 守家");
        Assert.Equal("守家", Application.loadedLevelName);
        Assert.True(Find.Get画布管理器().RPG模式);
        Assert.NotNull(Find.Get战斗管理器().主角);
        NoErrors();
    }
}
