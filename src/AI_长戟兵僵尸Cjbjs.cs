/*
 * Drives one melee unit each physics step: it clamps health and enters death, plays the
 * DragonBones clip named by Data.当前动画, moves according to the unit's mode, and starts an attack
 * once cooldown is full and a target is in reach. Data.当前动画 is the shared state: 行动, 攻击, 打击响应 and
 * the animation frame events all write it, and 动画 plays whatever it holds. Damage lands only in
 * the ATTACK frame event, which also resets cooldown. ATTACK_END and HIT_END return the unit to
 * stand, and DEATH destroys it. The unit joins the battle manager's Obj单位集 on Start, scans it on a
 * staggered timer, and leaves it in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_长戟兵僵尸Cjbjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;              //单位数据
    /// <summary>
    /// Name of the state last handed to DragonBones. 动画 compares it with Data.当前动画 so a clip fades
    /// in only when the state changes, and 打击响应 blanks it to force a replay.
    /// </summary>
    public string 播放动画;                         //播放动画

    public float 移动速度;                       //移动速度

    public Vector2 移动方向;                         //移动方向

    public List<AudioClip> 音效_近战 = new List<AudioClip>();       //近战音效

    //基础属性
    public 攻击类型_武器类型 攻击武器类型;      //近战/远程/魔法
    public 攻击类型_物理类型 攻击物理类型;      //物理/贯穿
    public float 攻击力;                    //攻击力
    public float 破甲攻击力;                //破甲攻击力
    public float 攻击间隔_上限;             //攻击间隔上限
    /// <summary>
    /// Cooldown progress. 攻击 raises it toward 攻击间隔_上限 and the ATTACK event resets it to 0; an
    /// attack can start only once it reaches the cap.
    /// </summary>
    public float 攻击间隔;                  //当前攻击间隔
    public float 攻击范围;                  //攻击范围
    public float 击退值;                    //击退值
    public float 打击值;                    //打击值，影响敌人僵直

    void Start()
    {
        //添加到战斗管理器内
        Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();
        战斗管理器.Obj单位集.Add(gameObject);

        //定时检测目标
        InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        // The offset wraps to 0 once it passes 3, which keeps the first delay between 0 and about
        // 3 seconds.
        if (战斗管理器.单位检测时间点 > 3)
        {
            战斗管理器.单位检测时间点 = 0;
        }

        //获取动画事件
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }

    void OnDestroy()
    {
        //从战斗管理器内移除
        Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();
        // DEATH's Destroy ends up here. Removing the object keeps other units' 检测目标 from reading a
        // destroyed unit.
        战斗管理器.Obj单位集.Remove(gameObject);
    }

    void Update()
    {

    }

    void FixedUpdate()
    {
        // Health is checked first, so a unit that drops to 0 switches to death in the same step
        // and skips 行动 and 攻击.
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
            int 选定动画 = 0;
            switch (播放动画)
            {
                case "walk":
                    // Integer Random.Range excludes its upper bound, so walk, attack and hit pick
                    // variant 0 or 1, for example "attack1". Every other state uses suffix 0, as
                    // in "stand0".
                    选定动画 = Random.Range(0, 2);
                    break;
                case "attack":
                    选定动画 = Random.Range(0, 2);
                    break;
                case "hit":
                    选定动画 = Random.Range(0, 2);
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 选定动画, -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "attack")
        {
            // Time scale is re-rolled every step to within ±15% of the speed product. For example,
            // 1 × 1.2 gives a value from 1.02 to 1.38.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range(0.85f, 1.15f);
        }
    }

    private void 检测生命值()
    {
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // The != "death" check runs this only once. The object itself is destroyed later by
            // the DEATH frame event.
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    private void 行动()
    {
        //根据主属性，调整移速
        Data.Data_Rig.mass = Data.质量;
        // Mass and drag are reread from Data every step, so a change to 质量 takes effect at once.
        // Drag is always half the mass.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        //被打击时不行动
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //基础行动方式
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // 前进 mode with no target walks along 前进方向. Normalizing keeps only the sign, so a
                // nonzero value gives an x of 1 or -1.
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }

            //检测到目标时的行动方式
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                // Every mode except 坚守 turns toward a target, even during an attack, but it only
                // starts walking when out of reach.
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                // Reach is 攻击范围 plus the target's x碰撞体积, the same bound 攻击 uses. Inside it, 攻击
                // sets the state to stand or attack.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "walk";
                }
            }

            //待命模式下没有目标时的行动方式
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // Within 0.1 of 待命点 counts as arrived; the unit then stands facing 前进方向.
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

            //坚守模式下没有目标时的行动方式
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
            {
                // 坚守 ignores 当前目标 here and always returns to or stands at 待命点. Because the chase
                // branch excludes this mode, such a unit attacks only targets that enter its
                // reach.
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

            //移动时播放移动动画
            if (Data.当前动画 == "walk")
            {
                // Force is multiplied by both mass and drag, so heavier units get more push.
                // Time.deltaTime and the manager's game speed scale it per step.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            //方向调整
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // An x of exactly 0 falls into the flipped, left-facing branch.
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
                // While attacking, the unit faces the target's side instead of following 移动方向.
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

    private void 攻击()
    {
        //有攻击目标
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // If the target fails 目标判断 (dead, same 阵营, or out of 视野), it is dropped and a new
            // search runs at once instead of waiting for the timer.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
            }
            else
            {
                //冷却
                if (攻击间隔 < 攻击间隔_上限)
                {
                    // Cooldown fills at the global × attack animation speed, so a faster attack
                    // animation also shortens the wait. It fills only while a valid target exists.
                    攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                }

                //检测目标
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    // Reach plus full cooldown starts the attack clip; damage waits for that
                    // clip's ATTACK frame.
                    if (攻击间隔 >= 攻击间隔_上限)
                    {
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "attack";

                        }
                    }
                    else
                    {
                        // In reach but still cooling down, the unit stands, while an attack
                        // already playing is left to finish.
                        if (Data.当前动画 != "stand" && Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "stand";
                        }
                    }
                }
            }
        }
    }

    private void 检测目标()
    {
        // Every unit that passes 目标判断 becomes 当前目标. Later units are judged against that new
        // target, so the last one accepted wins.
        List<GameObject> 攻击目标 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < 攻击目标.Count; i++)
        {
            Data_单位主属性Dw 目标Data = 攻击目标[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(目标Data))
            {
                Data.当前目标 = 攻击目标[i];
            }
        }
    }

    /// <summary>
    /// Returns true only if the candidate is alive, is on another 阵营 (or this unit has 状态_迷惑 &gt;
    /// 0), is not this unit, is ground or floating, and lies within 视野 plus its x碰撞体积. The current
    /// target passes on these tests alone.
    /// </summary>
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool 索敌成功 = false;
        if (data.生命值 > 0)
        {
            索敌成功 = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                索敌成功 = true;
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
            索敌成功 = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            索敌成功 = true;
            if (Data.当前目标 == null)
            {
                索敌成功 = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // A different candidate can replace the current target only if the current one is
                // farther away than both collision sizes plus 1.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        索敌成功 = true;
                    }
                    else
                    {
                        // Otherwise, each distance is reduced by its 嘲讽范围 before comparing. With
                        // the current target at 5 with 0, and a candidate at 6 with 2, the
                        // candidate wins because 4 < 5.
                        if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            索敌成功 = true;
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
        else
        {
            return false;
        }
        return 索敌成功;
    }

    #region 信息接收系统

    private void 伤害响应(object[] A)
    {

    }

    /// <summary>
    /// Called by an attacker's SendMessage. With 打击抗性 10, a value of 15 gives hit and 25 gives
    /// bighit; a bighit that is playing is not downgraded to hit.
    /// </summary>
    private void 打击响应(float A)
    {
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit")
        {
            // Clearing 播放动画 makes 动画 fade the clip in again even when the state was already hit.
            播放动画 = "";
            Data.当前动画 = "hit";
        }
        if (A >= Data.打击抗性 * 2)
        {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }
    #endregion 信息接收系统

    #region 动画事件响应

    //动画事件响应函数
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        //攻击事件
        if (obj.name == "ATTACK")
        {
            // Cooldown restarts at the hit frame even if the strike misses.
            攻击间隔 = 0;
            // The strike lands within 1.25 × 攻击范围 plus the target's x碰撞体积. For example, range 2
            // and size 0.5 give 3, a looser bound than the 2.5 needed to start the swing.
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                float 击退加成 = 1;
                // Targets with 体型 above 1 get double 破甲攻击力, knockback and 打击值, while 攻击力 is
                // unchanged.
                if (Data.当前目标.GetComponent<Data_单位主属性Dw>().体型 > 1)
                {
                    击退加成 = 2;
                }
                输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率 * 击退加成, 攻击物理类型, 攻击武器类型);
                // One factor from 0.8 to 3 scales both the knockback and the 打击值 sent, so a strong
                // shove also staggers harder.
                float 击退倍率 = Random.Range(0.8f, 3f);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 击退倍率 * 击退加成);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                // 音效_近战 must hold at least one clip.
                输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应", 打击值 * 击退倍率 * 击退加成);
            }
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
            // Destroy leads to OnDestroy, which removes the unit from Obj单位集.
            Destroy(gameObject);
        }
    }

    #endregion 动画事件响应

}
