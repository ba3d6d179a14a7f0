/*
 * Drives one unit in a 2D battle. Each physics step it clamps health, syncs a DragonBones
 * animation to the state string in Data.当前动画, pushes the body by force according to the unit's
 * movement mode, and chooses melee or ranged attacks. Targets come from a staggered repeating scan
 * of the battle manager's shared unit list, with one slot for a ground or floating target
 * (Data.当前目标) and one for a flying target (飞行目标). Here attacks are only started by setting the
 * state. Damage, projectile launch, the return to "stand" and destruction all happen when the
 * animation's frame events reach 动画事件响应.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_机械毛虫Jxmc : MonoBehaviour
{
    /// <summary>
    /// Shared unit data that is read and written every step: health, the current state string, the
    /// target, the rigidbody, the armature and the speed multipliers.
    /// </summary>
    public Data_单位主属性Dw Data;
    public GameObject 物体_子弹;

    /// <summary>
    /// Last state handed to the armature; it is compared with Data.当前动画 so a new clip fades in only
    /// when the state changes.
    /// </summary>
    public string 播放动画;

    public float 移动速度;
    /// <summary>
    /// Normalized heading set by 行动 and also used for facing in stand and walk, where an x of
    /// exactly 0 counts as facing left.
    /// </summary>
    public Vector2 移动方向;
    public Vector2 目标位置;
    /// <summary>
    /// Aim toward 飞行目标, refreshed together with 目标位置 and 目标高度 on each step the flying target stays
    /// valid; the ATTACK_SJ event launches the projectile from these cached values.
    /// </summary>
    public Vector2 攻击方向;
    public float 目标高度;

    //攻击属性
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;

    public float 破甲攻击力;

    public float 攻击间隔_上限;
    /// <summary>
    /// Melee cooldown: it grows by the scaled frame time until it reaches 攻击间隔_上限, after which an
    /// in-reach target starts an attack; the ATTACK event sets it back to 0.
    /// </summary>
    public float 攻击间隔;

    public float 攻击间隔2_上限;
    /// <summary>
    /// Ranged cooldown for flying targets, with the same rules as 攻击间隔; it also decides whether
    /// 检测目标 searches for a flying target at all, and ATTACK_SJ resets it.
    /// </summary>
    public float 攻击间隔2;

    /// <summary>
    /// Melee reach, added to the target's x碰撞体积 before comparing with the center-to-center
    /// distance.
    /// </summary>
    public float 攻击范围;
    /// <summary>
    /// Ranged reach against flying targets, used the same way.
    /// </summary>
    public float 攻击范围2;
    public float 击退值;
    public float 打击值;
    public GameObject 飞行目标;

    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    /// <summary>
    /// Must hold at least one clip, because each landing melee hit picks one at random by index.
    /// </summary>
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    void Start()
    {
        //获取管理器
        Data_战斗管理器Zd data_战斗管理器Zd = Find.Get战斗管理器();
        //添加单位自己
        data_战斗管理器Zd.Obj单位集.Add(this.gameObject);
        //中巡逻检测目标
        InvokeRepeating("检测目标", data_战斗管理器Zd.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        // The scan above starts after the shared offset, and advancing that offset makes the next
        // unit's scan start later, spreading scans over time; past 3 seconds the offset wraps to
        // 0.
        data_战斗管理器Zd.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (data_战斗管理器Zd.单位检测时间点 > 3)
        {
            data_战斗管理器Zd.单位检测时间点 = 0;
        }
        //添加动画关键帧事件
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, 动画事件响应);
    }

    /// <summary>
    /// Removes the unit from the shared list so other units' scans stop seeing it; this runs after
    /// the DEATH event destroys the object.
    /// </summary>
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }

    void Update()
    {

    }

    /// <summary>
    /// A dead unit still clamps health and animates but neither moves nor attacks, so its death
    /// clip plays until the DEATH event arrives.
    /// </summary>
    void FixedUpdate()
    {

        //追踪目标--伤害判定----攻击判定--攻击
        检测生命值();

        动画();

        if (Data.生命值 > 0)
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

            int I = 0;

            switch (播放动画)
            {
                case "standby":
                    break;
                case "stand":
                    break;
                case "walk":
                    I = UnityEngine.Random.Range(0, 1);
                    break;
                case "attack":
                    break;
                case "death":
                    break;
                case "hit":
                    break;
                case "bighit":
                    break;
            }

            // Fade-out mode SameLayerAndGroup fades out clips in the same layer and group as the
            // new one.
            Data.Arm.animation.FadeIn(播放动画 + I.ToString(), -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }

        // Playback speed is re-randomized every step within ±15% of the scaled speed: 全局 1 × 攻击
        // 1.2 gives 1.02 to 1.38. States outside these three groups, such as "standby", keep the
        // last speed.
        if (播放动画 == "attack" || 播放动画 == "attack_sj")
        {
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

    /// <summary>
    /// Keeps health between 0 and 生命值_上限. The first time it reaches 0, it disables the collider and
    /// switches to death; the state check stops this from running again.
    /// </summary>
    private void 检测生命值()
    {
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
            GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    /// <summary>
    /// Drag follows mass, so mass 2 gives drag 1. The walking force is multiplied by both, so it
    /// grows with half the square of mass: mass 2 gives a factor of 2, mass 4 a factor of 8.
    /// </summary>
    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        // While staggered, the unit keeps its state and heading and receives no new force.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
            {
                //没有目标前进
                移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                Data.当前动画 = "walk";
            }

            // Hold-ground mode never chases. Any other mode heads for the target but switches to
            // walk only while the target is outside melee reach and no attack is playing; inside
            // reach, 攻击 picks stand or attack.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                //追踪目标

                移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;

                if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
                { //追踪控制

                    Data.当前动画 = "walk";
                }
            }

            // Standby with no target returns to the rally point, stopping within 0.1 and then
            // facing 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
            {
                //靠近待命点
                if (Vector2.Distance(this.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - new Vector2(this.transform.position.x, this.transform.position.y)).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                    Data.当前动画 = "stand";
                }
            }

            // Hold-ground does this even when a target exists, so the unit only attacks what comes
            // into reach of the rally point.
            if ((Data.单位行动模式 == 单位属性_行动模式.坚守) && Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
            {
                //靠近待命点
                if (Vector2.Distance(this.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - new Vector2(this.transform.position.x, this.transform.position.y)).normalized;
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
                // Scaled by frame time and game speed, so at game speed 0 no push is applied.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            if ((Data.当前动画 == "stand" || Data.当前动画 == "walk"))
            {
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1;
                }
            } //进行动画显示更改

            // During "attack", facing follows the target's side instead of 移动方向; "attack_sj"
            // changes no facing here.
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                if (Data.当前目标.transform.position.x > this.transform.position.x)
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
    /// Timers can overshoot their cap by one step's increment, which is why readiness is checked
    /// with &gt;=.
    /// </summary>
    private void 攻击()
    {
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }

        if (攻击间隔2 < 攻击间隔2_上限)
        {
            攻击间隔2 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }

        // The flying target is handled first. If it no longer qualifies, it is cleared, a rescan
        // runs and the step ends, so the melee check waits until the next step.
        if (飞行目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (目标判断_飞行(飞行目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                飞行目标 = null;
                检测目标();
                return;
            }

            攻击方向 = ((Vector2)飞行目标.transform.position - new Vector2(this.transform.position.x, this.transform.position.y)).normalized;
            目标位置 = 飞行目标.transform.position;
            目标高度 = 飞行目标.GetComponent<Data_单位主属性Dw>().高度;

            // Starts the ranged state only when the target is in reach and the cooldown is ready,
            // without interrupting an attack that is already playing.
            if (Vector2.Distance(this.transform.position, 飞行目标.transform.position) <= 攻击范围2 + 飞行目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 攻击间隔2 >= 攻击间隔2_上限)
            {
                if (Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
                {
                    Data.当前动画 = "attack_sj";
                }
            }
        }

        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }

            // Inside reach, attack when ready; otherwise stand and wait out the cooldown, unless a
            // swing is still playing.
            if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else
                {
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
                    {
                        Data.当前动画 = "stand";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every qualifying unit overwrites the slot, but each candidate is judged against the target
    /// held at that moment, so a later unit replaces an earlier one only by passing the switch test
    /// in 目标判断.
    /// </summary>
    private void 检测目标()
    {
        List<GameObject> 全体 = Find.Get战斗管理器().Obj单位集;

        for (int i = 0; i < 全体.Count; i++)
        {
            Data_单位主属性Dw 目标 = 全体[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(目标) == true)
            {
                Data.当前目标 = 全体[i];
            }
        }

        // Flying targets are only searched for while the ranged cooldown is ready.
        if (攻击间隔2 >= 攻击间隔2_上限)
        {
            for (int i = 0; i < 全体.Count; i++)
            {
                Data_单位主属性Dw 目标 = 全体[i].GetComponent<Data_单位主属性Dw>();
                if (目标判断_飞行(目标) == true)
                {
                    飞行目标 = 全体[i];
                }
            }
        }
    }

    /// <summary>
    /// Accepts a living enemy, or any other unit while this one is confused but never itself. It
    /// must be ground or floating, have 固定不动 true, and lie within 视野 plus its own radius; the
    /// current target itself passes once within sight.
    /// </summary>
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool 判断 = false;

        if (data.生命值 > 0)
        {
            判断 = true;
        }
        else
        {
            return false;
        }

        if ((data.阵营 != Data.阵营 || Data.状态_迷惑 > 0) && data != Data) //不同阵营 || 迷惑被攻击
        {
            判断 = true;
        }
        else
        {
            return false;
        }

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            判断 = true;
        }
        else
        {
            return false;
        }

        if (data.固定不动 == true)
        {
            判断 = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(this.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            判断 = true;

            if (Data.当前目标 == null)
            {
                判断 = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // A different candidate may replace the current target only if that target is
                // beyond touching distance (both radii plus 1). It wins if it is itself within
                // touching distance, or if its distance minus 嘲讽范围 is smaller: at 6 with 嘲讽范围 3 it
                // scores 3 and beats a target at 5 with 0.
                if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    if (Vector2.Distance(this.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        判断 = true;
                    }
                    else if (Vector2.Distance(this.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(this.transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        判断 = true;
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

        return 判断;
    }

    /// <summary>
    /// Same test for the flying slot: it requires collision type 飞行, skips the 固定不动 check and
    /// compares against 飞行目标.
    /// </summary>
    private bool 目标判断_飞行(Data_单位主属性Dw data)
    {
        bool 判断 = false;

        if (data.生命值 > 0)
        {
            判断 = true;
        }
        else
        {
            return false;
        }

        if ((data.阵营 != Data.阵营 || Data.状态_迷惑 > 0) && data != Data) //不同阵营 || 迷惑被攻击
        {
            判断 = true;
        }
        else
        {
            return false;
        }

        if (data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            判断 = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(this.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            判断 = true;

            if (飞行目标 == null)
            {
                判断 = true;
            }
            else if (data.gameObject != 飞行目标)
            {
                if (Vector2.Distance(this.transform.position, 飞行目标.transform.position) > Data.x碰撞体积 + 飞行目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    if (Vector2.Distance(this.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        判断 = true;
                    }
                    else if (Vector2.Distance(this.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(this.transform.position, 飞行目标.transform.position) - 飞行目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        判断 = true;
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

        return 判断;
    }

    /// <summary>
    /// Empty handlers, so messages by these names reaching this unit, such as the 打击响应 it sends to
    /// others, change nothing here.
    /// </summary>
    private void 伤害响应(object[] A)
    {

    }

    private void 打击响应(float A)
    {

    }

    /// <summary>
    /// Called by the armature on frame events; these carry out what the attack states only start.
    /// </summary>
    private void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0;

            // The hit lands only if the target is still set, this unit is alive, the target is
            // within 1.25 times melee reach plus its radius, and it still qualifies; the cooldown
            // resets even on a miss.
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(this.transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == true)
            {
                输出.输出_伤害(Data.当前目标, this.gameObject,
                攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率,
                攻击物理类型, 攻击武器类型);
                // One random factor from 0.25 to 4 scales both knockback and 打击值, so a strong
                // shove goes with a strong hit value.
                float v = Random.Range(0.25f, 4f);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - this.transform.position).normalized, 击退值 * v);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应", 打击值 * v);
            }
        }

        if (obj.name == "ATTACK_SJ")
        {
            攻击间隔2 = 0;

            // The projectile starts at the unit's position, inherits its faction, and flies at
            // speed 20 for a lifetime of 0.5.
            GameObject Obj逃逸物 = Object.Instantiate(物体_子弹, new Vector2(this.transform.position.x, this.transform.position.y), Quaternion.identity);
            Data_投射物主属性Tsw 脚本逃逸物 = Obj逃逸物.GetComponent<Data_投射物主属性Tsw>();
            脚本逃逸物.攻击力 = 攻击力 * 0 * Data.状态_攻击倍率;
            脚本逃逸物.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            脚本逃逸物.攻击物理类型 = 攻击物理类型;
            脚本逃逸物.攻击武器类型 = 攻击武器类型;
            脚本逃逸物.击退值 = 击退值;
            脚本逃逸物.打击值 = 打击值;
            脚本逃逸物.移动方向 = 攻击方向;
            脚本逃逸物.移动速度 = 20;
            脚本逃逸物.生命周期 = 0.5f;
            脚本逃逸物.生命值_上限 = 1f;
            脚本逃逸物.生命值 = 1f;
            脚本逃逸物.阵营 = Data.阵营;
            脚本逃逸物.高度 = 0.65f;
            脚本逃逸物.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(脚本逃逸物.transform.position.x, 脚本逃逸物.transform.position.y + 脚本逃逸物.高度)).normalized;
            // Vertical speed lets the projectile reach the target's height as it covers the ground
            // distance: target height 2.65 at distance 10 takes 10/20 = 0.5, giving (2.65 −
            // 0.65)/0.5 = 4.
            脚本逃逸物.高度速度 = (目标高度 - 脚本逃逸物.高度) / (Vector2.Distance(脚本逃逸物.transform.position, 目标位置) / 脚本逃逸物.移动速度);
        }

        // End events return to stand so 行动 and 攻击 can choose the next state.
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }

        if (obj.name == "ATTACK_SJ_END")
        {
            Data.当前动画 = "stand";
        }

        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }

        if (obj.name == "DEATH")
        {
            // Destruction triggers OnDestroy, which removes the unit from the shared list.
            Destroy(this.gameObject);
        }
    }
}
