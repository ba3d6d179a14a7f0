/*
 * Shows the hero's health in a fixed UI bar, with the same trailing loss and heal segments as the
 * unit bar, plus the health as a whole number.
 */
using UnityEngine;
using UnityEngine.UI;

public class Data_生命值条Hp主角UI : MonoBehaviour
{
    //获取生命条

    public Data_单位主属性Dw Data;
    public Image 生命值条;
    public Image 生命值损失条;
    public Image 生命值治疗条;
    public Text 文字数值;

    public float 当前生命值;

    private float 初始高度;

    private void Start()
    {
        初始高度 = transform.localPosition.y;

        当前生命值 = Data.生命值;

        Update();
    }

    private void Update()
    {
        生命值();
    }

    private void 生命值()
    {
        if (Find.Get战斗管理器().TIME游戏速度 == 0)
        {
            当前生命值 = Data.生命值;
        }
        else
        {
            当前生命值 = Mathf.Lerp(当前生命值, Data.生命值, Time.deltaTime * Find.Get战斗管理器().TIME游戏速度 * 3);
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

        // The cast drops the fraction, so 99.6 shows as 99.
        文字数值.text = ((int)Data.生命值).ToString();
    }
}
