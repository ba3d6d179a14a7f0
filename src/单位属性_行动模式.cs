/// <summary>
/// How a unit moves without a target: walk along 前进方向, wait at 待命点, hold 待命点, or follow the flag.
/// </summary>
public enum 单位属性_行动模式
{
    前进,
    待命,
    坚守,
    旗帜
}
