/*
 * Runs one melee unit that can charge. Each physics step it clamps health and starts the death
 * state, replays the DragonBones animation whenever the Data.当前动画 string changes, steers the
 * Rigidbody2D by action mode, and picks attack, stand or charge states. Data.当前动画 is the shared
 * state: 行动, 攻击 and 打击响应 write it, and 动画 plays it on the next step. Start registers the unit in
 * the battle manager's unit list and schedules 检测目标 for repeated target scans, and OnDestroy
 * removes it. Damage lands only on the "ATTACK" animation frame event, and the "DEATH" event
 * destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_狂热者Krz : MonoBehaviour
{
    /// <summary>
    /// Per-unit data component holding health, faction, mode, current target, rigidbody and
    /// armature; every method here reads and writes it.
    /// </summary>
    public Data_单位主属性Dw Data;

    /// <summary>
    /// Name last sent to the armature; comparing it with Data.当前动画 detects a state change, and
    /// blanking it forces a replay.
    /// </summary>
    public string 播放动画;
    public float 移动速度;
    public Vector2 移动方向;

    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Counts up toward 攻击间隔_上限; an attack can only start once the cap is reached, and the ATTACK
    /// frame event sets it back to 0.
    /// </summary>
    public float 攻击间隔;
    public float 冲锋间隔_上限;
    /// <summary>
    /// Counts up toward 冲锋间隔_上限 and is reset to 0 whenever a charge ("run") begins.
    /// </summary>
    public float 冲锋间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();


    void Start()
    {
        {
            // Each new unit starts its scan at the manager's shared offset and then pushes that
            // offset forward, wrapping to 0 past 3 seconds, so that units do not all scan on the
            // same frame.
            var 战斗管理器 = Find.Get战斗管理器();
            战斗管理器.Obj单位集.Add(this.gameObject);
            InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
            // With deltaTime 0.02 and game speed 1, the next unit registered starts scanning 0.02
            // s after this one.
            战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            if (战斗管理器.单位检测时间点 > 3)
            {
                战斗管理器.单位检测时间点 = 0;
            }
        }



        // Frame events drive the hit, the return to stand and the destruction, so the timing comes
        // from the animation data.
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }

    void OnDestroy()
    {
        // Keeps later scans and the damage loops from reaching a destroyed object.
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
        // Health is clamped first so that a unit killed this step is already in "death" before 动画
        // runs; movement and attack stop once health is 0.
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
        // FadeIn is only called on a change, so an animation is not restarted every step.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 播放动画编号 = 0;
            switch (播放动画)
            {
                case "walk":
                    {
                        // Integer Random.Range excludes its upper bound, so walk always plays
                        // "walk0" and attack plays "attack0" or "attack1"; every other state gets
                        // suffix 0.
                        播放动画编号 = UnityEngine.Random.Range(0, 1);
                        break;
                    }
                case "attack":
                    {
                        播放动画编号 = UnityEngine.Random.Range(0, 2);
                        break;
                    }
            }
            Data.Arm.animation.FadeIn(播放动画 + 播放动画编号.ToString(), -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }

        //动画控制
        if (播放动画 == "attack") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f); }
        // The time scale is re-rolled every FixedUpdate within 85–115% of the configured speed, so
        // playback jitters slightly.
        if (播放动画 == "stand") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f); }
        if (播放动画 == "walk") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f); }
        if (播放动画 == "death") { Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f); }
        if (播放动画 == "hit") { Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f); }
        if (播放动画 == "bighit") { Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f); }

    }

    void 检测生命值()
    {
        // Health is clamped to [0, 生命值_上限] before anything reads it.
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
            if (Data.当前动画 != "death")
            {
                // The death check guards this, so the collider is disabled once, when death
                // begins.
                this.transform.GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }
        }
    }

    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is half the mass: mass 4 gives drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.当前动画 != "attack")
            {
                // The shield regenerates 2 points per second of scaled game time, but not while
                // attacking or staggered, and stops at its cap.
                if (Data.护盾值 < Data.护盾值_上限)
                {
                    Data.护盾值 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度 * 2;
                    if (Data.护盾值 > Data.护盾值_上限)
                    {
                        Data.护盾值 = Data.护盾值_上限;
                    }
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.前进)
            {
                if (Data.当前目标 == null)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                    {
                        移动方向 = new Vector2(Data.前进方向, 0).normalized;
                        if (Data.当前动画 != "walk")
                        {
                            Data.当前动画 = "walk";
                        }
                    }
                }
            }
            // Only modes other than 坚守 and 旗帜 chase a target. "run" is left alone, so a charge
            // continues until 攻击 switches the state.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.单位行动模式 != 单位属性_行动模式.旗帜)
            {
                if (Data.当前目标 != null)
                {
                    移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围)
                    {
                        if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                        {
                            if (Data.当前动画 != "walk" && Data.当前动画 != "run")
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
                    if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                    {
                        // Within 0.1 of the 待命点 the unit stands and faces its forward direction;
                        // otherwise it walks back.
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
                if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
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
            // 旗帜 mode never chases, so the unit keeps returning to its 待命点 even while it holds a
            // target.
            if (Data.单位行动模式 == 单位属性_行动模式.旗帜)
            {
                if (Data.当前动画 != "attack" && Vector2.Distance(transform.position, Data.待命点) < 5 || Vector2.Distance(transform.position, Data.待命点) >= 5)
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
            if (Data.当前动画 == "run")
            {
                // The force scales with mass × drag; mass 4 and drag 2 multiply it by 8. Running
                // pushes 4 times as hard as walking.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * 4 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);

            }
            if (Data.当前动画 == "walk")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "run")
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
                    // This leaves 显示方向 at -1.
                    Data.显示方向 = 1;
                    Data.显示方向 *= -1;
                }
            }
            if (Data.当前目标 != null)
            {
                // While swinging, the unit faces the target rather than its movement direction.
                if (Data.当前动画 == "attack" || Data.当前动画 == "run_attack")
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
        // A dead target is dropped and replaced at once, without waiting for the next scheduled
        // scan.
        if (Data.当前目标 != null && Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
        {
            Data.当前目标 = null;
            检测目标();
        }
        if (Data.当前目标 != null)
        {
            if (Vector2.Distance(transform.position, Data.待命点) < 5 || Vector2.Distance(transform.position, Data.待命点) >= 5)
            {
                if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
                {
                    // The target is checked again every step, so it is lost once it leaves sight
                    // or a better candidate takes priority over it.
                    if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
                    {
                        Data.当前目标 = null;
                        return;
                    }
                    if (攻击间隔 < 攻击间隔_上限)
                    {
                        // Both timers fill at attack-animation speed times game speed.
                        攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                    }
                    if (冲锋间隔 < 冲锋间隔_上限)
                    {
                        冲锋间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                    }
                    // The reach includes the target's collision size: range 1 and size 0.5 allow
                    // attacks from 1.5.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        if (攻击间隔 >= 攻击间隔_上限)
                        {
                            if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                            {
                                Data.当前动画 = "attack";
                            }
                        }
                        else
                        {
                            // While in reach but still cooling down, the unit holds still in
                            // "stand" instead of walking into the target.
                            if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                            {
                                Data.当前动画 = "stand";
                            }
                        }
                    }



                    else if (Data.单位行动模式 != 单位属性_行动模式.旗帜 && Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 * 8 
                        && Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 * 2.5f && 冲锋间隔 >= 冲锋间隔_上限)
                    {
                        // The charge window uses the bare range without the target's size and is
                        // skipped in 旗帜 mode. With range 1, a target at distance 2.5 (exclusive)
                        // to 8 (inclusive) triggers "run" once the charge timer is full.
                        if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                        {
                            冲锋间隔 = 0;
                            Data.当前动画 = "run";
                        }
                    }

                }
            }
        }
    }

    void 检测目标()
    {
        List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
        // Every accepted unit becomes the target immediately, and later candidates are compared
        // against it, so the last unit to pass wins.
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
        // Candidates must be alive, hostile and on the ground or floating. Then they must be
        // within 视野 plus their own collision size.
        if (data.生命值 > 0)
        {
            bool1 = true;
        }
        else
        {
            return false;
        }

        // While 状态_迷惑 > 0, allies also qualify; the unit never targets itself.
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
                    // A new candidate replaces an existing target only if that target is farther
                    // than both sizes + 1. The candidate must then be that close itself, or be
                    // nearer once taunt ranges are subtracted. For example, with the target at 6
                    // and taunt 0, a candidate at 8 with taunt 3 scores 5 < 6 and wins.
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

    void 伤害响应(System.Object[] A)
    {

    }

    void 打击响应(float A)
    {
        // Strikes cannot stagger the unit while it is charging.
        if (Data.当前动画 != "run" && Data.当前动画 != "run_attack")
        {
            if (A >= Data.打击抗性)
            {
                if (Data.当前动画 != "bighit")
                {
                    // Blanking 播放动画 makes 动画 replay "hit" even if it is already playing.
                    播放动画 = "";
                    Data.当前动画 = "hit";
                }
            }
            // With 打击抗性 10, a strike of 15 causes "hit" and a strike of 25 causes "bighit".
            if (A >= Data.打击抗性 * 2)
            {
                播放动画 = "";
                Data.当前动画 = "bighit";
            }
        }

    }

    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The cooldown restarts on every ATTACK event, even when the swing misses.
            攻击间隔 = 0;
            if (Data.当前目标 != null)
            {
                if (Data.生命值 > 0)
                {
                    // The reach is 25% longer than when the swing started, so a target that steps
                    // back slightly is still hit.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                        {
                            输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);

                            // One roll in [0.25, 4) scales both the knockback and the strike value
                            // sent to 打击响应, so a heavy shove also staggers more.
                            float Y = UnityEngine.Random.Range(0.25f, 4f);
                            输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * Y);
                            输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                            // Integer Random.Range excludes the list count, so any clip in the
                            // list can be chosen.
                            输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                            Data.当前目标.SendMessage("打击响应", 打击值 * Y);
                        }
                    }
                }
            }
        }
        if (obj.name == "ATTACK_END") { Data.当前动画 = "stand"; }
        if (obj.name == "HIT_END") { Data.当前动画 = "stand"; }
        // Destroying the object triggers OnDestroy, which removes the unit from the shared list.
        if (obj.name == "DEATH") { Destroy(this.gameObject); }
    }
}
