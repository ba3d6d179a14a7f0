/*
 * Moves a straight-flying bullet and removes it as soon as it is spent, with no death animation.
 * Each frame while 生命值 is positive, 行动 applies the height velocity with a floor of zero,
 * translates along Data.移动方向 at game speed and counts down the lifetime. Once 生命值 is zero, the
 * object is destroyed directly. OnTriggerEnter2D uses 目标判断, which requires a living enemy of a
 * hittable type within height range, and then applies damage, knockback, a hurt state, a strike
 * message and a hit sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using DragonBones;

public class Ba_火枪手子弹Hqszd : MonoBehaviour
{
    [SerializeField]
    public Data_投射物主属性Tsw Data;
    [SerializeField]
    public Rigidbody2D Data_Rig;

    public List<AudioClip> 音效_击中 = new List<AudioClip> { };

    public bool 击中;

    private void Start()
    {
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);

    }
    // Update is called once per frame
    private void Update()
    {
        行动();
    }

    private void 行动()
    {
        if (Data.生命值 > 0)
        {

            //高度
            Data.高度 += Data.高度速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            // The floor keeps height from going negative when 高度速度 is downward.
            if (Data.高度 < 0)
            {
                Data.高度 = 0;
            }

            //角色朝向
            transform.Translate(Data.移动方向 * Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
            //生命周期
            Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            // Running out of lifetime sets 生命值 to zero, so expiry goes through the same removal
            // path as a final hit.
            if (Data.生命周期 <= 0)
            {
                Data.生命值 = 0;
            }
        }
        if (Data.生命值 <= 0)
        {
            if (!击中)
            {
                // Destroy is called right away instead of through an animation; Unity removes the
                // object after the current frame's updates.
                击中 = true;
                Destroy(this.gameObject);
            }
        }
    }
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool D1 = false;
        if (data.生命值 > 0)
        {
            D1 = true;
        }
        else
        {
            return false;
        }
        //目标判断

        if (data.阵营 != Data.阵营)
        {
            D1 = true;
        }
        else
        {
            return false;
        }
        //类型判断
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            D1 = true;
        }
        else
        {
            return false;
        }

        // This strict height test skips units whose height differs by y碰撞体积 or more.
        if (Mathf.Abs(Data.高度 - data.高度) < data.y碰撞体积)
        {
            D1 = true;
        }
        else
        {
            return false;
        }
        return D1;
    }
    #region 龙骨动画响应
    /// <summary>
    /// 动画事件响应
    /// </summary>
    private void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "DEATH")
        {
            Destroy(this.gameObject);

        }

    }
    #endregion
    #region 碰撞响应

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Once 生命值 reaches zero, this check also blocks further triggers within the same physics
        // step, even though the object still exists.
        if (Data.生命值 > 0)
        {
            if (collision.tag == "单位")
            {

                Data_单位主属性Dw TarData = collision.GetComponent<Data_单位主属性Dw>();
                if (目标判断(TarData))
                {
                    if (!TarData.特性_被子弹穿透)
                    {
                        // Each non-piercing unit uses up one point of 生命值; units with 特性_被子弹穿透 let
                        // the bullet pass at no cost.
                        Data.生命值 -= 1;

                    }


                    输出.输出_伤害(TarData.gameObject, this.gameObject, Data.攻击力, Data.破甲攻击力, Data.攻击物理类型, Data.攻击武器类型);
                    // A single roll in 0.25..4 scales both the knockback and the strike message
                    // for this hit.
                    float D1 = UnityEngine.Random.Range(0.25f, 4f);
                    输出.输出_击退(TarData.gameObject, Data.移动方向, Data.击退值 * D1);
                    输出.输出_状态(TarData.gameObject, "受伤", 0.2f);
                    TarData.gameObject.SendMessage("打击响应", Data.打击值 * D1);

                    // The clip list needs at least one entry, or the index throws.
                    输出.输出_音效(音效_击中[UnityEngine.Random.Range(0, 音效_击中.Count)]);
                }
            }
        }
    }
    #endregion
}
