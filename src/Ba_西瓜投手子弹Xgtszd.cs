/*
 * Lobs a projectile on an arc toward Data.目标点 and splashes damage around where it comes down.
 * Start records the distance to the target, and each frame 行动 advances position, height and spin
 * by the battle manager's time scale. Landing, running out of 生命周期, or touching a valid unit in
 * OnTriggerEnter2D sets Data.生命值 to 0. 行动 then runs the splash once and starts the death
 * animation, whose DEATH frame event destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class Ba_西瓜投手子弹Xgtszd : MonoBehaviour
{
    public Data_投射物主属性Tsw Data;
    public Rigidbody2D Data_Rig;
    public List<AudioClip> 音效_击中 = new List<AudioClip>();
    float y速度 = 20f;
    /// <summary>
    /// Straight-line distance to Data.目标点, measured once at Start; it sets how fast y速度 falls.
    /// </summary>
    float 目标距离;

    public bool 击中;

    void Start()
    {
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, 动画事件响应);
        目标距离 = Vector2.Distance(transform.position, Data.目标点);
        // Takes one movement step on the spawn frame rather than waiting for the first Update.
        Update();
    }

    // Update is called once per frame
    void Update()
    {
        行动();
    }
    void 行动()
    {
        if (Data.生命值 > 0)
        {
            Data.高度 += Data.高度速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            Data.高度 += y速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            // Deceleration is 40 divided by the flight time 目标距离 / 移动速度, times 1.05. Example:
            // distance 10 at speed 5 is a 2 s flight, so y速度 drops 21 per second. Ignoring 高度速度,
            // the height gained from its start of 20 is lost again after about 1.9 s.
            y速度 -= 40f / (目标距离 / Data.移动速度) * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度 * 1.05f;
            // Reaching the ground ends the flight and triggers the splash later in this same call.
            if (Data.高度 < 0)
            {
                Data.高度 = 0;
                Data.生命值 = 0;
            }
            transform.Translate(Data.移动方向 * Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
            Data.Arm.transform.Rotate(new Vector3(0,0,-1) * 600 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World );
            Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            if (Data.生命周期 <= 0)
            {
                Data.生命值 = 0;
            }
        }

        // 击中 limits the splash, sound and animation to one run, since 行动 still runs every frame
        // while the death animation plays.
        if (Data.生命值 <= 0 && !击中)
        {
            击中 = true;
            Data.Arm.animation.Play("zd_death", -1);
            输出.输出_音效(音效_击中[Random.Range(0, 音效_击中.Count)]); //音效
            List<GameObject> ListObjs单位 = Find.Get战斗管理器().Obj单位集;
            float R随机系数 = Random.Range(0.5f, 2.5f);

            for (int i = 0; i < ListObjs单位.Count; i++)
            {
                Data_单位主属性Dw data = ListObjs单位[i].GetComponent<Data_单位主属性Dw>();
                if (目标判断(data))
                {
                    // Inner ring: full damage within 0.75 plus the unit's x碰撞体积, with each hit
                    // unit getting its own random factor from 0.25 to 4.
                    if (Vector2.Distance(transform.position, data.transform.position) <= 0.75f + data.x碰撞体积)
                    {
                        输出.输出_伤害(ListObjs单位[i], gameObject, Data.攻击力, Data.破甲攻击力, Data.攻击物理类型, Data.攻击武器类型); //伤害
                        R随机系数 = Random.Range(0.25f, 4);
                        输出.输出_击退(ListObjs单位[i], (ListObjs单位[i].transform.position - transform.position).normalized, Data.击退值 * R随机系数); //击退
                        输出.输出_状态(ListObjs单位[i], "受伤", 0.2f);
                        ListObjs单位[i].SendMessage("打击响应", Data.打击值 * R随机系数);  //打击
                    }
                    // Outer ring: 40% damage and half knockback beyond the inner ring, up to 2 plus width.
                    if (Vector2.Distance(transform.position, data.transform.position) <= 2f + data.x碰撞体积 && Vector2.Distance(transform.position, data.transform.position) > 0.75f + data.x碰撞体积)
                    {
                        输出.输出_伤害(ListObjs单位[i], gameObject, Data.攻击力 * 0.4f, Data.破甲攻击力 * 0.4f, Data.攻击物理类型, Data.攻击武器类型); //伤害
                        R随机系数 = Random.Range(0.25f, 4);
                        输出.输出_击退(ListObjs单位[i], (ListObjs单位[i].transform.position - transform.position).normalized, Data.击退值 * 0.5f * R随机系数); //击退
                        输出.输出_状态(ListObjs单位[i], "受伤", 0.2f);
                        ListObjs单位[i].SendMessage("打击响应", Data.打击值 * 0.5f * R随机系数);  //打击
                    }
                }
            }
        }
    }
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool R = false;
        #region 基础
        if (data.生命值 > 0)
        { R = true; }
        else
        { return false; }
        if (data.阵营 != Data.阵营)
        { R = true; }
        else
        { return false; }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        { R = true; }
        else
        { return false; }
        if (Mathf.Abs(Data.高度 - data.高度) < data.y碰撞体积) // 判断飞行物
        { R = true; }
        else
        { return false; }
        #endregion
        return R;
    }

    private void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "DEATH")  //单位删除
        {
            Destroy(this.gameObject);
        }
    }
    //物理
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (Data.生命值 > 0)
        {
            if (collision.tag == "单位")
            {
                Data_单位主属性Dw data = collision.GetComponent<Data_单位主属性Dw>();
                // A valid unit touched in flight detonates the shot early, at its current height.
                if (目标判断(data))
                {
                    Data.生命值 = 0;
                }
            }
        }
    }
}
