/*
 * Drives a melee unit with a charge on every physics step, following the same flow as the ranged
 * unit: clamp health, sync the DragonBones clip to Data.当前动画, move by state and mode, then run the
 * attack and charge counters. Walking fills a charge counter. When it is full the unit switches to
 * run and moves with three times the walking force. On reaching a target in range it plays
 * run_attack, unless the target has 特性_抵御冲锋. Damage is dealt directly on the ATTACK and ATTACK_RUN
 * frame events, and the charge hit does triple damage with double knockback and double strike.
 * Targets come from the battle manager's shared unit list through a staggered repeating scan.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DragonBones;

public class AI_王子Wz : MonoBehaviour
{
    /// <summary>
    /// Shared unit record that every method here reads and writes, and that other units read when
    /// they target this one.
    /// </summary>
    public Data_单位主属性Dw Data;//数据模块

    /// <summary>
    /// Each sound list is indexed with Random.Range(0, Count), so any entry can play.
    /// </summary>
    public List<AudioClip> 音效_近战 = new List<AudioClip>();//近战攻击音效
    public List<AudioClip> 音效_开始攻击 = new List<AudioClip>();//开始攻击音效
    public List<AudioClip> 音效_行走 = new List<AudioClip>();//行走音效
    public List<AudioClip> 音效_冲锋 = new List<AudioClip>();//冲锋音效
    public List<AudioClip> 音效_冲锋攻击 = new List<AudioClip>();//冲锋攻击音效

    //数据
    public string 播放动画;
    /// <summary>
    /// Walking force factor; run applies it three times.
    /// </summary>
    public float 移动速度;
    public Vector2 移动方向;
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;

    public float 攻击力;//基础攻击力
    public float 破甲攻击力;//破甲攻击力
    /// <summary>
    /// 攻击间隔 counts toward this every live step, with or without a target; ATTACK and ATTACK_RUN
    /// reset it.
    /// </summary>
    public float 攻击间隔_上限;//计数器体统
    public float 攻击间隔;
    /// <summary>
    /// 冲锋间隔 counts toward this only while walking; reaching it triggers run, and starting any
    /// attack resets it.
    /// </summary>
    public float 冲锋间隔_上限;//计数器体统
    public float 冲锋间隔;
    public float 攻击范围;//攻击范围
    public float 击退值;//击退距离

    /// <summary>
    /// Strike value sent to the target's 打击响应, scaled by the random knockback factor and doubled
    /// for the charge hit.
    /// </summary>
    public float 打击值;






    void Start()
    {
        Data_战斗管理器Zd a = Find.Get战斗管理器();
        // Listed so that other units' scans can find this one; OnDestroy removes it.
        a.Obj单位集.Add(gameObject);

        // Starting from the shared manager offset spreads the scans of units spawned together over
        // different frames.
        InvokeRepeating("检测目标", a.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);//这是一个计时器，按检测时间间隔定时进行检测代码
        // The next unit starts a little later; the offset wraps to 0 once it passes 3.
        a.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (a.单位检测时间点 > 3)
        {
            a.单位检测时间点 = 0;
        }

        // 动画事件响应 is where melee and charge damage are dealt and where states end.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);//动画播放中，需要程序执行的事件

    }
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    void Update()
    {

    }
    void FixedUpdate()
    {
        // Health comes first, so a unit dying this step goes to death before the clip sync and
        // skips movement and attack.
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }

    }
    //动画
    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            // Clip names are the state plus a number, e.g. run0 or run_attack0; run and run_attack
            // have no timeScale case below, so they keep the last scale that was set.
            播放动画 = Data.当前动画;
            int 动画编号 = 0;
            switch (播放动画)
            {
                case "walk":
                    // The int overload excludes its upper bound, so this is always 0.
                    动画编号 = UnityEngine.Random.Range(0, 1);
                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + 动画编号, -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        switch (播放动画)
        {
            case "attack":
                Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
                break;
            case "stand":
            case "walk":
                Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
                break;
            case "death":
            case "hit":
            case "bighit":
                Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
                break;

        }


    }
    //检测生命
    void 检测生命值()
    {
        // Clamp health into the range 0 to 生命值_上限 before the death check.
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // The collider is turned off once at death; the DEATH event destroys the object later.
            GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    //行动
    void 行动()
    {
        // Mass and drag are refreshed every step from 质量, with drag at half the mass.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // hit and bighit freeze steering and movement until HIT_END.
        if ((Data.当前动画 != "hit") && (Data.当前动画 != "bighit"))//未被击中
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进)//自动向前行动
            {
                // Forward mode keeps a run going instead of dropping it to walk, so a charge
                // carries on along 前进方向.
                if (Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    if (Data.当前动画 != "walk" && Data.当前动画 != "run")
                    {
                        Data.当前动画 = "walk";
                    }
                }
            }
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)//如果不是坚守，且目标不为空，则向目标行动，到了距离开始攻击
            {
                移动方向 = (Vector2)(Data.当前目标.transform.position - transform.position).normalized;
                // Inside range the state is left to 攻击; outside it, walk starts only from states
                // other than attack, walk and run, so a charge toward the target is kept.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack"
                    && Data.当前动画 != "walk" && Data.当前动画 != "run")//如果与目标距离大于攻击距离，且未处于攻击和走动、跑动状态，则走动（跑动时不会进入走动动画来自最前面的代码）
                {
                    Data.当前动画 = "walk";
                }
            }
            // 待命 and 坚守 set walk or stand directly, so in these modes a run is replaced by walk.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")//没有攻击，且为待命模式时开始行动
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)//没到达最后的位置
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else//到达最后位置开始待命
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }
            // 坚守 never steers toward targets; it returns to 待命点 and attacks only what comes within
            // range.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")//没有攻击，且进入坚守模式时开始行动
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)//没到达最后的位置
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else//到达最后位置开始待命
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }
            if (Data.当前动画 == "run")//冲锋时用三倍的速度奔跑
            {
                // Running pushes with three times the walking force, e.g. a base force F becomes
                // 3F.
                Data.Data_Rig.AddForce(移动方向 * 移动速度*3f * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);//受力移动
            }
            if (Data.当前动画 == "walk")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);//受力移动
            }

            //方向
            if ((Data.当前动画 == "stand") || (Data.当前动画 == "walk") || (Data.当前动画 == "run"))
            {
                // An x of exactly 0 counts as facing left.
                if (移动方向.x > 0)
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

            if (Data.当前目标 != null)
            {
                if (Data.当前动画 == "attack" || Data.当前动画 == "run_attack")//攻击中时如果有目标会朝着最近的目标进行攻击
                {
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
            }

        }
    }
    //攻击
    void 攻击()
    {

        // A dead target is dropped and a new scan runs at once.
        if (Data.当前目标 != null)
        {
            if (Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
            {
                Data.当前目标 = null;
                检测目标();
            }
        }


        // The attack counter grows on every live step, target or not, so the first attack can be
        // ready on arrival.
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }



        //冲锋计时器
        if (冲锋间隔 < 冲锋间隔_上限)
        {
            // Only walking time builds the charge; at unit animation and game speeds, a limit of 2
            // needs 2 seconds of walking.
            if (Data.当前动画 == "walk")
            {
                冲锋间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
        }
        // A full charge switches the unit to run even without a target, and forward or target
        // steering then carries it. The reset means the next charge needs a fresh walk.
        if (冲锋间隔 >= 冲锋间隔_上限)//如果冲锋计时器达到上限
        {
            if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack" && Data.当前动画 != "run")//刚开始攻击时不播放冲锋
            {
                冲锋间隔 = 0;
                Data.当前动画 = "run";
                输出.输出_音效(音效_冲锋[UnityEngine.Random.Range(0, 音效_冲锋.Count)]);
            }
        }


        if ((Data.当前目标 != null) && (Data.当前动画 != "hit") && (Data.当前动画 != "bighit"))
        {
            //目标有效判断
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)//如果目标无效
            {
                // Unlike a dead target, an invalid one is only cleared, and the repeating scan
                // picks the next target.
                Data.当前目标 = null;
            }
            else//如果目标未失去有效性，开始判断
            {
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)//如果与敌人目标的距离在攻击距离内
                {
                    if (Data.当前动画 == "run")//如果单位敌人在视野范围内且处于冲锋状态，播放攻击冲锋
                    {
                        if (Data.当前目标.GetComponent<Data_单位主属性Dw>().特性_抵御冲锋)//如果单位抵御冲锋，普通攻击
                        {
                            Data.当前动画 = "stand";
                        }
                        else
                        {
                            Data.当前动画 = "run_attack";
                        }
                        // The charge counter resets whether the charge hit is played or refused.
                        冲锋间隔 = 0;

                    }
                    else
                    {
                        if (攻击间隔 >= 攻击间隔_上限)//间隔达到上限时攻击
                        {
                            if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")//在开始攻击时不播放开始攻击
                            {
                                Data.当前动画 = "attack";
                                // Starting a normal attack also resets the charge, so a charge
                                // only follows fresh walking.
                                冲锋间隔 = 0;
                            }
                        }
                        else//进入间隔期换静止动画
                        {
                            // Between attacks the unit stands, but an attack or run_attack that is
                            // still playing is never cut short.
                            if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                            {
                                Data.当前动画 = "stand";
                            }
                        }
                    }
                }
            }
        }
    }
    //检测目标
    void 检测目标()//重新进行检测选择最近目标
    {
        // Units are tested in list order; each one that passes becomes the current target and the
        // reference for later candidates, so the last passing unit wins.
        List<GameObject> objs = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < objs.Count; i++)
        {
            Data_单位主属性Dw dataA = objs[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(dataA) == true)
            {
                Data.当前目标 = objs[i];
            }
        }

    }
    /// <summary>
    /// Same test as the ranged unit's, except that only ground and floating units qualify, so
    /// flying units are never chosen. A held target is replaced only when it lies beyond both radii
    /// plus 1 and the candidate is inside its own close band or nearer after subtracting each
    /// unit's 嘲讽范围.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 有效 = false;
        //1.如果目标还活着
        if (data.生命值 > 0)
        {
            有效 = true;
        }
        else
        {
            return false;
        }

        //2.如果目标是敌人
        if ((data.阵营 != Data.阵营) || (Data.状态_迷惑 > 0))
        {
            if (data != Data)
            {
                有效 = true;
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

        //3.如果目标是地面单位
        if ((data.单位碰撞类型 == 单位属性_碰撞类型.地面) || (data.单位碰撞类型 == 单位属性_碰撞类型.漂浮))
        {
            有效 = true;
        }
        else
        {
            return false;
        }

        //3.如果目标在攻击范围内
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            有效 = true;
            //4.如果当前攻击目标为空
            if (Data.当前目标 == null)
            {
                有效 = true;
            }
            else//如果有目标
            {
                //5.判断当前目标是否就是data，如果是，它已经符合上面条件了，直接判断为有效
                if (data.gameObject != Data.当前目标)
                {
                    //6.判断data是否比当前目标更接近
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)//如果data不在当前目标的碰撞体积内
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)//如果data在锁定目标的前方，优先选择data为目标
                        {
                            有效 = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            // Example: a held target at 8 with taunt 0 and a candidate at 10 with
                            // taunt 3 give 7 < 8, so the candidate is taken.
                            有效 = true;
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
        }
        else
        {
            return false;
        }
        // Every path that reaches this line has set 有效 to true.
        return 有效;
    }

    /// <summary>
    /// Runs the same alive, hostile and ground-or-floating checks, but its distance test measures
    /// from the current target to the candidate, passing when it is under 1.25 plus this unit's
    /// collision radius.
    /// </summary>
    private bool 目标判断_冲锋范围(Data_单位主属性Dw data)//因为冲锋特殊设定，假如在冲锋范围外，则将其作为目标，播放冲锋动画
    {
        bool 有效 = false;
        //1.如果目标还活着
        if (data.生命值 > 0)
        {
            有效 = true;
        }
        else
        {
            return false;
        }

        //2.如果目标是敌人
        if ((data.阵营 != Data.阵营) || (Data.状态_迷惑 > 0))
        {
            if (data != Data)
            {
                有效 = true;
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

        //3.如果目标是地面单位
        if ((data.单位碰撞类型 == 单位属性_碰撞类型.地面) || (data.单位碰撞类型 == 单位属性_碰撞类型.漂浮))
        {
            有效 = true;
        }
        else
        {
            return false;
        }

        //3.如果目标在符合要求
        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 1.25f + Data.x碰撞体积)
        {
            有效 = true;
        }
        else
        {
            return false;
        }
        return 有效;
    }






    //受击
    void 伤害响应(object[] A)
    {

    }
    void 打击响应(float A)
    {

    }



    //动画触发
    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")//攻击动画
        {
            // The cooldown resets at the hit frame even when no damage follows.
            攻击间隔 = 0;
            if (Data.当前目标 != null)
            {
                if (Data.生命值 > 0)
                {
                    // The hit lands only if the target is still valid and within 1.25 times attack
                    // range plus its radius, a margin over the range used to start the attack;
                    // e.g. range 2 and radius 0.5 allow any distance under 3.
                    if ((Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) && (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>())))
                    {
                        输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                        // One random factor from 0.25 to 4 scales both knockback and strike value,
                        // so a hard shove also staggers harder.
                        float 击退乘区 = UnityEngine.Random.Range(0.25f, 4f);
                        输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * 击退乘区);
                        输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                        输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                        // SendMessage calls 打击响应 on the target's components; the ranged unit's
                        // version may put that target into hit or bighit.
                        Data.当前目标.SendMessage("打击响应", 打击值 * 击退乘区);
                    }
                }
            }
        }
        if (obj.name == "ATTACK_RUN")//冲锋
        {
            攻击间隔 = 0;//攻击间隔归零
            // Both counters reset, so the unit neither attacks nor charges again straight away.
            冲锋间隔 = 0;//冲锋间隔归零
            if (Data.当前目标 != null)
            {
                if (Data.生命值 > 0)
                {
                    if ((Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) && (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>())))
                    {
                        // Charge hit: triple damage, double knockback and double strike value.
                        输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 3f, 破甲攻击力 * Data.状态_攻击倍率 * 3f, 攻击物理类型, 攻击武器类型);
                        float 击退乘区 = UnityEngine.Random.Range(0.25f, 4f);
                        输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * 2f * 击退乘区);
                        输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                        输出.输出_音效(音效_冲锋攻击[UnityEngine.Random.Range(0, 音效_冲锋攻击.Count)]);
                        Data.当前目标.SendMessage("打击响应", 打击值 * 2f * 击退乘区);
                    }

                }
            }
        }


        // These two events only play a sound picked at random from their list.
        if(obj.name == "XZ")
        {
            输出.输出_音效(音效_行走[UnityEngine.Random.Range(0, 音效_行走.Count)]);

        }
        if(obj.name == "ATTACK_SY")
        {
            输出.输出_音效(音效_开始攻击[UnityEngine.Random.Range(0, 音效_开始攻击.Count)]);
        }


        if (obj.name == "ATTACK_END")//攻击动画完成
        {
            // Ending an attack returns to stand; 行动 and 攻击 choose the next state.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")//受击动画完成
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")//死亡动画完成
        {
            // Destroying triggers OnDestroy, which removes the unit from the shared list.
            Destroy(gameObject);
        }


    }
}
