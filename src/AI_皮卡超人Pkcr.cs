/*
 * Runs a melee unit that starts in an entrance state named redy. Start sets that state, and while
 * it lasts, wandering, chasing and attacking are blocked until the REDY_END frame event switches
 * to stand. Each physics step clamps health, syncs the DragonBones clip with Data.当前动画, moves by
 * force and handles the attack. The attack timer only runs while a valid target is held. Damage,
 * knockback and sounds are applied in the ATTACK frame event after range and target validity are
 * checked again. The REDY event sets the collision type to ground, and 目标判断 accepts only ground or
 * floating units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DragonBones;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Works on the unit data in Data, which it shares with the armature and rigidbody it drives.
/// </summary>
public class AI_皮卡超人Pkcr : MonoBehaviour
{
    //////数据存档//////
    public Data_单位主属性Dw Data;
    //////数据存档//////

    //////动画参数//////
    public string 播放动画;                 //状态机用的中间变量，与被控制参数区分开
    //////动画参数//////

    //////属性参数//////
    public float 移动速度;                  //单位的全局移速参数
    public Vector2 移动方向;                //单位的移动向量
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;                    //基本动画里的攻击伤害
    public float 破甲攻击力;                //破甲伤害
    public float 攻击间隔_上限;             //收招前摇
    /// <summary>
    /// Advances only while a valid target is held; the ATTACK frame event resets it to 0.
    /// </summary>
    public float 攻击间隔;                  //攻击间隔
    public float 攻击范围;                  //这个参数不要在数据里改，要在prefab里改
    public float 击退值;                    //击退
    /// <summary>
    /// Multiplied by a random 0.25 to 4 factor and sent to the target as the hit message.
    /// </summary>
    public float 打击值;                    //打击
    //////属性参数//////

    //////音频参数//////
    public List<AudioClip> 音效_近战 = new List<AudioClip>();           //近战音效索引
    public List<AudioClip> 音效_出场 = new List<AudioClip>();           //出场音效索引
    public List<AudioClip> 音效_出场语音 = new List<AudioClip>();           //出场语音索引
    /// <summary>
    /// Played on the armature's B frame event.
    /// </summary>
    public List<AudioClip> 音效_步 = new List<AudioClip>();
    //////音频参数//////

    //////开始//////
    void Start()
    {
        //////生成目标检测系统//////
        Data_战斗管理器Zd TDC = Find.Get战斗管理器();
        // Every unit scans this shared list for targets, and OnDestroy takes this unit out again.
        TDC.Obj单位集.Add(gameObject);
        // The first scan waits for the shared offset, so units spawned together scan on different
        // frames.
        InvokeRepeating("检测目标", TDC.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        // Moves the shared offset on for the next unit spawned, and wraps it to 0 once it passes
        // 3.
        TDC.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (TDC.单位检测时间点 > 3)
        {
            TDC.单位检测时间点 = 0;
        }
        //////生成目标检测系统//////

        //////添加帧事件//////
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
        //////添加帧事件//////

        Data.当前动画 = "redy";
    }
    //////开始//////

    //////销毁//////
    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    //////销毁//////

    //////更新//////
    void Update()
    {
    }
    //////更新//////

    //////物理更新//////
    void FixedUpdate()
    {
        // Health is checked first so death is set before the animation is synced in the same step.
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }
    //////物理更新//////

    #region 动画表现
    //////动画//////
    void 动画()
    {
        //////状态机转移//////
        if (Data.当前动画 != 播放动画)
        {
            // 播放动画 caches the last clip started, so FadeIn runs only when the state changes.
            播放动画 = Data.当前动画;

            ////////不同播放状态独立计算速度////////
            int 随机数 = 0;

            switch (播放动画)
            {
                case "walk":
                    // Integer Random.Range leaves out its upper bound, so this is 0 and every clip
                    // name ends in 0, for example redy0.
                    随机数 = UnityEngine.Random.Range(0, 1);        //为更多动画动作预留随机量
                    break;
                default:
                    break;
            }

            //播放状态机
            Data.Arm.animation.FadeIn(播放动画 + 随机数.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        //////状态机转移//////

        //////状态机速度//////
        if (播放动画 == "attack")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        // The entrance clip plays at the global speed with ±15% jitter, which is drawn again every
        // step.
        if (播放动画 == "death" || 播放动画 == "redy")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        //////状态机速度//////

    }
    //////动画//////

    //////生命值检测//////
    void 检测生命值()
    {
        if (Data.生命值 < 0) { Data.生命值 = 0; }                                   //数值防爆
        if (Data.生命值 > Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }        //数值防爆

        if (Data.生命值 <= 0)
        {
            // Unlike the other states, death here plays no sound; it only disables the collider
            // once and switches state.
            if (Data.当前动画 != "death")
            {
                transform.GetComponent<Collider2D>().enabled = false;               //关掉碰撞
                Data.当前动画 = "death";                                            //播放死亡动画
            }
        }
    }
    //////生命值检测//////
    #endregion

    //////行动响应//////
    void 行动()
    {
        //////行动力学//////
        Data.Data_Rig.mass = Data.质量;
        // Drag grows with mass; for example, mass 4 gives drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.50f;
        //////行动力学//////

        //////播放参数//////
        //击中标识符
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //游荡行动
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "redy")
            {
                // The redy check keeps the entrance clip from being cut short by wandering.
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }

            //进攻行动
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - gameObject.transform.position).normalized;
                // Walks toward the target only while outside attack range plus its collision size;
                // inside that range 攻击 picks the state.
                if (Vector2.Distance(gameObject.transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "redy")
                    {
                        Data.当前动画 = "walk";
                    }
                }
            }

            //待命行动
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "redy")
            {
                // A 0.1 tolerance stops the unit from jittering around its hold point.
                if (Vector2.Distance(gameObject.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)gameObject.transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }

            }

            //坚守行动
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "redy")
            {
                if (Vector2.Distance(gameObject.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)gameObject.transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }
            //////播放参数//////

            //////行走动画//////
            if (Data.当前动画 == "walk")
            {
                // Force is multiplied by mass and drag, so the walking pace depends mostly on 移动速度
                // and the speed factors.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            //////行走动画//////

            //////朝向响应//////
            //行走时朝向
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // An x of exactly 0 counts as facing left.
                if (移动方向.x > 0.0f)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = 1;
                    Data.显示方向 = -1;
                }
            }

            //攻击固定朝向
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                // While attacking, facing follows the target's side.
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1;
                }
            }
            //////朝向响应//////

        }
    }
    //////行动响应//////

    //////攻击判定//////
    void 攻击()
    {
        //////对抗响应//////
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit" && Data.当前动画 != "redy")
        {
            //////对象检测//////
            Data_单位主属性Dw 目标Data = Data.当前目标.GetComponent<Data_单位主属性Dw>();
            // The current target is checked again every step; if it fails, a new scan runs at
            // once.
            if (目标判断(目标Data) == false)
            {
                Data.当前目标 = null;

                检测目标();
                return;
            }
            //////对象检测//////


            //////攻击计时器//////
            if (攻击间隔 < 攻击间隔_上限)
            {
                // Because this sits inside the target check, the cooldown is frozen while the unit
                // has no target or is in redy or a hit state.
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            //////攻击计时器//////

            //////攻击动作//////
            if (Vector2.Distance(gameObject.transform.position, Data.当前目标.transform.position) <= (攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积))
            {
                // Starts the attack clip once the cooldown is full; the actual damage waits for
                // the ATTACK frame event.
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "redy")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else
                {
                    // In range but still cooling down, the unit stands instead of walking into the
                    // target.
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "redy")
                    {
                        Data.当前动画 = "stand";
                    }
                }
            }
            //////距离检测//////
            //////攻击动作//////
        }
        //////对抗响应//////
    }
    //////攻击判定//////


    //////小兵战斗逻辑//////
    //////目标检测//////
    void 检测目标()
    {
        // Walks the whole list, and the last unit that passes 目标判断 wins, each new pick being
        // compared against later entries.
        List<GameObject> Obj全部单位集 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < Obj全部单位集.Count; i++)
        {
            //////目标Data//////
            Data_单位主属性Dw 目标Data = Obj全部单位集[i].GetComponent<Data_单位主属性Dw>();

            if (目标判断(目标Data) == true)
            {
                Data.当前目标 = Obj全部单位集[i];
            }
        }
    }
    /// <summary>
    /// Accepts a unit that is alive, not this unit, hostile or seen while confused, ground or
    /// floating, and within 视野 plus its size. It replaces a different held target only under the
    /// distance and taunt rules below.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool bealive = false;

        //////目标判定//////
        if (data.生命值 > 0)
        {
            bealive = true;
        }
        else
        {
            return false;
        }

        // While 状态_迷惑 is above 0, units of the same faction also qualify.
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                bealive = true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        // Units whose collision type is neither ground nor floating are never picked, which
        // includes this unit before its REDY event.
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            bealive = true;
        }
        else
        {
            return false;
        }
        //////目标判定//////


        //////位置判断//////
        //自身距离
        if (Vector2.Distance(gameObject.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            bealive = true;
            if (Data.当前目标 == null)
            {
                bealive = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // Switches only while the current target is farther than both collision sizes plus
                // 1; for example, sizes 0.5 and 1 give 2.5.
                if (Vector2.Distance(gameObject.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    // A candidate within touching distance wins. Otherwise it wins if its distance
                    // minus its 嘲讽范围 beats the current target's; for example, 5 minus 2 beats 4
                    // minus 0.
                    if(Vector2.Distance(gameObject.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        bealive = true;
                    }
                    else if (Vector2.Distance(gameObject.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(gameObject.transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        bealive = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }
        //////位置判断//////

        return bealive;
    }
    //////目标检测//////
    //////小兵战斗逻辑//////

    #region 消息响应
    void 伤害响应(object[] A)
    {
    }

    /// <summary>
    /// Both handlers have empty bodies, so incoming damage or hit messages do nothing here.
    /// </summary>
    void 打击响应(float A)
    {
    }
    #endregion


    #region 消息表现
    void 动画事件响应(string type, EventObject obj)
    {
        //////名字触发//////
        if (obj.name == "ATTACK")
        {
            // The cooldown restarts at the hit frame, even if the hit below does not land.
            攻击间隔 = 0;

            //攻击响应
            if (Data.当前目标 != null)
            {
                // Allows 25% extra reach for a target that has moved. For example, range 2 and
                // target size 0.5 give 3.0. The target is also checked again with 目标判断.
                if (Data.生命值 > 0 && Vector2.Distance(gameObject.transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                    // One random factor scales both the knockback and the hit value, so a strong
                    // knock comes with a strong hit.
                    float 浮动值 = UnityEngine.Random.Range(0.25f, 4f);
                    // Knockback pushes along the line from this unit to the target.
                    输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * 浮动值);
                    // Applies the 受伤 status for 0.2.
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);

                    ///////音效输出///////
                    int 随机数 = UnityEngine.Random.Range(0, 音效_近战.Count);          //随机播放音效
                    输出.输出_音效(音效_近战[随机数]);
                    ///////音效输出///////


                    Data.当前目标.SendMessage("打击响应", 打击值 * 浮动值);
                }
            }
            //攻击响应
        }

        // Switching to ground here is what makes this unit a valid target for 目标判断.
        if (obj.name == "REDY")
        {
            ///////音效输出///////
            int 随机数 = UnityEngine.Random.Range(0, 音效_出场.Count);          //随机播放音效
            输出.输出_音效(音效_出场[随机数]);
            ///////音效输出///////



            Data.单位碰撞类型 = 单位属性_碰撞类型.地面;
        }

        // Ending the entrance with stand clears the redy state, which lifts the blocks in 行动 and
        // 攻击.
        if (obj.name == "REDY_END")
        {
            ///////音效输出///////
            int 随机数 = UnityEngine.Random.Range(0, 音效_出场语音.Count);          //随机播放音效
            输出.输出_音效(音效_出场语音[随机数]);
            ///////音效输出///////


            Data.当前动画 = "stand";
        }

        if (obj.name == "B")
        {
            ///////音效输出///////
            int 随机数 = UnityEngine.Random.Range(0, 音效_步.Count);          //随机播放音效
            输出.输出_音效(音效_步[随机数]);
            ///////音效输出///////
        }

        // Returning to stand lets 行动 and 攻击 pick the next state.
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // Destroying the object runs OnDestroy, which removes the unit from the shared list.
            Destroy(gameObject);
        }
        //////名字触发//////
    }
    #endregion
}
