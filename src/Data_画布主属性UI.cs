/*
 * Holds game-mode flags, money, per-camp value counters and UI references. It runs mode setup, a
 * periodic victory check, timed income in RPG mode, and button actions for starting battle,
 * reloading, loading scenes and quitting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Data_画布主属性UI : MonoBehaviour
{
    public UI卡牌按钮Kpan UI_选择卡牌;

    public bool 沙盒模式;
    public bool 摆阵模式;
    public bool RPG模式;
    public bool 开始后关闭卡牌;

    public int 金额;
    public Transform 地图格子;
    public GameObject 卡牌框;

    //计数器
    public int 阵营1价值;
    public int 阵营2价值;

    public Text 阵营1价值显示;
    public Text 阵营2价值显示;

    public InputField 沙盒项目_生命值最大值;
    public InputField 沙盒项目_生命值当前值;
    public InputField 沙盒项目_攻击力倍率;
    public InputField 沙盒项目_护甲值;
    public InputField 沙盒项目_攻击速度;
    public InputField 沙盒项目_移动速度;

    public GameObject 房子;

    public GameObject 失败;
    public GameObject 胜利;

    private float 时间 = 15;

    private void Start()
    {
        if (摆阵模式)
        {
            // Formation mode checks for victory every 2 seconds, starting after 2. Setup waits 0.1
            // s, likely so units can register in the unit list first.
            InvokeRepeating("检测胜利", 2, 2);

            Invoke("初始化设置",0.1f);
        }
    }

    private void 初始化设置()
    {
        List<GameObject> 单位 = Find.Get战斗管理器().Obj单位集;

        for (int i = 0; i < 单位.Count; i++)
        {
            Data_单位主属性Dw 数据 = 单位[i].GetComponent<Data_单位主属性Dw>();

            if(数据.阵营 == 2)
            {
                // Money grows by 70% of each camp-2 unit's price, truncated, e.g. price 100 gives
                // 70.
                金额 += (int)(数据.价格 * 0.7f);
            }
        }
    }

    private void Update()
    {
        if (RPG模式)
        {
            // RPG mode grants 10 money every 15 game-scaled seconds.
            时间 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            if(时间 <= 0)
            {
                时间 = 15;
                金额 += 10;
            }
        }

        if(阵营1价值显示 != null && 阵营2价值显示 != null)
        {
            阵营1价值显示.text = "阵营1：" + 阵营1价值.ToString();
            阵营2价值显示.text = "阵营2：" + 阵营2价值.ToString();
        }
    }

    public void 检测胜利()
    {
        // Victory pauses the game by zeroing game speed.
        if (!敌人存活判定())
        {
            Find.Get战斗管理器().TIME游戏速度 = 0;

            胜利.SetActive(true);
        }
    }

    public void 初始化()
    {
        // Reloads the current scene to restart it.
        SceneManager.LoadScene(Application.loadedLevelName);
    }

    public void 开始战斗(GameObject 按钮)
    {
        Find.Get战斗管理器().TIME游戏速度 = 1;

        Destroy(按钮);

        if (开始后关闭卡牌)
        {
            Destroy(卡牌框);
        }
    }

    /// <summary>
    /// True as soon as any camp-2 unit with health above 0 is found.
    /// </summary>
    private bool 敌人存活判定()
    {
        List<GameObject> 单位 = Find.Get战斗管理器().Obj单位集;

        for (int i = 0; i < 单位.Count; i++)
        {
            Data_单位主属性Dw 单位主属性 = 单位[i].GetComponent<Data_单位主属性Dw>();

            if (单位主属性.阵营 == 2 && 单位主属性.生命值 > 0)
            {
                return true;
            }
        }

        return false;
    }

    public void 退出游戏()
    {
        Application.Quit();
    }

    public void 加载场景(string T)
    {
        SceneManager.LoadScene(T);
    }
}
