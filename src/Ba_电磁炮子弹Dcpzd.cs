/*
 * Flies a projectile that bursts on its first valid contact or at the end of its lifetime,
 * damaging every qualifying unit nearby. While 生命值 is positive, 行动 applies the height velocity
 * with a floor of zero, moves along Data.移动方向, tilts the first child to Data.高度方向 and counts down
 * the lifetime. OnTriggerEnter2D only sets 生命值 to zero on contact with a unit passing 目标判断; it
 * applies no damage itself. The next 行动 call then plays zd_death and a sound, and scans the battle
 * manager's Obj单位集 for units within range, which is where all damage is dealt. The DEATH frame
 * event finally destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using DragonBones;

public class Ba_电磁炮子弹Dcpzd : MonoBehaviour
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
            if (Data.高度 < 0)
            {
                Data.高度 = 0;
            }

            //角色朝向
            transform.Translate(Data.移动方向 * Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
            // The prefab must have at least one child for this tilt.
            transform.GetChild(0).up = Data.高度方向;
            //生命周期
            Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            // Expiry also leads into the burst below, so the projectile explodes even without
            // touching a unit.
            if (Data.生命周期 <= 0)
            {
                Data.生命值 = 0;
            }
        }
        if (Data.生命值 <= 0)
        {
            if (!击中)
            {
                // The flag makes the burst run a single time, since this block is reached on every
                // frame after death.
                击中 = true;
                Data.Arm.animation.Play("zd_death");

                输出.输出_音效(音效_击中[UnityEngine.Random.Range(0, 音效_击中.Count)]);
                // Every unit in the battle manager's list is examined, not just the one that was
                // touched.
                List<GameObject> ex = Find.Get战斗管理器().Obj单位集;
                float D1 = UnityEngine.Random.Range(0.5f, 2.5f);
                for (int i = 0; i < ex.Count; i ++)
                {
					Data_单位主属性Dw TarData = ex[i].GetComponent<Data_单位主属性Dw>();
                    // The radius grows with the unit's size: with x碰撞体积 0.5, a unit 3.6 away is
                    // within 3.25 + 0.5 = 3.75 and is hit.
                    if (目标判断_范围(TarData) &&
                        (
                            Vector2.Distance(transform.position, TarData.transform.position)<=3.25f+TarData.x碰撞体积
                        )
                        )
                    {
						输出.输出_伤害(ex[i], this.gameObject, Data.攻击力, Data.破甲攻击力, Data.攻击物理类型, Data.攻击武器类型);
						// Each unit rolls its own factor in 0.25..4, which scales its knockback
						// and strike message together.
						D1 = UnityEngine.Random.Range(0.25f, 4f);
						输出.输出_击退(ex[i], (ex[i].transform.position - this.transform.position).normalized, Data.击退值 * D1);
						输出.输出_状态(ex[i], "受伤", 0.2f);
						ex[i].SendMessage("打击响应", Data.打击值 * D1);

					}
				}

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
    /// <summary>
    /// Applies the same four checks as 目标判断 and returns the same answer for any unit. The height
    /// test still applies, so units within radius but too far apart in height are spared.
    /// </summary>
    private bool 目标判断_范围(Data_单位主属性Dw data)
    {
        bool D1 = false;

        if (data.阵营 != Data.阵营)
        {
            D1 = true;
        }
        else
        {
            return false;
        }
        if (data.生命值 > 0)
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
        if (Data.生命值 > 0)
        {
            if (collision.tag == "单位")
            {

                Data_单位主属性Dw TarData = collision.GetComponent<Data_单位主属性Dw>();
                // Contact only ends the flight; damage comes from the burst, which treats the
                // touched unit like any other unit in range.
                if (目标判断(TarData))
                {
                    Data.生命值 = 0;
                }
            }
        }
    }
    #endregion
}
