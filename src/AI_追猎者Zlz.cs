/*
 * Drives a ranged unit. In each physics step it clamps health, syncs the DragonBones animation to
 * Data.当前动画, and, while alive, runs movement and then attack logic. Data.当前动画 is the shared state:
 * 行动, 攻击, the hit and damage handlers and the animation frame events all write it, and 动画 plays
 * whatever it holds. Targets come from a periodic scan of the battle manager's unit list, filtered
 * by 目标判断. A skill timer gates a blink that closes on targets tagged 攻城坦克 and escapes when the
 * shield is gone. Shots are fired by the ATTACK frame event, not by 攻击.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DragonBones;

public class AI_追猎者Zlz : MonoBehaviour
{
    /// <summary>
    /// Shared unit state that every method here reads and writes; Start uses Data.Arm at once, so
    /// it must be assigned before the object starts.
    /// </summary>
    public Data_单位主属性Dw Data;
    public GameObject 物体_子弹;
    public GameObject 物体_闪现;
    /// <summary>
    /// Each sound list is indexed with Random.Range(0, Count), so any list that gets played must
    /// hold at least one clip or the index throws.
    /// </summary>
    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();
    public List<AudioClip> 音效_技能 = new List<AudioClip>();

    //当前动画
    public string 播放动画;
    
    public float 移动速度; //单位移动速度
    public Vector2 移动方向;
    public Vector2 目标位置;
    /// <summary>
    /// Unit vector from the muzzle point to the target, refreshed by 攻击; 行动 runs before 攻击 in each
    /// step, so its blink uses the previous step's value.
    /// </summary>
    public Vector2 攻击方向;
    /// <summary>
    /// Target's 高度, stored with 目标位置 so the ATTACK frame event can aim the projectile's vertical
    /// arc.
    /// </summary>
    public float 目标高度;

    //攻击参数
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    /// <summary>
    /// Both timer pairs count up toward their caps in 攻击; a full attack timer allows an attack, a
    /// full skill timer allows a blink, and each use resets its counter to 0.
    /// </summary>
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 技能间隔_上限;
    public float 技能间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    void Start()
    {   //初始化
        Data_战斗管理器Zd zhanDou = Find.Get战斗管理器();
        zhanDou.Obj单位集.Add(this.gameObject);
        // The first scan is delayed by the manager's shared 单位检测时间点, then repeats at the manager's
        // interval.
        InvokeRepeating("检测目标", zhanDou.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        // Each spawned unit pushes the shared start time forward by one scaled frame, e.g. 0.02 at
        // speed 1, so later units scan later; past 3 it wraps to 0.
        zhanDou.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (zhanDou.单位检测时间点 > 3)
        {
            zhanDou.单位检测时间点 = 0;
        }
        // Frame events from the armature drive shooting, the end of attack and hit states, and
        // destruction.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    
    void OnDestroy()
    {   //死亡
        // Keeps the manager's list free of destroyed units, since every scan reads components from
        // each entry.
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }
    void Update()
    {
    }
    /// <summary>
    /// Health is clamped first so a unit that hit 0 this step switches to death before 动画 runs, and
    /// dead units skip movement and attack.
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
    {   //龙骨动画
        // A new clip fades in only when the requested state differs from the one last played; the
        // hit handlers clear 播放动画 to force a replay.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 随机循环 = 0;
            switch (播放动画)
            {
                case "walk":
                    // The integer overload of Random.Range excludes its upper bound, so Range(0,
                    // 1) gives 0 and the walk clip played is "walk0".
                    随机循环 = Random.Range(0, 1);
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 随机循环.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "attack")
        {
            // Playback speed is rerolled every step; attacks run at 1.85 to 2 times the attack
            // speed, while other states use a 0.85 to 1.15 jitter.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range(1.85f, 2f);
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
    void 检测生命值()
    {   //检测生命值
        // Health is held within 0 and 生命值_上限 before the death check.
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        // Runs once per death, because the death state blocks repeats; turning off the collider
        // takes the unit out of physics contacts while the death clip plays up to its DEATH event.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
            输出.输出_音效(音效_死亡[Random.Range(0, 音效_死亡.Count)]);
        }
    }
    void 行动()
    {
        //护盾值
        if (Data.护盾值 < Data.护盾值_上限)
        {   //护盾值
            // The shield regenerates 2 points per scaled second and is capped at 护盾值_上限.
            Data.护盾值 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度 * 2;
            if (Data.护盾值 > Data.护盾值_上限)
            {   //护盾上限
                Data.护盾值 = Data.护盾值_上限; 
            }
        }

        // Mass and drag are re-derived from 质量 every step, with drag always half the mass, e.g. 质量
        // 4 gives drag 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        // Hit and bighit freeze all movement and facing changes until the HIT_END event sets
        // stand.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {   //有目标时的行为

            // In forward mode with no target, the unit walks along the x sign of 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {   //自动进攻模式
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }

            // Hold mode (坚守) skips target-driven movement; it still attacks from 攻击 when a target
            // is in range.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {   //单位有敌对目标行动逻辑
                // A target tagged 攻城坦克 is chased rather than kited.
                if (Data.当前目标.GetComponent<Data_单位主属性Dw>().标签 == "攻城坦克")
                {   //攻城坦克
                    // Beyond 2 plus the tank's x碰撞体积, the unit closes in and may blink to do so.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) >= 2 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        // The blink fires only within 20 units with a full skill timer, and it
                        // shifts 5 units along the x of the previous step's 攻击方向.
                        if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 20 && 技能间隔 >= 技能间隔_上限)
                        {
                            Instantiate(物体_闪现, transform.position, Quaternion.identity);
                            transform.position += new Vector3(攻击方向.x * 5f, 0, 0);
                            输出.输出_音效(音效_技能[Random.Range(0, 音效_技能.Count)]);
                            技能间隔 = 0;
                        }
                        //有靠近单位
                        Vector2 目标方向 = (Data.当前目标.transform.position - transform.position).normalized; //设置移动方向
                        移动方向 = 目标方向; //设置移动方向
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "walk"; //设置当前动画
                        }
                    }
                    else
                    {
                        移动方向 = (Data.当前目标.transform.position - transform.position).normalized; //设置移动方向
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "stand"; //设置当前动画
                        }
                        // Within contact range the unit stands facing the tank, but it walks again
                        // if the tank is outside attack range plus its size.
                        if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "walk";
                        }
                    }
                }
                else if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 11 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {   //自由活动
                    // Other targets are kited: within 11 plus their size the unit walks straight
                    // away. For example, with size 1 it retreats while the distance is at most 12.
                    Vector2 目标方向 = -((Data.当前目标.transform.position - transform.position).normalized); //设置移动方向
                    移动方向 = 目标方向; //设置移动方向
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "walk"; //设置当前动画
                    }
                }
                else
                {
                    // Farther than the kiting radius, the unit stands facing the target and walks
                    // toward it only if the target is beyond 攻击范围 plus its size.
                    移动方向 = (Data.当前目标.transform.position - transform.position).normalized; //设置移动方向
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "stand"; //设置当前动画
                    }
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "walk";
                    }
                }
            }
            // In standby mode with no target, the unit walks back to 待命点 until within 0.1, then
            // stands facing 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {   //单位待命点
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {   //距离大于缓冲距离
                    Vector2 目标方向 = (Data.待命点 - (Vector2)transform.position).normalized; //设置移动方向
                    移动方向 = 目标方向; //设置移动方向
                    Data.当前动画 = "walk"; //设置当前动画
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized; //设置移动方向
                    Data.当前动画 = "stand"; //设置当前动画
                }
            }
            // Hold mode returns to 待命点 even while a target exists; only an attack in progress
            // prevents it.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
            {   //单位坚守点
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {   //距离大于缓冲距离
                    Vector2 目标方向 = (Data.待命点 - (Vector2)transform.position).normalized; //设置移动方向
                    移动方向 = 目标方向; //设置移动方向
                    Data.当前动画 = "walk"; //设置当前动画
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized; //设置移动方向
                    Data.当前动画 = "stand"; //设置当前动画
                }
            }

            if (Data.当前动画 == "walk")
            {   //移动动画
                // Push force scales with the speed multipliers, mass, drag and scaled frame time;
                // mass and drag are set from 质量 above.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if(Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {   //设置方向
                // When standing or walking, the unit faces its movement direction; an x of exactly
                // 0 counts as facing left (显示方向 -1).
                if (移动方向.x > 0)
                {   //单位朝向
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

            // During an attack, the unit faces the target's side instead, so shots leave from the
            // correct muzzle side.
            if (Data.当前目标 != null && Data.当前动画 == "attack" )
            {
                if(Data.当前目标.transform.position.x > transform.position.x)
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
    void 攻击()
    {   //有目标时攻击
        // Both timers advance even without a target, so an idle unit enters combat with its attack
        // and blink ready.
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (技能间隔 < 技能间隔_上限)
        {
            技能间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {   //目标有效
            // The current target is rechecked each step; if it fails, the target is dropped and a
            // scan runs at once instead of waiting for the next repeat.
            bool 目标有效 = 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()); //判断该对象是否是有效目标
            if (目标有效 == false)
            {   //目标无效，且当前目标不为空，清除单位
                Data.当前目标 = null;
                检测目标();
            }
            else
            {
                // Aim runs from a muzzle point 1 unit ahead in the facing direction, the same
                // point the ATTACK event spawns the bullet at.
                攻击方向 = (new Vector2(Data.当前目标.transform.position.x, Data.当前目标.transform.position.y)
                    - new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y)).normalized;
                目标位置 = Data.当前目标.transform.position;
                目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;

                // Range is measured centre to centre, with the target's x碰撞体积 added to 攻击范围.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {   //目标为有效目标，距离小于等于攻击距离

                    if (攻击间隔 >= 攻击间隔_上限)
                    {   //攻击间隔到达上限
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "attack";
                        }
                    }
                    else
                    {
                        // While the attack cools down in range, any other state except walk or
                        // attack drops to stand.
                        if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "walk")
                        {
                            Data.当前动画 = "stand";
                        }
                    }
                }
            }
        }
    }
    void 检测目标()
    {   //每秒检测周围目标
        // Every unit in the manager's list is tested in order; each pass overwrites the target,
        // and later candidates are judged against the newly set one, so the last candidate to pass
        // wins.
        List<GameObject> 全体目标 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < 全体目标.Count; i++)
        {
            Data_单位主属性Dw 目标 = 全体目标[i].GetComponent<Data_单位主属性Dw>();
            bool 目标有效 = 目标判断(目标);
            if (目标有效 == true)
            {   //找到有效目标
                Data.当前目标 = 全体目标[i];
            }
        }
    }

    /// <summary>
    /// Returns false at the first failed rule. Candidates must be alive, hostile (or any other unit
    /// while 状态_迷惑 &gt; 0), ground, floating or flying, and within 视野 plus their size.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool test = false;
        if (data.生命值 > 0)
        {   //目标生命值 > 0
            test = true;
        }
        else
        {
            return false;
        }
        // This rejects the unit itself even while confused, since a unit always shares its own
        // faction.
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {   //目标阵营不是自己的阵营，或者有迷惑状态
            if (data != Data)
            {   //目标不是自己
                test = true;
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
        {   //地面路障
            test = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            test = true;
            if (Data.当前目标 == null)
            {
                test = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // Switching away from a current target is refused while that target is within
                // contact range, meaning both sizes plus 1.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                {
                    // A new candidate wins if it is in contact, or if its distance minus 嘲讽范围 is
                    // smaller. For example, a current target at 10 with 嘲讽 0 loses to a candidate
                    // at 12 with 嘲讽 3, since 9 < 10.
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                    {
                        test = true;
                    }
                    else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {
                        test = true;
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
        return test;
    }

    /// <summary>
    /// Invoked by message name; when the shield is down and the skill timer is full, the unit
    /// blinks 5 units along x.
    /// </summary>
    void 伤害响应(object[] A)
    {   //伤害响应

        if(Data.护盾值 <= 0 && 技能间隔 >= 技能间隔_上限)
        {
            Instantiate(物体_闪现, transform.position, Quaternion.identity);
            // The linecast's start and end are the same point, 5 units opposite the aim on x, at
            // the unit's height; any collider on layer 13 there decides the direction of the jump.
            RaycastHit2D[] 目标碰撞 = Physics2D.LinecastAll(new Vector2(transform.position.x - 攻击方向.x * 5, transform.position.y), new Vector2(transform.position.x - 攻击方向.x * 5, transform.position.y));
            bool 结果 = false;
            for (int i = 0; i < 目标碰撞.Length; i++)
            {
                if (目标碰撞[i].collider.gameObject.layer == 13)
                {   //闪现目标点绊线
                    结果 = true;
                    break;
                }
            }
            if (结果)
            {
                // The integer Random.Range(-3, 3) adds a vertical offset from -3 to 2.
                transform.position += new Vector3(攻击方向.x * 5, Random.Range(-3, 3), 0);
            }
            else
            {
                transform.position += new Vector3(-攻击方向.x * 5, Random.Range(-3, 3), 0);
            }
            输出.输出_音效(音效_技能[Random.Range(0, 音效_技能.Count)]);
            技能间隔 = 0;
        }
    }

    void 打击响应(float A)
    {   //打击响应
        // A strike at or above 打击抗性 starts hit, unless the unit is already in bighit. At twice the
        // resistance it becomes bighit: with 抗性 10, 12 gives hit and 25 gives bighit.
        if(A >= Data.打击抗性 && Data.当前动画 != "bighit")
        {
            // Clearing 播放动画 makes 动画 replay the clip even when the unit is already in that state.
            播放动画 = "";
            Data.当前动画 = "hit";
        }
        if (A >= Data.打击抗性 * 2)
        {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }

    void 动画事件响应(string type, EventObject obj)
    {   //动画事件
        if (obj.name == "ATTACK")
        {   //射击效果
            输出.输出_音效(音效_射击[Random.Range(0, 音效_射击.Count)]);
            // The ATTACK frame event, not 攻击, resets the cooldown and fires, so a cancelled attack
            // clip leaves the timer full.
            攻击间隔 = 0; //重设攻击间隔
            GameObject 投射物_子弹 = Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y), Quaternion.identity); //生成子弹

            Data_投射物主属性Tsw Data投 = 投射物_子弹.GetComponent<Data_投射物主属性Tsw>();
            // Damage values are copied into the projectile at spawn, scaled by the current
            // 状态_攻击倍率.
            Data投.攻击力 = 攻击力 * Data.状态_攻击倍率; //设置子弹属性
            Data投.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            Data投.攻击物理类型 = 攻击物理类型;
            Data投.攻击武器类型 = 攻击武器类型;
            Data投.击退值 = 击退值;
            Data投.打击值 = 打击值;

            Data投.移动方向 = 攻击方向;
            Data投.移动速度 = 40;
            Data投.生命周期 = 0.45f;
            Data投.生命值_上限 = 1;
            Data投.生命值 = 1;

            Data投.阵营 = Data.阵营;

            Data投.高度 = 1.15f;
            // The bullet starts 1.15 high and aims at the target's position raised by its 高度.
            Data投.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(Data投.transform.position.x, Data投.transform.position.y + Data投.高度)).normalized; //计算投射道路方向
            // Vertical speed is the height gap divided by the flight time, distance over speed.
            // For example, a target of 高度 2 at 10 units gives 0.85 / (10 / 40) = 3.4.
            Data投.高度速度 = (目标高度 - Data投.高度) / (Vector2.Distance(Data投.transform.position, 目标位置) / Data投.移动速度); //计算高度速度
        }
        if (obj.name == "ATTACK_END")
        {   //攻击结束
            // Both the end of an attack and the end of a hit return control to stand, which lets
            // 行动 and 攻击 pick the next state.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {   //受击结束
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {   //死亡
            // Destruction runs from the death clip's own event; OnDestroy then removes the unit
            // from the shared list.
            Destroy(gameObject);
        }
    }
}
