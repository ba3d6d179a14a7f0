/*
 * Each test builds one 普通僵尸 through Unit(), sends damage, status or knockback through 输出's static
 * methods, and checks the Data_单位主属性Dw fields that change. Unit() sets 护甲_物理 to 0 and both 生命值 and
 * its cap to 1000, so later losses can be read as plain numbers. Hit measures the 生命值 drop of a
 * single 输出_伤害 call. Knockback reads the body's x velocity one Engine.Step after the push.
 */
using UnityEngine;
using Xunit;

/// <summary>Data_单位主属性Dw's rules, reached through SendMessage as 输出 sends them.</summary>
public class DamageRuleTests
{
    static Data_单位主属性Dw Unit()
    {
        Scenes.Managers(1);
        var unit = Scenes.Place("普通僵尸", 1, Vector2.zero).GetComponent<Data_单位主属性Dw>();
        unit.护甲_物理 = 0;
        unit.生命值 = unit.生命值_上限 = 1000;
        return unit;
    }

    /// <summary>
    /// Returns the drop in 生命值 rather than the new value. Comparing against a snapshot taken just
    /// before the call keeps each figure independent of earlier hits on the same unit.
    /// </summary>
    static float Hit(Data_单位主属性Dw unit, float damage, float piercing,
        攻击类型_物理类型 kind = 攻击类型_物理类型.物理, 攻击类型_武器类型 weapon = 攻击类型_武器类型.近战)
    {
        float before = unit.生命值;
        输出.输出_伤害(unit.gameObject, null, damage, piercing, kind, weapon);
        return before - unit.生命值;
    }

    [Fact]
    public void ShieldSoaksBeforeHealth()
    {
        var unit = Unit();
        unit.护盾值 = 50;
        // 护盾值 50 takes the first 30 whole, leaving 20. The second 30 uses up those 20 and lets
        // only 10 reach 生命值.
        Assert.Equal(0, Hit(unit, 30, 0));
        Assert.Equal(20, unit.护盾值);
        Assert.Equal(10, Hit(unit, 30, 0));
        Assert.Equal(0, unit.护盾值);
    }

    [Fact]
    public void ArmourOnlyLowersPhysicalDamage()
    {
        var unit = Unit();
        unit.护甲_物理 = 8;
        // 20 piercing damage passes 8 points of 护甲_物理 untouched. 20 plain damage must lose some of
        // its value to the armour but still land between 12 and 18.
        Assert.Equal(20, Hit(unit, 0, 20));
        float physical = Hit(unit, 20, 0);
        Assert.InRange(physical, 12, 18);
    }

    [Fact]
    public void FireUsesFireResistanceAndClearsFreezing()
    {
        var unit = Unit();
        unit.抗性_火焰 = 0.5f;
        unit.状态_冰冻 = unit.状态_冻结 = 3;
        // With 抗性_火焰 at 0.5, 40 fire damage costs 20. The later plain hit must leave 状态_冰冻 at 3,
        // so only the fire kind clears it.
        Assert.Equal(20, Hit(unit, 40, 0, 攻击类型_物理类型.火焰));
        Assert.Equal(0, unit.状态_冰冻);
        Assert.Equal(0, unit.状态_冻结);
        unit.状态_冰冻 = 3;
        Hit(unit, 40, 0);
        Assert.Equal(3, unit.状态_冰冻);
    }

    [Fact]
    public void WeaponResistancesAndTheOneDamageFloor()
    {
        var unit = Unit();
        unit.抗性_近战 = 0.5f;
        unit.抗性_投射物 = 0.25f;
        unit.抗性_物理投射物 = 0.5f;
        // Resistance values multiply the damage. 近战 at 0.5 turns 40 into 20. A physical 投射物 hit
        // takes both cuts (40 × 0.25 × 0.5 = 5), while a fire 投射物 hit takes only 40 × 0.25 = 10. A
        // 0.2 hit still costs at least 1.
        Assert.Equal(20, Hit(unit, 40, 0));
        Assert.Equal(5, Hit(unit, 40, 0, 攻击类型_物理类型.物理, 攻击类型_武器类型.投射物));
        Assert.Equal(10, Hit(unit, 40, 0, 攻击类型_物理类型.火焰, 攻击类型_武器类型.投射物));
        Assert.Equal(1, Hit(unit, 0.2f, 0));
    }

    [Fact]
    public void StatusKeepsTheLongerTimeAndRespectsImmunitiesAndSize()
    {
        var unit = Unit();
        输出.输出_状态(unit.gameObject, "冰冻", 3);
        // A later, shorter 冰冻 of 1 must not cut the standing 3.
        输出.输出_状态(unit.gameObject, "冰冻", 1);
        Assert.Equal(3, unit.状态_冰冻);

        unit.特性_冰冻免疫 = true;
        输出.输出_状态(unit.gameObject, "冻结", 2);
        Assert.Equal(0, unit.状态_冻结);

        输出.输出_状态(unit.gameObject, "震荡弹", 2);
        Assert.Equal(2, unit.状态_震荡弹);
        unit.体型 = 3;
        // At 体型 3 a new 震荡弹 of 5 is refused and the old 2 stays. Back at 体型 0, 震晕 is accepted.
        输出.输出_状态(unit.gameObject, "震荡弹", 5);
        Assert.Equal(2, unit.状态_震荡弹);
        unit.体型 = 0;
        输出.输出_状态(unit.gameObject, "震晕", 1);
        Assert.Equal(1, unit.状态_震晕);

        unit.特性_控制免疫 = true;
        输出.输出_状态(unit.gameObject, "迷惑", 4);
        Assert.Equal(0, unit.状态_迷惑);
    }

    static float Knockback(float force, bool pinned)
    {
        var unit = Unit();
        unit.单位行动模式 = 单位属性_行动模式.坚守;
        unit.击退抗性 = 10;
        unit.固定不动 = pinned;
        // One Step runs before the push, and another runs after it so that the pushed velocity
        // shows on Data_Rig.
        Engine.Step();
        输出.输出_击退(unit.gameObject, new Vector2(1, 0), force);
        Engine.Step();
        return unit.Data_Rig.velocity.x;
    }

    [Fact]
    public void KnockbackIsClampedAfterResistanceAndSkipsPinnedUnits()
    {
        // 210 and 1000 must give the same speed, so force is clamped. 110 gives half of it, which
        // fits subtracting 击退抗性 10 first (100 against 200). 5 lies under the resistance and gives
        // nothing, and a 固定不动 unit gets no push at all.
        float full = Knockback(210, false);
        Assert.True(full > 0);
        Assert.Equal(full, Knockback(1000, false), 4);
        Assert.Equal(full / 2, Knockback(110, false), 4);
        Assert.Equal(0, Knockback(5, false));
        Assert.Equal(0, Knockback(210, true));
    }
}
