/*
 * Drives one melee unit each physics tick. It checks health and a one-time shield break, syncs the
 * DragonBones animation to the state string in Data.当前动画, then, while alive, steers with forces
 * and picks attack, charge or idle states. That string is the shared state machine: 行动 and 攻击
 * write it, 动画 plays it, and animation frame events apply damage, reset it to stand or destroy the
 * object. Targets come from the battle manager's shared unit list, which 检测目标 scans on a timer and
 * again when the current target dies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AI_黑暗王子Hawz : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    /// <summary>
    /// Prefab spawned at the unit's position when the shield breaks in 检测生命值.
    /// </summary>
    public GameObject 物体_盾牌;

    /// <summary>
    /// Last state handed to DragonBones; it is compared with Data.当前动画 so a clip is only faded in
    /// when the state changes.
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
    /// Attack cooldown counter; an attack may start once it reaches 攻击间隔_上限, and the ATTACK and
    /// ATTACK_RUN events reset it to 0.
    /// </summary>
    public float 攻击间隔;

    public float 冲锋间隔_上限;

    /// <summary>
    /// Charge timer; it only grows while walking, and when it reaches 冲锋间隔_上限 the unit switches to
    /// run.
    /// </summary>
    public float 冲锋间隔;

    /// <summary>
    /// Reach added to the target's x碰撞体积 for the melee range check; the hit events allow 1.25 times
    /// this plus that size.
    /// </summary>
    public float 攻击范围;

    public float 击退值;

    public float 打击值;
    /// <summary>
    /// Registers in the shared unit list so other units can target it. It schedules 检测目标 at the
    /// manager's shared start offset, then advances that offset by one scaled frame and wraps it to
    /// 0 past 3 seconds, so units created in sequence scan on staggered ticks.
    /// </summary>
    private void Start()
    {
        Data_战斗管理器Zd data = Find.Get战斗管理器();
        data.Obj单位集.Add(base.gameObject);
        base.InvokeRepeating("检测目标", data.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        data.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (data.单位检测时间点 > 3f)
        {
            data.单位检测时间点 = 0f;
        }
        Data.Arm.AddEventListener("frameEvent", new DragonBones.ListenerDelegate<DragonBones.EventObject>(动画事件响应));
    }
    /// <summary>
    /// Removing itself keeps the shared list, which every scan iterates, free of destroyed objects.
    /// </summary>
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(base.gameObject);
    }
    private void Update()
    {
    }
    /// <summary>
    /// Health is checked first so a unit that dies this tick gets the death state and skips
    /// movement and attacks.
    /// </summary>
    private void FixedUpdate()
    {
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
        // The clip name is the state plus a numeric suffix, e.g. "attack" plays "attack0".
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int num = 0;
            string text = 播放动画;
            if (!(text == "stand"))
            {
                if (text == "walk")
                {
                    num = UnityEngine.Random.Range(0, 1);
                }
            }
            Data.Arm.animation.FadeIn(播放动画 + num.ToString(), -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        // Playback speed is reset every tick with a fresh random 0.85–1.15 factor, so identical
        // units drift out of step. Attack uses the attack speed, stand and walk the movement
        // speed, and death and hits only the global speed.
        if (播放动画 == "attack")
        {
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
        // The shield breaks once: when shield points reach 0 the flag clears, health refills to
        // its cap, two sounds play, the shield slot is hidden (displayIndex -1) and the shield
        // prefab drops. Each sound list needs at least one clip, since an empty list still yields
        // index 0.
        if (盾牌 && Data.护盾值 <= 0f)
        {
            盾牌 = false;
            Data.生命值 = Data.生命值_上限;
            输出.输出_音效(音效_盾牌[UnityEngine.Random.Range(0, 音效_盾牌.Count)]);
            输出.输出_音效(音效_盾牌2[UnityEngine.Random.Range(0, 音效_盾牌2.Count)]);
            Data.Arm.armature.GetSlot("盾牌").displayIndex = -1;
            UnityEngine.Object.Instantiate(物体_盾牌, base.transform.position, Quaternion.identity);
        }
        // Health is clamped to the range 0 to 生命值_上限.
        if (Data.生命值 < 0f)
        {
            Data.生命值 = 0f;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        // On death the collider is turned off so the unit no longer receives hits; the death
        // clip's DEATH event later destroys the object.
        if (Data.生命值 <= 0f && Data.当前动画 != "death")
        {
            base.transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    private void 行动()
    {
        // Drag is half the mass, and both are reapplied every tick so a change to 质量 takes effect
        // at once.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // During hit or bighit the unit makes no movement decisions; HIT_END returns it to stand.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Advance mode with no target walks horizontally along 前进方向, keeping run if a charge
            // is already under way.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                if (Data.当前动画 != "walk" && Data.当前动画 != "run")
                {
                    Data.当前动画 = "walk";
                }
            }
            // Every mode except hold steers toward the target. It only switches to walk from an
            // idle-like state while out of reach; within reach 攻击 decides the state.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - base.transform.position).normalized;
                if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack" && Data.当前动画 != "walk" && Data.当前动画 != "run")
                {
                    Data.当前动画 = "walk";
                }
            }
            // Standby and hold walk back to 待命点 until within 0.1 units, then stand facing 前进方向.
            // Hold does this even when it has a target, so it never chases.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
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
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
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
            // Force = direction × 移动速度 × global and move speeds × mass × drag × frame time × game
            // speed, and run is three times walk. Example: speed 2, mass 1 (drag 0.5), speeds 1,
            // frame time 0.02 and game speed 1 give 0.02 walking and 0.06 running.
            if (Data.当前动画 == "run")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * 3f * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, ForceMode2D.Force);
            }
            if (Data.当前动画 == "walk")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, ForceMode2D.Force);
            }
            // Facing follows the movement x; zero or negative x faces left.
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "run")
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
            // While attacking, facing follows the target's x instead, and the method returns here.
            if (Data.当前目标 != null && (Data.当前动画 == "attack" || Data.当前动画 == "run_attack"))
            {
                if (Data.当前目标.transform.position.x > base.transform.position.x)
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
        // A dead target is dropped, and an immediate rescan picks a replacement.
        if (Data.当前目标 != null && Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0f)
        {
            Data.当前目标 = null;
            检测目标();
        }
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        // The charge timer grows only while walking and is scaled like the attack cooldown.
        if (冲锋间隔 < 冲锋间隔_上限 && Data.当前动画 == "walk")
        {
            冲锋间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        // A full charge timer starts a run unless the unit is already attacking or running. The
        // timer is cleared at once, so it refills from zero during the next walk.
        if (冲锋间隔 >= 冲锋间隔_上限 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack" && Data.当前动画 != "run")
        {
            冲锋间隔 = 0f;
            Data.当前动画 = "run";
            输出.输出_音效(音效_冲锋[UnityEngine.Random.Range(0, 音效_冲锋.Count)]);
        }
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // A target that now fails 目标判断 is dropped without an attack this tick.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                return;
            }
            if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // Reaching the target while running ends the charge. A target with 特性_抵御冲锋 stops
                // it at stand; otherwise run_attack plays. Either way the charge timer restarts.
                if (Data.当前动画 == "run")
                {
                    if (Data.当前目标.GetComponent<Data_单位主属性Dw>().特性_抵御冲锋)
                    {
                        Data.当前动画 = "stand";
                    }
                    else
                    {
                        Data.当前动画 = "run_attack";
                    }
                    冲锋间隔 = 0f;
                    return;
                }
                // With the cooldown full an attack starts; while cooling down within reach the
                // unit stands and waits.
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                    {
                        Data.当前动画 = "attack";
                        冲锋间隔 = 0f;
                        return;
                    }
                }
                else if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                {
                    Data.当前动画 = "stand";
                }
            }
        }
    }
    /// <summary>
    /// Assigns every registered unit that passes 目标判断. Because 目标判断 compares against the target
    /// just assigned, later units are weighed against the best found so far, and the last one
    /// accepted wins.
    /// </summary>
    private void 检测目标()
    {
        List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < obj单位集.Count; i++)
        {
            Data_单位主属性Dw data = obj单位集[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(data))
            {
                Data.当前目标 = obj单位集[i];
            }
        }
    }
    /// <summary>
    /// Accepts a unit that is alive, hostile (or any other unit while 状态_迷惑 &gt; 0), ground or
    /// floating, and within 视野 plus its size. If a different target is held: keep it while it is
    /// within contact distance (both sizes + 1); otherwise take the candidate if it is within
    /// contact distance, or if its distance minus 嘲讽范围 is strictly smaller. Example: a candidate at
    /// 6 with taunt 2 scores 4 and the current target at 5 with taunt 0 scores 5, so the candidate
    /// wins.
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
            if (Data.当前目标 == null)
            {
                result = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
                {
                    if (Vector2.Distance(base.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)
                    {
                        result = true;
                    }
                    else
                    {
                        if (Vector2.Distance(base.transform.position, data.transform.position) - data.嘲讽范围 >= Vector2.Distance(base.transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            return false;
                        }
                        result = true;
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
    /// <summary>
    /// Uses the same hostility and collision filters, then keeps only units within 1.25 plus own
    /// size of the current target's position, so hits splash around the target; 当前目标 must be
    /// non-null.
    /// </summary>
    private bool 目标判断_冲锋范围(Data_单位主属性Dw data)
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
        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) >= 1.25f + Data.x碰撞体积)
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
        // A normal hit resets the cooldown. If the target is still within 1.25 times reach, it
        // damages every unit clustered around the target, scaled by 状态_攻击倍率.
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0f;
            if (Data.当前目标 != null && Data.生命值 > 0f && Vector2.Distance(base.transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
                for (int i = 0; i < obj单位集.Count; i++)
                {
                    Data_单位主属性Dw data = obj单位集[i].GetComponent<Data_单位主属性Dw>();
                    if (目标判断_冲锋范围(data))
                    {
                        输出.输出_伤害(obj单位集[i], base.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                        // One random factor between 0.25 and 4 scales both the knockback and the
                        // 打击响应 impact value, so a hard shove always comes with a hard impact.
                        float num = UnityEngine.Random.Range(0.25f, 4f);
                        输出.输出_击退(obj单位集[i], (obj单位集[i].transform.position - base.transform.position).normalized, 击退值 * 1f * num);
                        输出.输出_状态(obj单位集[i], "受伤", 0.2f);
                        obj单位集[i].SendMessage("打击响应", 打击值 * num);
                    }
                }
            }
        }
        // A charge hit works like ATTACK but doubles both damage values, and it also clears the
        // charge timer.
        if (obj.name == "ATTACK_RUN")
        {
            冲锋间隔 = 0f;
            攻击间隔 = 0f;
            if (Data.当前目标 != null && Data.生命值 > 0f && Vector2.Distance(base.transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                输出.输出_音效(音效_冲锋攻击[UnityEngine.Random.Range(0, 音效_冲锋攻击.Count)]);
                List<GameObject> obj单位集2 = Find.Get战斗管理器().Obj单位集;
                for (int j = 0; j < obj单位集2.Count; j++)
                {
                    Data_单位主属性Dw data2 = obj单位集2[j].GetComponent<Data_单位主属性Dw>();
                    if (目标判断_冲锋范围(data2))
                    {
                        输出.输出_伤害(obj单位集2[j], base.gameObject, 攻击力 * 2f * Data.状态_攻击倍率, 破甲攻击力 * 2f * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                        float num2 = UnityEngine.Random.Range(0.25f, 4f);
                        输出.输出_击退(obj单位集2[j], (obj单位集2[j].transform.position - base.transform.position).normalized, 击退值 * 1f * num2);
                        输出.输出_状态(obj单位集2[j], "受伤", 0.2f);
                        obj单位集2[j].SendMessage("打击响应", 打击值 * num2);
                    }
                }
            }
        }
        if (obj.name == "XZ")
        {
            输出.输出_音效(音效_行走[UnityEngine.Random.Range(0, 音效_行走.Count)]);
        }
        if (obj.name == "ATTACK_SY")
        {
            输出.输出_音效(音效_开始攻击[UnityEngine.Random.Range(0, 音效_开始攻击.Count)]);
        }
        // Ending an attack or hit clip returns to stand so 行动 and 攻击 can choose again.
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        // Destroying here triggers OnDestroy, which removes the unit from the shared list.
        if (obj.name == "DEATH")
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }
    /// <summary>
    /// Sound pools; each playback picks a random clip, so every list in use needs at least one
    /// entry.
    /// </summary>
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    public List<AudioClip> 音效_开始攻击 = new List<AudioClip>();

    public List<AudioClip> 音效_行走 = new List<AudioClip>();

    public List<AudioClip> 音效_冲锋 = new List<AudioClip>();

    public List<AudioClip> 音效_冲锋攻击 = new List<AudioClip>();

    public List<AudioClip> 音效_盾牌 = new List<AudioClip>();

    public List<AudioClip> 音效_盾牌2 = new List<AudioClip>();

    /// <summary>
    /// True until the shield breaks, so the break effects run only once.
    /// </summary>
    private bool 盾牌 = true;
}
