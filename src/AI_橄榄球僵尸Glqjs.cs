/*
 * Runs a charging melee unit on a per-step loop: clamp health, sync the DragonBones clip to
 * Data.当前动画, move, then decide the attack. A second cooldown, 冲锋间隔, enables a fast run towards a
 * target more than 5 and at most 15 units away. Reaching the target while running switches to
 * run_attack unless the target has 特性_抵御冲锋, and the RUN_ATTACK frame event hits harder than
 * ATTACK. Both impact events also splash reduced damage on valid units near the current target,
 * found through 目标判断_冲锋范围. Running and run-attacking ignore 打击响应 staggers.
 */
using DragonBones;
using System.Collections.Generic;
using UnityEngine;

public class AI_橄榄球僵尸Glqjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    public string 播放动画;
    /// <summary>
    /// One clip is picked at random per landed main hit, so the list needs at least one entry.
    /// </summary>
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    //行动参数
    public float 移动速度 = 0f;
    public Vector2 移动方向;

    //攻击参数
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力 = 0f;
    public float 破甲攻击力 = 0f;
    public float 攻击间隔_上限 = 0f;
    /// <summary>
    /// Normal swing cooldown. It fills in scaled time and is reset by the ATTACK frame event.
    /// </summary>
    public float 攻击间隔 = 0f;
    public float 冲锋间隔_上限 = 0f;
    /// <summary>
    /// Charge cooldown, counted the same way. A run may start only when it is full, and the
    /// RUN_ATTACK event resets it to 0.
    /// </summary>
    public float 冲锋间隔 = 0f;
    public float 攻击范围 = 0f;
    public float 击退值 = 0f;
    public float 打击值 = 0f;

    private void Start()
    {
        Data_战斗管理器Zd _data = Find.Get战斗管理器();
        _data.Obj单位集.Add(gameObject);
        // The first scan is delayed by the shared 单位检测时间点, which is then advanced and wrapped past
        // 3, so units spawned together scan on different frames.
        InvokeRepeating("检测目标", _data.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        _data.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (_data.单位检测时间点 > 3)
        {
            _data.单位检测时间点 = 0f;
        }
        // Frame events authored in the clips reach 动画事件响应 through this listener.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }

    private void OnDestroy()
    {
        // Removal keeps destroyed units out of every later target scan and splash loop.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        // Health and death are settled first, so a unit killed this step skips movement and
        // attack.
        检测生命值();

        动画();

        if (Data.生命值 > 0f)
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
            // Only walk draws a suffix, and the integer Random.Range(0, 1) returns 0, so every
            // clip plays as the state name plus 0, such as run0 or run_attack0.
            int 随机 = 0;

            switch (播放动画)
            {
                case "walk":
                    随机 = UnityEngine.Random.Range(0, 1);
                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + 随机.ToString(), fadeOutMode:DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }

        // run_attack shares attack's speed. run has no branch here, so it keeps whatever timeScale
        // the previous state left.
        if (播放动画 == "attack" || 播放动画 == "run_attack")
        {
            Data.Arm.animation.timeScale =
                Data.动画速度_全局 *
                Data.动画速度_攻击 *
                UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale =
                Data.动画速度_全局 *
                Data.动画速度_移动 *
                UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale =
                Data.动画速度_全局 *
                UnityEngine.Random.Range(0.85f, 1.15f);
        }

    }

    void 检测生命值()
    {
        // Keeps 生命值 within 0..生命值_上限 and, the first time it hits 0, disables the collider and
        // switches to death.
        if (Data.生命值 < 0f)
        {
            Data.生命值 = 0f;
        }

        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        if (Data.生命值 <= 0f)
        {
            if (Data.当前动画 != "death")
            {
                transform.GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }
        }
    }

    void 行动()
    {
        // Mass and drag are refreshed from 质量 every step, with drag at half the mass.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // Nothing moves or turns during a hit or bighit stagger.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // 前进 and 待命 leave both attack states alone so a swing or charge hit can finish.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                if (Data.当前动画 != "walk")
                {
                    Data.当前动画 = "walk";
                }
            }

            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null) //追踪
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                // While chasing, walk is set only from a state other than walk or run, so a run
                // started by 攻击 keeps going towards the target.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack" && Data.当前动画 != "walk" && Data.当前动画 != "run")
                {
                    Data.当前动画 = "walk";
                }
            }

            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                    Data.当前动画 = "stand";
                }
            }

            // 坚守 holds 待命点 whatever the target and replaces run with walk or stand.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                    Data.当前动画 = "stand";
                }
            }

            if (Data.当前动画 == "run")
            {
                // Run pushes with 8 times the walk force; for example, 移动速度 3 acts like 24, on top
                // of the mass × drag scaling.
                Data.Data_Rig.AddForce(
                    移动方向 *
                    移动速度 * 8f *
                    Data.动画速度_全局 *
                    Data.动画速度_移动 *
                    Data.Data_Rig.mass *
                    Data.Data_Rig.drag *
                    Time.deltaTime *
                    Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "walk")
            {
                Data.Data_Rig.AddForce(
                    移动方向 *
                    移动速度 *
                    Data.动画速度_全局 *
                    Data.动画速度_移动 *
                    Data.Data_Rig.mass *
                    Data.Data_Rig.drag *
                    Time.deltaTime *
                    Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "run")
            {
                // Run faces its movement like walk; an x component of 0 counts as facing left.
                if (移动方向.x > 0f)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1f;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = 1f;
                    Data.显示方向 = -1f;
                }
            }

            // During either attack the unit faces the target's side.
            if (Data.当前目标 != null && (Data.当前动画 == "attack" || Data.当前动画 == "run_attack"))
            {

                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1f;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1f;
                }
            }

        }
    }

    void 攻击()
    {
        // Both cooldowns fill on every living step, even with no target or during a stagger.
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += (Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
        }

        if (冲锋间隔 < 冲锋间隔_上限)
        {
            冲锋间隔 += (Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
        }

        if (Data.当前目标 != null)
        {
            // A dead target is dropped and a rescan runs straight away.
            if(Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
            {
                Data.当前目标 = null;
                检测目标();
            }

        }

        if (Data.当前目标 != null)
        {
            if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
            {
                // A target that fails the full check for other reasons is dropped without a
                // rescan; the repeating 检测目标 picks a new one later.
                if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    Data.当前目标 = null;
                    return;
                }
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    // Arriving in reach while running ends the charge: a target with 特性_抵御冲锋 stops
                    // it into stand, otherwise run_attack plays. 攻击间隔 is not consulted here.
                    if (Data.当前动画 == "run")
                    {

                        if (Data.当前目标.GetComponent<Data_单位主属性Dw>().特性_抵御冲锋)
                        {
                            Data.当前动画 = "stand";
                            return;
                        }
                        Data.当前动画 = "run_attack";
                        
                        return;
                    }
                    else
                    {
                        // Out of a run, the normal rule applies: attack when 攻击间隔 is full,
                        // otherwise stand and wait.
                        if (攻击间隔 >= 攻击间隔_上限)
                        {
                            if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                            {
                                Data.当前动画 = "attack";
                                return;
                            }
                        }
                        else
                        {
                            if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                            {
                                Data.当前动画 = "stand";
                                return;
                            }
                        }
                    }

                }
                else if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 15f && Vector2.Distance(transform.position, Data.当前目标.transform.position) > 5f && 冲锋间隔 >= 冲锋间隔_上限)
                {
                    // Reached only when the target is more than 5 and at most 15 units away and
                    // 冲锋间隔 is full. A swing or charge hit in progress is not replaced by run.
                    if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                    {
                        Data.当前动画 = "run";
                    }
                }
            }

        }
    }

    /// <summary>
    /// Walks the whole shared list and assigns each unit that passes 目标判断; the last accepted unit
    /// wins because each pick becomes the one the next candidates are compared against.
    /// </summary>
    void 检测目标()
    {
        List<GameObject> obj = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < obj.Count; i++)
        {
            Data_单位主属性Dw _data = obj[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(_data))
            {
                Data.当前目标 = obj[i];
            }
        }

    }

    /// <summary>
    /// Accepts a living, hostile (or, while 状态_迷惑 is above 0, any other) unit of 地面 or 漂浮 type
    /// inside 视野 plus its x碰撞体积.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool _ckeck = false;

        if (data.生命值 > 0)
        {
            _ckeck = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0f)
        {
            if (data != Data)
            {
                _ckeck = true;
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
            _ckeck = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            _ckeck = true;
            if (Data.当前目标 == null)
            {
                _ckeck = true;
            }
            else if (data.gameObject != Data.当前目标) //判断目标
            {
                // A different candidate replaces the current target only when the current one is
                // farther than both x碰撞体积 plus 1. The candidate must be that close itself, or
                // closer after subtracting 嘲讽范围 (a candidate at 8 with 嘲讽范围 3 beats a current
                // target at 6 with 0).
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
                {
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)
                    {
                        _ckeck = true;
                    }
                    else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        _ckeck = true;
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

        return _ckeck;

    }

    /// <summary>
    /// Splash filter with the same alive, hostile-or-confused, not-self and collision-type checks
    /// as 目标判断. Distance is measured from the current target and must be under 1.75 plus this
    /// unit's own x碰撞体积; for example, size 0.5 gives 2.25. It reads Data.当前目标, so callers must have
    /// a target set.
    /// </summary>
    bool 目标判断_冲锋范围(Data_单位主属性Dw data)
    {
        bool _ckeck = false;

        if (data.生命值 > 0)
        {
            _ckeck = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0f)
        {
            if (data != Data)
            {
                _ckeck = true;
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
            _ckeck = true;
        }
        else
        {
            return false;
        }

        if (!(Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 1.75f + Data.x碰撞体积))
        {
            return false;
        }

        return _ckeck;

    }

    void 伤害响应(object[] A)
    {

    }

    void 打击响应(float A)
    {
        // Running and run-attacking cannot be staggered. Otherwise, with 打击抗性 10, A = 15 gives hit
        // and A = 25 ends in bighit.
        if (Data.当前动画 != "run" && Data.当前动画 != "run_attack")
        {

            if (A >= Data.打击抗性 && Data.当前动画 != "bighit")
            {

                // Clearing 播放动画 makes 动画 restart the clip even if the state name is unchanged.
                播放动画 = "";
                Data.当前动画 = "hit";
            }
            if (A >= Data.打击抗性 * 2)
            {
                播放动画 = "";
                Data.当前动画 = "bighit";
            }
        }
    }
    
    void 动画事件响应(string type,EventObject obj)
    {
        if (obj.name == "ATTACK") //动作中的对应事件，有需要的话，可添加该行
        {
            // The swing cooldown restarts on the impact frame whether or not the main hit lands.
            攻击间隔 = 0f;
            if (Data.当前目标 != null)
            {
                if (Data.生命值 > 0f)
                {
                    // The main hit lands within 1.25× the start reach. The splash loop below runs
                    // whenever this unit is alive and has a target, even if this check fails.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                    {
                        输出.输出_伤害(
                            Data.当前目标,
                            gameObject,
                            攻击力 * Data.状态_攻击倍率,
                            破甲攻击力 * Data.状态_攻击倍率,
                            攻击物理类型,
                            攻击武器类型);

                        // One random factor from 0.25 to 4 scales both the knockback and the hit
                        // value sent to the target.
                        float 击飞 = UnityEngine.Random.Range(0.25f, 4f);

                        输出.输出_击退(
                            Data.当前目标,
                            (Data.当前目标.transform.position - transform.position).normalized,
                            击退值 * 击飞);

                        输出.输出_状态(
                        Data.当前目标,
                        "受伤",
                        0.2f);

                        输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);

                        Data.当前目标.SendMessage("打击响应", 打击值 * 击飞);


                    }
                    //攻击附近目标
                    List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;

                    // Each other unit near the current target takes 40% damage, 75% knockback and
                    // half the hit value, with its own random factor. The current target is
                    // skipped so it is not hit twice.
                    for (int i = 0; i < 单位集.Count; i++)
                    {
                        Data_单位主属性Dw _data = 单位集[i].GetComponent<Data_单位主属性Dw>();
                        if (目标判断_冲锋范围(_data) && _data.gameObject != Data.当前目标)
                        {
                            输出.输出_伤害(
                                                单位集[i],
                                                gameObject,
                                                攻击力 * Data.状态_攻击倍率 * 0.40f,
                                                破甲攻击力 * Data.状态_攻击倍率 * 0.40f,
                                                攻击物理类型,
                                                攻击武器类型);

                            float 击飞 = UnityEngine.Random.Range(0.25f, 4f);

                            输出.输出_击退(
                                单位集[i],
                                (单位集[i].transform.position - transform.position).normalized,
                                击退值 * 0.75f * 击飞);

                            输出.输出_状态(
                            单位集[i],
                            "受伤",
                            0.2f);

                            单位集[i].SendMessage("打击响应", 打击值 * 0.5f * 击飞);
                        }
                    }

                }
            }
        }

        if (obj.name == "RUN_ATTACK") //动作中的对应事件，有需要的话，可添加该行
        {
            // The charge cooldown restarts on impact; 攻击间隔 is left as it is, so a normal swing can
            // follow.
            冲锋间隔 = 0f;
            if (Data.当前目标 != null)
            {
                if (Data.生命值 > 0f)
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))

                    {
                        // The main charge hit deals 2.5× damage, 1.75× knockback and 3× hit value;
                        // for example, 攻击力 10 with 状态_攻击倍率 1 deals 25.
                        输出.输出_伤害(
                            Data.当前目标,
                            gameObject,
                            攻击力 * Data.状态_攻击倍率 * 2.50f,
                            破甲攻击力 * Data.状态_攻击倍率 * 2.50f,
                            攻击物理类型,
                            攻击武器类型);

                        float 击飞 = UnityEngine.Random.Range(0.25f, 4f);

                        输出.输出_击退(
                            Data.当前目标,
                            (Data.当前目标.transform.position - transform.position).normalized,
                            击退值 * 1.75f * 击飞);

                        输出.输出_状态(
                        Data.当前目标,
                        "受伤",
                        0.2f);

                        输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);

                        Data.当前目标.SendMessage("打击响应", 打击值 * 3f * 击飞);
                    }
                    //攻击附近目标
                    List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;

                    // The charge splash hits nearby units at full damage, 1.25× knockback and 2×
                    // hit value, with no sound.
                    for (int i = 0; i < 单位集.Count; i++)
                    {
                        Data_单位主属性Dw _data = 单位集[i].GetComponent<Data_单位主属性Dw>();
                        if (目标判断_冲锋范围(_data) && _data.gameObject != Data.当前目标)
                        {
                            输出.输出_伤害(
                                                单位集[i],
                                                gameObject,
                                                攻击力 * Data.状态_攻击倍率 * 1.00f,
                                                破甲攻击力 * Data.状态_攻击倍率 * 1.00f,
                                                攻击物理类型,
                                                攻击武器类型);

                            float 击飞 = UnityEngine.Random.Range(0.25f, 4f);

                            输出.输出_击退(
                                单位集[i],
                                (单位集[i].transform.position - transform.position).normalized,
                                击退值 * 1.25f * 击飞);

                            输出.输出_状态(
                            单位集[i],
                            "受伤",
                            0.2f);

                            单位集[i].SendMessage("打击响应", 打击值 * 2f * 击飞);
                        }
                    }

                }
            }
        }

        if (obj.name == "ATTACK_END") //动作中的对应事件，有需要的话，可添加该行
        {
            // Returning to stand lets 行动 and 攻击 choose the next state on the following step.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END") //动作中的对应事件，有需要的话，可添加该行
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH") //动作中的对应事件，有需要的话，可添加该行
        {
            // OnDestroy then removes the object from Obj单位集.
            Destroy(gameObject);
        }
    }



}
