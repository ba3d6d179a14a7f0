/*
 * Drives a ranged unit that fires a growing beam. Each physics step clamps health, plays the
 * DragonBones clip named by the state string in Data.当前动画, steers the unit and runs the attack.
 * 检测目标 picks targets on a staggered repeating timer, and 攻击 also calls it when the current target
 * stops qualifying. The state string is shared with the armature's frame events: 攻击 sets "attack",
 * the ATTACK event turns it into "attack_spell", and only in that state is the beam kept alive and
 * damage dealt on a cooldown. 激光, 激光阶段 and 充能时间 hold the beam, its stage and its charge, and each
 * teardown resets all three together.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DragonBones;

public class AI_彼岸花Bah : MonoBehaviour
{
    /// <summary>
    /// Per-unit data such as health, camp, animation state, current target and speed multipliers.
    /// 目标判断 inspects this same component on other units.
    /// </summary>
    public Data_单位主属性Dw Data;

    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    /// <summary>
    /// Clips played on each beam damage tick. The list must hold at least one clip, because the
    /// index is drawn from 0 up to Count.
    /// </summary>
    public List<AudioClip> 音效_持续 = new List<AudioClip>();

    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public 攻击类型_物理类型 攻击物理类型 = 攻击类型_物理类型.火焰;

    public GameObject 物体_子弹1;
    public GameObject 物体_子弹2;
    /// <summary>
    /// The live beam instance, or null when no beam exists.
    /// </summary>
    public GameObject 激光;
    /// <summary>
    /// 0 means no beam, 1 means the first beam, and 2 means the charged beam that deals 2.5 times
    /// damage.
    /// </summary>
    public int 激光阶段;

    /// <summary>
    /// The last state passed to FadeIn. It is compared with Data.当前动画 so that a clip only restarts
    /// when the state changes.
    /// </summary>
    public string 播放动画;
    public Vector2 移动方向;
    public Vector2 目标位置;
    public Vector2 攻击方向;
    public float 目标高度;

    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Cooldown accumulator, advanced toward 攻击间隔_上限 by scaled time.
    /// </summary>
    public float 攻击间隔;
    /// <summary>
    /// Scaled seconds the stage-1 beam has been held. At 4 the beam upgrades to stage 2.
    /// </summary>
    public float 充能时间;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    // Start is called before the first frame update
    void Start()
    {
        // Registers the unit in the shared list, then schedules targeting, using the manager's
        // shared offset as the start delay.
        Data_战斗管理器Zd data1 = Find.Get战斗管理器();
        data1.Obj单位集.Add(gameObject);
        InvokeRepeating("检测目标", data1.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);

        // Advancing the shared offset staggers units that spawn later. With deltaTime 0.02 and
        // game speed 1, successive units start at 0, 0.02, 0.04 and so on. The offset wraps to 0
        // once it passes 3.
        data1.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (data1.单位检测时间点 > 3)
        {
            data1.单位检测时间点 = 0;
        }

        // Frame events from the armature drive state changes, such as ATTACK switching to
        // attack_spell and DEATH destroying the object.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }

    private void OnDestroy()
    {
        // Removes the destroyed unit from the shared list that 检测目标 iterates.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        // Health is checked first, so a unit killed this step switches to death before it can move
        // or attack. 动画 still runs for dead units so that the death clip plays.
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

            int num = 0;
            switch (播放动画)
            {
                case "walk":
                    num = UnityEngine.Random.Range(0, 1);
                    break;
            }
            // The clip name is the state followed by a number. For example, "attack" plays
            // "attack0" when num stays 0.
            Data.Arm.animation.FadeIn(播放动画 + num, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (播放动画 == "attack" || 播放动画 == "attack_spell")
        {
            // Playback speed is re-rolled every physics step with ±15% jitter. For example, a
            // global speed of 1 and an attack speed of 1.2 give a timeScale between 1.02 and 1.38.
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

    void 检测生命值()
    {
        // Keeps health within the range 0 to 生命值_上限.
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }

        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        // The state check makes this run once per death. It removes the beam and disables the
        // collider, and the DEATH frame event later destroys the object.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            if(激光 != null) {
                Destroy(激光);
                激光阶段 = 0;
                充能时间 = 0;
            }
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    void 行动()
    {
        // Mass is reapplied every step, with drag set to half the mass. For example, mass 4 gives
        // drag 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        // While in hit or bighit, the unit does not update its movement direction or facing.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
            }
            else
            {
                // With no target and no attack under way, the unit idles facing 前进方向, and any beam
                // is torn down.
                if (Data.当前动画 != "attack" && Data.当前动画 != "attack_spell")
                {
                    Data.当前动画 = "stand";

                    if(激光 != null) {
                        Destroy(激光);
                        激光阶段 = 0;
                        充能时间 = 0;
                    }

                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                }
            }

            if (Data.当前动画 == "stand")
            {
                // A standing unit faces along 移动方向. An x of 0 or less faces left through flipX.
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
                // During the windup the unit turns toward the target each step. In attack_spell it
                // keeps whatever facing it already had.
                if (Data.当前动画 == "attack" && Data.当前动画 != "attack_spell")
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

    void 攻击()
    {
        // The cooldown grows even without a target, scaled by animation speeds and game speed. As
        // a result, the first tick after acquiring a target can fire at once.
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }

        if (Data.当前目标 != null)
        {
            if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
            {
                // For the current target, 目标判断 only checks life, camp, collision type and vision,
                // because its switching rules skip the unit already targeted. If the check fails,
                // the beam is reset and a new scan runs immediately.
                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
                {
                    Data.当前目标 = null;

                    Data.当前动画 = "stand";
                    if(激光 != null) {
                        Destroy(激光);
                        激光阶段 = 0;
                        充能时间 = 0;
                    }

                    检测目标();
                    return;
                }

                // Entering range starts the attack clip. The ATTACK frame event then switches to
                // attack_spell, the state in which the beam lives.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "attack_spell")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                if (Data.当前动画 == "attack_spell")
                {
                    if (Data.当前目标 != null && Data.生命值 > 0)
                    {
                        // The beam holds out to 1.25 times the start range, so a target that
                        // drifts slightly after the clip begins is not dropped.
                        if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                        {
                            float damageBuff = 1;

                            // When no beam exists, stage 0 is raised to 1, while stage 2 only
                            // comes from the upgrade below. The beam spawns half a unit ahead on
                            // the facing side and 1.2 above the unit's 高度.
                            if(激光 == null) {
                                if(激光阶段 == 0) {
                                    激光阶段 = 1;
                                }

                                GameObject 物体 = null;
                                if(激光阶段 == 1) {
                                    物体 = Instantiate(物体_子弹1, new Vector2(transform.position.x + Data.显示方向 * 0.5f, transform.position.y + Data.高度 + 1.2f), Quaternion.identity);
                                    激光 = 物体;
                                }
                                if(激光阶段 == 2) {
                                    物体 = Instantiate(物体_子弹2, new Vector2(transform.position.x + Data.显示方向 * 0.5f, transform.position.y + Data.高度 + 1.2f), Quaternion.identity);
                                    激光 = 物体;
                                }
                                if(物体 != null) {
                                    // The beam's y scale is set to half the distance to the
                                    // target's aim point at the target's 高度, and its up axis
                                    // points at that point.
                                    物体.transform.localScale = new Vector2(2, Vector2.Distance(物体.transform.position, new Vector2(Data.当前目标.transform.position.x, Data.当前目标.transform.position.y + Data.当前目标.GetComponent<Data_单位主属性Dw>().高度)) / 2);
                                    物体.transform.up = (new Vector3(Data.当前目标.transform.position.x, Data.当前目标.transform.position.y + Data.当前目标.GetComponent<Data_单位主属性Dw>().高度, 0) - 物体.transform.position).normalized;
                                }
                            } else {
                                // An existing beam follows the target each step and gathers
                                // charge.
                                激光.transform.localScale = new Vector2(2, Vector2.Distance(激光.transform.position, new Vector2(Data.当前目标.transform.position.x, Data.当前目标.transform.position.y + Data.当前目标.GetComponent<Data_单位主属性Dw>().高度)) / 2);
                                激光.transform.up = (new Vector3(Data.当前目标.transform.position.x, Data.当前目标.transform.position.y + Data.当前目标.GetComponent<Data_单位主属性Dw>().高度, 0) - 激光.transform.position).normalized;

                                充能时间 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

                                // After 4 scaled seconds in stage 1, the beam is destroyed and the
                                // stage set to 2. Destroyed Unity objects compare equal to null,
                                // so on the next step the branch above spawns the stage-2 prefab.
                                if(充能时间 >= 4) {
                                    if(激光阶段 == 1) {
                                        激光阶段 = 2;

                                        Destroy(激光);
                                    }
                                }
                            }
                            

                            // Stage 2 multiplies both damage values by 2.5. For example, 攻击力 10
                            // with 状态_攻击倍率 1 deals 25 per tick instead of 10.
                            if(激光阶段 == 2) {
                                damageBuff = 2.5f;
                            }

                            // Damage is dealt in ticks whenever the cooldown fills, not on
                            // animation events.
                            if (攻击间隔 >= 攻击间隔_上限)
                            {
                                攻击间隔 = 0;

                                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == true)
                                {
                                    输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * damageBuff * Data.状态_攻击倍率, 破甲攻击力 * damageBuff * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);

                                    // A single roll, from 0.25 to 4, scales both the knockback and
                                    // the hit value sent to the target's 打击响应.
                                    float buff2 = UnityEngine.Random.Range(0.25f, 4);

                                    输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * buff2);

                                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);

                                    输出.输出_音效(音效_持续[UnityEngine.Random.Range(0, 音效_持续.Count)]);

                                    Data.当前目标.SendMessage("打击响应", 打击值 * buff2);
                                }
                            }
                        }
                        else {
                            // Outside spell range the beam is torn down and the unit idles. 攻击 can
                            // start a new attack if the target is still within the normal range.
                            if(激光 != null) {
                                Destroy(激光);
                                激光阶段 = 0;
                                充能时间 = 0;
                            }

                            Data.当前动画 = "stand";
                        }
                    }
                }
                else {
                    // Any state other than attack_spell, including the attack windup, clears the
                    // beam. Charge therefore never carries over between casts.
                    if(激光 != null) {
                        Destroy(激光);
                        激光阶段 = 0;
                        充能时间 = 0;
                    }
                }
            }
        }
        else
        {
            // Losing the target mid-spell ends the spell and removes the beam.
            if (Data.当前动画 == "attack_spell")
            {
                Data.当前动画 = "stand";

                if(激光 != null) {
                    Destroy(激光);
                    激光阶段 = 0;
                    充能时间 = 0;
                }
            }
        }
    }

    /// <summary>
    /// Scans every registered unit, and each one that passes 目标判断 becomes the target. Later
    /// candidates are then measured against that new choice, so the result depends on list order.
    /// </summary>
    void 检测目标()
    {
        List<GameObject> 目标 = Find.Get战斗管理器().Obj单位集;

        for (int i = 0; i < 目标.Count; i++)
        {
            Data_单位主属性Dw data1 = 目标[i].GetComponent<Data_单位主属性Dw>();

            if (目标判断(data1) == true)
            {
                Data.当前目标 = 目标[i];
            }
        }
    }

    /// <summary>
    /// Each failed check returns false at once, so result only records that every check passed.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool result = false;

        if (data.生命值 > 0)
        {
            result = true;
        }
        else
        {
            return false;
        }

        // When 状态_迷惑 is above 0, allies become valid targets. The unit itself is excluded either
        // way.
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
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

        // Ground, floating and flying units can all be targeted.
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            result = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < (Data.视野 + data.x碰撞体积))
        {
            result = true;

            if (Data.当前目标 == null)
            {
                result = true;
            }
            else
            {
                // A different candidate replaces the current target only if the current one is
                // farther than both radii plus 1. The candidate then wins if it is itself within
                // that contact distance, or if its distance minus its 嘲讽范围 is smaller. For
                // example, a current target at 6 with no taunt loses to a candidate at 5 with
                // taunt 2, because 3 < 6.
                if (data.gameObject != Data.当前目标)
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            result = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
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
        }
        else
        {
            return false;
        }

        return result;
    }

    bool 目标判断_冲锋范围(Data_单位主属性Dw data)
    {
        bool result = false;

        if (data.生命值 > 0)
        {
            result = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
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

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            result = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 0.75f + Data.x碰撞体积)
        {
        }
        else
        {
            return false;
        }

        return result;
    }

    void 伤害响应(object[] A)
    {

    }

    void 打击响应(float A)
    {

    }

    /// <summary>
    /// ATTACK marks the point where the windup becomes the beam. ATTACK_END and HIT_END return the
    /// unit to stand. DEATH destroys the object, which runs OnDestroy.
    /// </summary>
    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            Data.当前动画 = "attack_spell";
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
            Destroy(gameObject);
        }
    }
}
