/*
 * Drives a homing projectile each frame and resolves what it hits. While 生命值 is positive, 行动 moves
 * it along Data.移动方向, scaled by deltaTime and the battle manager's TIME游戏速度. It also eases its
 * height and heading toward Data.目标 while that unit lives, speeds it up and counts down its
 * lifetime. Once 生命值 reaches zero it plays zd_qt_death a single time, and the DEATH frame event
 * caught by 动画事件响应 destroys the object. OnTriggerEnter2D uses 目标判断 to pick valid enemies, then
 * sends damage, knockback, a hurt state and a strike message through 输出.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using DragonBones;

public class Ba_斩草者机器人飞拳子弹Zczjqrfq : MonoBehaviour
{
    [SerializeField]
    public Data_投射物主属性Tsw Data;
    [SerializeField]
    public Rigidbody2D Data_Rig;

    public GameObject Dust;
    public float 计时器;

    public List<AudioClip> 音效_击中 = new List<AudioClip> { };

    public bool 击中;

    private void Start()
    {
        // The object is removed only when the death animation raises a frame event named DEATH, so
        // this listener must be registered before any death can occur.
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

            if (Data.目标 != null)
            {
                Data_单位主属性Dw TarData = Data.目标.GetComponent<Data_单位主属性Dw>();
                // The blend factor is not multiplied by deltaTime, so it applies per frame: at
                // 移动速度 30, height closes 6% of the remaining gap each frame.
                Data.高度 = Mathf.Lerp(Data.高度, TarData.高度, Data.移动速度*0.002f);
                // Clearing a dead target ends homing. The projectile then flies straight and hits
                // any valid unit it touches.
                if (TarData.生命值<=0)
                {
                    Data.目标 = null;
                }
            }
            //角色朝向
            transform.Translate(Data.移动方向 * Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
            //生命周期
            Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            if (Data.生命周期 <= 0)
            {
                Data.生命值 = 0;
            }
            // Facing is set before the heading is blended below, so the sprite shows the previous
            // frame's direction.
            Data.Arm.transform.up = Data.移动方向;




            if (Data.目标!=null)
            {
                // Lerping two unit vectors gives a shorter vector while turning, so movement slows
                // in turns. Example: speed 20, deltaTime 0.02 and game speed 1 give a factor of
                // 0.08.
                Data.移动方向 = Vector2.Lerp(
                    Data.移动方向,
                    (Data.目标.transform.position - transform.position).normalized,
                    Time.deltaTime*Find.Get战斗管理器().TIME游戏速度*(Data.移动速度*0.2f)
                    );
            }

            // The check comes before the add, so speed can end slightly above 30. Starting from 0,
            // the ramp of 15 per second lasts about 2 seconds of game time.
            if (Data.移动速度 < 30)
            {

                Data.移动速度 += 15 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
        }
        if (Data.生命值 <= 0)
        {
            if (!击中)
            {
                // This branch is reached every frame after death, so the flag keeps the sound and
                // animation to a single run.
                击中 = true;
                // The clip list needs at least one entry. The integer Random.Range excludes its
                // upper bound, so the index falls in 0..Count-1.
                输出.输出_音效(音效_击中[UnityEngine.Random.Range(0, 音效_击中.Count)]);

                Data.Arm.animation.Play("zd_qt_death");
            }
        }
    }
    /// <summary>
    /// Returns false at the first failed check and true only if the unit is alive, in another 阵营,
    /// and ground, floating or flying. Heights are not compared here.
    /// </summary>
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

                // With no target, every valid unit touched is hit. The projectile loses one 生命值
                // per hit unless the unit has 特性_被子弹穿透, so a 生命值 of 3 allows three hits.
                if (Data.目标==null)
                {
                    Data_单位主属性Dw TarData = collision.GetComponent<Data_单位主属性Dw>();
                    if (目标判断(TarData))
                    {
                        if (!TarData.特性_被子弹穿透)
                        {
                            Data.生命值 -= 1;

                        }


                        输出.输出_伤害(TarData.gameObject, this.gameObject, Data.攻击力, Data.破甲攻击力, Data.攻击物理类型, Data.攻击武器类型);
                        // One random factor in 0.25..4 scales both the knockback and the strike
                        // value, so the two vary together.
                        float D1 = UnityEngine.Random.Range(0.25f, 4f);
                        // Pushes the unit directly away from the projectile's centre.
                        输出.输出_击退(TarData.gameObject, (TarData.gameObject.transform.position - this.transform.position).normalized, Data.击退值 * D1);
                        输出.输出_状态(TarData.gameObject, "受伤", 0.2f);
                        TarData.gameObject.SendMessage("打击响应", Data.打击值 * D1);
                    }

                }
                else if (Data.目标==collision.gameObject)
                {
                    Data_单位主属性Dw TarData = collision.GetComponent<Data_单位主属性Dw>();
                    if (目标判断(TarData))
                    {
						Data.生命值 = 0;
						输出.输出_伤害(TarData.gameObject, this.gameObject,Data.攻击力, Data.破甲攻击力, Data.攻击物理类型,Data.攻击武器类型);
                        float D1 = UnityEngine.Random.Range(0.25f,4f);
                        // Here the push follows the flight direction instead of the
                        // centre-to-centre line.
                        输出.输出_击退(TarData.gameObject, Data.移动方向, Data.击退值*D1);
                        输出.输出_状态(TarData.gameObject, "受伤", 0.2f);
						TarData.gameObject.SendMessage("打击响应", Data.打击值 * D1);

					}
                }
            }
        }
    }
    #endregion
}
