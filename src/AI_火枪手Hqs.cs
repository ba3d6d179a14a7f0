/*
 * Drives a ranged unit on every physics step. It clamps health and starts death, syncs the
 * DragonBones clip to the state string Data.当前动画, moves the rigidbody according to that state and
 * Data.单位行动模式, and counts up toward the next shot. The state string is the shared switch:
 * movement, targeting and animation frame events all read and write it. The ATTACK frame event
 * spawns and configures a bullet and resets the attack counter. Targets are picked from the battle
 * manager's shared unit list, rescanned on a staggered repeating timer and whenever the current
 * target dies or stops qualifying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DragonBones;

public class AI_火枪手Hqs : MonoBehaviour
{
    /// <summary>
    /// Shared unit record: every method here reads and writes health, faction, state string,
    /// rigidbody and armature through it, and other units read it when they target this one.
    /// </summary>
    public Data_单位主属性Dw Data;//数据模块

    /// <summary>
    /// Prefab cloned on each ATTACK frame event; the handler reads a Data_投射物主属性Tsw component from
    /// the clone and fills in its values.
    /// </summary>
    public GameObject 物体_子弹;//子弹

    // 默认音效
    public List<AudioClip> 音效_射击 = new List<AudioClip>();

    //数据
    public string 播放动画;
    /// <summary>
    /// Base walking force factor; 行动 scales it by the animation speeds, rigidbody mass and drag,
    /// delta time and game speed.
    /// </summary>
    public float 移动速度;
    /// <summary>
    /// Unit vector set by 行动 from the target, 待命点 or 前进方向; while standing or walking, the sign of
    /// its x also picks the facing.
    /// </summary>
    public Vector2 移动方向;
    /// <summary>
    /// 攻击 caches the target position and height every step so the later ATTACK event can aim at
    /// them.
    /// </summary>
    public Vector2 目标位置;
    /// <summary>
    /// Normalized direction from the muzzle point, one unit ahead in the facing direction, to the
    /// target; it becomes the bullet's 移动方向.
    /// </summary>
    public Vector2 攻击方向;
    public float 目标高度;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public 攻击类型_物理类型 攻击物理类型;

    public float 攻击力;//基础攻击力
    public float 破甲攻击力;//破甲攻击力
    /// <summary>
    /// 攻击间隔 climbs toward this value, an attack starts only once it is reached, and the ATTACK
    /// event sets it back to 0.
    /// </summary>
    public float 攻击间隔_上限;//计数器最大值（让计数器在这个值以上时才攻击）
    public float 攻击间隔;
    public float 攻击范围;//攻击范围
    public float 击退值;//击退距离

    public float 打击值;//打击距离(动画状态播放的判定的依据）

    void Start()
    {
        Data_战斗管理器Zd a = Find.Get战斗管理器();
        // Listed so that other units' scans can find this one; OnDestroy removes it again.
        a.Obj单位集.Add(gameObject);

        // Each unit starts its repeating scan at the manager's current offset, so units spawned
        // together do not all scan in the same frame.
        InvokeRepeating("检测目标", a.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);//这是一个计时器，按检测时间间隔定时进行检测代码
        // Advance the shared offset for the next unit; it wraps to 0 once it passes 3, e.g. 2.99 +
        // 0.02 = 3.01 becomes 0.
        a.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (a.单位检测时间点 > 3)
        {
            a.单位检测时间点 = 0;
        }
        // 动画事件响应 is where bullets spawn and where attack, hit and death states end.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);//动画播放中，需要程序执行的事件

    }
    private void OnDestroy()
    {
        // Keeps destroyed units out of the shared list, since every scan calls GetComponent on
        // each entry.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    void Update()
    {

    }
    void FixedUpdate()
    {
        // Health is checked first, so a unit killed this step enters death before the clip sync
        // and skips the live-only movement and attack.
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }

    }
    //动画
    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            // FadeIn runs only on a state change; 打击响应 blanks 播放动画 so that a repeated hit state
            // still restarts its clip.
            播放动画 = Data.当前动画;
            int 动画编号 = 0;
            switch (播放动画)
            {
                case "walk":
                    // The int overload excludes its upper bound, so this is always 0 and the clip
                    // requested is walk0.
                    动画编号 = UnityEngine.Random.Range(0, 1);
                    break;
            }

            // Clip names are the state plus a number, e.g. attack0; fading out the same layer and
            // group replaces the previous clip.
            Data.Arm.animation.FadeIn(播放动画 + 动画编号, -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        switch (播放动画)
        {
            case "attack":
                // Playback speed is rerolled every physics step: attack gets ±5% jitter, the other
                // states ±15%.
                Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.95f, 1.05f);
                break;
            case "stand":
            case "walk":
                Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
                break;
            case "death":
            case "hit":
            case "bighit":
                Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
                break;
        }
    }
    //检测生命
    void 检测生命值()
    {
        // Clamp health into the range 0 to 生命值_上限 before the death check.
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        if (Data.生命值 <= 0)
        {
            if (Data.当前动画 != "death")//如果不是死亡动画，死亡
            {
                // The collider is turned off once at death; the death clip's DEATH event destroys
                // the object later.
                GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }
        }
    }
    //行动
    void 行动()
    {
        // Mass and drag are refreshed every step from 质量, e.g. 质量 4 gives drag 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // While in hit or bighit, the unit does not steer, walk or turn; only HIT_END returns it
        // to stand.
        if ((Data.当前动画 != "hit") && (Data.当前动画 != "bighit"))//未被击中
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进)//自动向前行动
            {
                // Forward mode marches along 前进方向 only when it has no target and is not in the
                // middle of an attack.
                if (Data.当前目标 == null && Data.当前动画 != "attack")
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "walk";
                }
            }
            // Every mode except 坚守 steers toward a held target; walking starts only outside attack
            // range plus the target's collision radius, and inside that range 攻击 chooses between
            // attack and stand.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)//如果不是坚守，且目标不为空，则向目标移动
            {
                移动方向 = (Vector2)(Data.当前目标.transform.position - transform.position).normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)//如果与目标距离大于攻击距离，则开始行走
                {
                    if (Data.当前动画 != "attack")//没在攻击动画中
                    {
                        Data.当前动画 = "walk";
                    }
                }
            }
            // With no target, 待命 returns to 待命点; within 0.1 units of it, the unit stands facing
            // 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null)//开始行动
            {
                if (Data.当前动画 != "attack")//没在攻击动画中
                {
                    if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)//未到达最后位置且目标为空，则向规定位置移动
                    {
                        移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                        Data.当前动画 = "walk";
                    }
                    else//到达最后位置开始待命
                    {
                        移动方向 = new Vector2(Data.前进方向, 0).normalized;
                        Data.当前动画 = "stand";
                    }
                }
            }
            // 坚守 also returns to 待命点 but never steers toward targets, so it keeps its post and
            // only shoots what comes into range.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守)//坚守
            {
                if (Data.当前动画 != "attack")//没在攻击动画中
                {
                    if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)//未到达最后位置且目标为空，则向规定位置移动
                    {
                        移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                        Data.当前动画 = "walk";
                    }
                    else//到达最后位置开始待命
                    {
                        移动方向 = new Vector2(Data.前进方向, 0).normalized;
                        Data.当前动画 = "stand";
                    }
                }
            }
            if (Data.当前动画 == "walk")
            {
                // Force is multiplied by mass and drag, e.g. mass 4 and drag 2 push eight times
                // the base amount.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);//受力移动
            }


            if ((Data.当前动画 == "stand") || (Data.当前动画 == "walk"))
            {
                // An x of exactly 0 counts as facing left.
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
            }
            if (Data.当前目标 != null)
            {
                // During an attack, facing follows the target's x position rather than 移动方向.
                if (Data.当前动画 == "attack")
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
    //攻击
    void 攻击()
    {
        if (Data.当前目标 != null)
        {
            // A dead target is dropped and a new scan runs at once, without waiting for the timer.
            if (Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
            {
                Data.当前目标 = null;
                检测目标();
            }
        }


        if ((Data.当前目标 != null) && (Data.当前动画 != "hit") && (Data.当前动画 != "bighit"))
        {
            //目标有效判断
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)//如果目标无效
            {
                Data.当前目标 = null;
                检测目标();
            }
            else
            {
                //计算准确瞄准方向及间隔计数
                攻击方向 = ((Vector2)(Data.当前目标.transform.position) - (new Vector2(transform.position.x + Data.显示方向 * 1f, transform.position.y))).normalized;
                // Position and height are cached for the ATTACK event, which fires later in the
                // clip.
                目标位置 = Data.当前目标.transform.position;
                目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
                //计数
                if (攻击间隔 < 攻击间隔_上限)
                {
                    // The counter grows only while a valid target is held, at the attack
                    // animation's speed, so a faster attack animation shortens the wait.
                    攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
                }
                //如果间距没大于攻击范围
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    // In range, a full counter starts attack; otherwise the unit stands, and an
                    // attack that is already playing finishes through ATTACK_END.
                    if (攻击间隔 >= 攻击间隔_上限)//间隔达到上限时攻击,播放攻击动画
                    {
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "attack";
                        }
                    }
                    else//进入间隔期换静止动画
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
    //检测目标
    void 检测目标()//重新进行检测选择最近目标
    {
        // Units are tested in list order; each one that passes becomes the current target and the
        // reference for later candidates, so the last passing unit wins.
        List<GameObject> objs = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < objs.Count; i++)
        {
            Data_单位主属性Dw dataA = objs[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(dataA) == true)
            {
                Data.当前目标 = objs[i];
            }
        }

    }
    /// <summary>
    /// Returns true only for a live unit that is hostile (or, while 状态_迷惑 &gt; 0, any unit but
    /// itself), is ground, floating or flying, and is within 视野 plus its collision radius. A held
    /// target is replaced only when it lies beyond the close band (both radii plus 1) and the
    /// candidate is inside its own close band or nearer after subtracting each unit's 嘲讽范围.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 有效 = false;
        //1.如果目标还活着
        if (data.生命值 > 0)
        {
            有效 = true;
        }
        else
        {
            return false;
        }

        //2.如果目标是敌人
        if ((data.阵营 != Data.阵营) || (Data.状态_迷惑 > 0))
        {
            if (data != Data)
            {
                有效 = true;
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

        //3.如果目标是地面单位
        if ((data.单位碰撞类型 == 单位属性_碰撞类型.地面) || (data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) || (data.单位碰撞类型 == 单位属性_碰撞类型.飞行))
        {
            有效 = true;
        }
        else
        {
            return false;
        }

        //3.如果目标在攻击范围内
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            有效 = true;
            //4.如果当前攻击目标为空
            if (Data.当前目标 == null)
            {
                有效 = true;
            }
            else//如果有目标
            {
                //5.判断当前目标是否就是data，如果是，它已经符合上面条件了，直接判断为有效
                if (data.gameObject != Data.当前目标)
                {
                    //6.判断data是否比当前目标更接近
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)//如果data不在当前目标的碰撞体积内
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)//如果data在锁定目标的前方，优先选择data为目标
                        {
                            有效 = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            // Example: a held target at 8 with taunt 0 and a candidate at 10 with
                            // taunt 3 give 7 < 8, so the candidate is taken.
                            有效 = true;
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
        // Every path that reaches this line has set 有效 to true.
        return 有效;
    }




    //受击
    void 伤害响应(object[] A)
    {

    }
    /// <summary>
    /// Compares strike strength A with 打击抗性: with resistance 5, an A of 6 gives hit and an A of 10
    /// gives bighit; while already in bighit, a value under 10 changes nothing.
    /// </summary>
    void 打击响应(float A)
    {
        if ((A >= Data.打击抗性) && (Data.当前动画 != "bighit"))
        {
            // Blanking 播放动画 makes 动画 restart the clip even when the state is unchanged.
            播放动画 = "";
            Data.当前动画 = "hit";
        }
        if (A >= Data.打击抗性 * 2)
        {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }



    }



    //动画触发
    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")//发射子弹
        {
            // Picks a random shot clip; the int Range excludes Count, so the index runs from 0 to
            // Count - 1.
            输出.输出_音效(音效_射击[UnityEngine.Random.Range(0,音效_射击.Count)]);
            // The cooldown restarts at the firing frame, not when the attack begins.
            攻击间隔 = 0;
            // The bullet spawns at the same muzzle point that 攻击方向 was aimed from.
            GameObject a = Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1f, transform.position.y), Quaternion.identity);
            Data_投射物主属性Tsw job = a.GetComponent<Data_投射物主属性Tsw>();
            // Damage is scaled by 状态_攻击倍率 as it stands at firing time.
            job.攻击力 = 攻击力 * Data.状态_攻击倍率;
            job.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            job.攻击物理类型 = 攻击物理类型;
            job.攻击武器类型 = 攻击武器类型;
            job.击退值 = 击退值;
            job.打击值 = 打击值;
            job.移动方向 = 攻击方向;
            job.移动速度 = 30;
            job.生命周期 = 0.5f;
            job.生命值_上限 = 1f;
            job.生命值 = 1f;
            job.阵营 = Data.阵营;
            // The launch height is 1.2; the lines below aim from it toward the cached target
            // height.
            job.高度 = 1.2f;
            Vector2 二位目标位置 = new Vector2(目标位置.x, 目标位置.y + 目标高度);
            Vector2 二位发射位置 = new Vector2(job.transform.position.x, job.transform.position.y + job.高度);
            // Height is added to y at both ends, giving a normalized direction in that combined
            // plane.
            job.高度方向 = (二位目标位置 - 二位发射位置).normalized;
            // Vertical speed that brings the bullet to the target's height over the flight time
            // distance / 30, e.g. a target height of 0.2 at 15 units gives time 0.5 and speed (0.2
            // - 1.2) / 0.5 = -2.
            job.高度速度 = (目标高度 - job.高度) / (Vector2.Distance(job.transform.position, 目标位置) / job.移动速度);
        }
        if (obj.name == "ATTACK_END")//攻击动画完成
        {
            // Ending an attack returns to stand; the next 行动 and 攻击 steps choose walk or attack
            // from there.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")//受击动画完成
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")//死亡动画完成
        {
            // Destroying triggers OnDestroy, which removes the unit from the shared list.
            Destroy(gameObject);
        }

    }
}
