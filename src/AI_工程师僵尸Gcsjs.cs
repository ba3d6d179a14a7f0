/*
 * Runs one engineer unit on each physics step, using the same Data.当前动画 state string as the other
 * unit scripts. It has two timed actions: a ranged shot ("attack") and a spell ("spell") that
 * spawns a 物体_牌子 unit beside it. 攻击 fills both timers and chooses the state, but the projectile
 * and the spawned unit are only created when the animation reaches its ATTACK or SPELL frame
 * event, which also resets that timer. The *_END events return the unit to "stand" so that 攻击 and
 * 行动 can choose again. The unit registers in the shared Obj单位集, scans on a staggered repeating
 * schedule, and can also target flying units.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_工程师僵尸Gcsjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    public List<AudioClip> 音效_施法 = new List<AudioClip>();

    public GameObject 物体_子弹;

    public GameObject 物体_牌子;

    public string 播放动画;

    public float 移动速度;

    public Vector2 移动方向;

    public Vector2 目标位置;

    public Vector2 攻击方向;

    public float 目标高度;

    public 攻击类型_武器类型 攻击武器类型 =
        攻击类型_武器类型.投射物;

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

    private void Start()
    {
        Data_战斗管理器Zd data_战斗管理器Zd = Find.Get战斗管理器();
        data_战斗管理器Zd.Obj单位集.Add(gameObject);
        // The first scan is delayed by the shared 单位检测时间点, which then advances and wraps past 3 s.
        // This spreads the scans of units spawned together across different frames.
        InvokeRepeating("检测目标", data_战斗管理器Zd.单位检测时间点, Find.Get战斗管理器().
            单位检测时间间隔);

        data_战斗管理器Zd.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

        if (data_战斗管理器Zd.单位检测时间点 > 3f)
        {
            data_战斗管理器Zd.单位检测时间点 = 0f;
        }

        // Frame events drive the shots, the spell, the returns to "stand" and destruction on
        // death.
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }

    private void OnDestroy()
    {
        // Unregistering stops other units' scans from calling GetComponent on this destroyed
        // object.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        检测生命值();
        动画();
        // Dead units still animate, so the death clip can reach its DEATH event.
        if (Data.生命值 > 0f)
        {
            行动();
            攻击();
        }
    }

    private void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int num = 0;
            string text = 播放动画;
            if (text == "walk")
            {
                // Random.Range(0, 1) over integers always returns 0, so walking always plays
                // "walk0".
                num = UnityEngine.Random.Range(0, 1);
            }

            // FadeIn runs only when the state changes; 打击响应 clears 播放动画 to replay a hit.
            Data.Arm.animation.FadeIn(播放动画 + num, -1f, -1, 0, null,
                DragonBones.AnimationFadeOutMode.
                    SameLayerAndGroup);
        }

        if (播放动画 == "attack")
        {
            // ±15% jitter is applied to the animation speed on every step.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.
                                           动画速度_攻击 * Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.
                                           动画速度_移动 * Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale =
                Data.动画速度_全局 * Random.Range(0.85f, 1.15f);
        }
    }

    /// <summary>
    /// Keeps health within [0, 生命值_上限]. At zero it disables the collider and enters "death" once.
    /// </summary>
    private void 检测生命值()
    {
        if (Data.生命值 < 0f)
        {
            Data.生命值 = 0f;
        }

        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        if (Data.生命值 <= 0f && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    private void 行动()
    {
        // Mass and drag are refreshed each step, with drag at half the mass.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Every movement block skips "attack" and "spell", so walking never cuts off an action
            // animation before its END event.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "spell")
            {
                移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                Data.当前动画 = "walk";
            }

            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Vector2)(Data.当前目标.transform.position - transform.position)
                    .normalized;
                // Chasing stops at 攻击范围 + the target's size, the same limit 攻击 uses to start
                // shooting. That way the unit halts exactly where it can fire.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) >
                    攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 &&
                    Data.当前动画 != "attack" && Data.当前动画 != "spell")
                {
                    Data.当前动画 = "walk";
                }
            }

            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null
                && Data.当前动画 != "attack" && Data.当前动画 != "spell")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).
                        normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                    Data.当前动画 = "stand";
                }
            }

            // In 坚守 mode the unit returns to its post, within 0.1, whenever it is not shooting or
            // casting, even if it has a target.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "spell")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).
                        normalized;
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
                // The force is scaled by mass × drag: speed 2, mass 4, drag 2 and unit animation
                // speeds give 16 × deltaTime × game speed.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 *
                                       Data.Data_Rig.mass * Data.Data_Rig.drag *
                                       Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            // Facing follows 移动方向 while moving, and an x of 0 counts as left.
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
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

            // While casting, the unit faces its 前进方向 rather than the target, and the spell spawns
            // on that side.
            if (Data.当前动画 == "spell")
            {
                if (Data.前进方向 > 0f)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1f;
                    return;
                }

                Data.Arm.armature.flipX = true;
                Data.显示方向 = 1f;
                Data.显示方向 = -1f;
                return;
            }
        }
    }

    private void 攻击()
    {
        // Both timers fill even without a target, scaled by the animation speeds. With global 1 ×
        // attack 1.5 at game speed 1, a 上限 of 3 fills in 2 s.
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
            // A target that no longer passes 目标判断 is dropped, and the unit rescans at once.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }

            // Aim is taken from the muzzle point 1 unit ahead, the same point the ATTACK event
            // spawns the projectile from.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2
                        (
                            transform.position.x + Data.显示方向 * 1f,
                            transform.position.y)).normalized;
            // Position and height are captured every step so the shot fired later at the frame
            // event uses the latest values.
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;

            // The spell is checked before the shot and reaches 1.1 × range. For example, range 5
            // with target size 0.5 casts within 6.0 but shoots within 5.5. When both timers are
            // ready, "spell" is set first, and the shot check then skips it.
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <=
                攻击范围 * 1.1f + Data.当前目标.GetComponent<Data_单位主属性Dw>().
                x碰撞体积 && 技能间隔 >= 技能间隔_上限 && Data.当前动画 != "attack" &&
                    Data.当前动画 != "spell")
            {
                Data.当前动画 = "spell";
            }

            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <=
                攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // Within range, a ready timer starts "attack". Otherwise the unit stands and waits
                // rather than walking, except while already shooting or casting.
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "spell")
                    {
                        Data.当前动画 = "attack";
                        return;
                    }
                }
                else if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "spell")
                {
                    Data.当前动画 = "stand";
                }
            }
        }
    }

    /// <summary>
    /// Checks every registered unit, and the last one accepted by 目标判断 becomes the target. Each
    /// candidate is compared with the target chosen so far.
    /// </summary>
    private void 检测目标()
    {
        List<GameObject> list =
            Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < list.Count; i++)
        {
            Data_单位主属性Dw 单位数据 =
                list[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(单位数据))
            {
                Data.当前目标 = list[i];
            }
        }
    }

    /// <summary>
    /// Applies the same rules as the flamethrower's check, but also accepts flying units. A
    /// candidate is rejected when it is dead, itself, on the same side while 状态_迷惑 ≤ 0, or beyond
    /// 视野 + its size. An existing target is replaced only when it is farther away than both sizes +
    /// 1. The candidate must then be within sizes + 1, or closer after each 嘲讽范围 is subtracted.
    /// </summary>
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool result = false;
        if (data.生命值 > 0f)
        {
            result = true;
        }
        else
        {
            return false;
        }

        if ((data.阵营 == Data.阵营) && Data.状态_迷惑 <= 0f || data == Data)
        {
            return false;
        }

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 ||
            data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 ||
            data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            result = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) <
            Data.视野 + data.x碰撞体积)
        {
            result = true;
            if (Data.当前目标 == null)
            {
                result = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // A target within touching distance is kept against all other candidates.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) >
                    Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().
                    x碰撞体积 + 1f)
                {
                    if (Vector2.Distance(transform.position, data.transform.position) <=
                        Data.x碰撞体积 + data.x碰撞体积 + 1f)
                    {
                        result = true;
                    }
                    else if (Vector2.Distance(transform.position, data.transform.position) -
                             data.嘲讽范围 <
                             Vector2.Distance(transform.position,
                                              Data.当前目标.transform.position) -
                             Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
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
        else
        {
            return false;
        }

        return result;
    }

    private void 伤害响应(object[] A)
    {
    }

    private void 打击响应(float A)
    {
        // Strength at or above 打击抗性 gives "hit", and at or above twice it gives "bighit". With
        // resistance 10, a strength of 25 sets both, ending on "bighit".
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit")
        {
            播放动画 = "";
            Data.当前动画 = "hit";
        }

        if (A >= Data.打击抗性 * 2f)
        {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }

    private void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        // The cooldown restarts at the shot's frame, not when "attack" was chosen, so it counts
        // from the moment of firing.
        if (obj.name == "ATTACK")
        {
            输出.输出_音效(音效_射击[Random.Range(0, 音效_射击.Count)]);
            攻击间隔 = 0f;
            Data_投射物主属性Tsw data_投射物主属性Tsw =
                Instantiate(物体_子弹,
                            new Vector2(transform.position.x + Data.显示方向 * 1f,
                                        transform.position.y), Quaternion.identity).
                    GetComponent<Data_投射物主属性Tsw>();
            data_投射物主属性Tsw.攻击力 = 攻击力 * Data.状态_攻击倍率;
            data_投射物主属性Tsw.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            data_投射物主属性Tsw.攻击物理类型 = 攻击物理类型;
            data_投射物主属性Tsw.攻击武器类型 = 攻击武器类型;
            data_投射物主属性Tsw.击退值 = 击退值;
            data_投射物主属性Tsw.打击值 = 打击值;
            data_投射物主属性Tsw.移动方向 = 攻击方向;
            data_投射物主属性Tsw.移动速度 = 12f;
            data_投射物主属性Tsw.生命周期 = 2f;
            data_投射物主属性Tsw.生命值_上限 = 1f;
            data_投射物主属性Tsw.生命值 = 1f;
            data_投射物主属性Tsw.阵营 = Data.阵营;
            data_投射物主属性Tsw.高度 = 0.85f;
            data_投射物主属性Tsw.目标点 = 目标位置;
            // Vertical speed is the height change divided by flight time. For a target at distance
            // 6, speed 12 and height 0.35, starting at 0.85: time = 0.5 s and 高度速度 = (0.35 − 0.85)
            // / 0.5 = −1.
            data_投射物主属性Tsw.高度速度 =
                (目标高度 - data_投射物主属性Tsw.高度) /
                (Vector2.Distance(data_投射物主属性Tsw.transform.position, 目标位置) /
                 data_投射物主属性Tsw.移动速度);
        }

        if (obj.name == "SPELL")
        {
            输出.输出_音效(音效_施法[Random.Range(0, 音效_施法.Count)]);
            技能间隔 = 0f;
            // Spawns 物体_牌子 1.5 ahead in the facing direction, giving it this unit's side and
            // forward direction.
            Data_单位主属性Dw 牌子数据 =
                Instantiate(物体_牌子,
                            new Vector2(transform.position.x + Data.显示方向 * 1.5f,
                                        transform.position.y), Quaternion.identity).
                    GetComponent<Data_单位主属性Dw>();
            牌子数据.前进方向 = Data.前进方向;
            牌子数据.阵营 = Data.阵营;
        }

        // The END events hand control back: "attack" and "spell" block movement and new actions
        // until one of them sets "stand".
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

        // Destroying the object here triggers OnDestroy, which removes the unit from Obj单位集.
        if (obj.name == "DEATH")
        {
            Destroy(gameObject);
        }
    }
}
