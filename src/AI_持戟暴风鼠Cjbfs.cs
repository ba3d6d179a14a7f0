/*
 * Drives a melee unit on each physics step. It clamps health, keeps the DragonBones clip in step
 * with the string state in Data.当前动画, steers the Rigidbody2D by action mode, and starts an attack
 * when a valid target is in reach and the cooldown is full. 检测目标 picks targets from the battle
 * manager's shared unit list on a staggered repeating timer, and 目标判断 re-checks the target every
 * step. Damage, knockback, the return to stand and destruction happen only in 动画事件响应, when the
 * armature fires its ATTACK, ATTACK_END, HIT_END and DEATH frame events.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_持戟暴风鼠Cjbfs : MonoBehaviour
{
    /// <summary>
    /// Shared unit state. Its 当前动画 string is the state that 行动 and 攻击 set and that 动画 plays.
    /// </summary>
    public Data_单位主属性Dw Data;

    /// <summary>
    /// Last clip name passed to FadeIn. It is compared with Data.当前动画 so a clip restarts only when
    /// the state changes.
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
    /// Cooldown counter. 攻击 fills it up to 攻击间隔_上限, and the ATTACK frame event resets it to 0.
    /// </summary>
    public float 攻击间隔;

    public float 攻击范围;

    public float 击退值;

    public float 打击值;

    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    private void Start()
    {
        Data_战斗管理器Zd data_战斗管理器Zd = Find.Get战斗管理器();
        data_战斗管理器Zd.Obj单位集.Add(base.gameObject);
        // Each unit starts scanning at the manager's current 单位检测时间点 and then advances that shared
        // offset, so units spawned together scan on different frames.
        InvokeRepeating("检测目标", data_战斗管理器Zd.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        data_战斗管理器Zd.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        // Once the offset passes 3 seconds it wraps to 0, so a new unit's first scan comes within
        // about 3 seconds.
        if (data_战斗管理器Zd.单位检测时间点 > 3f)
        {
            data_战斗管理器Zd.单位检测时间点 = 0f;
        }
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }

    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(base.gameObject);
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        // Health is clamped first, so a unit at 0 switches to death before the alive check below
        // skips movement and attacks.
        检测生命值();
        动画();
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
            switch (播放动画)
            {
                case "walk":
                    // Random.Range with int arguments excludes the upper bound, so num is 0 and
                    // the walk clip played is walk0. Every other state plays its name plus 0, for
                    // example attack0.
                    num = UnityEngine.Random.Range(0, 1);
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + num.ToString(), -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "attack")
        {
            // The speed factor is re-rolled between 0.85 and 1.15 on every physics step, so
            // playback speed jitters.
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
            // This runs once, on the first step at or below 0. The death clip's DEATH event later
            // destroys the object.
            base.transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is half the mass. For example, 质量 4 gives mass 4 and drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // While a hit or bighit clip plays, the unit neither steers nor turns until HIT_END sets
        // stand.
        if (!(Data.当前动画 == "hit") && !(Data.当前动画 == "bighit"))
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                Data.当前动画 = "walk";
            }
            // Every mode except 坚守 heads for a target. It walks only while farther away than 攻击范围
            // plus the target's x碰撞体积; inside that distance, 攻击 chooses between stand and attack.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - base.transform.position).normalized;
                if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "walk";
                }
            }
            // 待命 with no target returns to 待命点. Once within 0.1 units, it stands facing 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                if (Vector2.Distance(base.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)base.transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                    Data.当前动画 = "stand";
                }
            }
            // 坚守 ignores the target for movement and always holds 待命点, so it only attacks what
            // comes into reach.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
            {
                if (Vector2.Distance(base.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)base.transform.position).normalized;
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
                // The push is scaled by mass and drag. With 移动速度 2, speed factors 1, mass 4 and
                // drag 2, the force is 16 per second of scaled game time.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // When 移动方向.x is exactly 0, the unit faces left.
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
            // During an attack the unit faces the target by its x position rather than by
            // movement.
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                if (Data.当前目标.transform.position.x > base.transform.position.x)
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

    private void 攻击()
    {
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // A target that has died, left sight or been beaten by another candidate is dropped,
            // and a new scan runs at once.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            if (攻击间隔 < 攻击间隔_上限)
            {
                // For example, with 攻击间隔_上限 1 and all speed factors 1, the cooldown fills after 1
                // second of game time.
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            // A unit in reach attacks if the cooldown is full, or else stands, so it never walks
            // while cooling down next to the target.
            if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else if (Data.当前动画 != "stand" && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "stand";
                }
            }
        }
    }

    private void 检测目标()
    {
        List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
        // Units are tested in list order. Each one that passes replaces the current target, so
        // later candidates are judged against the one just chosen.
        for (int i = 0; i < obj单位集.Count; i++)
        {
            Data_单位主属性Dw component = obj单位集[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(component))
            {
                Data.当前目标 = obj单位集[i];
            }
        }
    }

    /// <summary>
    /// Returns true for a living unit of another faction, or for any unit except itself while 状态_迷惑
    /// is positive. The unit must also be 地面 or 漂浮 and lie within 视野 plus its x碰撞体积.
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
        if ((data.阵营 != Data.阵营 || Data.状态_迷惑 > 0f) && data != Data)
        {
            result = true;
        }
        else
        {
            return false;
        }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            result = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(base.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            result = true;
            // A different candidate can replace the current target only while that target is
            // farther away than both collision sizes plus 1. The candidate wins if it is within
            // its own contact distance, or if its distance minus its 嘲讽范围 is smaller. For example,
            // a current target at 6 with 嘲讽范围 0 loses to a candidate at 8 with 嘲讽范围 3, since 5 is
            // less than 6.
            if (!(Data.当前目标 == null))
            {
                if (data.gameObject != Data.当前目标)
                {
                    if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
                    {
                        if (Vector2.Distance(base.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)
                        {
                            result = true;
                        }
                        else if (Vector2.Distance(base.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(base.transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            result = true;
                        }
                        else
                        {
                            return false;
                        }
                        return result;
                    }
                    return false;
                }
                result = true;
            }
            else
            {
                result = true;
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
    }

    private void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The cooldown restarts on every swing, even one that misses.
            攻击间隔 = 0f;
            // Reach is 1.25 times 攻击范围, so a target that drifted during the swing is still hit.
            if (Data.当前目标 != null && Data.生命值 > 0f && Vector2.Distance(base.transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                float num = 1f;
                // Targets with 体型 above 1 take double armour-piercing damage, knockback and
                // impact; ordinary damage stays the same.
                if (Data.当前目标.GetComponent<Data_单位主属性Dw>().体型 > 1)
                {
                    num = 2f;
                }
                输出.输出_伤害(Data.当前目标, base.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率 * num, 攻击物理类型, 攻击武器类型);
                // One roll scales both knockback and impact. For example, 击退值 10, a roll of 1.5
                // and a large target give 30.
                float num2 = UnityEngine.Random.Range(0.8f, 3f);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - base.transform.position).normalized, 击退值 * num2 * num);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应", 打击值 * num2 * num);
            }
        }
        if (obj.name == "ATTACK_END")
        {
            // Attack and hit clips end by returning to stand, which lets 行动 and 攻击 choose the next
            // state.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // OnDestroy then removes the unit from the shared list.
            Object.Destroy(base.gameObject);
        }
    }
}
