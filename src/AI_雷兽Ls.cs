/*
 * Drives one melee unit with splash damage on each physics step. It clamps health and detects
 * death, then matches the DragonBones clip to Data.当前动画. It steers by Data.单位行动模式 and then manages
 * the target and the cooldown. 攻击 only switches the unit into the attack state; damage lands when
 * the attack clip fires its ATTACK frame event. That blow hits the main target in full and every
 * other enemy near the target for a reduced share. ATTACK_END and HIT_END return the unit to
 * stand, and DEATH destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_雷兽Ls : MonoBehaviour
{

    public Data_单位主属性Dw Data;

    public List<AudioClip> 音效_死亡 = new List<AudioClip>();
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    public string 播放动画;
    public float 移动速度;
    public Vector2 移动方向;
    /// <summary>
    /// 攻击方向, 目标位置 and 目标高度 are refreshed from the current target on every step in 攻击 while the
    /// target stays valid.
    /// </summary>
    public Vector2 目标位置;
    public Vector2 攻击方向;
    public float 目标高度;
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Cooldown raised in 攻击 only while a valid target is held, and reset to 0 by the ATTACK frame
    /// event rather than when the attack state starts.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    
    void Start()
    {
        // Registers in the shared unit list and schedules repeating scans. Each new unit delays
        // the next unit's first scan by one frame's scaled time, wrapping to 0 past 3, so the
        // scans are staggered.
        Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();
        战斗管理器.Obj单位集.Add(this.gameObject);
        InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (战斗管理器.单位检测时间点 > 3.0f)
        {
            战斗管理器.单位检测时间点 = 0.0f;
        }
        // This listener is the only place where this unit's attacks deal damage, so it must be
        // registered before any attack clip plays.
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, this.动画事件响应);
    }

    private void OnDestroy()
    {
        // Removing the object here keeps a destroyed unit out of later scans and splash loops over
        // the shared list.
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }

    void Update()
    {
        
    }

    void FixedUpdate()
    {
        // Health and death come first, so a unit that is already dead skips movement and targeting
        // in the same step.
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }

    /// <summary>
    /// Starts a clip only when Data.当前动画 changes. The clip is named as the state plus an index, and
    /// that index is always 0 here because the integer Random.Range(0, 1) excludes 1, so attack
    /// plays attack0. Play speed is reset every step with ±15% jitter, and attack_jz uses the same
    /// attack multiplier as attack.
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

        if (播放动画 == "attack" || 播放动画 == "attack_jz")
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
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        // Death is handled once: the collider goes off, the death clip is requested, and one clip
        // from 音效_死亡 is played at random, so that list needs at least one entry.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
            输出.输出_音效(音效_死亡[UnityEngine.Random.Range(0, 音效_死亡.Count)]);
        }
    }

    /// <summary>
    /// Picks a heading and a walk or stand state from the mode and target, pushes the body while
    /// walking, then faces the heading or the target; it is skipped during a hit stagger. Apart
    /// from the chase rule, every mode branch leaves an attack in progress alone. 旗帜 has no branch
    /// of its own and is affected only by the chase rule.
    /// </summary>
    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is half the mass, both refreshed from Data.质量 each step; a 质量 of 4 gives mass 4 and
        // drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }
            // Any mode but 坚守 chases a target, walking only while the target is beyond 攻击范围 plus
            // its collision size and no attack is playing; with range 2 and size 0.5, a target 3
            // away is walked toward and one 2.4 away is not.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Vector2)(Data.当前目标.transform.position - transform.position).normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "walk";
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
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
            // 坚守 returns to 待命点 unless attacking, and stands facing 前进方向 once within 0.1.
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
            if (Data.当前动画 == "walk")
            {
                // Scaling by mass and drag keeps the steady speed independent of the unit's
                // weight, and scaling by game speed means a speed of 0 applies no force.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // A heading with x equal to 0 counts as left, giving flipX true and 显示方向 -1.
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
    /// Acts only with a target and no stagger. An invalid target is dropped and a rescan runs
    /// immediately. Otherwise aim data is stored and the cooldown fills. Once the target is within
    /// 攻击范围 plus its collision size and the cooldown is full, the attack state starts; the damage
    /// waits for the ATTACK event.
    /// </summary>
    void 攻击()
    {
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                检测目标();
            }
            else
            {
                // Aim is measured from a point 1 unit ahead along 显示方向; with the unit at (0,0)
                // facing right and the target at (4,3), it is the normalized (3,3).
                攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1.0f, transform.position.y)).normalized;
                目标位置 = Data.当前目标.transform.position;
                目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;

                // The cooldown fills at the attack animation speed only while a valid target is
                // held.
                if (攻击间隔 < 攻击间隔_上限)
                {
                    攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                }
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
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
                        if (Data.当前动画 != "stand" && Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "stand";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Assigns every unit in the shared list that passes 目标判断; each candidate is compared with the
    /// target picked so far, so the last accepted one wins, and no match leaves the current target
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
    /// Target test: the unit must be alive and not this unit, and of another camp unless this unit
    /// is confused. Only ground and floating units qualify, so flying units are never chosen as the
    /// main target. The unit must also be within 视野 plus its collision size.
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
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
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
                // Switching from a current target requires that target to be out of contact. The
                // candidate must then be in contact or have a lower distance minus 嘲讽范围. With own
                // size 1 and a current target of size 0.5, contact means within 2.5; a candidate
                // at 6 with 嘲讽范围 2 scores 4 and beats a current target at 5 with 嘲讽范围 0.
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

    /// <summary>
    /// Splash test for the ATTACK event. The unit must be alive, not this unit, and an enemy unless
    /// this unit is confused, and it may be ground, floating or flying. It must lie within 1.25
    /// plus this unit's collision size of the current target's position, not of this unit. It reads
    /// Data.当前目标, so it may only be called while a target is held, as the ATTACK handler checks
    /// first.
    /// </summary>
    bool 目标判断_冲锋范围(Data_单位主属性Dw data)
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
        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 1.25f + Data.x碰撞体积)
        {
            有目标 = true;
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
    /// ATTACK resolves the blow and restarts the cooldown. If a target is still within 1.25 × 攻击范围
    /// plus its size, the target takes full damage when it still qualifies. Then every other unit
    /// that passes the splash test takes 0.6 of the damage, 0.75 of the knockback and half the 打击值,
    /// each with its own random factor from 0.25 to 4.
    /// </summary>
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0;
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // 范围加成 is a flat multiplier of 1.0 applied to every damage value in this blow.
                float 范围加成 = 1.0f;
                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 范围加成, 破甲攻击力 * Data.状态_攻击倍率 * 范围加成, 攻击物理类型, 攻击武器类型);
                    float 随机系数 = UnityEngine.Random.Range(0.25f, 4.0f);
                    输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * 随机系数);
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                    Data.当前目标.SendMessage("打击响应", 打击值 * 随机系数);
                }
                // The splash loop runs whenever the reach check above passed, even if the main
                // target failed 目标判断.
                List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
                for (int 循环 = 0; 循环 < 单位集.Count; 循环++)
                {
                    Data_单位主属性Dw 对象属性 = 单位集[循环].GetComponent<Data_单位主属性Dw>();
                    if (目标判断_冲锋范围(对象属性))
                    {
                        // The main target is skipped here so it is not hit a second time.
                        if (单位集[循环] != Data.当前目标)
                        {
                            输出.输出_伤害(单位集[循环], gameObject, 攻击力 * Data.状态_攻击倍率 * 0.6f * 范围加成, 破甲攻击力 * Data.状态_攻击倍率 * 0.6f * 范围加成, 攻击物理类型, 攻击武器类型);
                            float 随机系数 = UnityEngine.Random.Range(0.25f, 4.0f);
                            输出.输出_击退(单位集[循环], (Vector2)(单位集[循环].transform.position - transform.position).normalized, 击退值 * 0.75f * 随机系数);
                            输出.输出_状态(单位集[循环], "受伤", 0.2f);
                            单位集[循环].SendMessage("打击响应", 打击值 * 0.5f * 随机系数);
                        }
                    }
                }
            }
        }
        // ATTACK_END ends the attack state so 行动 and 攻击 can choose walk or attack again on the
        // next step.
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        // DEATH destroys the object, whose OnDestroy then removes it from the shared list.
        if (obj.name == "DEATH")
        {
            Destroy(this.gameObject);
        }
    }
}
