/*
 * Runs one melee unit that also has a ranged binding skill, with three offensive states: "attack",
 * "attack_zj" and "spell". On each FixedUpdate it clamps 生命值, syncs the DragonBones animation to
 * Data.当前动画, and then runs 行动 and 攻击. 行动 moves the unit with Rigidbody2D forces according to
 * 单位行动模式, while 攻击 picks the offensive state. Damage, knockback, healing and the spawned 物体_缠绕
 * objects are all applied from frame events in 动画事件响应. Targets are chosen by 目标判断 on a staggered
 * timer, with an immediate rescan when the current target stops qualifying.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
public class AI_利齿荚Lcj : MonoBehaviour
{
    public Data_单位主属性Dw Data;
    public GameObject 物体_缠绕;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public List<AudioClip> 音效_缠绕 = new List<AudioClip>();
    public string 播放动画;
    public float 移动速度;
    public Vector2 移动方向;
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 技能间隔_上限;
    public float 技能间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    void Start()
    {
        var 战场 = Find.Get战斗管理器();
        战场.Obj单位集.Add(gameObject);
        // This staggers the repeating scan offset across units and wraps it past 3 seconds, so the
        // units' scans do not all fire on the same frame.
        InvokeRepeating("检测目标", 战场.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战场.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (战场.单位检测时间点 > 3f) 战场.单位检测时间点 = 0f;
        // The frame events registered here deal damage, cast the skill and end states.
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, this.动画事件响应);
    }

    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
        // Health is checked before anything else so that death takes priority; movement and attack
        // logic run only while 生命值 > 0.
        检测生命值();
        动画();
        if (Data.生命值 > 0) { 行动(); 攻击(); }
    }

    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            var num = 0;
            switch (播放动画)
            {
                case "walk":
                    // Random.Range(0, 1) on ints returns 0, so the walk clip played is "walk0".
                    num = UnityEngine.Random.Range(0, 1);
                    break;
                default:
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + num.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        // All three offensive states use the attack speed factor, and each step re-rolls a ±15%
        // variation.
        if (播放动画 == "attack" || 播放动画 == "attack_zj" || 播放动画 == "spell") Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        if (播放动画 == "stand" || 播放动画 == "walk") Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
    }

    void 检测生命值()
    {
        if (Data.生命值 < 0) Data.生命值 = 0;
        if (Data.生命值 > Data.生命值_上限) Data.生命值 = Data.生命值_上限;
        // Disabling the collider takes the dying unit out of physical contact until "DEATH"
        // destroys it.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {

            // In 前进 mode with no target and no attack playing, the unit walks along 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "spell")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }

            // Except in 坚守, a target within 4.5 plus its x碰撞体积 makes the unit back away
            // horizontally (the direction is negated and y is dropped). Farther out, it faces the
            // target and walks in only when beyond 攻击范围. For example, with x碰撞体积 0.5 and 攻击范围 8, a
            // distance of 3 backs off, 6 stands and 10 walks in.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 4.5f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    var 向夾角 = -(Data.当前目标.transform.position - transform.position).normalized;
                    移动方向 = new Vector2(向夾角.x, 0);
                    if (Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "spell") Data.当前动画 = "walk";

                }
                else
                {
                    移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                    if (Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "spell") Data.当前动画 = "stand";
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积
                   && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "spell")
                        Data.当前动画 = "walk";
                }

            }

            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "spell")
            {
                // The 0.1 tolerance stops the unit jittering around 待命点 once it arrives.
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

            // 坚守 holds 待命点 whether or not there is a target; attacks can still start from there.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "spell")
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

            // Force is multiplied by mass and by drag, and drag is half the mass. For example,
            // with both speed factors 1 and 质量 2, the force is 移动方向 × 移动速度 × 2 × 1 × deltaTime ×
            // game speed.
            if (Data.当前动画 == "walk") Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass  * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);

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
            // During "attack" and "attack_zj" the unit faces the target; "spell" keeps whatever
            // facing it had.
            if (Data.当前目标 != null)
            {
                if (Data.当前动画 == "attack" || Data.当前动画 == "attack_zj")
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
        // Both cooldowns fill on every living step, with or without a target.
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (技能间隔 < 技能间隔_上限)
        {
            技能间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {

            // An invalid target is cleared and a rescan runs at once, instead of waiting for the
            // timer.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            // The skill starts when its cooldown is full and the target is within 15 plus its
            // x碰撞体积, at 高度 ≤ 0, not 固定不动 and not already 缠绕. The target must also not be in an
            // offensive state. Because this runs first, the melee branch below leaves "spell" in
            // place.
            if (技能间隔 >= 技能间隔_上限)
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 15 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积
                    && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "spell"
                    && Data.当前目标.GetComponent<Data_单位主属性Dw>().高度 <= 0
                    && !Data.当前目标.GetComponent<Data_单位主属性Dw>().固定不动
                    && Data.当前目标.GetComponent<Data_单位主属性Dw>().状态_缠绕 <= 0)
                    Data.当前动画 = "spell";

            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "spell")
                    {
                        // Inside 2.5 plus the target's x碰撞体积 the normal attack is used, otherwise
                        // "attack_zj". For example, with 攻击范围 5 and x碰撞体积 0.5, a distance of 2
                        // gives "attack", 4 gives "attack_zj" and 6 gives neither.
                        if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 2.5f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                            Data.当前动画 = "attack";
                        else Data.当前动画 = "attack_zj";

                    }
                }
                else if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "attack_zj" && Data.当前动画 != "spell" && Data.当前动画 != "walk")
                {
                    // "walk" is excluded here so that the backing-off movement chosen in 行动
                    // continues while the unit is cooling down.
                    Data.当前动画 = "stand";
                }

            }
        }
    }
    void 检测目标()
    {
        var 全部單位 = Find.Get战斗管理器().Obj单位集;
        // The last qualifying unit in list order becomes 当前目标, and each check is made against the
        // target as it stands at that moment.
        for (var e = 0; e < 全部單位.Count; e++)
        {
            var 單位 = 全部單位[e].GetComponent<Data_单位主属性Dw>();
            if (目标判断(單位))
                Data.当前目标 = 全部單位[e];

        }
    }
    /// <summary>
    /// Uses the same filter and switching rules as the projectile unit: alive, enemy (or anyone but
    /// self under 状态_迷惑), ground or floating, within 视野, and contact range or 嘲讽范围 decides
    /// replacement.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 成立 = false;
        if (data.生命值 > 0) { 成立 = true; } else { return false; }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                成立 = true;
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
            成立 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {

            成立 = true;
            if (Data.当前目标 == null)
            {
                成立 = true;
            }
            else
            {

                if (data.gameObject != Data.当前目标)
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > (Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1))
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1.0f)
                        {
                            成立 = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            成立 = true;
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

        return 成立;
    }

    /// <summary>
    /// Same first three filters, but distance is measured from the current target: units within
    /// 1.25 plus this unit's x碰撞体积 of it pass, including the target itself. It reads Data.当前目标, so
    /// it is called only after that is checked non-null.
    /// </summary>
    bool 目标判断_冲锋范围(Data_单位主属性Dw data)
    {
        bool 成立 = false;
        if (data.生命值 > 0) { 成立 = true; } else { return false; }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                成立 = true;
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
            成立 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 1.25f + Data.x碰撞体积)
        {
        }
        else
        {
            return false;
        }

        return 成立;
    }
    void 伤害响应(object[] A)
    {

    }
    /// <summary>
    /// Invoked by SendMessage. A value at or above 打击抗性 gives "hit"; at or above twice 打击抗性 it
    /// gives "bighit", which a plain hit cannot override.
    /// </summary>
    void 打击响应(float A)
    {

        if (A >= Data.打击抗性)
        {
            if (Data.当前动画 != "bighit")
            {
                播放动画 = "";
                Data.当前动画 = "hit";
            }

        }
        if (A >= Data.打击抗性 * 2)
        {
            播放动画 = "";
            Data.当前动画 = "bighit";

        }
    }
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The cooldown restarts at 40% rather than 0; for example 攻击间隔_上限 2 leaves 1.2 to
            // refill.
            攻击间隔 = 攻击间隔_上限 * 0.4f;

            // The hit lands only if the target still qualifies and is within 1.25 times 攻击范围, so a
            // target that drifted slightly during the swing is still struck.
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                var 倍率 = 0.0f;
                // A single float roll between 0.25 and 4 scales both knockback and 打击值; for
                // example 打击值 5 with a roll of 3 sends 15 to 打击响应.
                倍率 = UnityEngine.Random.Range(0.25f, 4);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 倍率);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应", 打击值 * 倍率);
            }
        }
        if (obj.name == "SPELL")
        {
            // Every unit near the current target that passes 目标判断_冲锋范围 resets 技能间隔, so if nobody
            // qualifies the cooldown stays full.
            if (Data.当前目标 != null && Data.生命值 > 0)
            {

                var 全部單位 = Find.Get战斗管理器().Obj单位集;
                for (var e = 0; e < 全部單位.Count; e++)
                {
                    var 單位 = 全部單位[e].GetComponent<Data_单位主属性Dw>();
                    if (目标判断_冲锋范围(單位))
                    {
                        技能间隔 = 0f;
                        // Only grounded, movable units that are not already 缠绕 receive a 物体_缠绕
                        // object, bound to that unit and destroyed after 7 seconds.
                        if (單位.高度 <= 0 && !單位.固定不动 && 單位.状态_缠绕 <= 0)
                        {
                            var 自弦 = Instantiate(物体_缠绕, 單位.transform.position, Quaternion.identity);
                            自弦.GetComponent<Dust利齿荚缠绕Cr>().目标 = 單位.gameObject;
                            Destroy(自弦, 7f);
                            输出.输出_音效(音效_缠绕[UnityEngine.Random.Range(0, 音效_缠绕.Count)]);

                        }

                    }

                }
            }

        }
        if (obj.name == "ATTACK_ZJ")
        {
            // The gap-closing attack resets the cooldown fully and doubles both damage values and
            // 打击值.
            攻击间隔 = 0;
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * 2f * Data.状态_攻击倍率, 破甲攻击力 * 2f * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                var 倍率 = 0.0f;
                倍率 = UnityEngine.Random.Range(0.25f, 4);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 倍率);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应", 打击值 * 2f * 倍率);
                // The health check runs right after the damage call; if it reads 生命值 ≤ 0, the unit
                // heals itself for 20.
                if (Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
                {
                    输出.输出_治疗(gameObject, gameObject, 20);
                }
            }
        }

        // The end events return the unit to "stand" so 行动 and 攻击 can choose the next state.
        if (obj.name == "ATTACK_END")
        {

            Data.当前动画 = "stand";
        }
        if (obj.name == "SPELL_END")
        {

            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {

            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // Destroying the object runs OnDestroy, which takes the unit out of Obj单位集.
            Destroy(gameObject);
        }
    }
}
