/*
 * Runs one melee unit that fights on foot until its health drops to half, then roots itself in
 * place for the rest of its life. Each physics step it clamps Data.生命值, plays the clip for
 * Data.当前动画 and, while alive, moves and starts swings. Rooting is one-way: it plays "dk", sets
 * Data.固定不动, makes the Rigidbody2D static, and from then on 动画 swaps attack, stand, hit and bighit
 * for their "_dk" clips. Damage lands on the clip's "ATTACK" frame event, not in FixedUpdate, and
 * that event also resets the cooldown. Targets come from the battle manager's shared Obj单位集 via a
 * repeating 检测目标 scan.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_橡树Xs : MonoBehaviour
{
    public Data_单位主属性Dw Data;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    public string 播放动画;
    //动画状态
    //行动
    //资讯

    public float 移动速度;
    public Vector2 移动方向;
    //攻击

    public bool 固定状态;

    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;

    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    void Start()
    {
        Data_战斗管理器Zd m = Find.Get战斗管理器();

        m.Obj单位集.Add(this.gameObject);

        // Staggers the first scan through the manager's shared 单位检测时间点, which wraps to 0 past 3.
        InvokeRepeating("检测目标", m.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        m.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (m.单位检测时间点 > 3)
        {
            m.单位检测时间点 = 0;
        }
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }
    void Update()
    {
    }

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
            // The state itself is rewritten to the "_dk" variant before being recorded, so the
            // state and the clip agree. Example: "attack" while rooted becomes "attack_dk" and
            // plays "attack_dk0".
            if (Data.当前动画 == "attack" && 固定状态 == true)
            {
                Data.当前动画 = "attack_dk";
            }
            if (Data.当前动画 == "stand" && 固定状态 == true)
            {
                Data.当前动画 = "stand_dk";
            }
            if (Data.当前动画 == "hit" && 固定状态 == true)
            {
                Data.当前动画 = "hit_dk";
            }
            if (Data.当前动画 == "bighit" && 固定状态 == true)
            {
                Data.当前动画 = "bighit_dk";
            }
            播放动画 = Data.当前动画;
            int 动画ID = 0;
            switch (播放动画)
            {
                case "walk":
                    动画ID = UnityEngine.Random.Range(0, 1);
                    break;
                default:
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 动画ID.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        // Time scale jitter here is ±15%; the "dk" transformation clip uses the movement
        // multiplier.
        if (播放动画 == "attack" || 播放动画 == "attack_dk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "stand" || 播放动画 == "walk" || 播放动画 == "stand_dk" || 播放动画 == "dk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit" || 播放动画 == "hit_dk" || 播放动画 == "bighit_dk")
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

        // Example: with 上限 100 this fires at 50 or below. It runs before the death check, so a
        // killing blow from above half still roots the unit, and then "death" overrides "dk".
        if (Data.生命值 <= Data.生命值_上限 * 0.5f && 固定状态 == false)
        {
            固定状态 = true;
            Data.当前动画 = "dk";
            Data.固定不动 = true;
            this.transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        }

        if (Data.生命值 <= 0)
        {
            // Unlike the leaping unit, no height easing is applied on death.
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
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit" && 播放动画 != "hit_dk" && 播放动画 != "bighit_dk")
        {
            // While rooted, the direction is still updated for facing, but "walk" is never set,
            // and the body is static.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_dk" && Data.当前动画 != "dk")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                if (固定状态 == false)
                {
                    Data.当前动画 = "walk";
                }
            }


            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                // Always heads toward the target with no back-off, and the in-range test includes
                // the target's x碰撞体积.
                移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;
                if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack" && Data.当前动画 != "attack_dk" && 固定状态 == false)
                {
                    Data.当前动画 = "walk";
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_dk" && Data.当前动画 != "dk")
            {
                if (Vector2.Distance(this.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - new Vector2(this.transform.position.x, this.transform.position.y)).normalized;
                    if (固定状态 == false)
                    {
                        Data.当前动画 = "walk";
                    }
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    // When rooted, "stand_dk" is set directly so it matches the clip already
                    // playing.
                    Data.当前动画 = 固定状态 ? "stand_dk" : "stand";
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "attack_dk" && Data.当前动画 != "dk")
            {
                if (Vector2.Distance(this.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - new Vector2(this.transform.position.x, this.transform.position.y)).normalized;
                    if (固定状态 == false)
                    {
                        Data.当前动画 = "walk";
                    }
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = 固定状态 ? "stand_dk" : "stand";
                }
            }
            if (Data.当前动画 == "walk")
            {
                // Same force formula as walking elsewhere, without a vertical sway term.
                Data.Data_Rig.AddForce(移动方向 * 移动速度  * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "stand_dk")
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
                if (Data.当前动画 == "attack" || Data.当前动画 == "attack_dk")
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
        // No swing can start during the "dk" transformation or any hit state.
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit" && 播放动画 != "hit_dk" && 播放动画 != "bighit_dk" && Data.当前动画 != "dk")
        {
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            if (攻击间隔 < 攻击间隔_上限)
            {
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }

            if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "attack_dk")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else
                {
                    // In range but still cooling down, the unit stands rather than walking.
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "attack_dk" && Data.当前动画 != "stand_dk")
                    {
                        Data.当前动画 = "stand";
                    }
                }
            }
        }
    }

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
    /// Same filters as the leaping unit's check, but without the ranged-versus-melee preference.
    /// Example: sizes 0.5 each, current target at 6 with 嘲讽范围 0, candidate at 5 with 嘲讽范围 2: 6 &gt;
    /// 2, and 5 − 2 = 3 &lt; 6, so the candidate wins.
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
                    
                    if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1.0f)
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
        else
        {
            return false;
        }
        return B;
    }
    void 伤害响应(object[] A)
    {

    }

    /// <summary>
    /// Ignored during "dk". Example: with 打击抗性 10, A = 12 gives "hit" and A = 25 gives "bighit".
    /// Clearing 播放动画 forces 动画 to replay the clip even if the state name was already set.
    /// </summary>
    void 打击响应(float A)
    {
        if (Data.当前动画 != "dk")
        {

            if (A >= Data.打击抗性 && Data.当前动画 != "bighit" && Data.当前动画 != "bighit_dk")
            {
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
    void 动画事件响应(string type, EventObject obj)
    {
        switch (obj.name)
        {
            // The cooldown resets on every swing, but damage, knockback, sound and the hit message
            // apply only to a living target within 1.25 × 攻击范围 plus its size that still passes
            // 目标判断.
            case "ATTACK":
                攻击间隔 = 0;

                if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(this.transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                    // One roll from 0.25 to 4 scales both the knockback and the 打击响应 value.
                    float mag = UnityEngine.Random.Range(0.25f, 4.0f);
                    输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - this.transform.position).normalized, 击退值 * mag);
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                    Data.当前目标.SendMessage("打击响应", 打击值 * mag);
                }
                break;
            case "ATTACK_END":
                Data.当前动画 = "stand";
                break;
            // Ends the rooting clip; since 固定状态 is set, 动画 turns this "stand" into "stand_dk".
            case "DK_END":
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
