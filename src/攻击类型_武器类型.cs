/// <summary>
/// Weapon kind: 0 melee (抗性_近战), 1 projectile (抗性_投射物).
/// </summary>
public enum 攻击类型_武器类型
{
    近战,
    投射物
}
