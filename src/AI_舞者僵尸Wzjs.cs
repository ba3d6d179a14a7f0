/*
 * Runs one melee unit's behaviour for a battle. On start it registers in the 战斗管理器 unit list and
 * schedules repeated 检测目标 scans. Each FixedUpdate clamps health, syncs the DragonBones animation
 * to Data.当前动画, and, while alive, moves and chooses whether to attack. Data.当前动画 acts as the state
 * shared by every method: movement, attack and hit logic write it, and 动画 plays it. Damage is
 * dealt only when the attack animation fires its "ATTACK" frame event.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_舞者僵尸Wzjs : MonoBehaviour
{
    /// <summary>
    /// Shared unit state; other scripts read and write the same component.
    /// </summary>
    public Data_单位主属性Dw Data;
    /// <summary>
    /// Last animation faded in. 打击响应 blanks it so a repeated hit animation restarts.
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
    /// Cooldown counter. It climbs toward 攻击间隔_上限 in 攻击 and resets to 0 on the "ATTACK" frame
    /// event.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    /// <summary>
    /// Needs at least one clip when a hit lands: Random.Range(0, 0) gives 0, and indexing an empty
    /// list throws.
    /// </summary>
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    // Start is called before the first frame update
    void Start()
    {
        Data_战斗管理器Zd xx = Find.Get战斗管理器();
        xx.Obj单位集.Add(gameObject);

        // Each unit's first scan is delayed by the shared 单位检测时间点, so units that start on the same
        // frame do not all scan together.
        InvokeRepeating("检测目标", xx.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        // Advances the shared offset for the next unit and wraps it to 0 once it passes 3 seconds.
        xx.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (xx.单位检测时间点 > 3)
        {
            xx.单位检测时间点 = 0;
        }

        // Without this subscription no damage, cooldown reset or return to "stand" ever happens.
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }

    void OnDestroy()
    {
        // Unregisters so other units' scans stop finding this object.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void FixedUpdate()
    {
        // Health is checked first so a lethal hit switches to "death" before the alive test skips
        // movement.
        检测生命值();
        动画();
        if (Data.生命值 > 0 )
        {
            行动();
            攻击();
        }
    }

    void 动画()
    {
        // FadeIn runs only when the state changes. The clip name is the state plus 序号, so "walk"
        // fades in "walk0" and "attack" fades in "attack0".
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;

            int 序号 = 0;
            switch (播放动画)
            {
                case "walk":
                    序号 = Random.Range(0, 1);
                    break;
                default:
                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + 序号.ToString());
        }

        if(播放动画 == "attack")
        {
            // The speed is re-randomized every step. With 全局 1 and 攻击 1.2, for example, it varies
            // between about 1.02 and 1.38.
            Data.Arm.animation.timeScale = (Data.动画速度_全局 * Data.动画速度_攻击) * Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = (Data.动画速度_全局 * Data.动画速度_移动) * Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit" || 播放动画 == "redy")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range(0.85f, 1.15f);
        }
    }

    void 检测生命值()
    {
        // Keeps 生命值 within 0..生命值_上限.
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }

        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        // Runs only once, because after this 当前动画 is "death". The "DEATH" frame event later
        // destroys the object.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is always half the mass; 质量 4 gives drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // While in "hit" or "bighit", the unit makes no movement decisions until the "HIT_END"
        // event.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "redy")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }

            // Later blocks in this method overwrite 移动方向 and 当前动画 set by earlier ones, so their
            // order matters.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 && Data.当前动画 != "attack" && Data.当前动画 != "redy")
                {
                    Data.当前动画 = "walk";
                }
            }

            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "redy")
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

            // 坚守 ignores any target and only returns to 待命点, treating 0.1 units as arrived.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "redy")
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
                // The force is multiplied by mass and drag and scaled by frame time and game
                // speed.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime* Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "redy")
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
                    Data.显示方向 = 1;
                    Data.显示方向 = -1;
                }
            }

            // During an attack the unit faces its target instead of its move direction.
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
    void 攻击()
    {
        if(Data.当前目标!=null && Data.当前动画 != "hit" && Data.当前动画 != "bighit" && Data.当前动画 != "redy")
        {
            // A target that no longer qualifies is dropped and a new scan runs at once.
            if(!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }

            if(攻击间隔< 攻击间隔_上限)
            {
                // With 上限 1 and all speed factors at 1, the attack is ready after about one
                // second.
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }

            // Outside the range nothing is set here, so 行动 keeps walking the unit in.
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if(攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else
                {
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "redy")
                    {
                        Data.当前动画 = "stand";
                    }
                }

                
            }
        }
    }

    void 检测目标()
    {
        List<GameObject> 目标列表 = Find.Get战斗管理器().Obj单位集;
        // Every qualifying unit overwrites 当前目标, so the last one in the list that passes wins.
        for (int i = 0; i < 目标列表.Count; i++)
        {
            Data_单位主属性Dw 目标数据 = 目标列表[i].GetComponent<Data_单位主属性Dw>();

            if (目标判断(目标数据))
            {
                Data.当前目标 = 目标列表[i];
            }
        }
    }

    /// <summary>
    /// Returns true for a living unit of another camp, or any unit other than self while 状态_迷惑 &gt;
    /// 0. It must also be 地面 or 漂浮 and lie within 视野 plus its x碰撞体积. A different candidate replaces
    /// an existing target only when that target is more than both sizes + 1 away.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 开关 = false;

        if (data.生命值 > 0)
        {
            开关 = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                开关 = true;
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
            开关 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            开关 = true;
            if(Data.当前目标 == null)
            {
                开关 = true;
            }
            else
            {
                // The current target itself passes if the earlier checks hold.
                if (data.gameObject == Data.当前目标)
                {
                }
                else
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            开关 = true;
                        }
                        else
                        {
                            // Distances are reduced by 嘲讽范围. A candidate 5 away with 嘲讽范围 2 scores
                            // 3 and beats a target 4 away with 嘲讽范围 0.
                            if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                            {
                                开关 = true;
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

        return 开关;
    }

    void 伤害响应(object[] A)
    {
    }

    /// <summary>
    /// Called through SendMessage. With 打击抗性 10, a value of 15 gives "hit" and 25 gives "bighit";
    /// "redy" blocks both.
    /// </summary>
    void 打击响应(float A)
    {
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit" && Data.当前动画 != "redy")
        {
            播放动画 = "";
            Data.当前动画 = "hit";
        }

        if (A >= Data.打击抗性 * 2 && Data.当前动画 != "redy")
        {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0;
            
            if (Data.当前目标 != null)
            {
                // The range check adds 25% leeway over 攻击范围 and re-checks the target.
                if (Data.生命值>0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围*1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    输出.输出_伤害(Data.当前目标, gameObject, 攻击力*Data.状态_攻击倍率, 破甲攻击力*Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                    // The same random 系数 scales both knockback and the 打击值 sent to the target.
                    float 系数 = Random.Range(0.25f, 4f);
                    输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 系数);
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
                    Data.当前目标.SendMessage("打击响应", 打击值 * 系数);
                }
            }

        }
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "REDY")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // Destroying the object triggers OnDestroy, which removes it from the unit list.
            Destroy(gameObject);
        }
    }
}
