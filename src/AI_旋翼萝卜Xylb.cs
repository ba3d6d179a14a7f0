/*
 * Runs one unit that hops toward enemies and lands on them with area damage. Each physics step it
 * clamps Data.生命值, plays the DragonBones clip named by Data.当前动画 and, while alive, steers and
 * attacks. Data.当前动画 is the shared state string: 检测生命值, 行动, 攻击 and the armature's frame events
 * write it, and 动画 starts a new clip whenever it differs from 播放动画. Targets come from the battle
 * manager's Obj单位集, which Start joins and OnDestroy leaves. A repeating 检测目标 scan and a per-step
 * recheck in 攻击 keep the target current. An attack raises Data.高度 with a decaying vertical speed,
 * and touching down damages every enemy that 目标判断_冲锋范围 accepts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_旋翼萝卜Xylb : MonoBehaviour
{
    public Data_单位主属性Dw Data;
    public List<AudioClip> 音效_跳跃 = new List<AudioClip>();
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public string 播放动画;
    //动画状态
    //行动
    //资讯
    public float 计时器 = 1;
    /// <summary>
    /// Vertical component, always +1 or -1, added to the walk direction in 行动.
    /// </summary>
    public float 偏移 = 1;
    public float 移动速度;
    public Vector2 移动方向;
    /// <summary>
    /// Vertical speed of the leap: set to 8 when an attack starts, reduced every step in 攻击, and
    /// added into Data.高度.
    /// </summary>
    public float y速度;
    //攻击

    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;

    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Cooldown accumulator that grows toward 攻击间隔_上限; a leap starts only once it has reached the
    /// cap, and landing sets it back to 0.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    void Start()
    {
        // The integer overload excludes its upper bound, so this yields 0 or 1 and picks either
        // sway direction with equal odds.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            偏移 = 1;
        }
        else
        {
            偏移 = -1;
        }

        Data_战斗管理器Zd m = Find.Get战斗管理器();

        m.Obj单位集.Add(this.gameObject);

        // The first scan waits for the manager's shared 单位检测时间点, which each spawning unit then
        // advances and wraps past 3, so units spawned in a row scan at staggered moments. Example:
        // at 2.99 plus 0.02 the value becomes 3.01 and resets to 0.
        InvokeRepeating("检测目标", m.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        m.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (m.单位检测时间点 > 3)
        {
            m.单位检测时间点 = 0;
        }
        // Frame events from the clips (ATTACK_END, HIT_END, DEATH) reach 动画事件响应 through this
        // listener.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    void OnDestroy()
    {
        // Leaving the shared list stops this object from being offered to other units' target
        // scans and landing damage loops.
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }
    void Update()
    {
    }

    void FixedUpdate()
    {
        // Clamping and the death check come first, so a unit killed this step has "death" set
        // before 动画 picks a clip, and 行动 and 攻击 are skipped.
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
        // A clip restarts only when the state string changes; 播放动画 records the state whose clip is
        // playing.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 动画ID = 0;
            switch (播放动画)
            {
                case "walk":
                    // Range(0, 1) with ints excludes 1, so the result is 0 and the clip is
                    // "walk0"; every other state also gets suffix 0, for example "attack0".
                    动画ID = UnityEngine.Random.Range(0, 1);
                    break;
                default:
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 动画ID.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        // The time scale is re-rolled within ±5% every step, so clip speed jitters; attack states
        // use 动画速度_攻击 and movement states use 动画速度_移动.
        if (播放动画 == "attack" || 播放动画 == "attack_zj" || 播放动画 == "attack_jl")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.95f, 1.05f);
        }
        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.95f, 1.05f);
        }
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.95f, 1.05f);
        }
    }

    void 检测生命值()
    {
        // Keeps Data.生命值 within 0 to Data.生命值_上限.
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        if (Data.生命值 <= 0)
        {
            // A unit that dies mid-leap is eased to the ground: each step 高度 loses deltaTime ×
            // game speed × 5 of the remaining distance, about 10% at 0.02 s and speed 1.
            if (Data.高度 > 0)
            {
                Data.高度 = Mathf.Lerp(Data.高度, 0, Time.deltaTime * Find.Get战斗管理器().TIME游戏速度 * 5);
            }
            if (Data.高度 < 0)
            {
                Data.高度 = 0;
            }
            if (Data.当前动画 != "death")
            {
                // Runs once, on entering "death"; the DEATH frame event later destroys the object.
                this.transform.GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }
        }
    }
    void 行动()
    {
        // Drag is re-derived from mass every step (质量 4 gives drag 2), and the walk force below
        // multiplies by both.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // With mode 前进 and no target the unit heads horizontally along 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "attack_jl")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }

            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                // While the cooldown is still filling, the direction points away from the target,
                // so the unit backs off; once it is full, the direction points toward the target.
                if (攻击间隔 < 攻击间隔_上限)
                {
                    移动方向 = -(Data.当前目标.transform.position - this.transform.position).normalized;
                }
                else
                {
                    移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;
                }
                // This distance check uses 攻击范围 alone, while 攻击 adds the target's x碰撞体积 before
                // starting a leap.
                if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > 攻击范围 && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "attack_jl")
                {
                    Data.当前动画 = "walk";
                }
            }
            // 待命 returns to 待命点 only when there is no target; 坚守, below, returns even with a
            // target, because the chase branch above excludes 坚守.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "attack_jl")
            {
                // Within 0.1 of the point the unit stops and faces along 前进方向.
                if (Vector2.Distance(this.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - new Vector2(this.transform.position.x, this.transform.position.y)).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "attack_jl")
            {
                if (Vector2.Distance(this.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - new Vector2(this.transform.position.x, this.transform.position.y)).normalized;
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
                计时器 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                if (计时器 <= 0)
                {
                    计时器 = 1;
                    if (偏移 == 1)
                    {
                        偏移 = -1;
                    }
                    else
                    {
                        偏移 = 1;
                    }
                }

                // Force = (移动方向 + (0, 偏移)) × speed × both animation speeds × mass × drag ×
                // deltaTime × game speed. Example: direction (1, 0) and 偏移 -1 push along (1, -1).
                Data.Data_Rig.AddForce((移动方向 + new Vector2(0, 偏移)) * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            // During the rising part of a leap the body is also pushed along 移动方向 with a factor of
            // 6, halved when within 5 plus the target's x碰撞体积.
            if (Data.当前动画 == "attack")
            {
                float S = 1;
                if (Data.当前目标 != null && Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 5 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    S = 0.5f;
                }
                Data.Data_Rig.AddForce(移动方向 * S * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * 6 * Find.Get战斗管理器().TIME游戏速度);
            }

            // Facing follows the movement x; an x of exactly 0 counts as facing left.
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                if (移动方向.x > 0)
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
            if (Data.当前目标 != null)
            {
                // While in "attack", facing follows the target's x position instead.
                if (Data.当前动画 == "attack")
                {
                    if (Data.当前目标.transform.position.x > this.transform.position.x)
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
    void 攻击()
    {
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // The target is re-validated each step. If it fails (dead, out of 视野, airborne), it is
            // dropped and a rescan runs at once, and the return skips this step's leap and
            // collision-type updates.
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            else
            {
                if (攻击间隔 < 攻击间隔_上限)
                {
                    // Example: 攻击间隔_上限 2, both animation speeds 1 and game speed 1 give a 2-second
                    // cooldown.
                    攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                }

                // Inside 攻击范围 plus the target's x碰撞体积: a full cooldown starts a leap on layer 9
                // with upward speed 8, otherwise the unit keeps walking, which backs it away.
                if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    if (攻击间隔 >= 攻击间隔_上限)
                    {
                        if (Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "attack_jl")
                        {
                            Data.当前动画 = "attack";
                            this.gameObject.layer = 9;
                            y速度 = 8;
                        }
                    }
                    else
                    {
                        if (Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "attack_jl")
                        {
                            Data.当前动画 = "walk";
                        }
                    }
                }
            }
        }
        // Integrates the leap for the rising "attack" and falling "attack_jl" states. Falling uses
        // twice the pull, and being within 5 plus the target's size doubles it again. Example:
        // with gA 1 and a 0.02 scaled step, 8 loses 0.16 per step and reaches 0 after 50 steps.
        if (Data.当前动画 == "attack" || Data.当前动画 == "attack_jl")
        {
            float gA = 1;
            if (Data.当前目标 != null && Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 5 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                gA = 2.0f;
            }
            if (Data.当前动画 != "attack_jl")
            {
                y速度 -= 8.0f * gA * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            else
            {
                y速度 -= 16.0f * gA * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            Data.高度 += y速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            // At the apex the state becomes "attack_jl", so 动画 switches clips next step.
            if (y速度 <= 0)
            {
                Data.当前动画 = "attack_jl";
            }
            // Landing switches to "attack_zj", which the condition above excludes, so this damage
            // block runs once per leap.
            if (Data.高度 < 0)
            {
                Data.高度 = 0;
                Data.当前动画 = "attack_zj";
                // 音效_近战 must hold at least one clip, or the index is out of range.
                输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                this.gameObject.layer = 8;
                //寻找范围//
                攻击间隔 = 0;
                List<GameObject> Objs = Find.Get战斗管理器().Obj单位集;
                for (int L = 0; L < Objs.Count; L++)
                {
                    Data_单位主属性Dw data = Objs[L].GetComponent<Data_单位主属性Dw>();
                    // Every unit in the shared list that 目标判断_冲锋范围 accepts is hit, not just the
                    // current target.
                    if (目标判断_冲锋范围(data))
                    {
                        // Units beyond 1.25 plus their x碰撞体积 take 40% damage. Example: 攻击力 10 and
                        // multiplier 1 give 4 instead of 10.
                        if (Vector2.Distance(this.transform.position, data.transform.position) > 1.25f + data.x碰撞体积)
                        {
                            输出.输出_伤害(Objs[L], this.gameObject, 攻击力 * Data.状态_攻击倍率 * 0.4f, 破甲攻击力 * Data.状态_攻击倍率 * 0.4f, 攻击物理类型, 攻击武器类型);
                        }
                        else
                        {
                            输出.输出_伤害(Objs[L], this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                        }
                        // One roll per victim, from 0.25 to 4, scales both the knockback (击退值 ×
                        // 1.25) and the 打击响应 value (打击值 × 2).
                        float mag = UnityEngine.Random.Range(0.25f, 4.0f);
                        输出.输出_击退(Objs[L], (Objs[L].transform.position - this.transform.position).normalized, 击退值 * 1.25f * mag);
                        输出.输出_状态(Objs[L], "受伤", 0.2f);
                        Objs[L].SendMessage("打击响应", 打击值 * 2.0f * mag);
                    }
                }
            }
        }
        // Above height 1 the unit counts as 飞行, and both 目标判断 checks accept only 地面 or 漂浮, so a
        // high leap makes it untargetable by them.
        if (Data.高度 > 1)
        {
            Data.单位碰撞类型 = 单位属性_碰撞类型.飞行;
        }
        else
        {
            Data.单位碰撞类型 = 单位属性_碰撞类型.地面;
        }
    }

    /// <summary>
    /// Each unit that passes becomes the current target right away. Later candidates are therefore
    /// judged against it, and the last accepted one wins.
    /// </summary>
    void 检测目标()
    {
        List<GameObject> Objs = Find.Get战斗管理器().Obj单位集;
        for (int L = 0; L < Objs.Count; L++)
        {
            Data_单位主属性Dw data = Objs[L].GetComponent<Data_单位主属性Dw>();
            if (目标判断(data))
            {
                Data.当前目标 = Objs[L];
            }
        }
    }
    /// <summary>
    /// Filters in order, and any failure returns false. The candidate must be alive, an enemy (or
    /// any non-self unit while this unit's 状态_迷惑 &gt; 0), grounded or 漂浮, and within 视野 plus its
    /// x碰撞体积.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool B = false;
        if (data.生命值 > 0)
        {
            B = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                B = true;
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
            B = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(this.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            B = true;
            if (Data.当前目标 == null)
            {
                B = true;
            }
            else
            {
                Data_单位主属性Dw data2 = Data.当前目标.GetComponent<Data_单位主属性Dw>();
                if (data.gameObject != Data.当前目标)
                {
                    // A melee candidate never replaces a ranged current target. A ranged candidate
                    // against a melee current target skips the comparison and is accepted.
                    if (data.类型_远程单位 == false && data2.类型_远程单位 == true)
                    {
                        return false;
                    }
                    else
                    {
                        if (data.类型_远程单位 == data2.类型_远程单位)
                        {
                            // Switching between two targets of the same kind happens only when the
                            // current one is farther than both sizes plus 1. Then the candidate
                            // must be within its own sizes plus 1, or closer once each unit's 嘲讽范围
                            // is subtracted.
                            if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + data2.x碰撞体积 + 1.0f)
                            {
                                if (Vector2.Distance(this.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1.0f)
                                {
                                    B = true;
                                }
                                else
                                {
                                    if (Vector2.Distance(this.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(this.transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                                    {
                                        B = true;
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
                        }
                    }
                }
            }
        }
        else
        {
            return false;
        }
        return B;
    }
    /// <summary>
    /// The same first three filters as 目标判断, but the reach is 2.25 plus this unit's own x碰撞体积, not
    /// the victim's.
    /// </summary>
    bool 目标判断_冲锋范围(Data_单位主属性Dw data)
    {
        bool B = false;
        if (data.生命值 > 0)
        {
            B = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                B = true;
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
            B = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(this.transform.position, data.transform.position) < 2.25f + Data.x碰撞体积)
        {
            B = true;
        }
        else
        {
            return false;
        }
        return B;
    }
    void 伤害响应(object[] A)
    {

    }

    void 打击响应(float A)
    {

    }
    /// <summary>
    /// ATTACK_END and HIT_END return to "stand"; DEATH removes the object, which also triggers
    /// OnDestroy.
    /// </summary>
    void 动画事件响应(string type, EventObject obj)
    {
        switch (obj.name)
        {
            case "ATTACK_END":
                Data.当前动画 = "stand";
                break;
            case "HIT_END":
                Data.当前动画 = "stand";
                break;
            case "DEATH":
                Destroy(this.gameObject);
                break;
        }
    }
}
