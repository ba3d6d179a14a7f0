/// <summary>
/// Damage kind. Data_单位主属性Dw.伤害响应 reads it as int: 0 physical (抗性_物理), 1 fire (抗性_火焰, clears freezing).
/// </summary>
public enum 攻击类型_物理类型
{
    物理,
    火焰,
    爆炸,
    能量,
    魔法
}
