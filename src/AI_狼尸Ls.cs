/*
 * Drives one melee unit each physics tick: it keeps its health in range, picks a state name in
 * Data.当前动画, turns that state into DragonBones animation and Rigidbody2D forces, and looks for
 * enemy targets. Target scans run on a repeating timer and also whenever the current target dies.
 * The state machine is shared with 动画事件响应: attacks deal damage only when the animation fires its
 * ATTACK or RUN_ATTACK frame events, and the *_END events return the unit to "stand". The unit
 * registers itself in the battle manager's Obj单位集 on Start and removes itself on destroy, and
 * other units scan that same list.
 */
using UnityEngine;
using DragonBones;
using System.Collections.Generic;
using System.Linq;

public class AI_狼尸Ls : MonoBehaviour
{
    /// <summary>
    /// Shared state for this unit (health, faction, animation state, current target, rigidbody,
    /// armature); every method here reads and writes through it.
    /// </summary>
    public Data_单位主属性Dw Data;
    public string 播放动画;
    public float 移动速度;
    /// <summary>
    /// Normalised steering direction; 行动 rewrites it each tick from the target, the 待命点 or 前进方向,
    /// and the attack events reuse the target offset for knockback.
    /// </summary>
    public Vector2 移动方向;
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Attack cooldown timer: it counts up toward 攻击间隔_上限, and an attack may start only once it
    /// reaches the cap. Starting an attack and the ATTACK/RUN_ATTACK frame events both reset it to
    /// 0.
    /// </summary>
    public float 攻击间隔;
    public float 冲锋间隔_上限;
    /// <summary>
    /// Charge timer: it fills only while walking, and when it reaches 冲锋间隔_上限 the unit switches to
    /// "run".
    /// </summary>
    public float 冲锋间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    /// <summary>
    /// Must hold at least one clip, because each landed primary hit indexes it at random.
    /// </summary>
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    void Start()
    {
        Data_战斗管理器Zd 管理器 = Find.Get战斗管理器();
        管理器.Obj单位集.Add(gameObject);
        // The first call is delayed by the manager's shared 单位检测时间点, so units spawned in the same
        // period start their scans at staggered times instead of on the same frame.
        InvokeRepeating("检测目标", 管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        // The shared offset grows by one scaled frame per spawned unit and wraps back to 0 once it
        // passes 3, which keeps first-scan delays within about 0 to 3 seconds.
        if (管理器.单位检测时间点 > 3)
        {
            管理器.单位检测时间点 = 0;
        }
        // Animation frame events are the only path by which this unit deals damage, restores its
        // layer or gets destroyed, so this listener must be in place before any attack animation
        // plays.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    private void OnDestroy()
    {
        // Removing the unit here keeps other units' scans and splash loops from reaching a
        // destroyed object.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    void Update()
    {
    }
    /// <summary>
    /// Health is checked first so a unit that dropped to 0 this tick switches to "death" before the
    /// animation is applied, and it then skips movement and attacking.
    /// </summary>
    void FixedUpdate()
    {
        检测生命值();
        动画();
        if(Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }

    void 动画()
    {
        // The animation is re-faded only when the state name changes, so setting the same state
        // every tick does not restart the clip.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int S = 0;
            switch (播放动画)
            {
                case "walk":
                    S = UnityEngine.Random.Range(0, 1);
                    break;
            }
            // The armature clip name is the state plus a numeric suffix, e.g. "attack" plays
            // "attack0"; every state used here therefore needs a matching suffixed clip in the
            // armature data.
            Data.Arm.animation.FadeIn(播放动画 + S.ToString(), -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        // The playback speed is re-rolled every tick within ±15% of the scaled base. "run" and
        // "run_attack" match none of these branches, so they keep whatever timeScale was last set.
        if(播放动画 == "attack")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range(0.85f, 1.15f);
        }
    }
    void 检测生命值()
    {
        // Health is clamped to the range 0 to 生命值_上限 before anything reads it.
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        // Death runs once: disabling the collider and moving the unit to layer 8 take it out of
        // physical contact, and the "death" clip's DEATH event later destroys the object.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
            gameObject.layer = 8;
        }
    }

    void 行动()
    {
        // Mass and drag are re-applied every tick from Data.质量, with drag at half the mass (质量 4
        // gives drag 2).
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Advance mode with no target walks straight along 前进方向 on the x axis. An ongoing
            // attack is never interrupted, and "run" is kept, not downgraded to walk.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 &&  Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                if (Data.当前动画 != "walk" && Data.当前动画 != "run")
                {
                    Data.当前动画 = "walk";
                }
            }
            // In every mode except 坚守 the unit always steers toward its target. It only starts
            // walking when it is farther than 攻击范围 plus the target's x碰撞体积, so a unit already
            // inside that reach stays in its current state.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack" && Data.当前动画 != "walk" && Data.当前动画 != "run")
                {
                    Data.当前动画 = "walk";
                }
            }
            // Standby with no target returns to 待命点, with 0.1 units of tolerance, and then stands
            // facing 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)this.transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }
            // Hold mode ignores the target for movement and always goes back to or stays at 待命点;
            // attacking is still handled by 攻击 when a target comes within range.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)this.transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }

            // The force is multiplied by mass, so acceleration does not depend on mass, and by
            // drag, so heavier damping is offset. Run uses 4×, run_attack 9× and walk 1×. Example:
            // 移动速度 2, speed factors 1, mass 4, drag 2, dt 0.02 gives a walk force of 0.32, run
            // 1.28 and run_attack 2.88. "hit" and "bighit" skip this whole block, so no force is
            // applied then.
            if (Data.当前动画 == "run")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * 4 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "run_attack")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * 9 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "walk")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            // While moving or standing the unit faces its steering direction; an x of exactly 0
            // counts as facing left (flipX true, 显示方向 -1).
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "run")
            {
                if(移动方向.x > 0)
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

            // While attacking, facing follows the target's x position instead of 移动方向.
            if (Data.当前目标 != null)
            {
                if (Data.当前动画 == "attack" || Data.当前动画 == "run_attack")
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
        // A dead target is dropped and a new scan runs at once rather than waiting for the next
        // timed scan.
        if (Data.当前目标 != null && Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
        {
            Data.当前目标 = null;
            检测目标();
        }

        // Both timers advance by scaled game time, so global or attack speed modifiers and
        // TIME游戏速度 shorten or lengthen the cooldowns.
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (冲锋间隔 < 冲锋间隔_上限 && Data.当前动画 == "walk")
        {
            冲锋间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        // A full charge timer turns any non-attacking state into "run", with or without a target;
        // resetting the timer here means the next charge needs a full refill while walking.
        if(冲锋间隔 >= 冲锋间隔_上限)
        {
            if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                if (Data.当前动画 != "run")
                {
                    冲锋间隔 = 0;
                    Data.当前动画 = "run";
                }
            }
        }

        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                // Charge strike: a running unit within 4× 攻击范围 plus the target's size (攻击范围 1,
                // target size 0.5 gives 4.5) starts "run_attack" if the cooldown is ready, and
                // moves to layer 9 until the RUN_ATTACK event restores layer 8. If the cooldown is
                // not ready, the run is cancelled to "stand".
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 * 4 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 == "run")
                {
                    if (攻击间隔 >= 攻击间隔_上限)
                    {
                        if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                        {
                            Data.当前动画 = "run_attack";
                            攻击间隔 = 0;
                            gameObject.layer = 9;
                        }
                    }
                    else
                    {
                        if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                        {
                            Data.当前动画 = "stand";
                        }
                    }
                }
                // Normal reach is 1× 攻击范围 plus the target's size (1.5 in the example above). This
                // runs after the charge check, so a run_attack set above is never replaced by
                // "attack".
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    if (攻击间隔 >= 攻击间隔_上限)
                    {
                        if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                        {
                            Data.当前动画 = "attack";
                            攻击间隔 = 0;
                        }
                    }
                    else
                    {
                        if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                        {
                            Data.当前动画 = "stand";
                        }
                    }
                }
            }
            else
            {
                Data.当前目标 = null;
            }
        }
    }
    void 检测目标()
    {
        List<GameObject> T = Find.Get战斗管理器().Obj单位集;
        // The list is scanned in order and every unit that passes overwrites 当前目标. Later
        // candidates are then judged against the unit that was just picked, so the final pick
        // depends on list order as well as distance.
        for (int i = 0; i < T.Count; i++)
        {
            Data_单位主属性Dw 目标数据 = T[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(目标数据))
            {
                Data.当前目标 = T[i];
            }
        }
    }
    /// <summary>
    /// Decides whether data may be (or stay) the target. It checks in order: alive; a different
    /// faction or 状态_迷惑 above 0, and never itself; ground or floating collision type; within 视野
    /// plus its size. With no current target, or when data is the current target, passing these is
    /// enough. Otherwise it decides whether data should replace the current target.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 返回 = false;
        if (data.生命值 > 0)
        {
            返回 = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if(data != Data)
            {
                返回 = true;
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
            返回 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            返回 = true;
            if (Data.当前目标 == null)
            {
                返回 = true;
            }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    // The current target is kept (false) while it is within contact distance,
                    // meaning both sizes plus 1, or while a run_attack is in progress.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1 && Data.当前动画 != "run_attack")
                    {
                        // A candidate within contact distance takes over at once. Example: own
                        // size 0.5, candidate size 0.5 at distance 1.8 ≤ 2 replaces a target 5
                        // away.
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1 && Data.当前动画 != "run_attack")
                        {
                            返回 = true;
                        }
                        else
                        {
                            Data_单位主属性Dw DA = Data.当前目标.GetComponent<Data_单位主属性Dw>();
                            if (data.gameObject != Data.当前目标)
                            {
                                // Obstacle rules: an obstacle never replaces a non-obstacle
                                // target. A non-obstacle candidate against an obstacle target
                                // skips the comparison below and returns true.
                                if (data.类型_障碍物 == true && DA.类型_障碍物 == false)
                                {
                                    return false;
                                }
                                if (data.类型_障碍物 == DA.类型_障碍物)
                                {
                                    // Between candidates of the same obstacle kind, the one with
                                    // the smaller distance minus 嘲讽范围 wins. Example: a candidate
                                    // at 4 with 嘲讽范围 1 scores 3, which beats a target at 5 with 0.
                                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + DA.x碰撞体积 + 1)
                                    {
                                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                                        {
                                            返回 = true;
                                        }
                                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                                        {
                                            返回 = true;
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
        // Only paths that never hit an early return reach here, and each of them has set 返回 to
        // true.
        return 返回;
    }
    bool 目标判断_冲锋范围(Data_单位主属性Dw data)
    {
        bool 返回 = false;
        if (data.生命值 > 0)
        {
            返回 = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                返回 = true;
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
            返回 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 1.25f + Data.x碰撞体积)
        {
            返回 = true;
        }
        else
        {
            return false;
        }
        return 返回;
    }
    /// <summary>
    /// Picks splash victims around this unit: living, hostile (or any unit while 迷惑), not itself,
    /// ground or floating, and within 1.25× 攻击范围 plus the victim's size.
    /// </summary>
    bool 目标判断_范围(Data_单位主属性Dw data)
    {
        bool 返回 = false;
        if (data != Data.当前目标)
        {
            返回 = true;
        }
        else
        {
            return false;
        }
        if (data.生命值 > 0)
        {
            返回 = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                返回 = true;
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
            返回 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < 攻击范围 * 1.25f + data.x碰撞体积)
        {
            返回 = true;
        }
        else
        {
            return false;
        }
        return 返回;
    }
    void 伤害响应(object[] A)
    {
    }
    void 打击响应(float A)
    {
    }
    void 动画事件响应(string type, EventObject obj)
    {
        // Damage lands on the frame event, not when the attack starts. The primary target must
        // still be within 1.25× 攻击范围 plus its size and still pass 目标判断, so a target that moved
        // away is missed.
        if (obj.name == "ATTACK")
        {
            if (Data.生命值 > 0)
            {
                攻击间隔 = 0;
                if (Data.当前目标 != null)
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                    {
                        // Targets with 护甲_物理 below 5 take double damage. Example: 攻击力 10 and
                        // 状态_攻击倍率 1 deal 20 at armour 3 and 10 at armour 5.
                        if (Data.当前目标.GetComponent<Data_单位主属性Dw>().护甲_物理 < 5)
                        {
                            输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 2, 破甲攻击力 * Data.状态_攻击倍率 * 2, 攻击物理类型, 攻击武器类型);
                        }
                        else
                        {
                            输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                        }
                        // One random factor from 0.25 to 4 scales both the knockback and the 打击值
                        // sent to the target, so a strong shove also means a strong 打击响应.
                        float 击退平衡 = UnityEngine.Random.Range(0.25f, 4);
                        输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - this.transform.position).normalized, 击退值 * 击退平衡);
                        输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                        输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                        Data.当前目标.SendMessage("打击响应", 打击值 * 击退平衡);
                    }
                    // Splash runs whenever a target exists, even if the primary hit missed. The
                    // caller excludes the primary target itself, and 目标判断_范围 measures range from
                    // this unit.
                    List<GameObject> T = Find.Get战斗管理器().Obj单位集;
                    // Splash limit: a normal attack hits at most 1 extra unit, and the run attack
                    // at most 2.
                    int j = 1;
                    for (int i = 0; i < T.Count; i++)
                    {
                        Data_单位主属性Dw 目标数据 = T[i].GetComponent<Data_单位主属性Dw>();
                        if (目标判断_范围(目标数据) && T[i] != Data.当前目标)
                        {
                            // Splash deals 1× damage to targets with armour below 5 and 0.5×
                            // otherwise, always with half knockback and half 打击值.
                            if (T[i].GetComponent<Data_单位主属性Dw>().护甲_物理 < 5)
                            {
                                输出.输出_伤害(T[i], gameObject, 攻击力 * Data.状态_攻击倍率 * 1, 破甲攻击力 * Data.状态_攻击倍率 * 1, 攻击物理类型, 攻击武器类型);
                            }
                            else
                            {
                                输出.输出_伤害(T[i], gameObject, 攻击力 * Data.状态_攻击倍率 * 0.5f, 破甲攻击力 * Data.状态_攻击倍率 * 0.5f, 攻击物理类型, 攻击武器类型);
                            }
                            输出.输出_击退(T[i], (T[i].transform.position - this.transform.position).normalized, 击退值 * 0.5f);
                            输出.输出_状态(T[i], "受伤", 0.2f);
                            T[i].SendMessage("打击响应", 打击值 * 0.5f);
                            j -= 1;
                            if (j <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        if (obj.name == "RUN_ATTACK")
        {
            if (Data.生命值 > 0)
            {
                攻击间隔 = 0;
                if (Data.当前目标 != null)
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                    {
                        if (Data.当前目标.GetComponent<Data_单位主属性Dw>().护甲_物理 < 5)
                        {
                            输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 2, 破甲攻击力 * Data.状态_攻击倍率 * 2, 攻击物理类型, 攻击武器类型);
                        }
                        else
                        {
                            输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                        }
                        float 击退平衡 = UnityEngine.Random.Range(0.25f, 4);
                        输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - this.transform.position).normalized, 击退值 * 击退平衡);
                        输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                        输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                        Data.当前目标.SendMessage("打击响应", 打击值 * 击退平衡);
                    }
                    List<GameObject> T = Find.Get战斗管理器().Obj单位集;
                    // The run attack uses the same hit logic as ATTACK but allows a second splash
                    // victim.
                    int j = 2;
                    for(int i = 0; i < T.Count; i++)
                    {
                        Data_单位主属性Dw 目标数据 = T[i].GetComponent<Data_单位主属性Dw>();
                        if (目标判断_范围(目标数据) && T[i] != Data.当前目标)
                        {
                            if (T[i].GetComponent<Data_单位主属性Dw>().护甲_物理 < 5)
                            {
                                输出.输出_伤害(T[i], gameObject, 攻击力 * Data.状态_攻击倍率 * 1, 破甲攻击力 * Data.状态_攻击倍率 * 1, 攻击物理类型, 攻击武器类型);
                            }
                            else
                            {
                                输出.输出_伤害(T[i], gameObject, 攻击力 * Data.状态_攻击倍率 * 0.5f, 破甲攻击力 * Data.状态_攻击倍率 * 0.5f, 攻击物理类型, 攻击武器类型);
                            }
                            输出.输出_击退(T[i], (T[i].transform.position - this.transform.position).normalized, 击退值 * 0.5f);
                            输出.输出_状态(T[i], "受伤", 0.2f);
                            T[i].SendMessage("打击响应", 打击值 * 0.5f);
                            j -= 1;
                            if(j <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Layer 8 is restored even if the unit died or lost its target, undoing the layer 9
            // set when the charge began.
            gameObject.layer = 8;
        }
        // The end events only put the state back to "stand"; 攻击 and 行动 choose the next state on
        // the following tick.
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "RUN_ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        // The death clip's DEATH event is the only place the unit is destroyed; OnDestroy then
        // removes it from the shared unit list.
        if (obj.name == "DEATH")
        {
            Destroy(gameObject);
        }
    }
}
