/// <summary>
/// What a unit is to projectiles and target filters: on the ground, floating or flying.
/// </summary>
public enum 单位属性_碰撞类型
{
    地面,
    漂浮,
    飞行
}
