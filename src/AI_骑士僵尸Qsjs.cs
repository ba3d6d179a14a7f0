/*
 * Drives a melee unit the same way as AI_长戟兵僵尸Cjbjs, but its ATTACK frame event strikes 当前目标 and
 * then up to three more nearby enemies. Each physics step clamps health, syncs the DragonBones
 * clip to Data.当前动画, moves by the unit's mode, and starts an attack once cooldown is full in
 * reach. 打击响应 has an empty body, so 打击值 sent by attackers never switches this unit to hit or
 * bighit. The unit joins Obj单位集 on Start, scans it on a staggered timer, and leaves it in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_骑士僵尸Qsjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;              //单位数据
    /// <summary>
    /// Name of the state last handed to DragonBones, compared with Data.当前动画 so a clip fades in
    /// only on a change.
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
    /// Cooldown progress, raised by 攻击 toward 攻击间隔_上限 and reset to 0 by every ATTACK frame event.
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
        // Wraps the offset to 0 after 3, which keeps first delays between 0 and about 3 seconds.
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
        // Removal happens when DEATH's Destroy runs, so other units stop scanning this object.
        战斗管理器.Obj单位集.Remove(gameObject);
    }

    void Update()
    {

    }

    void FixedUpdate()
    {
        // Health is clamped first, so a unit at 0 enters death in this step and skips 行动 and 攻击.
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
                    // Integer Random.Range(0, 1) always returns 0, so every clip name ends in 0,
                    // for example "walk0".
                    选定动画 = Random.Range(0, 1);
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 选定动画, -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "attack")
        {
            // Time scale is re-rolled each step to within ±15% of the global × attack speed.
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
            // The != "death" guard runs this once; the DEATH frame event destroys the object
            // later.
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    private void 行动()
    {
        //根据主属性，调整移速
        Data.Data_Rig.mass = Data.质量;
        // Drag is reset to half the mass every step.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        //被打击时不行动
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //基础行动方式
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // 前进 with no target walks along the sign of 前进方向.
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }

            //检测到目标时的行动方式
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                // Walks only while outside 攻击范围 plus the target's x碰撞体积, the same bound 攻击 uses to
                // stand or attack.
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
                // 坚守 ignores 当前目标 here, and the chase branch skips this mode, so such a unit holds
                // 待命点 and attacks only targets that enter its reach.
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
                // Push scales with mass × drag (0.5 × 质量²), Time.deltaTime and the manager's game
                // speed.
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
                // During an attack, the unit faces the target's side instead of following 移动方向.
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
            // If the target fails 目标判断, it is dropped and a search runs immediately instead of
            // waiting for the timer.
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
                    // Cooldown fills faster with higher global and attack animation speeds, and
                    // only while a valid target exists.
                    攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                }

                //检测目标
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    // Full cooldown in reach starts the attack clip; the hit itself waits for the
                    // ATTACK frame.
                    if (攻击间隔 >= 攻击间隔_上限)
                    {
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "attack";

                        }
                    }
                    else
                    {
                        // While cooling down in reach, the unit stands, but a playing attack is
                        // left to finish.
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
        // Each unit passing 目标判断 becomes 当前目标. Later ones are judged against it, so the last one
        // accepted wins.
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
    /// True only for a live, hostile (or 状态_迷惑 &gt; 0), ground or floating unit other than this
    /// one, within 视野 plus its x碰撞体积. A different candidate must also beat the current target.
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
                // A new candidate is considered only if the current target is farther than both
                // collision sizes plus 1.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    // A candidate inside that contact distance is taken outright.
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        索敌成功 = true;
                    }
                    else
                    {
                        // Distances minus each 嘲讽范围 are compared. Current at 5 with 0 against a
                        // candidate at 6 with 2 gives 4 < 5, so the candidate wins.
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

    /// <summary>
    /// Splash filter: alive, hostile (or this unit confused), not itself, ground or floating, and
    /// within 1.25 × 攻击范围 plus its x碰撞体积. Unlike 目标判断, it ignores 视野 and target priority.
    /// </summary>
    private bool 目标判断_范围(Data_单位主属性Dw data)
    {
        bool 索敌成功 = false;
        if (data != Data.当前目标)
        {
            索敌成功 = true;
        }
        else
        {
            return false;
        }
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

        // Example: 攻击范围 2 and x碰撞体积 0.4 pass below 2.9.
        if (Vector2.Distance(transform.position, data.transform.position) < 攻击范围 * 1.25f + data.x碰撞体积)
        {
            索敌成功 = true;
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
    /// Called through attackers' SendMessage; with an empty body, the 打击值 received changes no state
    /// here.
    /// </summary>
    private void 打击响应(float A)
    {
        //僵尸不会被打硬，但是可能被打飞
    }
    #endregion 信息接收系统

    #region 动画事件响应

    //动画事件响应函数
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        //攻击事件
        if (obj.name == "ATTACK" && Data.生命值 > 0)
        {
            // Sound and the cooldown reset happen on every ATTACK frame while alive, even if
            // nothing is hit.
            输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
            攻击间隔 = 0;
            if (Data.当前目标 != null)
            {
                // Random knockback factor from 0.25 to 4.
                float 击退倍率 = Random.Range(0.25f, 4f);
                // The primary hit uses the looser bound of 1.25 × 攻击范围 plus x碰撞体积 and must still
                // pass 目标判断.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    // Targets with 体型 up to 1 take double damage and 1.5 × the factor for
                    // knockback and 打击值; larger targets take base damage.
                    if (Data.当前目标.GetComponent<Data_单位主属性Dw>().体型 <= 1)
                    {
                        输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 2, 破甲攻击力 * Data.状态_攻击倍率 * 2, 攻击物理类型, 攻击武器类型);
                        击退倍率 *= 1.5f;
                    }
                    else
                    {
                        输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                    }
                    输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 击退倍率);
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    Data.当前目标.SendMessage("打击响应", 打击值 * 击退倍率);
                }
            }

            // Splash pass over every registered unit, using 目标判断_范围 rather than 目标判断.
            List<GameObject> 攻击目标 = Find.Get战斗管理器().Obj单位集;
            // At most three extra units are hit per ATTACK event; the count drops only when a unit
            // is actually struck.
            int 目标数量 = 3;
            for (int i = 0; i < 攻击目标.Count; i++)
            {
                // Each splash target draws its own factor.
                float 击退倍率 = Random.Range(0.25f, 4f);
                Data_单位主属性Dw 目标Data = 攻击目标[i].GetComponent<Data_单位主属性Dw>();
                // Comparing gameObject keeps the primary target from being struck twice.
                if (目标判断_范围(目标Data)&& 目标Data.gameObject != Data.当前目标)
                {
                    // Small splash targets take 1.5× damage and larger ones 0.75×. Knockback and
                    // 打击值 add a further 0.75, so 击退值 10 with a factor of 2 on a small target gives
                    // 10 × 0.75 × 3 = 22.5.
                    if (攻击目标[i].GetComponent<Data_单位主属性Dw>().体型 <= 1)
                    {
                        输出.输出_伤害(攻击目标[i], gameObject, 攻击力 * Data.状态_攻击倍率 * 1.5f, 破甲攻击力 * Data.状态_攻击倍率 * 1.5f, 攻击物理类型, 攻击武器类型);
                        击退倍率 *= 1.5f;
                    }
                    else
                    {
                        输出.输出_伤害(攻击目标[i], gameObject, 攻击力 * Data.状态_攻击倍率 * 0.75f, 破甲攻击力 * Data.状态_攻击倍率 * 0.75f, 攻击物理类型, 攻击武器类型);
                    }
                    输出.输出_击退(攻击目标[i], (攻击目标[i].transform.position - transform.position).normalized, 击退值 * 0.75f * 击退倍率);
                    输出.输出_状态(攻击目标[i], "受伤", 0.2f);
                    攻击目标[i].SendMessage("打击响应", 打击值 * 0.75f * 击退倍率);
                    目标数量--;
                    // Stops scanning after the third splash hit.
                    if(目标数量 <= 0)
                    {
                        break;
                    }
                }
            }
        }

        if (obj.name == "ATTACK_END")
        {
            // Attack and hit clips end in stand, and the next 行动 or 攻击 pass chooses the real
            // state.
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
