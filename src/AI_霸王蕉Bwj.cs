/*
 * Drives one melee unit in battle: it registers itself in the battle manager's shared unit list,
 * scans that list on a repeating timer for a target, and on each physics step clamps health and
 * shield, syncs the DragonBones clip to Data.当前动画, moves, and chooses between walking, charging
 * and attacking. Behaviour is a state machine keyed on the animation name string in Data.当前动画,
 * which 行动 and 攻击 write and 动画 reads. Damage is not dealt when an attack state is chosen. It is
 * dealt later, when the armature fires ATTACK or RUN_ATTACK frame events into 动画事件响应, which
 * strikes the target and the units near it. Stored shield raises damage, and kills refill it.
 */
using DragonBones;
using System.Collections.Generic;
using UnityEngine;

public class AI_霸王蕉Bwj : MonoBehaviour
{
    /// <summary>
    /// State this script reads and writes each step, including health, shield, camp, the current
    /// animation name, the current target, the rigidbody and the armature. Other units'
    /// Data_单位主属性Dw components are read the same way when choosing and hitting targets.
    /// </summary>
    public Data_单位主属性Dw Data;

    //Anim
    public string 播放动画;

    // Connecter
    public float 移动速度;
    /// <summary>
    /// Unit direction that 行动 recomputes each step. The sign of its x also decides which way the
    /// sprite faces.
    /// </summary>
    public Vector2 移动方向;

    // 攻击
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    /// <summary>
    /// Base damage values, scaled at impact by stored shield, by Data.状态_攻击倍率 and by a per-attack
    /// multiplier.
    /// </summary>
    public float 攻击力, 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Counts up toward 攻击间隔_上限. A normal attack may start only once it has reached the cap, and
    /// the ATTACK frame event resets it to 0.
    /// </summary>
    public float 攻击间隔;
    public float 冲锋间隔_上限;
    /// <summary>
    /// Charge cooldown that works like 攻击间隔: 攻击 lets a run start only once it is full, and the
    /// RUN_ATTACK event resets it to 0.
    /// </summary>
    public float 冲锋间隔;

    //属性
    public float 攻击范围;
    /// <summary>
    /// 击退值 and 打击值 are base knockback and hit values, multiplied per hit by a random factor between
    /// 0.25 and 4 and by a per-attack multiplier.
    /// </summary>
    public float 击退值;
    public float 打击值;

    void Start()
    {
        Data_战斗管理器Zd gl = Find.Get战斗管理器();
        gl.Obj单位集.Add(gameObject);

        // The first scan is delayed by the manager's shared 单位检测时间点, so each unit started in turn
        // begins scanning a little later than the one before, spreading the repeated scans over
        // time.
        InvokeRepeating("检测目标", gl.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        // The shared offset grows by one scaled frame per started unit and wraps to 0 once it
        // passes 3. For example, with deltaTime 0.02 and game speed 1, successive units start at
        // 0, 0.02, 0.04 and so on until the reset.
        gl.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (gl.单位检测时间点 > 3)
        {
            gl.单位检测时间点 = 0;
        }
        // Impacts, attack ends and destruction all arrive through these frame events, so this
        // subscription is what makes the attack states do anything.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    private void OnDestroy()
    {
        // Removing the object keeps other units' scans from reaching a destroyed object.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    // Update is called once per frame
    void Update()
    {
       
    }
    /// <summary>
    /// Health is clamped first, so death is detected before the animation sync. Movement and attack
    /// stop once health is 0, but 动画 keeps running so the death clip plays and its DEATH event can
    /// destroy the object.
    /// </summary>
    private void FixedUpdate()
    {
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }
    #region 扩展
    private void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 动画ID = 0;
            switch (播放动画)
            {
                // With int bounds Random.Range excludes the maximum, so this yields 0. Clip names
                // are the state name plus an index, for example "walk0" or "attack0".
                case "walk":动画ID = UnityEngine.Random.Range(0, 1);break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 动画ID.ToString(), -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        // Playback speed is re-rolled within ±15% every step and scaled by the global speed and
        // the state's own speed. A state not listed here, such as run, keeps whatever timeScale
        // was last set.
        if (播放动画 == "attack" || 播放动画 == "run_attack")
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
        // The shield is only capped here. Kills in 动画事件响应 can push it above the cap until the next
        // step.
        if (Data.护盾值 > Data.护盾值_上限)
        {
            Data.护盾值 = Data.护盾值_上限;
        }
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        // The check on the current state makes the collider disable and the switch to death happen
        // once, not every step.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    private void 行动()
    {
        // Mass and drag are re-derived from Data.质量 every step, with drag at half the mass. For
        // example, 质量 4 gives mass 4 and drag 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;


        // While a hit or bighit clip plays, no movement decision is made and no force is applied.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // In advance mode with no target, the unit walks along 前进方向. Normalizing keeps only
            // the sign, so -3 becomes (-1, 0).
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                if (Data.当前动画 != "walk")
                {
                    Data.当前动画 = "walk";
                }
            }
            
            // In every mode except 坚守, a target steers the unit. It switches to walk only when out
            // of reach and not already walking, running or attacking, so a charge or a swing is
            // not cut off.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {

                移动方向 = (Vector2)(Data.当前目标.transform.position - transform.position).normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积
                    && Data.当前动画 != "attack" && Data.当前动画 != "run_attack" && Data.当前动画 != "walk" && Data.当前动画 != "run")
                {
                    Data.当前动画 = "walk";
                }
            }
            // In standby with no target, the unit walks back to 待命点. Once within 0.1 it stands
            // facing 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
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
            // Hold mode returns to 待命点 whether or not a target exists, so targets never pull this
            // unit away, though 攻击 can still attack them in reach.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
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
            if (Data.当前动画 == "run")
            {
                // Running pushes three times harder than walking. Force scales with mass × drag
                // and with deltaTime × game speed, so heavier units get a proportionally larger
                // push.
                Data.Data_Rig.AddForce((Vector2)移动方向 * 移动速度 * 3* Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "walk")
            {
                Data.Data_Rig.AddForce((Vector2)移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "run")
            {
                // Facing follows 移动方向.x, and an x of exactly 0 counts as facing left.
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
            if (Data.当前目标 != null)
            {
                // During an attack the unit faces the target by comparing x positions instead of
                // following 移动方向.
                if (Data.当前动画 == "attack" || Data.当前动画 == "run_attack")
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
    }
    private void 攻击()
    {
        // Both cooldowns advance at the attack animation speed, so a slowed unit recharges more
        // slowly.
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (冲锋间隔 < 冲锋间隔_上限)
        {
            冲锋间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        // A dead target is dropped and a rescan runs at once instead of waiting for the repeating
        // timer.
        if (Data.当前目标 != null && Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
        {
            Data.当前目标 = null;
            检测目标();
        }

        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Because the candidate is the current target, the switching branch in 目标判断 is
            // skipped, so this re-checks life, camp, collision type and vision only.
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                // Reach is 攻击范围 plus the target's collider size, measured between centres.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    // Arriving while running turns the charge into run_attack. A target with
                    // 特性_抵御冲锋 stops it at stand instead.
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
                    }
                    else
                    {
                        if (攻击间隔 >= 攻击间隔_上限)
                        {
                            if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                            {
                                Data.当前动画 = "attack";
                            }
                        }
                        else
                        {
                            // While the cooldown is not full the unit waits in stand, without
                            // cutting off an attack already playing.
                            if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                            {
                                Data.当前动画 = "stand";
                            }
                        }
                    }
                }
                else if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 20 && Vector2.Distance(transform.position, Data.当前目标.transform.position) > 5)
                {
                    // Charge band: the target is beyond reach and between 5 and 20 units away. For
                    // example, with reach 2 a target 12 away starts a run once 冲锋间隔 is full.
                    if (冲锋间隔 >= 冲锋间隔_上限 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                    {
                        Data.当前动画 = "run";
                    }
                }
            }
            else
            {
                // A target that no longer passes 目标判断 is cleared, and on the next step 行动 falls
                // back to its mode's behaviour.
                Data.当前目标 = null;
            }
        }
        
    }
    private void 检测目标()
    {
        // Each accepted candidate becomes the target at once, so later candidates are judged
        // against it, and the last one accepted is kept.
        List<GameObject> lc = Find.Get战斗管理器().Obj单位集;
        for (int j = 0; j < lc.Count; j++)
        {
            Data_单位主属性Dw uudata = lc[j].GetComponent<Data_单位主属性Dw>();
            if (目标判断(uudata))
            {
                Data.当前目标 = lc[j];
            }
        }
    }
    private bool 目标判断(Data_单位主属性Dw data)
    {
        // The candidate must be alive, of another camp or anything while 迷惑 is active (never
        // itself), ground or floating, and within 视野 plus its collider size.
        bool i = false;
        if (data.生命值 > 0)
        {
            i = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                i = true;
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
            i = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            i = true;
            if (Data.当前目标 == null)
            {
                i = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // A new candidate can replace the current target only while the current target is
                // not in contact, that is, farther than both collider sizes plus 1.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        // A candidate already in contact range wins outright.
                        i = true;
                    }
                    else if (Vector2.Distance(transform.position, data.transform.position) -data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        // Otherwise the candidate wins if its distance minus its 嘲讽范围 is smaller.
                        // For example, a current target 10 away with taunt 0 against a candidate 8
                        // away with taunt 3 gives 5 < 10, so the target switches.
                        i = true;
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
        return i;
    }
    /// <summary>
    /// Uses the same filters as 目标判断, but distance is measured from the current target, within 3
    /// plus this unit's collider size. It reads Data.当前目标, so callers check that it is set.
    /// </summary>
    private bool 目标判断_冲锋范围(Data_单位主属性Dw data)
    {
        bool i = false;
        if (data.生命值 > 0)
        {
            i = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                i = true;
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
            i = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 3 + Data.x碰撞体积)
        {
        }
        else
        {
            return false;
        }
        return i;
    }
    private void 伤害响应(object[] A)
    {
    }
    /// <summary>
    /// Target of SendMessage("打击响应") from attackers. This unit ignores the value.
    /// </summary>
    private void 打击响应(float A)
    {
    }
    /// <summary>
    /// A melee sound is picked at random per hit. The int Range excludes Count, so every index is
    /// valid.
    /// </summary>
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    private void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The cooldown resets at the impact frame, not when the attack clip starts.
            攻击间隔 = 0;
            // Range gets 25% leeway because the target can move during the swing.
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    // Shield multiplies damage by 1 + 3 × shield ratio: 1 when empty, 2.5 at half,
                    // 4 when full.
                    输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * (1 + Data.护盾值 / Data.护盾值_上限 * 3) * Data.状态_攻击倍率, 破甲攻击力 * (1 + Data.护盾值 / Data.护盾值_上限 * 3) * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                    float pv = UnityEngine.Random.Range(0.25f, 4f);
                    输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * pv);
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                    Data.当前目标.SendMessage("打击响应", 打击值 * pv);
                    // Killing a living creature adds 20 × its 体型 to the shield, floored at 0 here
                    // and capped next step.
                    if (Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0 && Data.当前目标.GetComponent<Data_单位主属性Dw>().类型_生物)
                    {
                        Data.护盾值 += 20 * Data.当前目标.GetComponent<Data_单位主属性Dw>().体型;
                        if (Data.护盾值 < 0)
                        {
                            Data.护盾值 = 0;
                        }
                    }
                }
                // Splash hits every other unit that passes 目标判断_冲锋范围, with 20% damage, half
                // knockback and half hit value, and no sound. Splash kills add a flat 20.
                List<GameObject> lc = Find.Get战斗管理器().Obj单位集;
                for (int j = 0; j < lc.Count; j++)
                {
                    Data_单位主属性Dw uudata = lc[j].GetComponent<Data_单位主属性Dw>();
                    if (目标判断_冲锋范围(uudata) && uudata.gameObject != Data.当前目标)
                    {
                        输出.输出_伤害(lc[j], gameObject, 攻击力 * (1 + Data.护盾值 / Data.护盾值_上限 * 3) * Data.状态_攻击倍率 * 0.2f, 破甲攻击力 * (1 + Data.护盾值 / Data.护盾值_上限 * 3) * Data.状态_攻击倍率 * 0.2f, 攻击物理类型, 攻击武器类型);
                        float pv = UnityEngine.Random.Range(0.25f, 4f);
                        输出.输出_击退(lc[j], (Vector2)(lc[j].transform.position - transform.position).normalized, 击退值 * 0.5f * pv);
                        输出.输出_状态(lc[j], "受伤", 0.2f);
                        lc[j].SendMessage("打击响应", 打击值 * 0.5f * pv);
                        if (lc[j].GetComponent<Data_单位主属性Dw>().生命值 <= 0 && lc[j].GetComponent<Data_单位主属性Dw>().类型_生物)
                        {
                            Data.护盾值 += 20;
                            if (Data.护盾值 < 0)
                            {
                                Data.护盾值 = 0;
                            }
                        }
                    }
                }
            }

        }
        if (obj.name == "RUN_ATTACK")
        {
            冲锋间隔 = 0;
            // The charge impact deals double damage, 1.75× knockback, triple hit value and a
            // 3-unit stun.
            if (Data.当前目标 != null && Data.生命值 > 0 )
            {
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围*1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                    {
                        输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * (1 + Data.护盾值 / Data.护盾值_上限 * 3) * Data.状态_攻击倍率 * 2f, 破甲攻击力 * (1 + Data.护盾值 / Data.护盾值_上限 * 3) * Data.状态_攻击倍率 * 2f, 攻击物理类型, 攻击武器类型);
                        float pv = UnityEngine.Random.Range(0.25f, 4f);
                        输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * 1.75f * pv);
                        输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                        输出.输出_状态(Data.当前目标, "震晕", 3);
                        输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                        Data.当前目标.SendMessage("打击响应", 打击值 * 3 * pv);
                        if (Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0 && Data.当前目标.GetComponent<Data_单位主属性Dw>().类型_生物)
                        {
                            Data.护盾值 += 20;
                            if (Data.护盾值 < 0)
                            {
                                Data.护盾值 = 0;
                            }
                        }
                    }
                }
                // The splash runs even when the main target is out of range. Nearby units take
                // full damage and the same stun.
                List<GameObject> lc = Find.Get战斗管理器().Obj单位集;
                for (int j = 0; j < lc.Count; j++)
                {
                    Data_单位主属性Dw uudata = lc[j].GetComponent<Data_单位主属性Dw>();
                    if (目标判断_冲锋范围(uudata) && uudata.gameObject != Data.当前目标)
                    {
                        输出.输出_伤害(lc[j], gameObject, 攻击力 * (1 + Data.护盾值 / Data.护盾值_上限 * 3) * Data.状态_攻击倍率 * 1, 破甲攻击力 * (1 + Data.护盾值 / Data.护盾值_上限 * 3) * Data.状态_攻击倍率 * 1, 攻击物理类型, 攻击武器类型);
                        float pv = UnityEngine.Random.Range(0.25f, 4f);
                        输出.输出_击退(lc[j], (Vector2)(lc[j].transform.position - transform.position).normalized, 击退值 * 1.75f * pv);
                        输出.输出_状态(lc[j], "受伤", 0.2f);
                        输出.输出_状态(lc[j], "震晕", 3);
                        lc[j].SendMessage("打击响应", 打击值 * 3 * pv);
                        if (lc[j].GetComponent<Data_单位主属性Dw>().生命值 <= 0 && lc[j].GetComponent<Data_单位主属性Dw>().类型_生物)
                        {
                            Data.护盾值 += 20;
                            if (Data.护盾值 < 0)
                            {
                                Data.护盾值 = 0;
                            }
                        }
                    }
                }
            }
           
        }
        if (obj.name == "ATTACK_END")
        {
            // Returning to stand lets 攻击 choose the next action.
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
    #endregion
}
