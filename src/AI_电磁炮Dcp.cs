/*
 * Runs an energy-cannon unit on each physics step. It clamps health and starts the death state,
 * keeps the DragonBones animation in step with the state string in the shared unit data, and
 * pushes the body toward its goal with forces. It also builds up three charge rings and fires a
 * projectile when the attack animation raises its frame event. Control flows through Data.当前动画: 行动
 * and 攻击 write it, 动画 reads it to fade in clips, and the frame events reset it to stand or destroy
 * the object. Start registers the unit in the battle manager's shared list, schedules the
 * repeating target scan and subscribes to frame events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DragonBones;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Works on the unit data in Data, which it shares with the animation armature and rigidbody it
/// drives.
/// </summary>
public class AI_电磁炮Dcp : MonoBehaviour
{
    //////数据存档//////
    public Data_单位主属性Dw Data;
    //////数据存档//////

    //////承载物//////
    public GameObject 物体_子弹;
    //////承载物//////

    //////动画参数//////
    public string 播放动画;                 //状态机用的中间变量，与被控制参数区分开
    //////动画参数//////

    //////属性参数//////
    public float 移动速度;                  //单位的全局移速参数
    /// <summary>
    /// Also used for facing while standing or walking, and negated as the recoil direction when a
    /// shot is fired.
    /// </summary>
    public Vector2 移动方向;                //单位的移动向量
    public Vector2 目标位置;                //最新目标位置
    /// <summary>
    /// Aimed from a muzzle point one unit ahead in the facing direction, which is the same point
    /// where the projectile spawns.
    /// </summary>
    public Vector2 攻击方向;                //单位的远程攻击方向存储
    /// <summary>
    /// Copied from the target's 高度 so the projectile's vertical speed can be set to reach that
    /// height.
    /// </summary>
    public float 目标高度;                  //远程项目必备
    public float 攻击力;                    //基本动画里的攻击伤害
    public float 破甲攻击力;                //破甲伤害
    public float 攻击间隔_上限;             //收招前摇
    /// <summary>
    /// Counts up each step until it reaches 攻击间隔_上限, then turns into one charge and restarts from
    /// zero.
    /// </summary>
    public float 攻击间隔;                  //攻击间隔
    /// <summary>
    /// Holds 0 to 3 charges. The attack animation starts only at 3, and the ATTACK frame event
    /// resets it to 0.
    /// </summary>
    public int 充能;                        //远程管理队列
    public float 攻击范围;                  //这个参数不要在数据里改，要在prefab里改
    public float 击退值;                    //击退
    public float 打击值;                    //打击
    //////属性参数//////

    //////音频参数//////
    public List<AudioClip> 音效_射击 = new List<AudioClip>();           //射击音效索引
    /// <summary>
    /// One clip is drawn per ring shown, so gaining the third charge plays three clips in the same
    /// step.
    /// </summary>
    public List<AudioClip> 音效_环光 = new List<AudioClip>();           //充能音效索引
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();           //死亡音效索引
    public List<AudioClip> 音效_行走 = new List<AudioClip>();
    //////音频参数//////

    //////属性参数******//////
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public 攻击类型_物理类型 攻击物理类型 = 攻击类型_物理类型.能量;
    //////属性参数******//////

    //////开始//////
    void Start()
    {
        //////生成目标检测系统//////
        Data_战斗管理器Zd TDC = Find.Get战斗管理器();
        // Every unit scans this shared list for targets, and OnDestroy takes this unit out again.
        TDC.Obj单位集.Add(gameObject);
        // The first scan waits for the shared offset, so units spawned together do not all scan on
        // the same frame.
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
    }
    //////开始//////

    //////销毁//////
    void OnDestroy()
    {
        // Removing the unit keeps other units' scans from reaching a destroyed object.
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
        // Health is checked first so a unit that has just died switches to death before the
        // animation is synced in the same step.
        检测生命值();
        动画();
        // Dead units stop moving and attacking, but 动画 still runs so the death clip plays until
        // its DEATH event.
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
            // 播放动画 caches the last clip started, so FadeIn is called only when the state changes.
            播放动画 = Data.当前动画;

            ////////不同播放状态独立计算速度////////
            int 随机数 = 0;

            switch (播放动画)
            {
                case "walk":
                    // Integer Random.Range leaves out its upper bound, so this yields 0 and the
                    // clip name becomes walk0. Other states also get the suffix 0, for example
                    // attack0.
                    随机数 = UnityEngine.Random.Range(0, 1);        //为更多动画动作预留随机量
                    break;
                default:
                    break;
            }

            //////播放状态机//////
            Data.Arm.animation.FadeIn(播放动画 + 随机数.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
            //////播放状态机//////
        }
        //////状态机转移//////

        //////状态机速度//////
        if (播放动画 == "attack")
        {
            // The random factor is drawn again on every physics step, so playback speed jitters
            // within ±15% around the scaled rate.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        //////状态机速度//////
    }
    //////动画//////

    //////生命值检测//////
    void 检测生命值()
    {
        // Clamps health into 0..生命值_上限 before the death test below.
        if (Data.生命值 < 0) { Data.生命值 = 0; }                                   //数值防爆
        if (Data.生命值 > Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }        //数值防爆

        if (Data.生命值 <= 0)
        {
            if (Data.当前动画 != "death")
            {
                // Runs only once, on the step that enters death, because the death state guards it
                // afterwards.
                transform.GetComponent<Collider2D>().enabled = false;               //关掉碰撞
                Data.当前动画 = "death";                                            //播放死亡动画

                int 随机数 = UnityEngine.Random.Range(0, 音效_死亡.Count);          //随机播放音效
                输出.输出_音效(音效_死亡[随机数]);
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
        // Drag grows with mass. For example, mass 2 gives drag 1.
        Data.Data_Rig.drag = Data.质量 * 0.50f;
        //////行动力学//////

        //////播放参数//////
        //击中标识符
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //游荡行动
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // Only the sign of 前进方向 matters here, because the vector is normalized to a unit
                // step along x.
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }

            //进攻行动
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                // Chases the target but sets walk only while outside attack range plus the
                // target's collision size; inside that range 攻击 picks the state.
                移动方向 = (Data.当前目标.transform.position - gameObject.transform.position).normalized;
                if (Vector2.Distance(gameObject.transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "walk";
                    }
                }
            }

            //待命行动
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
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
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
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
                // and the speed factors rather than on the unit's weight.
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
                // While attacking, facing follows the target's side instead of the movement
                // vector.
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
        //////计时器//////
        if (攻击间隔 < 攻击间隔_上限)
        {
            // Charging runs with or without a target and is scaled by the animation speeds and the
            // game speed.
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        //////计时器//////

        //////环形参数//////
        if (攻击间隔 >= 攻击间隔_上限 && 充能 < 3)
        {
            // Any time beyond the limit is dropped rather than carried into the next charge.
            攻击间隔 = 0;
            充能++;

            // The thresholds add up: at 2 charges both ring 1 and ring 2 are shown and sounded
            // again.
            if (充能 >= 1)
            {
                int 随机数 = UnityEngine.Random.Range(0, 音效_环光.Count);          //随机播放音效
                输出.输出_音效(音效_环光[随机数]);

                // displayIndex 0 shows the slot's first display; the ATTACK event hides it again
                // with -1.
                Data.Arm.armature.GetSlot("环光1").displayIndex = 0;
            }
            if (充能 >= 2)
            {
                int 随机数 = UnityEngine.Random.Range(0, 音效_环光.Count);          //随机播放音效
                输出.输出_音效(音效_环光[随机数]);

                Data.Arm.armature.GetSlot("环光2").displayIndex = 0;
            }
            if (充能 >= 3)
            {
                int 随机数 = UnityEngine.Random.Range(0, 音效_环光.Count);          //随机播放音效
                输出.输出_音效(音效_环光[随机数]);

                Data.Arm.armature.GetSlot("环光3").displayIndex = 0;
            }
        }
        //////环形参数//////

        //////对抗响应//////
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //////对象检测//////
            Data_单位主属性Dw 目标Data = Data.当前目标.GetComponent<Data_单位主属性Dw>();
            // The current target is checked again every step; if it no longer qualifies, a new
            // scan runs at once instead of waiting for the next scheduled one.
            if (目标判断(目标Data) == false)
            {
                Data.当前目标 = null;

                检测目标();
                return;
            }

            //////目标输出//////
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(gameObject.transform.position.x + Data.显示方向 * 1f, gameObject.transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            //////目标输出//////

            if (Vector2.Distance(gameObject.transform.position, Data.当前目标.transform.position) <= (攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积))
            {
                // Fires only at full charge; with fewer charges the unit stands in range and
                // waits.
                if (充能 >= 3)
                {
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else
                {
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "stand";
                    }
                }
            }
            //////距离检测//////
        }
        //////对抗响应//////
    }
    //////攻击判定//////

    //////目标检测//////
    void 检测目标()
    {
        // Walks the whole list, and the last unit that passes 目标判断 wins. Each new pick becomes the
        // reference that later entries are compared against.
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
    /// Accepts a unit that is alive, not this unit, of another faction or seen while 状态_迷惑 is above
    /// 0, ground or floating, and within 视野 plus its collision size. If a different target is
    /// already held, the candidate replaces it only when the two rules below allow it.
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
                // 1. For example, sizes 0.5 and 0.5 give 2.
                if (Vector2.Distance(gameObject.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    // A candidate within touching distance wins. Otherwise it wins if its distance
                    // minus its 嘲讽范围 is smaller; for example, 6 minus 3 beats 4 minus 0.
                    if (Vector2.Distance(gameObject.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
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

    #region 消息响应
    void 伤害响应(object[] A)
    {
    }

    /// <summary>
    /// Both handlers have empty bodies, so damage or hit messages sent to this unit have no effect
    /// here.
    /// </summary>
    void 打击响应(float A)
    {
    }
    #endregion

    #region 消息表现
    /// <summary>
    /// Called by the armature for every frame event, with the event name in obj.name.
    /// </summary>
    void 动画事件响应(string type, EventObject obj)
    {
        //////攻击响应//////
        if (obj.name == "ATTACK")
        {
            ///////后坐力//////
            Vector2 move = -移动方向;
            // Recoil pushes opposite to 移动方向 and is scaled by mass and drag like the walking
            // force.
            float force = 50;
            Data.Data_Rig.AddForce(move * force * Data.Data_Rig.mass * Data.Data_Rig.drag);
            ///////后坐力//////

            ///////音效输出///////
            int 随机数 = UnityEngine.Random.Range(0, 音效_射击.Count);          //随机播放音效
            输出.输出_音效(音效_射击[随机数]);
            ///////音效输出///////


            攻击间隔 = 0;
            // Resetting both the timer and the charge count starts a new three-ring cycle after
            // each shot.
            充能 = 0;
            Data.Arm.armature.GetSlot("环光1").displayIndex = -1;
            Data.Arm.armature.GetSlot("环光2").displayIndex = -1;
            Data.Arm.armature.GetSlot("环光3").displayIndex = -1;

            //生成子弹
            GameObject GO = Instantiate(物体_子弹, new Vector2(gameObject.transform.position.x + Data.显示方向 * 1f, gameObject.transform.position.y), Quaternion.identity);

            //传递信息
            Data_投射物主属性Tsw 子弹Inf = GO.GetComponent<Data_投射物主属性Tsw>();

            // Damage is multiplied by the status multiplier at the moment of firing.
            子弹Inf.攻击力 = 攻击力 * Data.状态_攻击倍率;
            子弹Inf.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            子弹Inf.攻击物理类型 = 攻击物理类型;
            子弹Inf.攻击武器类型 = 攻击武器类型;
            子弹Inf.击退值 = 击退值;
            子弹Inf.打击值 = 打击值;
            子弹Inf.移动方向 = 攻击方向;
            // A speed of 30 over a lifetime of 0.35 gives a reach of about 10.5 units.
            子弹Inf.移动速度 = 30f;
            子弹Inf.生命周期 = 0.35f;
            子弹Inf.生命值_上限 = 1;
            子弹Inf.生命值 = 1;
            子弹Inf.阵营 = Data.阵营;
            子弹Inf.高度 = 1.25f;
            // Points from the projectile's own height toward the target's position raised by its
            // height.
            子弹Inf.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(子弹Inf.transform.position.x, 子弹Inf.transform.position.y + 子弹Inf.高度)).normalized;
            // Vertical speed is the height gap divided by flight time. For example, target height
            // 0.5, start height 1.25 and distance 6 give a time of 0.2 and a speed of -3.75.
            子弹Inf.高度速度 = (目标高度 - 子弹Inf.高度) / (Vector2.Distance(子弹Inf.transform.position, 目标位置) / 子弹Inf.移动速度);
        }

        if (obj.name == "WALK")
        {
            ///////音效输出///////
            int 随机数 = UnityEngine.Random.Range(0, 音效_行走.Count);          //随机播放音效
            输出.输出_音效(音效_行走[随机数]);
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
        //////攻击响应//////
    }
    #endregion
}
