/*
 * Controls a melee unit whose state lives in the string Data.当前动画. FixedUpdate keeps the clip in
 * step with that state and, while the unit is alive, moves it and readies attacks. Targets come
 * from scans over the battle manager's shared unit list: a scheduled repeat, plus an immediate
 * rescan when the held target becomes invalid. Armature frame events deal the damage, play the
 * melee sound, reset the state and destroy the dead unit. The stagger message is accepted but does
 * nothing, so hits never switch this unit into hit or bighit from here.
 */
using UnityEngine;
using System.Collections.Generic;
using DragonBones;

public class AI_野蛮人精锐Ymrjr : MonoBehaviour
{
    /// <summary>
    /// Holds the health, faction, target, speeds and armature that every method reads and writes.
    /// It must be set before Start, which subscribes to Data.Arm.
    /// </summary>
    public Data_单位主属性Dw Data;

    public string 播放动画;

    public float 移动速度;
    public Vector2 移动方向;
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Accumulates toward 攻击间隔_上限 while a target is held, and is reset to 0 at each ATTACK frame
    /// event.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    void Start()
    {
        Data_战斗管理器Zd Drivder = Find.Get战斗管理器();
        Drivder.Obj单位集.Add(this.gameObject);
        // The first scan waits for the shared 单位检测时间点, which later units find advanced, so their
        // scans fall on different frames.
        InvokeRepeating("检测目标", Drivder.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        Drivder.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (Drivder.单位检测时间点 > 3)
        {
            Drivder.单位检测时间点 = 0;
        }
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }

    void OnDestroy()
    {
        // Every scan calls GetComponent on each list entry, so destroyed units must leave the
        // list.
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }

    void Update()
    {

    }


    /// <summary>
    /// Health is checked before the clip sync, so a unit killed this step switches to death at once
    /// and skips movement and attack.
    /// </summary>
    void FixedUpdate()
    {
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }

    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 次 = 0;
            switch (播放动画)
            {
                case ("walk"):
                    {
                        次 = UnityEngine.Random.Range(0, 1);
                        break;
                    }
            }
            // The fade-out mode is SameLayerAndGroup, and the suffix from 次 is always 0, so state
            // names map to clips such as stand0.
            Data.Arm.animation.FadeIn(播放动画 + 次, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "attack")
        {
            // A fresh 0.85 to 1.15 jitter is drawn each physics step. For example, global 1 and
            // attack 1.2 give a scale between 1.02 and 1.38.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if ((播放动画 == "stand") || (播放动画 == "walk"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if ((播放动画 == "death") || (播放动画 == "hit") || (播放动画 == "bighit"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }


    void 检测生命值()
    {
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        if ((Data.生命值 <= 0) && (Data.当前动画 != "death"))
        {
            this.transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    void 行动()
    {
        // Rigidbody values are reapplied every step from 质量, with drag set to half of it.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if ((Data.当前动画 != "hit") && (Data.当前动画 != "bighit"))
        {
            if ((Data.单位行动模式 == 单位属性_行动模式.前进) && (Data.当前目标 == null) && (Data.当前动画 != "attack"))
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }
            if ((Data.单位行动模式 != 单位属性_行动模式.坚守) && (Data.当前目标 != null))
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;

                if ((Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) && (Data.当前动画 != "attack"))
                {
                    Data.当前动画 = "walk";
                }
            }
            if ((Data.单位行动模式 == 单位属性_行动模式.待命) && (Data.当前目标 == null) && (Data.当前动画 != "attack"))
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }
            // This block runs after the target block and ignores 当前目标, so a held unit keeps to its
            // post and only swings at targets that come into reach.
            if ((Data.单位行动模式 == 单位属性_行动模式.坚守) && (Data.当前动画 != "attack"))
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }
            if (Data.当前动画 == "walk")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if ((Data.当前动画 == "stand") || (Data.当前动画 == "walk"))
            {
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false; Data.显示方向 = 1; 
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true; Data.显示方向 = 1; 
                    Data.显示方向 = -1;
                }
            }
            if ((Data.当前目标 != null) && (Data.当前动画 == "attack"))
            {
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false; Data.显示方向 = 1; 
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true; Data.显示方向 = 1; 
                    Data.显示方向 = -1;
                }
            }
        }
    }

    void 攻击()
    {
        if ((Data.当前目标 != null) && (Data.当前动画 != "hit") && (Data.当前动画 != "bighit"))
        {
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                检测目标();
            }
            else
            {
                if (攻击间隔 < 攻击间隔_上限)
                {
                    // The cooldown fills faster with higher global and attack animation speeds and
                    // game speed. It stops rising once it reaches the cap, so it can overshoot by
                    // at most one step's increment.
                    攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                }
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= (攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积))
                {
                    if (攻击间隔 >= 攻击间隔_上限)
                    {
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "attack";
                        }
                    }
                    else
                    {
                        // In reach but still cooling down, the unit stands rather than pressing
                        // into the target.
                        if ((Data.当前动画 != "stand") && (Data.当前动画 != "attack"))
                        {
                            Data.当前动画 = "stand";
                        }
                    }
                }
            }
        }
    }

    void 检测目标()
    {
        List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
        for (int 序 = 0; 序 < 单位集.Count; 序++)
        {
            Data_单位主属性Dw 单位 = 单位集[序].GetComponent<Data_单位主属性Dw>();
            if (目标判断(单位))
            {
                Data.当前目标 = 单位集[序];
            }
        }
    }

    /// <summary>
    /// Checks run in order and any failure returns false: the candidate must be alive, of another
    /// faction (or this unit must be confused), never this unit itself, ground or floating, and
    /// within 视野 plus its own 碰撞体积. After that, it is accepted if there is no target or if it is
    /// the current target.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 可以 = false;
        if (data.生命值 > 0)
        {
            可以 = true;
        }
        else { return false; }
        if ((data.阵营 != Data.阵营) || (Data.状态_迷惑 > 0))
        {
            if (data != Data)
            {
                可以 = true;
            }
            else { return false; }
        }
        else { return false; }
        if ((data.单位碰撞类型 == 单位属性_碰撞类型.地面) || (data.单位碰撞类型 == 单位属性_碰撞类型.漂浮))
        {
            可以 = true;
        }
        else { return false; }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            可以 = true;
            if (Data.当前目标 == null)
            {
                可以 = true;
            }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    // While the current target is close, within both sizes plus 1, no switch
                    // happens. Otherwise the lower distance minus 嘲讽范围 wins, so a candidate at 10
                    // with 嘲讽范围 5 (score 5) replaces a target at 7 with 嘲讽范围 0 (score 7).
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            可以 = true;
                        }
                        else
                        {
                            if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                            {
                                可以 = true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else { return false; }
                }
            }
        }
        else { return false; }
        return 可以;
    }

    void 伤害响应(object[] A)
    {
    }

    /// <summary>
    /// Empty, so stagger sent by attackers has no effect on this unit.
    /// </summary>
    void 打击响应(float A)
    {
    }

    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0;
            // The hit still lands on a target up to 1.25 times 攻击范围 plus its 碰撞体积 away, provided
            // it still passes 目标判断.
            if ((Data.当前目标 != null) && (Data.生命值 > 0) && (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) &&
                (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>())))
            {
                输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                // One random factor, from 0.25 to 4, multiplies both knockback and stagger for
                // this hit.
                float 距离 = Random.Range(0.25f, 4);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 距离);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                Data.当前目标.SendMessage("打击响应", 打击值 * 距离);
            }
        }
        // Returning to stand lets 攻击 and 行动 choose the next state on the following step.
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        // The melee sound follows its own event, so it plays whether or not the ATTACK hit
        // connected. 音效_近战 needs at least one clip, because index 0 is read even when the list is
        // empty.
        if (obj.name == "ATTACK_SY")
        {
            输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            Destroy(this.gameObject);
        }
    }


}
