/*
 * Runs one flamethrower unit on each physics step. It clamps health and starts death, moves the
 * Rigidbody2D toward a target or post, and while the unit is attacking it keeps one spawned flame
 * object in front of it. The string Data.当前动画 acts as the state machine: 行动 and 攻击 write it, 动画
 * plays it, and 打击响应 and the DragonBones frame-event handler override it. Start registers the unit
 * in the battle manager's shared Obj单位集 and schedules staggered repeating 检测目标 scans; OnDestroy
 * unregisters it. Both the periodic scans and the per-step target checks go through 目标判断.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_喷火器僵尸Phqjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    public List<AudioClip> 音效_火焰喷射器启动 = new List<AudioClip>();
    public List<AudioClip> 音效_火焰喷射器持续 = new List<AudioClip>();


    public GameObject 火焰;

    public GameObject 物体_子弹;

    public string 播放动画;

    public float 移动速度;

    public Vector2 移动方向;

    public Vector2 攻击方向;

    public 攻击类型_武器类型 攻击武器类型;

    public 攻击类型_物理类型 攻击物理类型 =
        攻击类型_物理类型.火焰;

    public float 攻击力;

    public float 破甲攻击力;

    public float 攻击间隔_上限;

    public float 攻击间隔;

    public float 攻击范围;

    public float 击退值;

    public float 打击值;

    private void Start()
    {
        // The sound-loop interval comes from the first clip's length: a 2 s clip gives 攻击间隔_上限 =
        // 1.6 s, so each loop clip starts before the previous one ends. With an empty list, the
        // inspector value stays.
        if (音效_火焰喷射器持续.Count > 0)
        {
            攻击间隔_上限 = 音效_火焰喷射器持续[0].length * 0.8f;
        }

        Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();
        战斗管理器.Obj单位集.Add(gameObject);
        // The first scan waits for the manager's shared 单位检测时间点. Each starting unit then advances
        // that value and wraps it past 3 s, so units spawned together scan in different frames.
        InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().
            单位检测时间间隔);

        战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

        if (战斗管理器.单位检测时间点 > 3f)
        {
            战斗管理器.单位检测时间点 = 0f;
        }

        // Frame events return the unit to "stand" after a hit and destroy it at the death event.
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
        // Leaving "attack" for any reason resets the loop-sound timer and removes the live flame.
        // The next attack then starts fresh, with a start sound and a new flame.
        if (Data.当前动画 != "attack")
        {
            攻击间隔 = 0f;
            if (火焰 != null)
            {
                Destroy(火焰);
            }
        }

        // Dead units still run 动画 above, so the death animation plays until its DEATH event
        // destroys the object.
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
            // Clip names are the state plus a numeric suffix. "walk" and "hit" pick 0 or 1,
            // because the integer Random.Range excludes its maximum, giving for example "hit1".
            // Every other state uses 0, as in "attack0".
            int num = 0;
            switch (播放动画)
            {
                case "walk":
                    num = UnityEngine.Random.Range(0, 2);
                    break;
                case "hit":
                    num = UnityEngine.Random.Range(0, 2);
                    break;
            }

            // FadeIn runs only when the state changes. 打击响应 clears 播放动画 so that a repeated hit
            // restarts the clip.
            Data.Arm.animation.FadeIn(播放动画 + num, -1, -1, 0, null,
                                      DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (播放动画 == "attack")
        {
            // The speed is recomputed on every step with ±15% jitter. For example, global 1 ×
            // attack 1.2 gives a speed between 1.02 and 1.38.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    /// <summary>
    /// Keeps health within [0, 生命值_上限]. On first reaching zero, it disables the collider and enters
    /// "death"; the "death" check stops this from repeating.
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
        // Mass and drag are refreshed every step from Data.质量, with drag at half the mass, so 质量 4
        // gives drag 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // During "hit" or "bighit", the unit neither moves nor changes state until HIT_END.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // The mode blocks run in order, and a later block may overwrite the 移动方向 and 当前动画 set
            // by an earlier one.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null)
            {
                移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                Data.当前动画 = "walk";
            }

            // The direction always points at the target, but the unit only switches to walking
            // outside 攻击范围. Inside that range, the state that 攻击 set stays.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Vector2)(Data.当前目标.transform.position - transform.position)
                    .normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) >
                    攻击范围)
                {
                    Data.当前动画 = "walk";
                }
            }

            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null)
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

            // In 坚守 mode the unit goes back to its post, within 0.1, unless it is attacking a live
            // target.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && (Data.当前动画 != "attack" || Data.当前目标 == null))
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
                // The force is scaled by mass × drag. For example, speed 2, mass 4, drag 2 and
                // both animation speeds at 1 push with 16 × deltaTime × game speed.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 *
                                       Data.Data_Rig.mass * Data.Data_Rig.drag *
                                       Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            // Facing follows 移动方向 while standing or walking, and an x of exactly 0 counts as
            // facing left.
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

            // While attacking, facing follows the target's x instead. This also decides, through
            // 显示方向, which side the flame appears on.
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1f;
                    return;
                }

                Data.Arm.armature.flipX = true;
                Data.显示方向 = -1f;
                return;
            }
        }
    }

    private void 攻击()
    {
        if (Data.当前目标 != null)
        {
            if (Data.当前动画 == "attack")
            {
                // This timer only paces the looping sound clip; it does not gate the damage.
                if (攻击间隔 < 攻击间隔_上限)
                {
                    攻击间隔 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                }

                if (攻击间隔 >= 攻击间隔_上限)
                {
                    输出.输出_音效(音效_火焰喷射器持续[Random.Range(0, 音效_火焰喷射器持续.Count)]);
                    攻击间隔 = 0f;
                }

                // At most one flame exists at a time: it is created once per attack and held in 火焰
                // until 当前动画 leaves "attack".
                if (火焰 == null)
                {
                    输出.输出_音效(音效_火焰喷射器启动[Random.Range(0, 音效_火焰喷射器启动.Count)]);
                    // The flame spawns 1.25 ahead in the facing direction and 0.575 up. Its damage
                    // is scaled by 状态_攻击倍率, so 攻击力 10 at a multiplier of 1.5 gives 15.
                    GameObject 火焰物体 =
                        Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1.25f, transform.position.y + 0.575f),
                                    Quaternion.identity);
                    Data_投射物主属性Tsw 投射物 =
                        火焰物体.GetComponent<Data_投射物主属性Tsw>();
                    投射物.攻击力 = 攻击力 * Data.状态_攻击倍率;
                    投射物.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
                    投射物.攻击物理类型 = 攻击物理类型;
                    投射物.攻击武器类型 = 攻击武器类型;
                    投射物.击退值 = 击退值;
                    投射物.打击值 = 打击值;
                    投射物.阵营 = Data.阵营;
                    投射物.主人 = gameObject;
                    // Setting transform.up to (显示方向, 0) turns the projectile's up axis toward the
                    // facing side.
                    投射物.transform.up = new Vector2(Data.显示方向, 0f);
                    火焰 = 火焰物体;
                }
                else
                {
                    // An existing flame follows the unit on every step, with ±0.1 horizontal
                    // jitter.
                    火焰.transform.up = new Vector2(Data.显示方向, 0f);
                    火焰.transform.position = new Vector2(
                        transform.position.x +
                        (Data.显示方向 * 1.25f + Random.Range(-0.1f, 0.1f)),
                        transform.position.y + 0.575f);
                }
            }

            if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
            {
                // If the current target no longer passes 目标判断, the unit drops it and rescans at
                // once. A target fails when it is dead, out of sight, or out-ranked by another
                // candidate.
                if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    Data.当前目标 = null;
                    检测目标();
                    return;
                }

                // The range check adds the target's x碰撞体积, so range 3 against a target of size 0.5
                // engages at 3.5.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <=
                    攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().
                    x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "attack";
                }
            }
        }
    }

    /// <summary>
    /// Checks every registered unit in list order and assigns each one that passes. Since 目标判断
    /// compares each candidate with the target assigned so far, the last candidate accepted wins.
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
    /// Rejects a candidate that is dead, is this unit itself, is on the same side while 状态_迷惑 ≤ 0,
    /// is not ground or floating, or lies beyond 视野 + its size. With no current target it accepts
    /// any remaining candidate. To replace a current target, the current one must be farther away
    /// than both sizes + 1. The candidate must then be within its sizes + 1, or closer once taunt
    /// is subtracted: a candidate at 7 with 嘲讽范围 2 beats a target at 6 with 0, since 5 &lt; 6.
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

        // && binds tighter than ||, so this unit itself is always rejected, even when confused.
        if ((data.阵营 == Data.阵营) && Data.状态_迷惑 <= 0f || data == Data)
        {
            return false;
        }

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 ||
            data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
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
                // A current target within touching distance (sizes + 1) is kept, and every other
                // candidate is rejected.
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

    /// <summary>
    /// Compares the hit strength A with 打击抗性. For example, with resistance 10, a strength of 12
    /// gives "hit", and 25 gives "hit" and then "bighit". Clearing 播放动画 forces the clip to restart.
    /// </summary>
    private void 打击响应(float A)
    {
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
