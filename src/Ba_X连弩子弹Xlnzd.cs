/*
 * Moves a crossbow bolt in world space each frame along Data.移动方向, tracks a separate height and
 * lifetime, and destroys the bolt once its health reaches zero. On entering a unit's trigger it
 * deals damage, knockback and impact to live enemies, flying ones included. A target without
 * 特性_被子弹穿透 costs the bolt one health and halves both attack values, so with attack 10 a second
 * such hit deals 5.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ba_X连弩子弹Xlnzd : MonoBehaviour
{
    public Data_投射物主属性Tsw Data;

    public Rigidbody2D Data_Rig;

    public bool 击中;
    private void Start()
    {
        Data.Arm.AddEventListener("frameEvent", new DragonBones.ListenerDelegate<DragonBones.EventObject>(动画事件响应));
        // Running 行动 here moves the bolt and sets its facing on its first frame.
        行动();
    }
    private void Update()
    {
        行动();
    }
    private void 行动()
    {
        if (Data.生命值 > 0f)
        {
            Data.高度 += Data.高度速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            // Height never goes below 0, but reaching the ground does not end the bolt; only
            // lifetime and hits do.
            if (Data.高度 < 0f)
            {
                Data.高度 = 0f;
            }
            base.transform.Translate(Data.移动方向 * Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
            // The child sprite points along 高度方向.
            base.transform.GetChild(0).up = Data.高度方向;
            Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            if (Data.生命周期 <= 0f)
            {
                Data.生命值 = 0f;
            }
        }
        // 击中 makes sure Destroy is requested only once.
        if (Data.生命值 <= 0f && !击中)
        {
            击中 = true;
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool result = false;
        if (data.生命值 > 0f)
        {
            result = true;
        }
        else
        {
            return false;
        }
        // Only camp matters here, with no confusion or self check.
        if (data.阵营 != Data.阵营)
        {
            result = true;
        }
        else
        {
            return false;
        }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            result = true;
        }
        else
        {
            return false;
        }
        return result;
    }
    private void 动画事件响应(string type, DragonBones.EventObject obj)
    {
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (Data.生命值 > 0f && collision.tag == "单位")
        {
            Data_单位主属性Dw component = collision.GetComponent<Data_单位主属性Dw>();
            if (目标判断(component))
            {
                输出.输出_伤害(component.gameObject, base.gameObject, Data.攻击力, Data.破甲攻击力, Data.攻击物理类型, Data.攻击武器类型);
                // One random factor between 0.25 and 4 scales both the knockback along the travel
                // direction and the impact value.
                float num = UnityEngine.Random.Range(0.25f, 4f);
                输出.输出_击退(component.gameObject, Data.移动方向, Data.击退值 * num);
                输出.输出_状态(component.gameObject, "受伤", 0.2f);
                component.gameObject.SendMessage("打击响应", Data.打击值 * num);
                输出.输出_音效(音效_击中[UnityEngine.Random.Range(0, 音效_击中.Count)]);
                if (!component.特性_被子弹穿透)
                {
                    Data.生命值-= 1f;
                    Data.攻击力 *= 0.5f;
                    Data.破甲攻击力 *= 0.5f;
                }
            }
        }
    }
    public List<AudioClip> 音效_击中 = new List<AudioClip>();
}
