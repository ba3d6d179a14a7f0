/*
 * Drives one melee unit every physics step. Each step it clamps Data.生命值, plays the DragonBones
 * clip that matches Data.当前动画, moves the Rigidbody according to Data.单位行动模式, and switches between
 * stand and attack around Data.当前目标. 检测目标 runs on a repeating timer and picks targets from the
 * shared Obj单位集, which each instance joins in Start and leaves in OnDestroy. The state string
 * Data.当前动画 connects the methods: 行动 and 攻击 write it, 动画 turns it into a clip, and the clip's
 * frame events (ATTACK, ATTACK_END, HIT_END, DEATH) deal the damage, end the swing and remove the
 * object.
 */
using DragonBones;
using System.Collections.Generic;
using UnityEngine;

public class AI_普通僵尸Ptjs : MonoBehaviour
{
    /// <summary>
    /// Holds this unit's state (health, faction, current target, state string, speed multipliers)
    /// and the armature and Rigidbody that this script drives.
    /// </summary>
    public Data_单位主属性Dw Data;

    /// <summary>
    /// Last state name handed to the armature. 动画 compares it with Data.当前动画 so a clip starts only
    /// on a change, and 打击响应 clears it to force a restart.
    /// </summary>
    public string 播放动画;
    /// <summary>
    /// One clip is picked at random for each landed hit, so the list needs at least one entry.
    /// </summary>
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    //行动参数
    public float 移动速度 = 0f;
    /// <summary>
    /// Unit vector that 行动 chooses each step; it also decides facing while standing or walking.
    /// </summary>
    public Vector2 移动方向;

    //攻击参数
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力 = 0f;
    public float 破甲攻击力 = 0f;
    public float 攻击间隔_上限 = 0f;
    /// <summary>
    /// Counts up in scaled time towards 攻击间隔_上限. A swing starts only once it is full, and the
    /// ATTACK frame event resets it to 0.
    /// </summary>
    public float 攻击间隔 = 0f;
    /// <summary>
    /// Reach is measured between centres and widened by the target's x碰撞体积.
    /// </summary>
    public float 攻击范围 = 0f;
    public float 击退值 = 0f;
    public float 打击值 = 0f;

    private void Start()
    {
        Data_战斗管理器Zd _data = Find.Get战斗管理器();
        _data.Obj单位集.Add(gameObject);
        // The first scan is delayed by the shared 单位检测时间点. That value is then pushed forward and
        // wraps to 0 once it passes 3, so units spawned together scan on staggered frames.
        InvokeRepeating("检测目标", _data.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        _data.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (_data.单位检测时间点 > 3)
        {
            _data.单位检测时间点 = 0f;
        }
        // Frame events authored in the clips reach 动画事件响应 through this listener.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }

    private void OnDestroy()
    {
        // Removal keeps destroyed units out of every later target scan.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    private void Update()
    {
 
    }

    private void FixedUpdate()
    {
        // Health is clamped and death is set first, so a unit killed this step skips movement and
        // attack below.
        检测生命值();

        动画();

        if (Data.生命值 > 0f)
        {
            // 行动 runs before 攻击. A walk chosen while chasing can therefore be replaced by stand or
            // attack in the same step, after the walk force has already been applied.
            行动();
            攻击();
        }
    }

    void 动画()
    {
        // A clip is faded in only when the state string changes, but the timeScale below is
        // re-rolled every step.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            // The clip name is the state plus a digit. walk and hit draw 0 or 1 (the integer
            // Random.Range excludes its upper bound), giving walk0/walk1 or hit0/hit1; other
            // states use 0, such as attack0.
            int 随机 = 0;
            switch (播放动画)
            {
                case "walk":
                    随机 = UnityEngine.Random.Range(0, 2);
                    break;
                case "hit":
                    随机 = UnityEngine.Random.Range(0, 2);
                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + 随机.ToString(), fadeOutMode:DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (播放动画 == "attack")
        {
            // Fresh 0.85–1.15 factor each step; for example, 全局 1 × 攻击 1.2 gives between 1.02 and
            // 1.38.
            Data.Arm.animation.timeScale =
                Data.动画速度_全局 *
                Data.动画速度_攻击 *
                UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale =
                Data.动画速度_全局 *
                Data.动画速度_移动 *
                UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale =
                Data.动画速度_全局 *
                UnityEngine.Random.Range(0.85f, 1.15f);
        }

    }

    void 检测生命值()
    {
        // Keeps 生命值 within 0..生命值_上限. The first time it reaches 0, the collider is disabled and
        // the state becomes death; the DEATH frame event later destroys the object.
        if (Data.生命值 < 0f)
        {
            Data.生命值 = 0f;
        }

        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        if (Data.生命值 <= 0f)
        {
            if (Data.当前动画 != "death")
            {
                transform.GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }
        }
    }

    void 行动()
    {
        // Mass and drag are refreshed from 质量 every step, with drag at half the mass (质量 4 gives
        // mass 4, drag 2).
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // Nothing moves or turns while a hit or bighit stagger plays; HIT_END returns the state to
        // stand.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // 前进 with no target walks along x in the sign of 前进方向.
                移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                Data.当前动画 = "walk";
            }

            // Every mode except 坚守 chases a target. It walks while the target is farther than 攻击范围
            // plus its x碰撞体积; inside that distance 攻击 sets the state.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null) //追踪
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "walk";
                }
            }

            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // 待命 with no target returns to 待命点 and stands once within 0.1 units, facing 前进方向.
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                    Data.当前动画 = "stand";
                }
            }

            // 坚守 holds 待命点 even when a target exists, so it only fights units that come within
            // reach.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                    Data.当前动画 = "stand";
                }
            }

            if (Data.当前动画 == "walk")
            {
                // Besides deltaTime and game speed, the force scales with mass × drag, which is
                // 0.5 × 质量². For example, 质量 2 gives mass 2, drag 1 and a factor of 2.
                Data.Data_Rig.AddForce(
                    移动方向 * 
                    移动速度 * 
                    Data.动画速度_全局 * 
                    Data.动画速度_移动 * 
                    Data.Data_Rig.mass *
                    Data.Data_Rig.drag *
                    Time.deltaTime * 
                    Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // An x component of 0 counts as facing left.
                if (移动方向.x > 0f)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1f;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = 1f;
                    Data.显示方向 = -1f;
                }
            }

            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {

                // During an attack the unit faces the target's side instead of its movement
                // direction.
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1f;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1f;
                }
            }

        }
    }

    void 攻击()
    {
        if (Data.当前目标 != null)
        {
            if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
            {
                // The target is rechecked each step with the scan rule. A dead, out-of-sight or
                // no-longer-hostile target is dropped and a new scan runs at once.
                if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    Data.当前目标 = null;
                    检测目标();
                    return;
                }
                if (攻击间隔 < 攻击间隔_上限)
                {
                    // With 攻击间隔_上限 1 and both multipliers at 1, the cooldown fills after one
                    // second of game time.
                    攻击间隔 += (Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
                }


                // Example: 攻击范围 1.5 and a target x碰撞体积 of 0.5 start the swing at 2.0 units or
                // closer.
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

    /// <summary>
    /// Walks the whole shared list and assigns each unit that passes 目标判断. Because 当前目标 changes
    /// during the loop, later units are compared against the one just picked, and the last accepted
    /// unit wins.
    /// </summary>
    void 检测目标()
    {
        List<GameObject> obj = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < obj.Count; i++)
        {
            Data_单位主属性Dw _data = obj[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(_data))
            {
                Data.当前目标 = obj[i];
            }
        }

    }

    /// <summary>
    /// Accepts a unit that is alive, hostile (or any other unit while 状态_迷惑 is above 0), not this
    /// unit, of 地面 or 漂浮 collision type, and inside 视野 plus its x碰撞体积.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool _ckeck = false;

        if (data.生命值 > 0)
        {
            _ckeck = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0f)
        {
            if (data != Data)
            {
                _ckeck = true;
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
            _ckeck = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            _ckeck = true;
            if (Data.当前目标 == null)
            {
                _ckeck = true;
            }
            else if (data.gameObject != Data.当前目标) //判断目标
            {
                // A different candidate replaces the current target only when the current one is
                // farther than both x碰撞体积 plus 1. The candidate must then be that close itself, or
                // closer after subtracting 嘲讽范围. Example: current at 6 with 嘲讽范围 0 loses to a
                // candidate at 8 with 嘲讽范围 3, since 5 < 6.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
                {
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)
                    {
                        _ckeck = true;
                    }
                    else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        _ckeck = true;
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

        return _ckeck;

    }

    void 伤害响应(object[] A)
    {

    }

    void 打击响应(float A)
    {
        // The hit value arrives by SendMessage. With 打击抗性 10, A = 15 gives hit, and A = 25 sets
        // hit and then bighit. Clearing 播放动画 makes 动画 restart the clip even when the state name is
        // unchanged.
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit")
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
    
    void 动画事件响应(string type,EventObject obj)
    {
        if (obj.name == "ATTACK") //动作中的对应事件，有需要的话，可添加该行
        {
            // The cooldown restarts on the impact frame whether or not the hit lands.
            攻击间隔 = 0f;
            if (Data.当前目标 != null)
            {
                // Impact allows 1.25× the start reach, so a target that stepped back is still hit.
                // For example, 攻击范围 2 and x碰撞体积 0.5 start the swing at 2.5 and land it under 3.0.
                if (Data.生命值 > 0f && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)

                {
                    if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                    {
                        输出.输出_伤害(
                            Data.当前目标,
                            gameObject,
                            攻击力 * Data.状态_攻击倍率,
                            破甲攻击力 * Data.状态_攻击倍率,
                            攻击物理类型,
                            攻击武器类型);

                        // One random factor from 0.25 to 4 scales both the knockback and the hit
                        // value sent to the target, so the same swing may or may not stagger it.
                        float 击飞 = UnityEngine.Random.Range(0.25f, 4f);

                        输出.输出_击退(
                            Data.当前目标,
                            (Data.当前目标.transform.position - transform.position).normalized,
                            击退值 * 击飞);

                        输出.输出_状态(
                        Data.当前目标,
                        "受伤",
                        0.2f);

                        输出.输出_音效(音效_近战[UnityEngine.Random.Range(0,音效_近战.Count)]);

                        // The target's own 打击响应 compares this value with its 打击抗性.
                        Data.当前目标.SendMessage("打击响应", 打击值 * 击飞);

                        //单次只能一个目标
                        return;
                    }

                }
            }
        }

        if (obj.name == "ATTACK_END") //动作中的对应事件，有需要的话，可添加该行
        {
            // Returning to stand lets 行动 and 攻击 choose the next state on the following step.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END") //动作中的对应事件，有需要的话，可添加该行
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH") //动作中的对应事件，有需要的话，可添加该行
        {
            // OnDestroy then removes the object from Obj单位集.
            Destroy(this.gameObject);
        }
    }



}
