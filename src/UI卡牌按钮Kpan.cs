using UnityEngine;

/// <summary>
/// Card button on the canvas (the type of Data_画布主属性UI.UI_选择卡牌).
/// </summary>
public class UI卡牌按钮Kpan : MonoBehaviour
{
}
