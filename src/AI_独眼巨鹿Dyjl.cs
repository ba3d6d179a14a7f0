/*
 * Runs one slow melee unit whose strike freezes the target and everything near it. Each physics
 * step it clamps health and starts the death state, replays the DragonBones animation when
 * Data.当前动画 changes, steers the Rigidbody2D by action mode, and switches between attack and stand.
 * Start registers the unit in the battle manager's unit list and schedules repeated 检测目标 scans,
 * and OnDestroy removes it. The "ATTACK" frame event applies 5× damage to the target plus a splash
 * around the target's position; "SY" plays a stomp sound, and "DEATH" destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_独眼巨鹿Dyjl : MonoBehaviour
{
    /// <summary>
    /// Per-unit data component holding health, faction, mode, target, rigidbody and armature;
    /// Data.当前动画 is the state string shared by all methods.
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
    /// Counts up toward 攻击间隔_上限 and gates the start of an attack; the ATTACK frame event resets it.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public List<AudioClip> 音效_践踏 = new List<AudioClip>();


    void Start()
    {
        {
            // Scans are staggered by the manager's shared offset, which each new unit advances and
            // which wraps to 0 past 3 seconds.
            var 战斗管理器 = Find.Get战斗管理器();
            战斗管理器.Obj单位集.Add(this.gameObject);
            InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
            战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            if (战斗管理器.单位检测时间点 > 3)
            {
                战斗管理器.单位检测时间点 = 0;
            }
        }



        // Damage, stomp sound, state resets and destruction all come from animation frame events.
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }

    void OnDestroy()
    {
        // Stops later scans and splash loops from reaching a destroyed object.
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
        // Health is clamped first so that death is set before the animation update; a dead unit
        // does not move or attack.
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
            // Integer Random.Range(0, 1) returns 0, so every state plays its name with suffix 0,
            // such as "walk0".
            播放动画 = Data.当前动画;
            int 播放动画编号 = 0;
            switch (播放动画)
            {
                case "walk":
                    {
                        播放动画编号 = UnityEngine.Random.Range(0, 1);
                        break;
                    }
            }
            Data.Arm.animation.FadeIn(播放动画 + 播放动画编号.ToString() , -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        
        //动画控制
        if (播放动画 == "attack") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f); }
        // Playback speed is re-rolled each FixedUpdate within ±15% of the configured speed.
        if (播放动画 == "stand") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f); }
        if (播放动画 == "walk") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f); }
        if (播放动画 == "death") { Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f); }
        if (播放动画 == "hit") { Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f); }
        if (播放动画 == "bighit") { Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f); }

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
        if (Data.生命值 <= 0)
        {
            // The death check guards this, so the collider is disabled only once.
            if (Data.当前动画 != "death")
            {
                this.transform.GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }
        }
    }

    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is half the mass; both are refreshed every step from Data.质量.
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {

            if (Data.单位行动模式 == 单位属性_行动模式.前进)
            {
                if (Data.当前目标 == null)
                {
                    if (Data.当前动画 != "attack")
                    {
                        移动方向 = new Vector2(Data.前进方向, 0).normalized;
                        if (Data.当前动画 != "walk")
                        {
                            Data.当前动画 = "walk";
                        }
                    }
                }
            }
            // Every mode except 坚守 chases a target, including 旗帜. Here the reach includes the
            // target's collision size, matching the attack check.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守)
            {
                if (Data.当前目标 != null)
                {
                    移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                        {
                            if (Data.当前动画 != "walk")
                            {
                                Data.当前动画 = "walk";
                            }
                        }
                    }
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.待命)
            {
                if (Data.当前目标 == null)
                {
                    if (Data.当前动画 != "attack")
                    {
                        // When no target is held, the unit returns to its 待命点 and stands once it
                        // is within 0.1.
                        if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                        {
                            移动方向 = (Data.待命点 - new Vector2(transform.position.x, transform.position.y)).normalized;
                            Data.当前动画 = "walk";
                        }
                        else
                        {
                            移动方向 = new Vector2(Data.前进方向, 0).normalized;
                            Data.当前动画 = "stand";
                        }
                    }
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.坚守)
            {
                if (Data.当前动画 != "attack")
                {
                    if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                    {
                        移动方向 = (Data.待命点 - new Vector2(transform.position.x, transform.position.y)).normalized;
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
                // The force scales with mass × drag × scaled time; mass 6 gives drag 3 and a
                // factor of 18.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // An x of exactly 0 counts as left; the else branch ends with 显示方向 = -1.
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = 1;
                    Data.显示方向 *= -1;
                }
            }
            if (Data.当前目标 != null)
            {
                // During a swing the unit turns to face the target.
                if (Data.当前动画 == "attack")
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

    void 攻击()
    {
        // The cooldown fills at attack-animation speed even when there is no target, so the first
        // swing after acquiring a target can be immediate.
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (Data.当前目标 != null)
        {
            // A dead target is dropped and a replacement is looked for at once.
            if( Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
            {
                Data.当前目标 = null;
                检测目标();
            }
        }

        if (Data.当前目标 != null)
        {
            if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
            {
                // Rechecked each step; a target that leaves sight or loses priority is dropped.
                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
                {
                    Data.当前目标 = null;
                    return;
                }
                // With range 2 and target size 1, swings start within 3; while cooling down in
                // reach, the unit stands.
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

    void 检测目标()
    {
        List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
        // Each accepted unit becomes the target at once and raises the bar for later candidates,
        // so the last unit to pass is kept.
        for (int X = 0; X < 单位集.Count; X++)
        {
            Data_单位主属性Dw data = 单位集[X].GetComponent<Data_单位主属性Dw>();

            if (目标判断(data))
            {
                Data.当前目标 = 单位集[X];
            }
        }

    }

    bool 目标判断(Data_单位主属性Dw data)
    {
        bool bool1 = false;
        // Gates in order: alive, hostile (or any other unit while 状态_迷惑 > 0, never itself), ground
        // or floating, and within 视野 plus the candidate's size.
        if (data.生命值 > 0)
        {
            bool1 = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                bool1 = true;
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
            bool1 = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            bool1 = true;
            if (Data.当前目标 == null)
            {
                bool1 = true;
            }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    // A different candidate replaces the held target only if the held one is
                    // farther than both sizes + 1. The candidate must then be within its own sizes
                    // + 1, or closer after subtracting taunt ranges. For example, a target at 7
                    // with taunt 1 scores 6, and a candidate at 9 with taunt 4 scores 5 and wins.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)
                        {
                            bool1 = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            bool1 = true;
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




        return bool1;
    }

    /// <summary>
    /// Same hostility and collision gates as 目标判断, but distance is measured from Data.当前目标, so it
    /// must only be called while a target is held.
    /// </summary>
    bool 目标判断_冲锋范围(Data_单位主属性Dw data)
    {
        bool bool1 = false;
        if (data.生命值 > 0)
        {
            bool1 = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                bool1 = true;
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
            bool1 = true;
        }
        else
        {
            return false;
        }
        // The splash radius is 3 plus this unit's own size: size 1 catches units within 4 of the
        // target.
        if (!(Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 3f + Data.x碰撞体积))
        {
            return false;
        }
        return bool1;
    }

    void 伤害响应(System.Object[] A)
    {

    }
    /// <summary>
    /// Empty, so strikes received through SendMessage do not change this unit's state.
    /// </summary>
    void 打击响应(float A)
    {

    }

    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The cooldown restarts on each ATTACK event, whether or not anything is hit.
            攻击间隔 = 0;
            if (Data.当前目标 != null)
            {
                if (Data.生命值 > 0)
                {
                    // The reach is 40% longer than the swing's starting reach, which tolerates
                    // some knockback or drift.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.4f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                        {
                            // The main target takes 5× damage: 攻击力 10 with 攻击倍率 1.5 deals 75, and
                            // each splashed unit takes 15.
                            输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * 5 * Data.状态_攻击倍率, 破甲攻击力 * 5 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                            
                            // One roll in [0.25, 4) scales both the knockback and the strike
                            // value, so a strong shove also staggers more.
                            float Y = UnityEngine.Random.Range(0.25f, 4f);
                            输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * Y);
                            输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                            输出.输出_状态(Data.当前目标, "冻结", 3f);
                            输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                            Data.当前目标.SendMessage("打击响应", 打击值 * Y);
                        }
                    }
                    // The splash runs whenever a living target is held, even if the main hit
                    // missed its reach check.
                    List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
                    for (int X = 0; X < 单位集.Count; X++)
                    {
                        Data_单位主属性Dw data = 单位集[X].GetComponent<Data_单位主属性Dw>();

                        // The main target is excluded here so it is not hit twice.
                        if (目标判断_冲锋范围(data) && data.gameObject != Data.当前目标)
                        {
                            输出.输出_伤害(单位集[X], this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);

                            float Y = UnityEngine.Random.Range(0.25f, 4f);
                            输出.输出_击退(单位集[X], (Vector2)(单位集[X].transform.position - transform.position).normalized, 击退值 * Y);
                            输出.输出_状态(单位集[X], "受伤", 0.2f);
                            输出.输出_状态(单位集[X], "冻结", 3f);
                            单位集[X].SendMessage("打击响应", 打击值 * Y);
                        }
                    }
                }
            }
        }
        if (obj.name == "SY")
        {
            // "SY" only plays a stomp clip; integer Random.Range can pick any index in the list.
            输出.输出_音效(音效_践踏[UnityEngine.Random.Range(0, 音效_践踏.Count)]);
        }
        if (obj.name == "ATTACK_END") { Data.当前动画 = "stand"; }
        if (obj.name == "HIT_END") { Data.当前动画 = "stand"; }
        // Destroying the object triggers OnDestroy, which removes the unit from the shared list.
        if (obj.name == "DEATH") { Destroy(this.gameObject); }
    }
}
