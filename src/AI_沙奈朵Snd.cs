/*
 * Drives one combat unit each physics step: it clamps health and regenerates shield, mirrors the
 * state string in Data.当前动画 onto a DragonBones armature, moves through Rigidbody2D forces
 * according to the unit's 行动模式, and picks and attacks enemies from the battle manager's shared
 * Obj单位集. Damage is dealt only when the armature fires an "ATTACK" frame event, which chooses one
 * of four attacks from shield, distance and target size. Start registers the unit and schedules
 * periodic target scans. OnDestroy and the "DEATH" event remove it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_沙奈朵Snd : MonoBehaviour
{
    [Header("data")]
    public Data_单位主属性Dw Data;

    [Header("attack")]
    public GameObject 子弹_影子球;
    public GameObject 子弹_能量球;
    public GameObject 子弹_闪电;
    public GameObject 子弹_精神波;

    [Header("动画播放")]
    public string 播放动画;

    [Header("移动&目标")]
    public float 移动速度;
    /// <summary>
    /// 行动 sets 移动方向, and it drives both the walk force and the facing. 攻击 refreshes 攻击方向, 目标位置 and
    /// 目标高度 on each step where the current target passes its check, and the projectile setup in
    /// 动画事件响应 reads them later.
    /// </summary>
    public Vector2 移动方向;
    public Vector2 目标位置;
    public Vector2 攻击方向;
    public float 目标高度;

    [Header("攻击力")]
    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    public List<AudioClip> 音效_闪电 = new List<AudioClip>();
    public List<AudioClip> 音效_精神波 = new List<AudioClip>();
    public 攻击类型_物理类型 攻击物理类型;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public float 攻击力;
    public float 破甲攻击力;
    /// <summary>
    /// 攻击间隔 counts up toward 攻击间隔_上限 in 攻击, and the ATTACK frame event resets it to 0. The attack
    /// animation starts only once it reaches the cap.
    /// </summary>
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    /// <summary>
    /// Registers this unit in the shared list and staggers the scans. Each new unit starts its
    /// repeating 检测目标 at the manager's current 单位检测时间点, then pushes that offset forward by one
    /// scaled frame, wrapping to 0 past 3 seconds. Units spawned together therefore do not all scan
    /// on the same frame.
    /// </summary>
    void Start()
    {
        var FindSYQ = Find.Get战斗管理器();
        FindSYQ.Obj单位集.Add(this.gameObject);
        InvokeRepeating("检测目标", FindSYQ.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        FindSYQ.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (FindSYQ.单位检测时间点 > 3)
        {
            FindSYQ.单位检测时间点 = 0;
        }
        // Without this listener no damage is dealt, and the ATTACK_END, HIT_END and DEATH
        // transitions never happen.
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, 动画事件响应);
    }
    /// <summary>
    /// Keeps the shared unit list from holding destroyed objects that other units' scans would
    /// read.
    /// </summary>
    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }
    void Update()
    {

    }

    /// <summary>
    /// 检测生命值 runs first, so a unit whose health fell to 0 is switched to "death" before the
    /// animation step, and movement and attacking are skipped for it.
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
    /// <summary>
    /// Starts a clip only when the state string changes. The clip name is the state plus a numeric
    /// suffix, so "walk" plays "walk0", and it fades in on the same layer and group. timeScale is
    /// recomputed every step with a random 0.85–1.15 factor, and states not listed here keep the
    /// previous timeScale.
    /// </summary>
    private void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 随机id = 0;
            switch (播放动画)
            {
                default:
                    break;
                case "walk":
                    随机id = UnityEngine.Random.Range(0, 1);
                    break;
                case "death":
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 随机id.ToString(), -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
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
    /// <summary>
    /// While the unit is alive, not in "hit" and below the cap, shield regenerates at 4 per second
    /// times game speed. At game speed 1 it takes 15 seconds to rebuild the 60 that one special
    /// attack costs. Health is then clamped to [0, 生命值_上限], and at 0 the unit enters "death" once.
    /// </summary>
    private void 检测生命值()
    {
        if (Data.当前动画 != "hit" && Data.生命值 > 0 && Data.护盾值 < Data.护盾值_上限)
        {
            Data.护盾值 += 4 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            if (Data.护盾值 >= Data.护盾值_上限)
            {
                Data.护盾值 = Data.护盾值_上限;
            }
        }

        if (Data.生命值 < 0f)
        {
            Data.生命值 = 0f;
        }

        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // A disabled collider no longer takes part in physical contact. The object itself is
            // destroyed later by the DEATH frame event.
            this.transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    /// <summary>
    /// Chooses a move direction and a walk or stand state from the 行动模式, and is skipped entirely
    /// during "hit" and "bighit". The branches run in sequence, so a later one can overwrite an
    /// earlier one's direction and state.
    /// </summary>
    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is half the mass, so a unit with 质量 4 gets drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }
            // With a target, any mode except 坚守 steers straight at it and walks until within 攻击范围
            // plus the target's x碰撞体积. Once inside that range, 攻击 switches it to "attack" or
            // "stand".
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;
                if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "walk";
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                if (Vector2.Distance(this.transform.position, Data.待命点) > 0.1f)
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
            // 坚守 ignores any target for movement. It walks back to within 0.1 of 待命点 and then
            // stands facing 前进方向, unless it is mid-attack.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
            {
                if (Vector2.Distance(this.transform.position, Data.待命点) > 0.1f)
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
            if (Data.当前动画 == "walk")
            {
                // The force is multiplied by mass, which cancels Rigidbody2D's division by mass.
                // It is also multiplied by drag, so the push grows with the damping it has to
                // overcome.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            // While moving or standing, facing follows the sign of 移动方向.x. An x of exactly 0
            // counts as facing left.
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
            // While attacking, facing follows the target's x instead, so shots leave from the side
            // nearer the target.
            if (Data.当前目标 != null)
            {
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
    /// <summary>
    /// Advances the cooldown by the global and attack animation speeds, revalidates the current
    /// target, and then starts "attack" (cooldown full and in range) or holds "stand" while
    /// waiting. Out of range it does nothing here, and 行动 walks the unit closer.
    /// </summary>
    private void 攻击()
    {
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // A target that died, changed side or left vision is dropped, and a fresh scan runs at
            // once instead of waiting for the next scheduled 检测目标.
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                检测目标();
            }
            else
            {
                // The aim starts 1 unit in front of the unit on its facing side, matching where
                // 动画事件响应 spawns projectiles.
                攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(this.transform.position.x + Data.显示方向 * 1.0f, this.transform.position.y)).normalized;
                目标位置 = (Vector2)Data.当前目标.transform.position;
                目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
                if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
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
    /// Tests every registered unit in list order and assigns each one that passes 目标判断. Because
    /// 目标判断 compares each candidate with the target chosen so far, a later unit replaces an earlier
    /// pick only when it wins the closeness or taunt test. If none pass, the existing target stays.
    /// </summary>
    private void 检测目标()
    {
        var FindSYQ = Find.Get战斗管理器();
        var FD_Obj = FindSYQ.Obj单位集;
        for (int i = 0; i < FD_Obj.Count; i++)
        {
            Data_单位主属性Dw temp_DW = FD_Obj[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(temp_DW) == true)
            {
                Data.当前目标 = FD_Obj[i];
            }
        }
    }

    /// <summary>
    /// Rejects dead units, same-side units, collision types other than 地面, 漂浮 and 飞行, and anything
    /// beyond 视野 plus the candidate's x碰撞体积. A same-side unit passes while 状态_迷惑 is above 0, but
    /// the unit itself never does. The current target passes, and so does any candidate when no
    /// target is set. Another candidate is taken only when the current target is farther than both
    /// radii plus 1.
    /// </summary>
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool 是 = false;
        if (data.生命值 > 0)
        {
            是 = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                是 = true;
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
            是 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(this.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            是 = true;
            if (Data.当前目标 == null)
            {
                是 = true;
            }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1.0f)
                    {
                        // A candidate within both radii plus 1 wins outright. Otherwise taunt
                        // decides: with the current target at 6 and 嘲讽范围 0, a candidate at 8 with
                        // 嘲讽范围 3 gives 8 − 3 = 5 < 6, so the farther candidate wins.
                        if (Vector2.Distance(this.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1.0f)
                        {
                            是 = true;
                        }
                        else if (Vector2.Distance(this.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(this.transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            是 = true;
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
        return 是;
    }
    /// <summary>
    /// Splash filter for the lightning attack. It accepts live enemies (or, under 状态_迷惑, any unit
    /// but itself) of type 地面 or 漂浮 within 3.25 plus this unit's own x碰撞体积 of the current target.
    /// It reads Data.当前目标 without a null test, so it is called only while a target is set.
    /// </summary>
    private bool 目标判断_范围(Data_单位主属性Dw data)
    {
        bool 是 = false;
        if (data.生命值 > 0)
        {
            是 = true;
        }
        else
        {
            return false;
        }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            是 = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                是 = true;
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
        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 3.25f + Data.x碰撞体积)
        {
            是 = true;
        }
        else
        {
            return false;
        }

        return 是;
    }
    /// <summary>
    /// Filter for the close-range burst. It accepts live enemies of type 地面, 漂浮 or 飞行 within 5 plus
    /// this unit's own x碰撞体积 of the unit itself, with no vision or current-target requirement.
    /// </summary>
    private bool 目标判断_范围2(Data_单位主属性Dw data)
    {
        bool 是 = false;
        if (data.生命值 > 0)
        {
            是 = true;
        }
        else
        {
            return false;
        }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            是 = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                是 = true;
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
        if (Vector2.Distance(this.transform.position, data.transform.position) < 5.0f + Data.x碰撞体积)
        {
            是 = true;
        }
        else
        {
            return false;
        }
        return 是;
    }

    private void 伤害响应(object[] A)
    {

    }
    /// <summary>
    /// Attackers reach this through SendMessage. The blow staggers only when the shield is empty
    /// and the blow reaches 打击抗性. Blanking 播放动画 makes 动画 see a change even when the state is
    /// already "hit", so the hit clip restarts.
    /// </summary>
    private void 打击响应(float A)
    {
        if (Data.护盾值 <= 0 && A >= Data.打击抗性)
        {
            播放动画 = "";
            Data.当前动画 = "hit";
        }
    }

    /// <summary>
    /// Handles armature frame events. "ATTACK" resets the cooldown and runs the first matching
    /// attack in order: a shield-costing burst against a very close target, a lightning strike on a
    /// small target, a shield-costing heavy projectile, or a free light projectile. "ATTACK_END"
    /// and "HIT_END" return the unit to "stand", and "DEATH" destroys it.
    /// </summary>
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0;
            if (Data.护盾值 >= 60 && Data.当前目标 != null)
            {
                var data = Data.当前目标.GetComponent<Data_单位主属性Dw>();
                // The burst needs the target within a fifth of 攻击范围, measured centre to centre
                // with no collision size added. With 攻击范围 8, that means under 1.6.
                if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) < 攻击范围 * 0.2f)
                {
                    Data.护盾值 -= 60;
                    if (Data.护盾值 < 0)
                    {
                        Data.护盾值 = 0;
                    }
                    GameObject A;
                    A = Instantiate(子弹_精神波, this.transform.position, Quaternion.identity);
                    输出.输出_音效(音效_精神波[UnityEngine.Random.Range(0, 音效_精神波.Count)]);
                    var FindSYQ = Find.Get战斗管理器();
                    var FD_Obj = FindSYQ.Obj单位集;
                    for (int i = 0; i < FD_Obj.Count; i++)
                    {
                        Data_单位主属性Dw temp_DW = FD_Obj[i].GetComponent<Data_单位主属性Dw>();
                        if (目标判断_范围2(temp_DW) == true)
                        {
                            // Each unit passing 目标判断_范围2 takes 0.6 times both powers, a knockback
                            // of 100 times a random 0.25–4 strength, and a 打击响应 of 10 times that
                            // same strength. Knockback and stagger therefore rise together.
                            输出.输出_伤害(FD_Obj[i], this.gameObject, 攻击力 * 0.6f * Data.状态_攻击倍率, 破甲攻击力 * 0.6f * Data.状态_攻击倍率, 攻击类型_物理类型.魔法, 攻击类型_武器类型.投射物);
                            var temp_击退强 = Random.Range(0.25f, 4.0f);
                            输出.输出_击退(FD_Obj[i], (FD_Obj[i].transform.position - this.transform.position).normalized, 100.0f * temp_击退强);
                            输出.输出_状态(FD_Obj[i], "受伤", 0.2f);
                            FD_Obj[i].SendMessage("打击响应", 10.0f * temp_击退强);
                        }
                    }
                    // Returning here keeps the later branches from also firing on the same event.
                    return;
                }
            }
            if (Data.护盾值 >= 60 && Data.当前目标 != null)
            {
                var data = Data.当前目标.GetComponent<Data_单位主属性Dw>();
                // Lightning is limited to targets whose health cap plus shield cap is at most 125.
                // A target with 100 and 25 qualifies, one with 100 and 30 does not.
                if (data.生命值_上限 + data.护盾值_上限 <= 125)
                {
                    Data.护盾值 -= 60;
                    if (Data.护盾值 < 0)
                    {
                        Data.护盾值 = 0;
                    }
                    if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        // 目标判断 rechecks the main target before the 0.75 strike. The 0.3 splash
                        // below runs either way and skips the main target, so it is not hit twice.
                        if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == true)
                        {
                            Instantiate(子弹_闪电, Data.当前目标.transform.position, Quaternion.identity);
                            输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * 0.75f * Data.状态_攻击倍率, 破甲攻击力 * 0.75f * Data.状态_攻击倍率, 攻击类型_物理类型.魔法, 攻击类型_武器类型.投射物);
                            var temp_击退强 = Random.Range(0.25f, 4.0f);
                            输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - this.transform.position).normalized, 击退值 * temp_击退强);
                            输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                            输出.输出_音效(音效_闪电[UnityEngine.Random.Range(0, 音效_闪电.Count)]);
                            Data.当前目标.SendMessage("打击响应", 打击值 * temp_击退强);
                        }
                        var FindSYQ = Find.Get战斗管理器();
                        var FD_Obj = FindSYQ.Obj单位集;

                        for (int i = 0; i < FD_Obj.Count; i++)
                        {
                            Data_单位主属性Dw temp_DW = FD_Obj[i].GetComponent<Data_单位主属性Dw>();
                            if (目标判断_范围(temp_DW) == true && temp_DW.gameObject != Data.当前目标)
                            {
                                输出.输出_伤害(FD_Obj[i], this.gameObject, 攻击力 * 0.3f * Data.状态_攻击倍率, 破甲攻击力 * 0.3f * Data.状态_攻击倍率, 攻击类型_物理类型.魔法, 攻击类型_武器类型.投射物);
                                var temp_击退强 = Random.Range(0.25f, 4.0f);
                                输出.输出_击退(FD_Obj[i], (FD_Obj[i].transform.position - this.transform.position).normalized, 击退值 * 0.75f * temp_击退强);
                                输出.输出_状态(FD_Obj[i], "受伤", 0.2f);
                                FD_Obj[i].SendMessage("打击响应", (打击值 * 0.5f) * temp_击退强);
                            }
                        }
                    }
                    return;
                }
            }
            // The heavy shot has 1.25 times power, speed 5 and a 2-second lifetime, about 10 units
            // of travel. The light shot below has 0.8 times power, speed 30 and 0.85 seconds,
            // about 25.5 units.
            if (Data.护盾值 >= 60)
            {
                Data.护盾值 -= 60;
                if (Data.护盾值 < 0)
                {
                    Data.护盾值 = 0;
                }
                输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);
                攻击间隔 = 0;
                GameObject A;
                Data_投射物主属性Tsw B;
                A = Instantiate(子弹_影子球, new Vector2(this.transform.position.x + Data.显示方向 * 1.0f, this.transform.position.y), Quaternion.identity);
                B = A.GetComponent<Data_投射物主属性Tsw>();
                B.攻击力 = 攻击力 * 1.25f * Data.状态_攻击倍率;
                B.破甲攻击力 = 破甲攻击力 * 1.25f * Data.状态_攻击倍率;
                B.攻击物理类型 = 攻击类型_物理类型.魔法;
                B.攻击武器类型 = 攻击类型_武器类型.投射物;
                B.击退值 = 击退值;
                B.打击值 = 打击值;
                B.移动方向 = 攻击方向;
                B.移动速度 = 5.0f;
                B.生命周期 = 2.0f;
                B.生命值_上限 = 1.0f;
                B.生命值 = 1.0f;
                B.阵营 = Data.阵营;
                B.高度 = 1.5f;
                // The direction runs from the projectile's launch point raised by 1.5 to the
                // target's point raised by its 高度.
                B.高度方向 = ((new Vector2(目标位置.x, 目标位置.y + 目标高度)) - new Vector2(B.transform.position.x, B.transform.position.y + B.高度)).normalized;
                // Spreads the height change over the flight time. A target 10 away with 高度 0.5, at
                // speed 5, takes 2 seconds, which gives (0.5 − 1.5) / 2 = −0.5 per second.
                B.高度速度 = (目标高度 - B.高度) / (Vector2.Distance(B.transform.position, 目标位置) / B.移动速度);
            }
            else
            {
                // This light shot costs no shield, so it is the fallback whenever shield is below
                // 60 or an earlier branch did not apply.
                输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);
                攻击间隔 = 0;
                GameObject A;
                Data_投射物主属性Tsw B;
                A = Instantiate(子弹_能量球, new Vector2(this.transform.position.x + Data.显示方向 * 1.0f, this.transform.position.y), Quaternion.identity);
                B = A.GetComponent<Data_投射物主属性Tsw>();
                B.攻击力 = 攻击力 * 0.8f * Data.状态_攻击倍率;
                B.破甲攻击力 = 破甲攻击力 * 0.8f * Data.状态_攻击倍率;
                B.攻击物理类型 = 攻击类型_物理类型.魔法;
                B.攻击武器类型 = 攻击类型_武器类型.投射物;
                B.击退值 = 击退值;
                B.打击值 = 打击值;
                B.移动方向 = 攻击方向;
                B.移动速度 = 30.0f;
                B.生命周期 = 0.85f;
                B.生命值_上限 = 1.0f;
                B.生命值 = 1.0f;
                B.阵营 = Data.阵营;
                B.高度 = 1.5f;
                B.高度方向 = ((new Vector2(目标位置.x, 目标位置.y + 目标高度)) - new Vector2(B.transform.position.x, B.transform.position.y + B.高度)).normalized;
                B.高度速度 = (目标高度 - B.高度) / (Vector2.Distance(B.transform.position, 目标位置) / B.移动速度);
            }
        }
        else if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        else if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        else if (obj.name == "DEATH")
        {
            // Destroying here lets the death clip play up to this frame. OnDestroy then removes
            // the unit from Obj单位集.
            Destroy(gameObject);
        }
    }
}
