/*
 * Drives one siege-tank unit in a 2D battle, with the string in Data.当前动画 serving as its state
 * machine. Each physics step it clamps health, syncs the DragonBones clip to that state, then
 * moves and attacks while alive. Targets come from the battle manager's shared unit list, on a
 * staggered repeating timer and whenever the current target dies or stops qualifying. Up close it
 * uses a melee attack; at medium range it deploys (qd), freezes its rigidbody and fires splash
 * shells (attack_qd), then packs up (sq) once it has no target. Damage, cooldown resets and most
 * state exits happen in the armature's frame-event handler.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_攻城坦克Gctk : MonoBehaviour
{
    public Data_单位主属性Dw Data;
    public GameObject 弹药爆炸;
    public GameObject 弹药爆炸_大;

    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public 攻击类型_物理类型 攻击物理类型 = 攻击类型_物理类型.爆炸;

    /// <summary>
    /// Last state name handed to the armature; 动画 compares it with Data.当前动画 so a clip is faded in
    /// only when the state changes.
    /// </summary>
    public string 播放动画;
    public float 移动速度;
    /// <summary>
    /// Unit vector set in 行动; it drives both the walk force and the sprite facing.
    /// </summary>
    public Vector2 移动方向;

    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public List<AudioClip> 音效_命中 = new List<AudioClip>();
    public List<AudioClip> 音效_轰炸 = new List<AudioClip>();
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();

    public float 攻击力;
    public float 破甲攻击力;

    /// <summary>
    /// Melee cooldown: 攻击 counts 攻击间隔 up toward this cap, and the ATTACK frame event zeroes it.
    /// </summary>
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 攻击范围;


    /// <summary>
    /// The deployed shot uses the same cooldown scheme, zeroed by ATTACK_QD; 攻击范围2 also decides
    /// when the tank deploys.
    /// </summary>
    public float 攻击间隔2_上限;
    public float 攻击间隔2;
    public float 攻击范围2;

    /// <summary>
    /// Every hit multiplies these by one shared random factor, so knockback and hit strength scale
    /// together.
    /// </summary>
    public float 击退值;
    public float 打击值;

    // Use this for initialization
    void Start()
    {

        Data_战斗管理器Zd Zd = Find.Get战斗管理器();
        // Joining the shared list makes this unit targetable by others; OnDestroy takes it out
        // again.
        Zd.Obj单位集.Add(gameObject);

        // The first 检测目标 call waits for the manager's current offset, after which it repeats at
        // the shared interval.
        InvokeRepeating("检测目标", Zd.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);

        // Each new unit pushes the shared offset forward by one scaled frame, and the offset wraps
        // to 0 past 3 seconds. This spreads target scans across time instead of running them all
        // together.
        Zd.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (Zd.单位检测时间点 > 3f)
        {
            Zd.单位检测时间点 = 0f;
        }
        // Armature frame events such as ATTACK, QD, SQ and DEATH arrive in 动画事件响应, which applies
        // damage and ends most states.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Health is checked first, so a unit killed this step switches to death before 行动 or 攻击 can
    /// run.
    /// </summary>
    void FixedUpdate()
    {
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
            int r = 0;

            switch (播放动画)
            {
                case "walk":
                    {
                        // With integer bounds (0, 1), Random.Range returns 0. Every state
                        // therefore plays its name with "0" appended, for example walk0 or stand0.
                        r = Random.Range(0, 1);
                        break;
                    }
            }
            Data.Arm.animation.FadeIn(播放动画 + r.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);

        }

        if ((播放动画 == "attack" || 播放动画 == "attack_qd"))
        {
            // The speed jitter of 0.85–1.15 is rerolled every physics step for as long as the
            // state lasts.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if ((播放动画 == "stand" || 播放动画 == "walk" || 播放动画 == "stand_qd" || 播放动画 == "sq" || 播放动画 == "qd"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if ((播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    void 检测生命值()
    {
        // Health is clamped to the range 0..生命值_上限 before the death test.
        if (Data.生命值 < 0f)
        {
            Data.生命值 = 0f;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        if (Data.生命值 <= 0f) //生命值为0死亡
        {
            // Because the guard keys on the state, the death sound and collider shutdown happen
            // once; the DEATH frame event later destroys the object.
            if (Data.当前动画 != "death")
            {
                // 音效_死亡 must hold at least one clip, because an empty list makes this index fail.
                输出.输出_音效(音效_死亡[Random.Range(0, 音效_死亡.Count)]);
                transform.GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }
        }

    }

    void 行动()
    {
        //行动改变重量
        Data.Data_Rig.mass = Data.质量;
        // Drag is half the mass, for example 0.5 for a mass of 1. The walk force below multiplies
        // by both, which offsets the heavier drag.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        // Nothing below runs during hit or bighit, so movement and facing do not override a
        // knockback reaction.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //检测目标中自动前进
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_qd" && Data.当前动画 != "qd" && Data.当前动画 != "sq")
            {
                // In advance mode with no target, the tank walks along the sign of 前进方向 on the x
                // axis.
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                if (Data.当前动画 != "stand_qd") { Data.当前动画 = "walk"; }
            }

            if (Data.单位行动模式 != 单位属性_行动模式.坚守)
            {
                if (Data.当前目标 != null)//存在目标则向目标移动
                {
                    // In every mode except hold, a target pulls the heading toward itself. The
                    // tank only walks while outside melee range plus the target's collision size.
                    移动方向 = (Data.当前目标.transform.position - transform.position).normalized;

                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        if (Data.当前动画 != "attack" && Data.当前动画 != "attack_qd" && Data.当前动画 != "qd" && Data.当前动画 != "sq" && Data.当前动画 != "stand_qd") { Data.当前动画 = "walk"; }
                    }
                }
            }

            // In standby with no target, the tank returns to 待命点. Within 0.1 it stands and faces
            // 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_qd" && Data.当前动画 != "qd" && Data.当前动画 != "sq")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    if (Data.当前动画 != "stand_qd") { Data.当前动画 = "walk"; }
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    if (Data.当前动画 != "stand_qd") { Data.当前动画 = "stand"; }
                }
            }

            // Hold mode returns to 待命点 even when it has a target, so it only fights whatever comes
            // within reach of that point.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "attack_qd" && Data.当前动画 != "qd" && Data.当前动画 != "sq")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    if (Data.当前动画 != "stand_qd") { Data.当前动画 = "walk"; }
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }
            }

            //动画完成后行动(移动,转身)

            if (Data.当前动画 == "walk")
            {
                // Only the walk state applies force. The force is scaled by the speed multipliers,
                // the rigidbody's mass and drag, frame time and game speed.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            // While idle or walking, the sprite faces the x sign of 移动方向, and x ≤ 0 counts as
            // facing left.
            if (Data.当前动画 == "stand" || Data.当前动画 == "stand_qd" || Data.当前动画 == "walk")//停止移动后根据速度方向判断朝向
            {
                if (移动方向.x > 0)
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

            if (Data.当前目标 != null)
            {

                // While attacking, facing follows the target's x position instead of the movement
                // direction.
                if (Data.当前动画 == "attack" || Data.当前动画 == "attack_qd")//检测到目标则朝向目标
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
            }
        }
    }


    void 攻击()
    {
        if (Data.当前目标 != null)
        {
            // A dead target is dropped and replaced at once rather than at the next timer scan.
            if (Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
            {
                Data.当前目标 = null;
                检测目标();
            }
        }

        if (攻击间隔 < 攻击间隔_上限)
        {
            // Cooldowns advance with attack animation speed and game speed. They can slightly
            // overshoot the cap, and that still counts as ready.
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (攻击间隔2 < 攻击间隔2_上限)
        {
            攻击间隔2 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }


        if (Data.当前目标 != null)
        {

            // While deployed, the siege check with its minimum range applies; otherwise the normal
            // check does.
            if (Data.当前动画 != "stand_qd" && Data.当前动画 != "attack_qd")
            {
                //失去目标
                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
                {
                    Data.当前目标 = null;
                    检测目标();
                    return;
                }
            }
            else
            {
                if (目标判断_攻城状态(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
                {
                    Data.当前目标 = null;
                    检测目标();
                    return;
                }
            }

            //进入攻城状态

            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围2 * 0.9f && Vector2.Distance(transform.position, Data.当前目标.transform.position) >= 5f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // Deployment starts when the target is between 5 plus its size and 0.9 × 攻击范围2.
                // For example, with 攻击范围2 = 20, size 1 and a distance of 10, qd starts. The QD
                // frame event then moves the state to stand_qd.
                if (Data.当前动画 != "stand_qd"
                    && Data.当前动画 != "attack_qd" && Data.当前动画 != "qd" && Data.当前动画 != "sq" && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "qd";
                    // A static body ignores forces, so walking and knockback cannot move the tank
                    // while it is deployed. The SQ event makes it dynamic again.
                    transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                }
            }

            //远程攻击
            if (Data.当前动画 != "hit" && Data.当前动画 != "bighit" && Data.当前动画 != "qd" && Data.当前动画 != "sq")
            {
                // The shot can only start from stand_qd with its cooldown ready, and the range
                // check adds the target's size without the 0.9 factor.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围2 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 == "stand_qd" && 攻击间隔2 >= 攻击间隔2_上限 && Data.当前动画 != "attack_qd")
                {
                    Data.当前动画 = "attack_qd";
                }

                //近战攻击
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "stand_qd" && Data.当前动画 != "attack_qd")
                {
                    // In melee range, a ready cooldown starts the attack, and a cooldown still
                    // charging makes the tank stand and wait in place.
                    if (攻击间隔 >= 攻击间隔_上限)
                    {
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "attack";
                        }
                    }
                    else
                    {
                        if (Data.当前动画 != "stand" && Data.当前动画 != "attack") { Data.当前动画 = "stand"; }
                    }
                }
            }
        }
        else
        {

            // With no target left, a deployed tank begins packing up; the SQ frame event returns
            // it to stand.
            if (Data.当前动画 == "stand_qd")
            {
                Data.当前动画 = "sq";
            }
        }

    }
    /// <summary>
    /// Scans every registered unit in list order. Because 当前目标 is updated inside the loop, each
    /// later candidate is compared against the newest pick, so the final target depends on order.
    /// </summary>
    void 检测目标()
    {
        List<GameObject> ObjGroup = Find.Get战斗管理器().Obj单位集;

        for (int i = 0; i < ObjGroup.Count; i++)
        {

            Data_单位主属性Dw target = ObjGroup[i].GetComponent<Data_单位主属性Dw>();

            if (Data.当前动画 == "stand_qd" || Data.当前动画 == "attack_qd")
            {
                if (目标判断_攻城状态(target))
                {
                    Data.当前目标 = ObjGroup[i];
                }
            }
            else
            {
                if (目标判断(target))
                {
                    Data.当前目标 = ObjGroup[i];
                }
            }
        }

    }
    /// <summary>
    /// Accepts a living unit of another camp, or of any camp but itself while 状态_迷惑 &gt; 0. The
    /// unit must be ground or floating and within 视野 plus its size. The current target passes on
    /// those tests alone. A different unit replaces it only when the current target is not
    /// touching, meaning it is farther than both sizes plus 1.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool Rtn = false;

        if (data.生命值 <= 0) //目标存活
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                Rtn = true;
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

        // Units of any other collision type are never targeted.
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) //单位被锁定是地面或漂浮单位
        {
            Rtn = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积) //检测能否攻击到对方
        {
            Rtn = true;

            if (Data.当前目标 == null)
            {
                Rtn = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // A rival wins if it is touching, or if its distance minus its 嘲讽范围 is smaller.
                // For example, a current target at 10 with taunt 0 loses to a rival at 12 with
                // taunt 4, because 8 < 10.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        Rtn = true;
                    }
                    else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        Rtn = true;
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
        return Rtn;
    }
    /// <summary>
    /// The same rules as 目标判断, plus a minimum range: the unit must be farther than 5 plus its size,
    /// matching the deployment window.
    /// </summary>
    bool 目标判断_攻城状态(Data_单位主属性Dw data)
    {
        bool Rtn = false;

        if (data.生命值 <= 0) //目标存活
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                Rtn = true;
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

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) //单位被锁定是地面或漂浮单位
        {
            Rtn = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积 && Vector2.Distance(transform.position, data.transform.position) > 5f + data.x碰撞体积) //检测能否攻击到对方
        {
            Rtn = true;

            if (Data.当前目标 == null)
            {
                Rtn = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        Rtn = true;
                    }
                    else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        Rtn = true;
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
        return Rtn;
    }

    /// <summary>
    /// This check requires Data.当前目标 to be set; its only caller runs inside a non-null check. It
    /// tests life, collision type and distance to the current target, with no camp test.
    /// </summary>
    bool 目标判断_范围(Data_单位主属性Dw data)
    {
        bool Rtn = false;

        if (data.生命值 <= 0) //目标存活
        {
            return false;
        }

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) //单位被锁定是地面或漂浮单位
        {
            Rtn = true;
        }
        else
        {
            return false;
        }

        // The splash radius is 2.25 plus the tank's own collision size, measured around the main
        // target.
        if (Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 2.25f + Data.x碰撞体积) //检测能否攻击到对方
        {
        }
        else
        {
            return false;
        }
        return Rtn;
    }

    void 伤害响应(object[] A)
    {

    }
    void 打击响应(float A)
    {

    }

    /// <summary>
    /// Frame events are matched by name; names not handled here do nothing.
    /// </summary>
    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0;

            // The hit uses 1.25 × 攻击范围 plus the target's size, so a target that drifts slightly
            // during the swing still gets hit.
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                float 护甲倍率 = 1f;

                GameObject X = Instantiate(弹药爆炸, Data.当前目标.transform.position, Quaternion.identity);
                X.transform.GetChild(0).transform.position += new Vector3(0, 1, 0);
                X.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 1) * Random.Range(0, 360));

                // Targets with physical armor of at least 5 take 1.5×. For example, 攻击力 10 with a
                // multiplier of 1 gives 15.
                if (Data.当前目标.GetComponent<Data_单位主属性Dw>().护甲_物理 >= 5f)
                {
                    护甲倍率 = 1.5f;
                }

                输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 护甲倍率, 破甲攻击力 * Data.状态_攻击倍率 * 护甲倍率, 攻击物理类型, 攻击武器类型);
                // One roll between 0.25 and 4 scales both the knockback and the value sent to
                // 打击响应.
                float V = UnityEngine.Random.Range(0.25f, 4f);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * V);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
                输出.输出_音效(音效_命中[Random.Range(0, 音效_命中.Count)]);
                Data.当前目标.SendMessage("打击响应", 打击值 * V);
            }
        }
        if (obj.name == "ATTACK_QD")
        {
            攻击间隔2 = 0;

            // The splash below still runs when the main target fails 目标判断, as long as it is alive
            // and in range.
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围2 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    GameObject X = Instantiate(弹药爆炸_大, Data.当前目标.transform.position, Quaternion.identity);
                    X.transform.GetChild(0).transform.position += new Vector3(0, 1, 0);
                    X.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 1) * Random.Range(0, 360));
                    float 护甲倍率 = 1f;

                    if (Data.当前目标.GetComponent<Data_单位主属性Dw>().护甲_物理 >= 5f)
                    {
                        护甲倍率 = 1.5f;
                    }
                    // The main shell doubles damage: 攻击力 10 against armor 5 or more gives 10 × 2 ×
                    // 1.5 = 30.
                    输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 2f * 护甲倍率, 破甲攻击力 * Data.状态_攻击倍率 * 2f * 护甲倍率, 攻击物理类型, 攻击武器类型);
                    float V = UnityEngine.Random.Range(0.25f, 4f);
                    输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * V);
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    输出.输出_音效(音效_轰炸[Random.Range(0, 音效_轰炸.Count)]);
                    输出.输出_音效(音效_死亡[Random.Range(0, 音效_死亡.Count)]);

                    Data.当前目标.SendMessage("打击响应", 打击值 * V);
                }
                List<GameObject> ObjGroup = Find.Get战斗管理器().Obj单位集;

                for (int i = 0; i < ObjGroup.Count; i++)
                {
                    Data_单位主属性Dw target = ObjGroup[i].GetComponent<Data_单位主属性Dw>();
                    // Splash hits every other qualifying unit at 0.9× damage, 0.75× knockback and
                    // half hit value. Each unit gets its own armor factor and random roll.
                    if (目标判断_范围(target))
                    {
                        if (target.gameObject != Data.当前目标)
                        {
                            float 护甲倍率2 = 1f;

                            if (target.护甲_物理 >= 5f)
                            {
                                护甲倍率2 = 1.5f;
                            }
                                输出.输出_伤害(ObjGroup[i], gameObject, 攻击力 * Data.状态_攻击倍率 * 0.9f * 护甲倍率2, 破甲攻击力 * Data.状态_攻击倍率 * 0.9f * 护甲倍率2, 攻击物理类型, 攻击武器类型);
                                float X2 = UnityEngine.Random.Range(0.25f, 4f);
                                输出.输出_击退(ObjGroup[i], (ObjGroup[i].transform.position - transform.position).normalized, 击退值 * 0.75f * X2);
                                输出.输出_状态(ObjGroup[i], "受伤", 0.2f);
                                ObjGroup[i].SendMessage("打击响应", 打击值 * 0.5f * X2);
                        }
                    }
                }
            }
        }

        if (obj.name == "ATTACK_END")
        {
            // Ending a melee attack returns the tank to stand, and 攻击 picks the next action from
            // there.
            Data.当前动画 = "stand";
        }
        if (obj.name == "ATTACK_QD_END")
        {
            Data.当前动画 = "stand_qd";
        }
        if (obj.name == "QD")
        {
            // Deployment is complete, so ranged shots can now start.
            Data.当前动画 = "stand_qd";
        }
        if (obj.name == "SQ")
        {
            transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            // The body becomes dynamic again before the tank stands, so it can move once packed
            // up.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // Destruction triggers OnDestroy, which removes the unit from the shared list.
            Destroy(gameObject);
        }
    }


}
