/*
 * Places fighters and foes from their prefabs and runs the engine loop. Health lost, clips
 * started, sounds played and blows received are compared with exact figures. Place zeroes 护甲_物理 on
 * each unit it makes, so Lost reads the raw damage. Clips steps frame by frame and records a name
 * whenever lastAnimationState becomes a different non-null object. Blows sits beside a foe's own
 * components and records what SendMessage delivers to 打击响应 and 击退响应. FirstBlow uses it to compare
 * one fighter's first blow against foes of two sizes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestRun;

/// <summary>The melee fighters, placed from their prefabs by the start and run in the engine loop.</summary>
public class MeleeFighterTests
{
    /// <summary>A unit from its prefab, with no armour so that damage reads exactly.</summary>
    static Data_单位主属性Dw Place(string name, int side, float x, float y = 0)
    {
        var unit = Scenes.Place(name, side, new Vector2(x, y)).GetComponent<Data_单位主属性Dw>();
        unit.护甲_物理 = 0;
        return unit;
    }

    /// <summary>Steps the loop and returns each clip the unit starts, in order.</summary>
    static List<string> Clips(Data_单位主属性Dw unit, float seconds)
    {
        var clips = new List<string>();
        // Starting from the current state keeps a clip already playing before the call out of the
        // list.
        DragonBones.AnimationState last = unit.Arm.animation.lastAnimationState;
        // Summing FrameDeltaTime until it reaches seconds rounds the run up to whole frames.
        for (float t = 0; t < seconds; t += Engine.FrameDeltaTime)
        {
            Engine.Step();
            var state = unit.Arm.animation.lastAnimationState;
            if (state != null && state != last) clips.Add(state.name);
            last = state;
        }
        return clips;
    }

    /// <summary>Records the blows the unit receives, beside its own receivers.</summary>
    class Blows : MonoBehaviour
    {
        /// <summary>
        /// Values are kept in the order received; FirstBlow reads only the first of each.
        /// </summary>
        public List<float> 打击 = new List<float>();
        public List<float> 击退 = new List<float>();
        void 打击响应(float A) => 打击.Add(A);
        /// <summary>
        /// Element 1 of the array is recorded; the unboxing cast throws unless it holds a boxed
        /// float.
        /// </summary>
        void 击退响应(object[] A) => 击退.Add((float)A[1]);
    }

    [Fact]
    public void ThunderBeastHitsItsTargetAndSplashesSixtyPercentNearIt()
    {
        Scenes.Managers(1);
        Place("雷兽", 1, 0);
        var target = Place("普通僵尸", 2, 1.2f);
        var near = Place("普通僵尸", 2, 1.2f, 1);
        var far = Place("普通僵尸", 2, 8);

        // The target at 1.2 must lose 40, and the zombie one unit above it 24, which is 60 percent
        // of 40. The one at 8 lies outside the splash and loses nothing.
        Engine.Run(2.5f);
        Assert.Equal(40, Lost(target));
        Assert.Equal(24, Lost(near));
        Assert.Equal(0, Lost(far));
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void WolfChargesAfterWalkingThenLungesForDoubleDamageAndSplashesTwo()
    {
        var units = Scenes.Battle(new[] { "狼尸" }, new[] { "普通僵尸", "普通僵尸", "普通僵尸" });
        var wolf = units[0].GetComponent<Data_单位主属性Dw>();
        var foes = units.Skip(1).Select(u => u.GetComponent<Data_单位主属性Dw>()).ToList();
        foes.ForEach(f => f.护甲_物理 = 0);

        // For its first 2.9 seconds the wolf plays only walk0. In the next 2.8 its first two new
        // clips must be run0, then run_attack0.
        Assert.Equal(new[] { "walk0" }, Clips(wolf, 2.9f));
        Assert.Equal(new[] { "run0", "run_attack0" }, Clips(wolf, 2.8f).Take(2));
        Engine.Run(0.9f);
        // Sorted losses 25, 25, 50: one foe takes a doubled 25 and two others the plain 25.
        Assert.Equal(new float[] { 25, 25, 50 }, foes.Select(Lost).OrderBy(l => l));
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void WolfInPlainRangeAttacksWithoutLungingAndSplashesOne()
    {
        Scenes.Managers(1);
        var wolf = Place("狼尸", 1, 0);
        // With 冲锋间隔_上限 at 100 the wolf must not lunge in this 1.9-second window, as the
        // run_attack0 check confirms.
        wolf.GetComponent<AI_狼尸Ls>().冲锋间隔_上限 = 100;
        var foes = new[] { Place("普通僵尸", 2, 0.9f), Place("普通僵尸", 2, 1, 0.6f), Place("普通僵尸", 2, 1, -0.6f) };

        var clips = Clips(wolf, 1.9f);
        Assert.Contains("attack0", clips);
        Assert.DoesNotContain("run_attack0", clips);
        Assert.Equal(8, wolf.gameObject.layer);
        // The foe at 0.9 takes 50, and one of the two flankers 0.6 off the line takes 25 while the
        // other takes nothing, giving sorted 0, 25, 50.
        Assert.Equal(new float[] { 0, 25, 50 }, foes.Select(Lost).OrderBy(l => l));
        Assert.Empty(Engine.Logs);
    }

    [Theory]
    [InlineData("跳虫", 30)]
    [InlineData("小豆丁", 36)]
    public void BitesOneTargetAndStaggersOnBlows(string name, float damage)
    {
        Scenes.Managers(1);
        var unit = Place(name, 1, 0);
        var target = Place("普通僵尸", 2, 0.8f);
        var other = Place("普通僵尸", 2, 0.8f, 0.6f);

        Engine.Run(3.2f);
        // The target must lose at least one bite's damage and at most 190. The zombie 0.6 above it
        // must lose nothing, so the bite has no splash.
        Assert.InRange(Lost(target), damage, 190);
        Assert.Equal(0, Lost(other));

        // A blow equal to 打击抗性 must start hit0 on the next Step, and one of twice 打击抗性 must start
        // bighit0.
        unit.SendMessage("打击响应", unit.打击抗性);
        Engine.Step();
        Assert.Equal("hit0", unit.Arm.animation.lastAnimationName);
        unit.SendMessage("打击响应", unit.打击抗性 * 2);
        Engine.Step();
        Assert.Equal("bighit0", unit.Arm.animation.lastAnimationName);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void RatTrollRagesWhileAtLeastHalfHealthAndSplashesAroundItsTarget()
    {
        Scenes.Managers(1);
        var troll = Place("鼠巨魔", 1, 0);
        var target = Place("普通僵尸", 2, 1.2f);
        var near = Place("普通僵尸", 2, 1.2f, 1.5f);
        var far = Place("普通僵尸", 2, 8);

        Engine.Run(2.5f);
        // At full health the troll rages: 状态_鼠巨魔狂暴 is positive and 动画速度_攻击 is 1.5. The target
        // loses 50 and the unit 1.5 above it 46.
        Assert.True(troll.状态_鼠巨魔狂暴 > 0);
        Assert.Equal(1.5f, troll.动画速度_攻击);
        Assert.Equal(50, Lost(target));
        Assert.Equal(46, Lost(near));
        Assert.Equal(0, Lost(far));

        // At 40 percent of maximum health, below half, the rage must end within 1.1 seconds and
        // animation speed must return to 1.
        troll.生命值 = troll.生命值_上限 * 0.4f;
        Engine.Run(1.1f);
        Assert.True(troll.状态_鼠巨魔狂暴 <= 0);
        Assert.Equal(1, troll.动画速度_攻击);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void HeavyZombieKillRefillsItsCooldownAndGivesFrenzy()
    {
        Scenes.Managers(1);
        var giant = Place("重击巨尸", 1, 0);
        var ai = giant.GetComponent<AI_重击巨尸Zjjs>();
        var victim = Place("普通僵尸", 2, 1.2f);
        // At 100 health the victim dies inside the 250-step bound.
        victim.生命值 = 100;

        for (int i = 0; i < 250 && victim.生命值 > 0; i++) Engine.Step();
        Assert.Equal(0, victim.生命值);
        // Right after the kill the cooldown must be three quarters of its maximum, to two
        // decimals, and 状态_重击巨尸狂热 must be set. 动画速度_攻击 reads 2 only after one more Step.
        Assert.Equal(ai.攻击间隔_上限 * 0.75f, ai.攻击间隔, 2);
        Assert.True(giant.状态_重击巨尸狂热 > 0);
        Engine.Step();
        Assert.Equal(2, giant.动画速度_攻击);
        Assert.Empty(Engine.Logs);
    }

    /// <summary>
    /// Runs one fighter against a foe of the given 体型 at x 1.5 until the first blow is recorded or
    /// 250 steps pass. It returns the health lost with the first knockback and blow values; index 0
    /// throws if nothing arrived.
    /// </summary>
    static (float lost, float knockback, float blow) FirstBlow(string name, int size)
    {
        Scenes.Managers(1);
        Place(name, 1, 0);
        var foe = Place("普通僵尸", 2, 1.5f);
        foe.体型 = size;
        var blows = foe.gameObject.AddComponent<Blows>();
        for (int i = 0; i < 250 && blows.打击.Count == 0; i++) Engine.Step();
        Assert.Empty(Engine.Logs);
        return (Lost(foe), blows.击退[0], blows.打击[0]);
    }

    [Theory]
    [InlineData("持戟暴风鼠", 15)]
    [InlineData("长戟兵僵尸", 15)]
    public void HalberdDoublesPiercingKnockbackAndBlowAgainstLargeFoes(string name, float piercing)
    {
        var small = FirstBlow(name, 1);
        var large = FirstBlow(name, 3);
        Assert.True(small.lost > 0);
        // Against 体型 3 the loss must grow by exactly piercing. For example, a loss of 20 against
        // 体型 1 must be 35 against 体型 3, with knockback and blow doubled to four decimals.
        Assert.Equal(small.lost + piercing, large.lost);
        Assert.Equal(small.knockback * 2, large.knockback, 4);
        Assert.Equal(small.blow * 2, large.blow, 4);
    }

    [Fact]
    public void HalberdZombiePicksBetweenTwoWalkAndTwoAttackClips()
    {
        Scenes.Managers(1);
        // Four pikes at x −2, spread one unit apart in y from −1.5 to 1.5, face one 大块头僵尸 at x 1.
        var pikes = Enumerable.Range(0, 4).Select(i => Place("长戟兵僵尸", 1, -2, i - 1.5f)).ToList();
        Place("大块头僵尸", 2, 1);

        var clips = new HashSet<string>();
        for (int i = 0; i < 200; i++)
        {
            Engine.Step();
            pikes.ForEach(p => clips.Add(p.Arm.animation.lastAnimationName));
        }
        // Across the 200 frames all four names must appear among the clips seen; other names may
        // appear too.
        Assert.Superset(new HashSet<string> { "walk0", "walk1", "attack0", "attack1" }, clips);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void 迷你皮卡StepsWindsUpAndStrikesWithItsSounds()
    {
        Scenes.Managers(1);
        Place("迷你皮卡", 1, 0);
        var target = Place("普通僵尸", 2, 3);

        Engine.Run(3);
        var sounds = Engine.Played.Select(c => c.name).ToList();
        // Order is judged by each sound's first occurrence: step, then wind-up, then strike. The
        // failure message lists every played name.
        int step = sounds.IndexOf("迷你皮卡脚步"), windUp = sounds.IndexOf("迷你皮卡蓄力"), strike = sounds.IndexOf("迷你皮卡劈砍");
        Assert.True(step >= 0 && step < windUp && windUp < strike, string.Join(" ", sounds));
        Assert.Equal(80, Lost(target));
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void BarbarianEliteIsNeverStaggered()
    {
        Scenes.Managers(1);
        var barbarian = Place("野蛮人精锐", 1, 0);
        var target = Place("普通僵尸", 2, 1);

        var clips = Clips(barbarian, 1.6f);
        // After 1.6 seconds the barbarian must be attacking. Even a 1000 blow must start no hit or
        // bighit clip over the next two seconds.
        Assert.Equal("attack", barbarian.当前动画);
        barbarian.SendMessage("打击响应", 1000f);
        clips.AddRange(Clips(barbarian, 2));
        Assert.DoesNotContain(clips, c => c.StartsWith("hit") || c.StartsWith("bighit"));
        Assert.Contains("野蛮人挥砍", Engine.Played.Select(c => c.name));
        Assert.True(Lost(target) > 0);
        Assert.Empty(Engine.Logs);
    }

    [Fact]
    public void ThiefZombieJumpsBackAfterItsStrike()
    {
        Scenes.Managers(1);
        var thief = Place("盗贼僵尸", 1, 0);
        var target = Place("普通僵尸", 2, 0.9f);

        // Steps until attack begins, up to 150 frames, then records x. It steps while attack
        // lasts, up to 100 frames, and must end more than half a unit left of that x.
        for (int i = 0; i < 150 && thief.当前动画 != "attack"; i++) Engine.Step();
        float before = thief.transform.position.x;
        for (int i = 0; i < 100 && thief.当前动画 == "attack"; i++) Engine.Step();
        Assert.True(Lost(target) > 0);
        Assert.True(thief.transform.position.x < before - 0.5f, $"{before} -> {thief.transform.position.x}");
        Assert.Empty(Engine.Logs);
    }
}
