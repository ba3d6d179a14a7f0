/*
 * Drives a melee unit whose blows land on animation frame events rather than inside the physics
 * loop. Each physics step clamps health, plays the DragonBones clip for Data.当前动画, steers the unit
 * and decides whether to swing. 攻击 only starts the attack clip once the cooldown is full and the
 * target is in range. The armature's ATTACK and BIG_ATTACK events reset the cooldown and apply
 * damage, knockback, status and sound, while 打击响应 lets incoming hit values interrupt the unit with
 * hit or bighit. Targets come from the shared unit list through 检测目标, which runs on a staggered
 * repeating timer.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DragonBones;

public class AI_拳击白菜Qjbc : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    /// <summary>
    /// Clips for normal and heavy blows. Each list needs at least one clip, because one is picked
    /// by an index from 0 up to Count.
    /// </summary>
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public List<AudioClip> 音效_重击 = new List<AudioClip>();

    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;

    /// <summary>
    /// The state last passed to FadeIn, cached so that a clip only restarts when the state changes.
    /// </summary>
    public string 播放动画;
    public Vector2 移动方向;
    public Vector2 攻击方向;

    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Cooldown accumulator. The ATTACK and BIG_ATTACK events reset it to 0.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    // Start is called before the first frame update
    void Start()
    {
        Data_战斗管理器Zd data1 = Find.Get战斗管理器();
        data1.Obj单位集.Add(gameObject);
        // The start delay is the manager's shared offset. The offset is then advanced and wrapped
        // at 3, so units spawned in sequence scan at different moments.
        InvokeRepeating("检测目标", data1.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);

        data1.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (data1.单位检测时间点 > 3)
        {
            data1.单位检测时间点 = 0;
        }

        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }

    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        // Death is handled first, so a unit at zero health neither moves nor swings this step.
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
        // 打击响应 clears the cached state, which makes a repeated hit restart its clip here.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;

            int num = 0;
            switch (播放动画)
            {
                case "hit":
                    num = UnityEngine.Random.Range(0, 1);
                    break;
            }
            // The clip name is the state followed by a number, for example "attack0" when num
            // stays 0.
            Data.Arm.animation.FadeIn(播放动画 + num, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (播放动画 == "attack")
        {
            // Playback speed is re-rolled each step within ±15% of the product of the speed
            // multipliers.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "stand")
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

        // The state check makes this run once per death. The DEATH frame event later destroys the
        // object.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    void 行动()
    {
        // Mass is reapplied every step, with drag at half the mass.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
            }
            else
            {
                // Without a target the unit idles facing 前进方向, unless a swing is in progress.
                if (Data.当前动画 != "attack")
                {
                    Data.当前动画 = "stand";

                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                }
            }

            // A standing or walking unit faces along 移动方向. An x of 0 or less faces left.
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
                    Data.显示方向 = -1;
                }
            }

            if (Data.当前目标 != null)
            {
                // The unit turns toward the target throughout the swing.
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
        // Nothing happens without a target or while staggered. The cooldown only advances while a
        // target is held.
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // An invalid target is dropped. The repeating scan, or the next ATTACK event, picks a
            // new one.
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;

                return;
            }

            // Direction from a point one unit ahead on the facing side toward the target.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y)).normalized;

            if (攻击间隔 < 攻击间隔_上限)
            {
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }

            // In range, the unit swings when the cooldown is full and otherwise idles, leaving an
            // ongoing attack alone. Out of range, the state is left unchanged.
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

    void 检测目标()
    {
        List<GameObject> 目标 = Find.Get战斗管理器().Obj单位集;

        for (int i = 0; i < 目标.Count; i++)
        {
            Data_单位主属性Dw data1 = 目标[i].GetComponent<Data_单位主属性Dw>();

            if (目标判断(data1) == true)
            {
                Data.当前目标 = 目标[i];
            }
        }
    }

    bool 目标判断(Data_单位主属性Dw data)
    {
        bool result = false;

        if (data.生命值 > 0)
        {
            result = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                result = true;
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

        // Only ground and floating units qualify, so flying units are never chosen.
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            result = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < (Data.视野 + data.x碰撞体积))
        {
            result = true;

            if (Data.当前目标 == null)
            {
                result = true;
            }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    // A different candidate replaces the current target only if the current one is
                    // farther than both radii plus 1. The candidate then wins if it is within
                    // contact distance, or if its distance minus 嘲讽范围 is smaller. For example, a
                    // current target 5 away without taunt loses to a candidate 4 away without
                    // taunt.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            result = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            result = true;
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

        return result;
    }

    void 伤害响应(object[] A)
    {

    }

    void 打击响应(float A)
    {
        // Compares the incoming hit value A with 打击抗性. A value of at least the resistance gives
        // hit, unless a bighit is already playing; at least twice the resistance gives bighit.
        // With resistance 10, an A of 12 gives hit and 25 gives bighit. Clearing 播放动画 makes 动画
        // restart the clip even if the state was already hit.
        if(A >= Data.打击抗性) {
            if (Data.当前动画 != "bighit")
            {
                播放动画 = "";
                Data.当前动画 = "hit";
            }
        }
        if(A >= Data.打击抗性 * 2) {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }

    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The swing uses up the cooldown whether or not it lands.
            攻击间隔 = 0;

            if (Data.当前目标 == null)
            {
                检测目标();
            }

            if (Data.当前目标 != null && Data.生命值 > 0)
            {
                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == true)
                {
                    // Blows reach 1.25 times the start range, so a target that moved during the
                    // windup can still be hit. Knockback and hit value share one roll between 0.75
                    // and 2.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);

                        float buff2 = UnityEngine.Random.Range(0.75f, 2);

                        输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * buff2);

                        输出.输出_状态(Data.当前目标, "受伤", 0.2f);

                        输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);

                        Data.当前目标.SendMessage("打击响应", 打击值 * buff2);
                    }
                }
            }

            // If there is still no target after the swing, the unit returns to stand.
            if (Data.当前目标 == null)
            {
                Data.当前动画 = "stand";
            }
        }
        // The heavy blow doubles both damage values. Its roll of 3 to 4 scales a doubled 击退值, so
        // 击退值 5 with a roll of 3.5 gives a knockback of 35.
        if (obj.name == "BIG_ATTACK")
        {
            攻击间隔 = 0;

            if (Data.当前目标 == null)
            {
                检测目标();
            }

            if (Data.当前目标 != null && Data.生命值 > 0)
            {
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == true)
                    {
                        输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 2, 破甲攻击力 * Data.状态_攻击倍率 * 2, 攻击物理类型, 攻击武器类型);

                        float buff2 = UnityEngine.Random.Range(3f, 4f);

                        输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 2 * buff2);

                        输出.输出_状态(Data.当前目标, "受伤", 0.2f);

                        输出.输出_音效(音效_重击[UnityEngine.Random.Range(0, 音效_重击.Count)]);

                        Data.当前目标.SendMessage("打击响应", 打击值 * buff2);
                    }
                }
            }
        }
        if (obj.name == "ATTACK_END")
        {
            // ATTACK_END and HIT_END both return the unit to stand. DEATH destroys the object,
            // which removes it from the shared list through OnDestroy.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            Destroy(gameObject);
        }
    }
}
