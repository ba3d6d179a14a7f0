/*
 * Drives a shield bar from a unit's shield value, keeping the bar at the unit's height. A trailing
 * value eases toward the real shield so that loss and gain both show as a lagging segment.
 */
using UnityEngine;
using UnityEngine.UI;

public class Data_护盾值条 : MonoBehaviour
{
    //获取生命条

    public Data_单位主属性Dw Data;
    public Image 生命值条;
    public Image 生命值损失条;
    public Image 生命值治疗条;

    public float 当前生命值;

    private float 初始高度;

    private void Start()
    {
        // The starting local y is the base, and the unit's 高度 is added each frame.
        初始高度 = transform.localPosition.y;

        当前生命值 = Data.护盾值;
    }

    private void Update()
    {
        transform.localPosition = new Vector2(transform.localPosition.x, 初始高度 + Data.高度);

        生命值();
    }

    private void 生命值()
    {
        // Easing scales with game speed, so at speed 0 the trailing value stays put.
        当前生命值 = Mathf.Lerp(当前生命值, Data.护盾值, Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);

        // On a drop, the main bar jumps to the new value and the loss bar trails behind. On a
        // rise, the main bar trails while the heal bar shows the target.
        if (Data.护盾值 < 当前生命值)
        {
            生命值条.transform.localScale = new Vector2(Data.护盾值 / Data.护盾值_上限, 1);
            生命值损失条.transform.localScale = new Vector2(当前生命值 / Data.护盾值_上限, 1);
            生命值治疗条.transform.localScale = new Vector2(Data.护盾值 / Data.护盾值_上限, 1);
        }
        else
        {
            生命值条.transform.localScale = new Vector2(当前生命值 / Data.护盾值_上限, 1);
            生命值损失条.transform.localScale = new Vector2(当前生命值 / Data.护盾值_上限, 1);
            生命值治疗条.transform.localScale = new Vector2(Data.护盾值 / Data.护盾值_上限, 1);
        }

        // Bar widths are capped at full scale when the shield exceeds its maximum.
        if (生命值条.transform.localScale.x > 1)
        {
            生命值条.transform.localScale = new Vector2(1, 1);
        }

        if (生命值损失条.transform.localScale.x > 1)
        {
            生命值损失条.transform.localScale = new Vector2(1, 1);
        }

        if (生命值治疗条.transform.localScale.x > 1)
        {
            生命值治疗条.transform.localScale = new Vector2(1, 1);
        }
    }
}
