/*
 * Draws a unit's health bar above it, tinted by camp. A trailing value eases toward real health,
 * so damage shows a shrinking loss segment and healing a growing heal segment.
 */
using UnityEngine;
using UnityEngine.UI;

public class Data_生命值条Hp : MonoBehaviour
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
        初始高度 = transform.localPosition.y;

        当前生命值 = Data.生命值;

        // Calls Update at once so the bar is placed and sized before the first frame.
        Update();
    }

    private void Update()
    {
        transform.localPosition = new Vector2(transform.localPosition.x, 初始高度 + Data.高度);

        生命值();
    }

    private void 生命值()
    {
        if(Data.阵营 == 1)
        {
            生命值条.color = new Color(1, 0.75f, 0.55f);
        }
        else
        {
            生命值条.color = new Color(0.55f, 0.75f, 1);
        }

        // While the game is paused, the trailing value snaps to real health, since an easing
        // factor of 0 would freeze it.
        if(Find.Get战斗管理器().TIME游戏速度 == 0)
        {
            当前生命值 = Data.生命值;
        }
        else
        {
            // Eases at three times game-scaled time.
            当前生命值 = Mathf.Lerp(当前生命值, Data.生命值, Time.deltaTime * Find.Get战斗管理器().TIME游戏速度*3);
        }

        if (Data.生命值 < 当前生命值)
        {
            生命值条.transform.localScale = new Vector2(Data.生命值 / Data.生命值_上限, 1);
            生命值损失条.transform.localScale = new Vector2(当前生命值 / Data.生命值_上限, 1);
            生命值治疗条.transform.localScale = new Vector2(Data.生命值 / Data.生命值_上限, 1);
        }
        else
        {
            生命值条.transform.localScale = new Vector2(当前生命值 / Data.生命值_上限, 1);
            生命值损失条.transform.localScale = new Vector2(当前生命值 / Data.生命值_上限, 1);
            生命值治疗条.transform.localScale = new Vector2(Data.生命值 / Data.生命值_上限, 1);
        }
    }
}
