/*
 * Drives one melee unit on each physics step. It clamps health and starts the death animation,
 * then matches the DragonBones clip to the shared Data.当前动画 string. It steers the Rigidbody2D
 * according to Data.单位行动模式 and resolves strikes directly in code once the cooldown fills. Targets
 * come from a staggered, repeating scan of the battle manager's shared unit list, plus an
 * immediate rescan when the current target stops qualifying. The methods coordinate through
 * Data.当前动画 and Data.当前目标, so a later write in a step overrides an earlier one. Animation frame
 * events end a hit stagger and destroy the object when the death clip finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_陆战队员Lzdy : MonoBehaviour
{

    /// <summary>
    /// Shared unit state that every method reads and writes; it must be assigned before Start,
    /// which registers a listener on Data.Arm.
    /// </summary>
    public Data_单位主属性Dw Data;
    
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();
    /// <summary>
    /// Clips for the health-for-boost trade in 攻击; one is picked at random, so the list needs at
    /// least one entry once that trade can trigger.
    /// </summary>
    public List<AudioClip> 音效_强化剂 = new List<AudioClip>();

    /// <summary>
    /// Last clip name given to the armature; 动画 compares it with Data.当前动画 so a clip restarts only
    /// when the requested name changes.
    /// </summary>
    public string 播放动画;
    public float 移动速度;
    public Vector2 移动方向;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Cooldown counter that 攻击 raises toward 攻击间隔_上限 and resets to 0 on each strike; 行动 also reads
    /// it, so the unit only walks toward a distant target once a strike is ready.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    
    void Start()
    {
        // Registers the unit in the shared list that every unit scans, then schedules 检测目标 to
        // repeat. The first call is delayed by the manager's shared 单位检测时间点. Each new unit pushes
        // that value forward by one frame's scaled time and wraps it to 0 once it passes 3, so
        // units spawned together scan at different moments; with deltaTime 0.02 and game speed 1,
        // successive units start 0.02 s apart.
        Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();
        战斗管理器.Obj单位集.Add(this.gameObject);
        InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (战斗管理器.单位检测时间点 > 3.0f)
        {
            战斗管理器.单位检测时间点 = 0.0f;
        }
        // Frame events from the armature, HIT_END and DEATH, arrive in 动画事件响应.
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, this.动画事件响应);
    }

    private void OnDestroy()
    {
        // Removing the object here keeps a destroyed unit out of every later scan of the shared
        // list.
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }

    void Update()
    {
        
    }

    void FixedUpdate()
    {
        // Health is clamped and death is detected first, so a unit killed since the last step
        // reaches 动画 already marked dead and skips movement and attack in the same step.
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }

    /// <summary>
    /// Applies Data.当前动画 to the armature. A clip starts only when the name changes, fading out
    /// whatever plays in the same layer and group. The clip name is the state plus an index; the
    /// integer Random.Range excludes its upper bound, so Range(0, 1) yields 0 and walk plays walk0,
    /// attack plays attack0. Play speed is recomputed every step from the global multiplier times
    /// the per-kind multiplier, with ±15% jitter.
    /// </summary>
    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 播放序号 = 0;
            switch (播放动画)
            {
                case ("walk"):
                    播放序号 = UnityEngine.Random.Range(0, 1);
                    break;
                default:
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 播放序号.ToString(), -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (播放动画 == "attack")
        {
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
    }

    void 检测生命值()
    {
        // Keep health within [0, 生命值_上限] before anything else reads it.
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        // Death is triggered once: the collider is switched off so the body stops colliding, and
        // the death clip runs until its DEATH event destroys the object.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    /// <summary>
    /// Chooses a heading and a walk or stand state from the mode and target, pushes the body while
    /// walking, then flips the armature to face the heading or the target. The mode checks run in
    /// sequence and a later one can overwrite an earlier result; nothing runs while a hit or bighit
    /// stagger plays.
    /// </summary>
    void 行动()
    {
        // Mass and drag are refreshed from Data.质量 every step, with drag at half the mass; a 质量 of
        // 4 gives mass 4 and drag 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null)
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }
            // Outside 坚守 and 旗帜, a target sets the heading toward it; the unit only starts walking
            // when its cooldown is full and the target is beyond the bare 攻击范围, otherwise the
            // state set by 攻击 is kept.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.单位行动模式 != 单位属性_行动模式.旗帜 && Data.当前目标 != null)
            {
                移动方向 = (Vector2)(Data.当前目标.transform.position - transform.position).normalized;
                if (攻击间隔 >= 攻击间隔_上限 && Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围)
                {
                    Data.当前动画 = "walk";
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null)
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
            // 坚守 ignores targets for movement: unless it is attacking, the unit returns to 待命点 and
            // stands facing 前进方向 once within 0.1.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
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
            // 旗帜 ties the unit to 待命点: within 3 units it may keep attacking, but at 3 or more it
            // walks back even in mid-attack, and 攻击 also refuses to engage out there.
            if (Data.单位行动模式 == 单位属性_行动模式.旗帜)
            {
                if ((Data.当前动画 != "attack" && Vector2.Distance(transform.position, Data.待命点) < 3.0f) || Vector2.Distance(transform.position, Data.待命点) >= 3.0f)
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
            }
            if (Data.当前动画 == "walk")
            {
                // The force is multiplied by mass and drag so the steady speed under that drag
                // follows 移动速度 and the multipliers rather than the unit's mass. It is also
                // multiplied by delta time and game speed, so a game speed of 0 applies no force.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // Standing or walking faces the heading; a heading with x equal to 0 counts as
                // left, giving flipX true and 显示方向 -1.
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
            // While attacking, facing follows the target's x rather than the heading.
            if (Data.当前目标 != null && Data.当前动画 == "attack")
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

    /// <summary>
    /// Runs the cooldown and drops the attack state when the target is gone or out of range.
    /// Otherwise it may spend health on a boost and strike the target directly, without waiting for
    /// an animation event.
    /// </summary>
    void 攻击()
    {
        if (攻击间隔 < 攻击间隔_上限)
        {
            // The cooldown fills at the attack animation speed every step, with or without a
            // target; with both multipliers and the game speed at 1, a 攻击间隔_上限 of 1 is reached
            // after one second of fixed steps.
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (Data.当前动画 == "attack")
        {
            if (Data.当前目标 == null)
            {
                Data.当前动画 = "stand";
            }
            else
            {
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围)
                {
                    Data.当前动画 = "stand";
                }
            }
        }
        if (Data.当前目标 != null)
        {
            // In 旗帜 mode the unit engages only while within 3 of 待命点; a hit stagger or a game
            // speed of 0 also blocks engaging.
            if ((Data.单位行动模式 == 单位属性_行动模式.旗帜 && Vector2.Distance(transform.position, Data.待命点) < 3.0f) || Data.单位行动模式 != 单位属性_行动模式.旗帜)
            {
                if (Data.当前动画 != "hit" && Data.当前动画 != "bighit" && Find.Get战斗管理器().TIME游戏速度 > 0)
                {
                    // A target that no longer qualifies, because it is dead, friendly, out of
                    // sight or no longer ground, floating or flying, is dropped and a rescan runs
                    // at once instead of waiting for the scheduled one.
                    if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
                    {
                        Data.当前目标 = null;
                        检测目标();
                    }
                    else
                    {
                        // Boost: once the target is within 1.5 × 攻击范围 plus its collision size, a
                        // unit with more than 6 health and no active 状态_强化剂 pays 6 health and sets
                        // 状态_强化剂 to 6; with 攻击范围 2 and a target size of 0.5 this fires at a
                        // distance of 3.5 or less.
                        if (Data.生命值 > 6.0f && Data.状态_强化剂 <= 0.0f && Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 * 1.5f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                        {
                            Data.生命值 -= 6.0f;
                            Data.状态_强化剂 = 6.0f;
                            输出.输出_音效(音效_强化剂[UnityEngine.Random.Range(0, 音效_强化剂.Count)]);
                        }
                        // The attack state starts at 攻击范围 plus the target's collision size, but a
                        // strike also needs the full cooldown.
                        if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                        {
                            Data.当前动画 = "attack";
                            if (攻击间隔 >= 攻击间隔_上限)
                            {
                                攻击间隔 = 0;
                                // The cooldown is already spent at this point; damage still needs
                                // the target within a looser reach of 1.25 × 攻击范围 plus its size
                                // and still passing 目标判断.
                                if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                                {
                                    输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                                    // A single random factor from 0.25 to 4 scales both the
                                    // knockback and the 打击值 sent to the target, so a strong push
                                    // always comes with a strong blow.
                                    float 随机系数 = UnityEngine.Random.Range(0.25f, 4.0f);
                                    输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * 随机系数);
                                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                                    输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                                    // The target is told of the blow through SendMessage, which
                                    // reaches any component on it with a method named 打击响应.
                                    Data.当前目标.SendMessage("打击响应", 打击值 * 随机系数);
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
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the whole shared list and assigns every unit that passes 目标判断. Because 目标判断 compares
    /// each candidate with the target chosen so far, the loop keeps replacing the target with
    /// better candidates and the last one accepted wins. If none pass, the current target is left
    /// unchanged.
    /// </summary>
    void 检测目标()
    {
        List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
        for (int 循环 = 0; 循环 < 单位集.Count; 循环++)
        {
            Data_单位主属性Dw 对象属性 = 单位集[循环].GetComponent<Data_单位主属性Dw>();
            if (目标判断(对象属性))
            {
                Data.当前目标 = 单位集[循环];
            }
        }
    }

    /// <summary>
    /// Decides whether data may become or remain the target. It must be alive and not this unit. It
    /// must belong to another camp, unless this unit is confused. It must be ground, floating or
    /// flying, and within 视野 plus its own collision size. With no current target, or when data
    /// already is the current target, those checks are enough.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 有目标 = false;
        if (data.生命值 > 0)
        {
            有目标 = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                有目标 = true;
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
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            有目标 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            有目标 = true;
            if (Data.当前目标 == null)
            {
                有目标 = true;
            }
            else
            {
                // Switching needs more: a current target in melee contact, at most both sizes plus
                // 1 away, is never replaced. Otherwise a candidate in contact wins, and failing
                // that, the candidate must have the smaller distance minus 嘲讽范围. A candidate at 6
                // with 嘲讽范围 2 scores 4 and replaces a current target at 5 with 嘲讽范围 0.
                if (data.gameObject != Data.当前目标)
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1.0f)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1.0f)
                        {
                            有目标 = true;
                        }
                        else
                        {
                            if ((Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围) < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                            {
                                有目标 = true;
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
        else
        {
            return false;
        }
        return 有目标;
    }

    void 伤害响应(object[] A)
    {

    }

    void 打击响应(float A)
    {

    }

    /// <summary>
    /// HIT_END returns the unit to stand so 行动 and 攻击 resume after a stagger; DEATH destroys the
    /// object, whose OnDestroy then removes it from the shared list.
    /// </summary>
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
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
