/*
 * Looks up the battle and UI managers by tag on every call, and holds battle-wide state: the hero,
 * the damage-number prefab, the unit list and the game-speed factor that other scripts multiply
 * their timing by.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Find
{
    public static Data_战斗管理器Zd Get战斗管理器() //获取战斗管理器
    {
        return GameObject.FindWithTag("战斗管理器").GetComponent<Data_战斗管理器Zd>();
    }

    public static Data_画布主属性UI Get画布管理器()
    {
        return GameObject.FindWithTag("UI管理器").GetComponent<Data_画布主属性UI>();
    }
}

public class Data_战斗管理器Zd : MonoBehaviour
{
    public GameObject 主角;
    public GameObject 对象_伤害显示;

    public List<GameObject> Obj单位集 = new List<GameObject>();

    /// <summary>
    /// Read by other scripts as a time multiplier; 0 pauses timers and bars, and it is set to 0 on
    /// victory and to 1 when battle starts.
    /// </summary>
    public float TIME游戏速度 = 1;

    public float 单位检测时间间隔 = 1;
    public float 单位检测时间点;

    private void Start()
    {

    }

    private void Update()
    {
        
    }

    public void 震动()
    {
    }
}
