/*
 * Drives one melee unit through a string state kept in Data.当前动画; this script sets it to stand,
 * walk, attack, hit, bighit or death. Start adds the unit to the battle manager's shared unit list
 * and schedules repeated target scans. Each FixedUpdate clamps health and syncs the DragonBones
 * clip to the state. While the unit is alive, it then applies movement force and advances the
 * attack cooldown. Damage is dealt when the attack clip fires its ATTACK frame event, and end
 * events return the unit to stand.
 */
using UnityEngine;
using System.Collections.Generic;
using DragonBones;

public class AI_迷你皮卡Mnpk : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    /// <summary>
    /// Last state handed to the animator. A new clip is faded in only when this differs from
    /// Data.当前动画, so setting it to an empty string forces the same state's clip to restart.
    /// </summary>
    public string 播放动画;

    public float 移动速度;
    public Vector2 移动方向;
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public List<AudioClip> 音效_准备攻击 = new List<AudioClip>();
    public List<AudioClip> 音效_步 = new List<AudioClip>();

    /// <summary>
    /// The shared 单位检测时间点 is used as this unit's first scan delay, then advanced and wrapped to 0
    /// once it passes 3 seconds, so units spawned together start scanning at staggered times.
    /// </summary>
    void Start()
    {
        Data_战斗管理器Zd Drivder = Find.Get战斗管理器();
        Drivder.Obj单位集.Add(this.gameObject);
        InvokeRepeating("检测目标", Drivder.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        Drivder.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (Drivder.单位检测时间点 > 3)
        {
            Drivder.单位检测时间点 = 0;
        }
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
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
            播放动画 = Data.当前动画;
            int 次 = 0;
            switch (播放动画)
            {
                case ("walk"):
                    {
                        // The integer Random.Range excludes its upper bound, so this yields 0 and
                        // every clip is looked up with a 0 suffix, e.g. walk plays walk0 and
                        // attack plays attack0.
                        次 = UnityEngine.Random.Range(0, 1);
                        break;
                    }
            }
            Data.Arm.animation.FadeIn(播放动画 + 次, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "attack")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if ((播放动画 == "stand") || (播放动画 == "walk"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if ((播放动画 == "death") || (播放动画 == "hit") || (播放动画 == "bighit"))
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
        // The collider is disabled only once, on entering death; the DEATH frame event destroys
        // the object later.
        if ((Data.生命值 <= 0) && (Data.当前动画 != "death"))
        {
            this.transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    /// <summary>
    /// Later mode blocks overwrite earlier ones within the same step, so 坚守 walks back to 待命点 even
    /// while a target is held unless attacking. In hit or bighit no block runs and no force is
    /// added.
    /// </summary>
    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if ((Data.当前动画 != "hit") && (Data.当前动画 != "bighit"))
        {
            if ((Data.单位行动模式 == 单位属性_行动模式.前进) && (Data.当前目标 == null) && (Data.当前动画 != "attack"))
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }
            if ((Data.单位行动模式 != 单位属性_行动模式.坚守) && (Data.当前目标 != null))
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;

                if ((Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) && (Data.当前动画 != "attack"))
                {
                    Data.当前动画 = "walk";
                }
            }
            if ((Data.单位行动模式 == 单位属性_行动模式.待命) && (Data.当前目标 == null) && (Data.当前动画 != "attack"))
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
            if ((Data.单位行动模式 == 单位属性_行动模式.坚守) && (Data.当前动画 != "attack"))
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
                // The push is multiplied by both mass and drag. With speed 1, 质量 4 (drag 2), all
                // speed factors 1 and a 0.02 step, each step adds a force of 1 × 4 × 2 × 0.02 =
                // 0.16.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if ((Data.当前动画 == "stand") || (Data.当前动画 == "walk"))
            {
                // An x of exactly 0 falls into the else branch and flips the sprite; 显示方向 ends as
                // 1 unflipped and -1 flipped.
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false; Data.显示方向 = 1; 
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true; Data.显示方向 = 1; 
                    Data.显示方向 = -1;
                }
            }
            if ((Data.当前目标 != null) && (Data.当前动画 == "attack"))
            {
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false; Data.显示方向 = 1; 
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true; Data.显示方向 = 1; 
                    Data.显示方向 = -1;
                }
            }
        }
    }

    /// <summary>
    /// A held target that fails 目标判断 is dropped and a rescan runs at once, instead of waiting for
    /// the next scheduled call.
    /// </summary>
    void 攻击()
    {
        if ((Data.当前目标 != null) && (Data.当前动画 != "hit") && (Data.当前动画 != "bighit"))
        {
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                检测目标();
            }
            else
            {
                if (攻击间隔 < 攻击间隔_上限)
                {
                    攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                }
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= (攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积))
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
                        if ((Data.当前动画 != "stand") && (Data.当前动画 != "attack"))
                        {
                            Data.当前动画 = "stand";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every unit that passes 目标判断 overwrites 当前目标. Because 目标判断 compares each candidate against
    /// the target chosen so far, a later entry replaces it only by beating it in that comparison.
    /// </summary>
    void 检测目标()
    {
        List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
        for (int 序 = 0; 序 < 单位集.Count; 序++)
        {
            Data_单位主属性Dw 单位 = 单位集[序].GetComponent<Data_单位主属性Dw>();
            if (目标判断(单位))
            {
                Data.当前目标 = 单位集[序];
            }
        }
    }

    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 可以 = false;
        if (data.生命值 > 0)
        {
            可以 = true;
        }
        else { return false; }
        if ((data.阵营 != Data.阵营) || (Data.状态_迷惑 > 0))
        {
            if (data != Data)
            {
                可以 = true;
            }
            else { return false; }
        }
        else { return false; }
        if ((data.单位碰撞类型 == 单位属性_碰撞类型.地面) || (data.单位碰撞类型 == 单位属性_碰撞类型.漂浮))
        {
            可以 = true;
        }
        else { return false; }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            可以 = true;
            if (Data.当前目标 == null)
            {
                可以 = true;
            }
            else
            {
                // A different candidate is refused while the current target is within both 碰撞体积
                // plus 1. Otherwise a candidate that close wins, or else the one with the smaller
                // distance minus 嘲讽范围. For example, a target at 6 with 嘲讽范围 0 loses to a candidate
                // at 8 with 嘲讽范围 3, since 5 < 6.
                if (data.gameObject != Data.当前目标)
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            可以 = true;
                        }
                        else
                        {
                            if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                            {
                                可以 = true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else { return false; }
                }
            }
        }
        else { return false; }
        return 可以;
    }

    void 伤害响应(object[] A)
    {
    }

    /// <summary>
    /// Stagger of at least 打击抗性 starts hit unless the unit is already in bighit, and stagger of at
    /// least twice that ends as bighit. With 打击抗性 10, a value of 12 gives hit and 25 gives bighit.
    /// Clearing 播放动画 restarts the clip even when the state is unchanged.
    /// </summary>
    void 打击响应(float A)
    {
        if ((A >= Data.打击抗性) && (Data.当前动画 != "bighit"))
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

    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The cooldown restarts on every ATTACK event, whether or not the hit lands.
            攻击间隔 = 0;
            // The reach here is 1.25 times 攻击范围, so a target that stepped back slightly during the
            // wind-up is still struck.
            if ((Data.当前目标 != null) && (Data.生命值 > 0) && (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) &&
                (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>())))
            {
                输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                // One random factor from 0.25 to 4 scales both knockback and stagger, so with 击退值
                // 2 the knockback ranges from 0.5 to 8.
                float 距离 = Random.Range(0.25f, 4);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 距离);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                // Each sound list needs at least one clip, because index 0 is read even when Count
                // is 0.
                输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应", 打击值 * 距离);
            }
        }
        if (obj.name == "ATTACK_REDY")
        {
            输出.输出_音效(音效_准备攻击[UnityEngine.Random.Range(0, 音效_准备攻击.Count)]);
        }
        if (obj.name == "B")
        {
            输出.输出_音效(音效_步[UnityEngine.Random.Range(0, 音效_步.Count)]);
        }
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // Destroying the object triggers OnDestroy, which takes it out of the shared unit
            // list.
            Destroy(this.gameObject);
        }
    }


}
