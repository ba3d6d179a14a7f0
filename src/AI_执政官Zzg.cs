/*
 * Runs an AI melee unit that chooses a target, chases it, strikes it and splashes damage onto
 * units around it. Start registers the unit in the battle manager's list and schedules 检测目标 to
 * rescan that list on a staggered repeating timer. FixedUpdate clamps health, keeps the
 * DragonBones animation in step with Data.当前动画 and moves the unit by 单位行动模式. 攻击 then switches to
 * "attack" once the target is in range and the cooldown is full. Damage, knockback, a stretched
 * beam object and splash are applied only on the clip's ATTACK frame event, which also restarts
 * the cooldown. ATTACK_END and HIT_END return to stand, and DEATH destroys the object.
 */
using DragonBones;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * AI_执政官Zzg
 * 执政官·系统
 * 2021-11-18
 */
public class AI_执政官Zzg : MonoBehaviour
{
    #region /数据/
    public Data_单位主属性Dw Data;
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    public GameObject 物体_子弹;

    public string 播放动画;                                 //播放动画缓存，用于防止重复调用动画
    public float 移动速度;
    public Vector2 移动方向;
    public Vector2 目标位置;
    public Vector2 攻击方向;
    public float 目标高度;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;    //需要处死类型
    public 攻击类型_物理类型 攻击物理类型 = 攻击类型_物理类型.魔法;    //需要处死类型
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    #endregion

    #region /生命周期/
    /// <summary>
    /// 生成
    /// </summary>
    private void Start()
    {
        Data_战斗管理器Zd 战斗 = Find.Get战斗管理器();
        战斗.Obj单位集.Add(gameObject);
        // The first scan waits 单位检测时间点 seconds, a shared offset that each new unit advances, so
        // units do not all rescan together. For example, with a frame delta of 0.02 at game speed
        // 1, successive units start at 0, 0.02, 0.04 and so on.
        InvokeRepeating("检测目标", 战斗.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);//循环任务
        战斗.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        // The shared offset wraps to 0 once it passes 3, so start delays stay within about 3
        // seconds.
        if (战斗.单位检测时间点 > 3)
        {
            战斗.单位检测时间点 = 0;
        }
        //绑定播放完成响应
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    /// <summary>
    /// 销毁
    /// </summary>
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    /// <summary>
    /// 每帧响应
    /// </summary>
    void Update()
    {

    }
    /// <summary>
    /// 每固定时间帧响应
    /// </summary>
    void FixedUpdate()
    {
        // Health is checked before animation, so a death set in this step fades in at once.
        // Movement and attacks stop at zero health.
        检测生命值();

        动画();

        //行动
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }
    #endregion

    #region /方法/
    private void 动画()
    {
        //播放动画
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 随机数量 = 0;
            if (播放动画 == "walk")
            {
                随机数量 = UnityEngine.Random.Range(0, 1);//随机动画分支数,随机数最大值=分支数 -1
            }
            Data.Arm.animation.FadeIn(播放动画 + 随机数量.ToString(), -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);//随机获取动画分支
        }

        //攻击速度
        if (播放动画 == "attack" || 播放动画 == "attack_jz")
        {
            // Both attack states use the attack speed factor.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        //移动速度
        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        //通用速度
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    /// <summary>
    /// 检测生命值
    /// </summary>
    private void 检测生命值()
    {
        //生命值管理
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
            //生命值低于0时立刻死亡
            GetComponent<Collider2D>().enabled = false;//关碰撞器
            Data.当前动画 = "death";
            // This death path only plays a sound and does not freeze the game. 音效_死亡 must hold at
            // least one clip.
            输出.输出_音效(音效_死亡[UnityEngine.Random.Range(0, 音效_死亡.Count)]);
        }
    }

    /// <summary>
    /// 行动
    /// </summary>
    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        //是否不与动画冲突
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {

            //除攻击恢复护盾
            if (Data.当前动画 != "attack")
            {
                if (Data.护盾值 < Data.护盾值_上限)
                {
                    // The shield regains 4 per game-second outside attack and hit states, then is
                    // clamped. For example, at a fixed step of 0.02, 9.95 plus 0.08 is cut back to
                    // a cap of 10.
                    Data.护盾值 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度 * 4;//恢复速度
                    if (Data.护盾值 > Data.护盾值_上限)
                    {
                        Data.护盾值 = Data.护盾值_上限;//赋予恢复上限
                    }
                }
            }

            //进攻模式 & 无目标行为
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // The mode branches run in order, and later ones overwrite 移动方向 and the state set
                // by earlier ones. None of them replaces an ongoing attack with walk or stand.
                移动方向 = new Vector2(Data.前进方向, 0).normalized;//向无目标时的方向行进
                Data.当前动画 = "walk";//播放步行
            }
            //获取目标方向
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                // With a target, the direction always points at it. Walking starts only beyond
                // attack range plus the target's collision size; inside that distance, 攻击 chooses
                // between attack and stand.
                移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;

                //如果与目标的距离大于攻击范围则获取目标方向
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "walk";//播放步行
                    }
                }
            }

            //待命模式 & 无目标行为
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // Being within 0.1 of 待命点 counts as arrived. The unit then stands facing 前进方向.
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;//向待命点方向行进，并放弃追击，如果与目标的距离小于攻击范围则继续追击
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;//向无目标时的方向行进
                    Data.当前动画 = "stand";
                }
            }

            //坚守模式
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
            {
                // 坚守 ignores the target for movement and always returns to 待命点 to stand there. 攻击
                // can still start a swing when a target comes into range.
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;//朝待命点方向行进
                    Data.当前动画 = "walk";
                }
                else
                {
                    //无目标待命点的方向行进
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }

            if (Data.当前动画 == "walk")
            {
                // 输入方向转物理力
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            //对向响应
            if ((Data.当前动画 == "stand" || Data.当前动画 == "walk") && 移动方向.x > 0)
            {
                Data.Arm.armature.flipX = false;
                Data.显示方向 = 1;
            }
            else if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                Data.Arm.armature.flipX = true;
                Data.显示方向 = 1;
                Data.显示方向 = -1;
            }
            // During an attack, facing follows the target's x instead of 移动方向. An equal x faces
            // left.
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

    /// <summary>
    /// 攻击 
    /// </summary>
    void 攻击()
    {
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //防御目标判断，如果不是锁定目标而发射的投射物并且已经死亡，则取消
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                // If the current target has died, left 视野 range or is no longer hostile, it is
                // dropped and a rescan runs at once instead of waiting for the timer.
                Data.当前目标 = null;
                检测目标();
                return;
            }

            // 攻击方向 is measured from a point 1 unit ahead along 显示方向. The beam spawns at the same
            // horizontal offset.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y)).normalized;
            //目标点赋值
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            //攻击倒计时
            if (攻击间隔 < 攻击间隔_上限)
            {
                // The cooldown fills faster with higher animation multipliers. For example, global
                // 1 and attack 1.5 at step 0.02 add 0.03 per step, so an upper limit of 1.5 is
                // reached in 50 steps.
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            //设置攻击动画
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // In range with a full cooldown, the state becomes attack, but the hit itself
                // waits for the ATTACK frame event. Out of range, nothing here changes the state,
                // so 行动 keeps walking.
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

    /// <summary>
    /// 检测攻击目标
    /// </summary>
    void 检测目标()
    {
        // Every unit that passes 目标判断 overwrites 当前目标, and later candidates are judged against
        // that newly set target. List order, together with the contact and taunt rules, decides
        // which unit remains.
        List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < 单位集.Count; i++)
        {
            Data_单位主属性Dw 目标属性 = 单位集[i].GetComponent<Data_单位主属性Dw>();

            if (目标判断(目标属性))
            {
                Data.当前目标 = 单位集[i];
            }
        }
    }

    /// <summary>
    /// 目标判断
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        // Each check either returns false at once or sets 通过, so reaching the end means every
        // check passed.
        bool 通过 = false;

        //存活判断 * 必须存活
        if (data.生命值 > 0)
        {
            通过 = true;
        }
        else
        {
            return false;
        }

        //仇恨判断 * 迷惑无法获得仇恨
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            // An enemy camp qualifies, and under 迷惑 any unit qualifies, allies included. This unit
            // itself never does.
            if (data != Data)
            {
                通过 = true;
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

        //攻击目标类型判断
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            通过 = true;
        }
        else
        {
            return false;
        }

        //范围判断
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            通过 = true;

            // A candidate within 视野 plus its own collision size passes outright when there is no
            // current target or when it is the current target.
            if (Data.当前目标 == null)
            {
                通过 = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // A different unit may replace the target only if the current one is farther than
                // both collision sizes plus 1. The candidate then wins if it is within that
                // contact distance or its distance minus 嘲讽范围 is smaller. For example, a current
                // target at 5 with taunt 0 loses to a candidate at 6 with taunt 2, since 4 < 5.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    //优先攻击单体
                    if (Vector2.Distance(transform.position, data.transform.position) <= (Data.x碰撞体积 + data.x碰撞体积 + 1))
                    {
                        通过 = true;
                    }
                    //单体次之，如果距离小于嘲讽范围则优先攻击
                    else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        通过 = true;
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

        return 通过;

    }

    /// <summary>
    /// 目标判断_冲锋范围
    /// </summary>
    bool 目标判断_冲锋范围(Data_单位主属性Dw data)
    {
        // Uses the same hostility and type checks as 目标判断, but measures range from the current
        // target instead of this unit, so Data.当前目标 must be set. It selects splash victims within
        // 0.75 plus this unit's collision size of that target.
        bool 通过 = false;

        // * 必须存活
        if (data.生命值 > 0)
        {
            通过 = true;
        }
        else
        {
            return false;
        }

        //仇恨判断 * 迷惑无法获得仇恨
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                通过 = true;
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

        //攻击目标类型判断
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            通过 = true;
        }
        else
        {
            return false;
        }

        //范围判断
        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 0.75f + Data.x碰撞体积)
        {
            通过 = true;
        }
        else
        {
            return false;
        }

        return 通过;

    }

    private void 伤害响应(object[] A)
    {
        // 1:攻击力,2:攻击物理类型,3:攻击者
    }

    private void 打击响应(float A)
    {
    }

    /// <summary>
    /// 动画播放事件响应
    /// </summary>
    /// <param name="type"></param>
    /// <param name="obj"></param>
    private void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The cooldown restarts when the swing lands, not when the attack state begins.
            攻击间隔 = 0;
            // Hit reach is 1.25 times 攻击范围 plus the target's size. For example, range 2 and size
            // 0.5 allow hits up to 3, beyond the 2.5 needed to start the swing, so a target pushed
            // slightly back is still hit.
            if (Data.当前目标 != null && Data.生命值 > 0 && (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积))
            {
                float 兵种克制判断 = 1;
                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    //兵种克制判断
                    if (Data.当前目标.GetComponent<Data_单位主属性Dw>().类型_生物)
                    {
                        // Targets with 类型_生物 take 1.5 times both damage values.
                        兵种克制判断 = 1.5f;
                    }
                    else
                    {
                        兵种克制判断 = 1;
                    }

                    //普攻输出
                    输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * Data.状态_攻击倍率 * 兵种克制判断, 破甲攻击力 * Data.状态_攻击倍率 * 兵种克制判断, 攻击物理类型, 攻击武器类型);
                    //随机数，改善增加击退值
                    float 随机数_击退 = (float)UnityEngine.Random.Range(0.25f, 4);
                    //击退目标
                    输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - this.transform.position).normalized, 击退值 * 随机数_击退);
                    //加buff当前0.2秒
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    // 音效_近战 must hold at least one clip. The SendMessage that follows passes 打击值
                    // scaled by the same random factor as the knockback. For example, 打击值 5 with
                    // factor 3 sends 15.
                    输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                    //子对象传递
                    Data.当前目标.SendMessage("打击响应", 打击值 * 随机数_击退);
                }

                //子弹333
                GameObject 飞行物 = Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y + Data.高度 + 0.8f), Quaternion.identity);
                // The beam spawns even when the target failed 目标判断. Its y scale is the distance to
                // the target's 高度 point divided by 4, so 8 units gives a scale of 2.
                飞行物.transform.localScale = new Vector2(1, Vector2.Distance(飞行物.transform.position, new Vector2(Data.当前目标.transform.position.x, Data.当前目标.transform.position.y + Data.当前目标.GetComponent<Data_单位主属性Dw>().高度)) / 4);
                飞行物.transform.up = (new Vector3(Data.当前目标.transform.position.x, Data.当前目标.transform.position.y + Data.当前目标.GetComponent<Data_单位主属性Dw>().高度, 0) - 飞行物.transform.position).normalized;
                // Pointing transform.up at the target aims the stretched beam, which is removed
                // after 0.5 seconds.
                Destroy(飞行物, 0.5f);

                //范围单位处理
                List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
                for (int i = 0; i < 单位集.Count; i++)
                {
                    Data_单位主属性Dw 目标属性 = 单位集[i].GetComponent<Data_单位主属性Dw>();
                    // Splash skips the main target and gives every other unit near it 0.6 times
                    // damage, 0.5 times armour-piercing damage, 0.75 times knockback and 0.5 times
                    // strike value. Each victim gets its own random factor.
                    if (目标判断_冲锋范围(目标属性) && 目标属性.gameObject != Data.当前目标)
                    {

                        //兵种克制判断
                        if (目标属性.类型_生物)
                        {
                            兵种克制判断 = 1.5f;
                        }
                        else
                        {
                            兵种克制判断 = 1;
                        }

                        //普攻输出
                        输出.输出_伤害(单位集[i], this.gameObject, 攻击力 * Data.状态_攻击倍率 * 0.6f * 兵种克制判断, 破甲攻击力 * Data.状态_攻击倍率 * 0.5f * 兵种克制判断, 攻击物理类型, 攻击武器类型);
                        //随机数，改善增加击退值
                        float 随机数_击退 = (float)UnityEngine.Random.Range(0.25f, 4);
                        //击退目标
                        输出.输出_击退(单位集[i], (单位集[i].transform.position - this.transform.position).normalized, 击退值 * 0.75f * 随机数_击退);
                        //加buff当前0.2秒
                        输出.输出_状态(单位集[i], "受伤", 0.2f);
                        //子对象传递
                        单位集[i].SendMessage("打击响应", 打击值 * 0.5f * 随机数_击退);
                    }
                }
            }
        }
        if (obj.name == "ATTACK_END")
        {
            // Returning to stand lets 攻击 and 行动 choose the next state. A new swing starts only
            // after the cooldown refills.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // Destroying the object runs OnDestroy, which removes it from the shared unit list.
            Destroy(gameObject);
        }
    }
    #endregion
}
