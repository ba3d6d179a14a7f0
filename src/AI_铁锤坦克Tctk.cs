/*
 * Drives a melee unit that registers itself with the battle manager and runs a target scan on a
 * staggered repeating timer. In each physics step it clamps health, syncs the DragonBones clip to
 * Data.当前动画, and, while alive, moves and then decides whether to attack. Data.当前动画 is the state
 * that movement, attack logic and frame events all write, and 动画 plays it. The damage itself is
 * applied from the ATTACK frame event, which rechecks range and validity, then applies damage,
 * knockback, a status, a hit message and, against mechanical targets, self-healing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DragonBones;

public class AI_铁锤坦克Tctk : MonoBehaviour
{
    /// <summary>
    /// Shared unit state; Start reads Data.Arm at once, so it must be assigned before the object
    /// starts.
    /// </summary>
    public Data_单位主属性Dw Data;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();
    /// <summary>
    /// Effect prefab spawned at the target on each landed swing; its first child is repositioned,
    /// so the prefab needs at least one child.
    /// </summary>
    public GameObject 弹药爆炸;

    //当前动画
    public string 播放动画;

    public float 移动速度; //单位移动速度
    public Vector2 移动方向;


    //攻击参数
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    /// <summary>
    /// The attack timer only advances in 攻击 while a valid target is held, and the ATTACK frame
    /// event resets it.
    /// </summary>
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    void Start()
    {   //初始化
        Data_战斗管理器Zd zhanDou = Find.Get战斗管理器();
        zhanDou.Obj单位集.Add(this.gameObject);
        // The start delay comes from the manager's shared time point, which each new unit pushes
        // forward by one scaled frame and wraps to 0 after 3.
        InvokeRepeating("检测目标", zhanDou.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        zhanDou.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (zhanDou.单位检测时间点 > 3)
        {
            zhanDou.单位检测时间点 = 0;
        }
        // Frame events drive the swing's damage, the end of attack and hit states, and
        // destruction.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }

    void OnDestroy()
    {   //死亡
        // Removes the unit from the list that every scan walks.
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }
    void Update()
    {
    }
    void FixedUpdate()
    {
        // Health is clamped before anything else so a unit at 0 enters death this step and skips
        // movement and attack.
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }
    void 动画()
    {   //龙骨动画
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 随机循环 = 0;
            switch (播放动画)
            {
                case "walk":
                    随机循环 = Random.Range(0, 1);
                    break;
            }
            // The clip name is the state plus a suffix from the integer Random.Range(0, 1), which
            // is 0, so walking plays "walk0".
            Data.Arm.animation.FadeIn(播放动画 + 随机循环.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "attack")
        {
            // Attack playback uses the attack speed multiplier with a 0.85 to 1.15 jitter,
            // rerolled each step.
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
    void 检测生命值()
    {   //检测生命值
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        // Fires once, because the death state blocks repeats; the death sound requires a non-empty
        // 音效_死亡.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            输出.输出_音效(音效_死亡[Random.Range(0, 音效_死亡.Count)]);
            GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    void 行动()
    {
        // Mass and drag are reset from 质量 each step, with drag half the mass.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {   //有目标时的行为
            // With no target in forward mode, the unit walks along 前进方向 on x.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {   //自动进攻模式
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }

            // Any target outside hold mode makes the unit face it and walk in until it is within
            // 攻击范围 plus the target's x碰撞体积; the unit never retreats.
            if(Data.单位行动模式 != 单位属性_行动模式.坚守 &&Data.当前目标 != null)
            {   //单位有敌对目标行动逻辑
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized; //设置移动方向
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "walk";
                }
            }
            // In standby mode with no target, the unit walks to 待命点 and stands there, within 0.1,
            // facing 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {   //单位待命点
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {   //距离大于缓冲距离
                    Vector2 目标方向 = (Data.待命点 - (Vector2)transform.position).normalized; //设置移动方向
                    移动方向 = 目标方向; //设置移动方向
                    Data.当前动画 = "walk"; //设置当前动画
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized; //设置移动方向
                    Data.当前动画 = "stand"; //设置当前动画
                }
            }
            // Hold mode walks back to 待命点 even with a target, unless mid-attack.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
            {   //单位坚守点
                if(Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {   //距离大于缓冲距离
                    Vector2 目标方向 = (Data.待命点 - (Vector2)transform.position).normalized; //设置移动方向
                    移动方向 = 目标方向; //设置移动方向
                    Data.当前动画 = "walk"; //设置当前动画
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized; //设置移动方向
                    Data.当前动画 = "stand"; //设置当前动画
                }
            }
            
            if (Data.当前动画 == "walk")
            {   //移动动画
                // Force scales with the speed multipliers, mass, drag and the scaled frame time.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {   //设置方向
                // Stand and walk face the movement direction, and an x of 0 faces left; during an
                // attack the check below faces the target.
                if (移动方向.x > 0)
                {   //单位朝向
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
    {   //有目标时攻击
        // While hit or bighit, no attack logic runs.
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {   //目标有效
            // A target that fails 目标判断 is dropped and a new scan runs immediately.
            bool 目标有效 = 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()); //判断该对象是否是有效目标
            if (目标有效 == false)
            {   //目标无效，且当前目标不为空，清除单位
                Data.当前目标 = null;
                检测目标();
            }
            else
            {
                // The cooldown only fills while engaged, so each new engagement starts from
                // whatever was left over.
                if (攻击间隔 < 攻击间隔_上限)
                {
                    攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                }
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {   //目标为有效目标，距离小于等于攻击距离

                    if (攻击间隔 >= 攻击间隔_上限)
                    {   //攻击间隔到达上限
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "attack";
                        }
                    }
                    else
                    {
                        // A cooling-down unit in range is forced to stand unless already standing
                        // or attacking; that can override walk.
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
    {   //每秒检测周围目标
        // Units are tested in list order, and each pass sets the target, so the last candidate
        // that passes, judged against the previous winner, is kept.
        List<GameObject> 全体目标 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < 全体目标.Count; i++)
        {
            Data_单位主属性Dw 目标 = 全体目标[i].GetComponent<Data_单位主属性Dw>();
            bool 目标有效 = 目标判断(目标);
            if (目标有效 == true)
            {   //找到有效目标
                Data.当前目标 = 全体目标[i];
            }
        }
    }

    /// <summary>
    /// Same rule chain as a scan filter: alive, hostile or self-confused but not self, within sight
    /// plus size, and switch only away from a target out of contact or toward a lower
    /// distance-minus-嘲讽范围 score.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool test = false;
        if (data.生命值 > 0)
        {   //目标生命值 > 0
            test = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {   //目标阵营不是自己的阵营，或者有迷惑状态
            if (data != Data)
            {   //目标不是自己
                test = true;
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
        // Only ground and floating units qualify, so flying units are never chosen or kept as
        // targets.
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {   //地面路障
            test = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            test = true;
            if (Data.当前目标 == null)
            {
                test = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // A target within contact range, meaning both sizes plus 1, cannot be replaced.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        test = true;
                    }
                    else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        test = true;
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
        return test;
    }

    /// <summary>
    /// Receives the damage message by name; this unit takes no extra action on it.
    /// </summary>
    void 伤害响应(object[] A)
    {   //伤害响应
    }

    /// <summary>
    /// Receives hit strength by message name; nothing here moves this unit into hit or bighit.
    /// </summary>
    void 打击响应(float A)
    {   //打击响应
    }

    void 动画事件响应(string type, EventObject obj)
    {   //动画事件
        if (obj.name == "ATTACK")
        {   //射击效果
            // The cooldown resets at the swing's frame even if every check below fails and no
            // damage lands.
            攻击间隔 = 0; //重设攻击间隔
            if(Data.当前目标 != null)
            {   //有目标
                if(Data.生命值 > 0)
                {   //自己存活
                    // The hit zone is 25 percent longer than the range that started the swing,
                    // plus the target's size; for example, a 攻击范围 of 2 and size 1 gives 3.5.
                    if(Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {   //进入攻击范围
                        if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                        {   //有效目标
                            GameObject 特效_弹药爆炸 = Instantiate(弹药爆炸, Data.当前目标.transform.position, Quaternion.identity);
                            // The effect's first child is raised 1 unit and spun to a random
                            // angle.
                            特效_弹药爆炸.transform.GetChild(0).transform.position += new Vector3(0, 1, 0);
                            特效_弹药爆炸.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 1) * Random.Range(0, 360));
                            // Against a mechanical target, 输出_治疗 is called with this unit as both
                            // arguments and an amount of 15.
                            if(Data.当前目标.GetComponent<Data_单位主属性Dw>().类型_机械== true)
                            {
                                输出.输出_治疗(gameObject, gameObject, 15);
                            }

                            // Mechanical targets with 体型 above 1 take double damage and double
                            // armour-piercing damage.
                            if (Data.当前目标.GetComponent<Data_单位主属性Dw>().类型_机械 == true && Data.当前目标.GetComponent<Data_单位主属性Dw>().体型 > 1)
                            {   //目标是机械单位，且体型大于1
                                输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 2, 破甲攻击力 * Data.状态_攻击倍率 * 2, 攻击物理类型, 攻击武器类型);
                            }
                            else
                            {
                                输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                            }
                            // One roll from 0.25 to 4 scales both knockback and hit strength. For
                            // example, 打击值 10 with a roll of 2.5 sends 25, which reaches bighit on
                            // a receiver whose 打击抗性 is 12.5 or less.
                            float 打击倍率 = Random.Range(0.25f, 4f);
                            输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 打击倍率);
                            输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                            输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
                            // The receiver's 打击响应 is found by name through SendMessage, so
                            // renaming it on any unit type breaks this link.
                            Data.当前目标.SendMessage("打击响应", 打击值 * 打击倍率);
                        }
                    }
                }
            }
        }
        if (obj.name == "ATTACK_END")
        {   //攻击结束
            // Ending an attack or a hit returns to stand, which lets 行动 and 攻击 choose the next
            // state.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {   //受击结束
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {   //死亡
            // The death clip's DEATH event removes the object, and OnDestroy unregisters it.
            Destroy(gameObject);
        }
    }
}
