/*
 * Runs a ranged unit that moves by its action mode, locks onto a valid enemy and fires a
 * projectile prefab when its animation reaches an "ATTACK" frame. Start adds the unit to the
 * battle manager's shared unit list and schedules periodic target scans, and OnDestroy removes it
 * again. Each FixedUpdate clamps health and syncs the DragonBones armature to the state string
 * Data.当前动画. While the unit is alive, 行动 and 攻击 then read and rewrite that string. Frame events
 * fire the shot, return the unit to "stand" after an attack or hit, and destroy it on "DEATH".
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_炮兵僵尸Pbjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;                                  // 调用的基础数据

    public GameObject 物体_子弹;

    /// <summary>
    /// The last state name pushed to the armature; 动画 compares it with Data.当前动画 each tick and only
    /// fades in a new clip when they differ, and 打击响应 blanks it to force a replay.
    /// </summary>
    public string 播放动画;
    public float 移动速度;
    public Vector2 移动方向;
    public Vector2 目标位置;
    public Vector2 攻击方向;
    public float 目标高度;

    public 攻击类型_物理类型 攻击物理类型;                         // 攻击物理类型
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;  // 攻击武器类型

    public float 攻击力;       // 直接攻击力
    public float 破甲攻击力;   // 破甲攻击力

    /// <summary>
    /// 攻击间隔 counts up toward this cap, scaled by global and attack animation speed and game speed,
    /// and the unit only enters "attack" once the cap is reached; the ATTACK frame event resets it
    /// to 0.
    /// </summary>
    public float 攻击间隔_上限;     // 攻击间隔 （用于判定一次攻击）
    public float 攻击间隔;     // 攻击间隔 （用于判定一次攻击）

    public float 攻击范围;   //（用于锁定目标）

    public float 击退值;    //击退敌人的值
    public float 打击值;    //打击敌人的值

    // 音效_通用
    public List<AudioClip> 音效_射击 = new List<AudioClip>();


    // Use this for initialization
    void Start()
    {
        Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();

        // 单位检测
        战斗管理器.Obj单位集.Add(this.gameObject);
        // The first scan delay is the manager's shared 单位检测时间点; each new unit pushes it forward by
        // one scaled frame delta and it wraps to 0 once past 3, so units started on different
        // frames get different first-scan delays.
        InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (战斗管理器.单位检测时间点 > 3) { 战斗管理器.单位检测时间点 = 0; }

        // The attack, recovery and death transitions happen only through these frame events, so
        // the armature's clips must carry the event names handled in 动画事件响应.
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, 动画事件响应); // 动画事件触发

    }

    // Destroy
    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    { }

    /// <summary>
    /// Health is checked first so a unit killed this tick is switched to "death" before 动画 runs,
    /// and movement and attack logic are skipped once health is 0.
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

    // 动画表现
    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;

            // walk and hit pick a variant with Random.Range(0, 2) on ints, which returns 0 or 1,
            // so the clip is for example "walk0" or "walk1"; every other state plays suffix 0,
            // such as "attack0".
            int 动画编号 = 0;
            switch (播放动画)
            {
                case "walk":
                    动画编号 = UnityEngine.Random.Range(0, 2);
                    break;
                case "hit":
                    动画编号 = UnityEngine.Random.Range(0, 2);
                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + 动画编号, -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);

        }

        // 调整速度
        if (播放动画 == "attack")
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);

        // Speeds are re-rolled every tick by a random factor between 0.85 and 1.15. Attack uses
        // the attack speed factor, stand and walk use the movement factor, and death, hit and
        // bighit use only the global factor.
        if (播放动画 == "stand" || 播放动画 == "walk")
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
    }

    // 检测生命值
    void 检测生命值()
    {
        // Keeps health within 0 to 生命值_上限, so later checks can test for exactly 0.
        if (Data.生命值 < 0)
            Data.生命值 = 0;

        if (Data.生命值 > Data.生命值_上限)
            Data.生命值 = Data.生命值_上限;

        // Runs once per death: the collider is disabled and the state becomes "death"; the object
        // is only destroyed later, by the DEATH frame event.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    // 行动
    void 行动()
    {
        // Mass and drag are refreshed from Data.质量 each tick, with drag at half the mass; for
        // example 质量 4 gives drag 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        // During hit or bighit the unit neither steers, walks nor turns until HIT_END sets
        // "stand".
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //行动模式
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // Advance mode with no target walks along the sign of 前进方向 on the x axis.
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";  // 移动动画  
            }

            // Every mode except 坚守 steers toward a held target, but only switches to walk while
            // outside 攻击范围 plus the target's x碰撞体积. For example, with 攻击范围 5 and 碰撞体积 0.5 it walks
            // until within 5.5.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;

                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                    Data.当前动画 = "walk";
            }

            // Standby without a target walks back to 待命点, stops within 0.1 and faces 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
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

            // Hold mode returns to 待命点 whether or not a target is held, unless it is attacking.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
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

            //行走逻辑
            if (Data.当前动画 == "walk")
            {
                // The force is direction × 移动速度 × global and movement animation speed × mass ×
                // drag × deltaTime × game speed.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);

            }

            //朝向
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // Facing is right only for a positive x; zero or negative x gives flipX true and
                // 显示方向 -1.
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false; // 反转
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true; // 反转
                    Data.显示方向 = 1;

                    Data.显示方向 = Data.显示方向 * -1;
                }
            }

            // While attacking, facing follows which side of the unit the target is on rather than
            // the movement direction.
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false; // 反转
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true; // 反转
                    Data.显示方向 = -1;
                }
            }
        }


    }

    // 行动_攻击
    void 攻击()
    {
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //确认目标是否攻击的到
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                // A held target that no longer passes 目标判断 (dead, out of 视野, wrong type) is
                // dropped and a scan runs at once instead of waiting for the InvokeRepeating
                // schedule.
                Data.当前目标 = null;
                检测目标(); //再次查找（忽略间隔）
                return;
            }

            //方向赋值
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y)).normalized;

            目标位置 = Data.当前目标.transform.position;

            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;

            //增加攻击间隔
            if (攻击间隔 < 攻击间隔_上限)
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            //执行攻击
            // 进入攻击范围内
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                //执行攻击
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    // In range with a full cooldown, the unit starts "attack". In range while
                    // cooling down, it shows "stand". Out of range, 行动 has already set "walk".
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else
                {
                    //执行待命
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack")
                        Data.当前动画 = "stand";
                }
            }
        }
    }

    //查找目标
    void 检测目标()
    {
        //范围内扫描(把路过的都看一下)
        List<GameObject> Obj = Find.Get战斗管理器().Obj单位集;
        // Every unit that passes 目标判断 overwrites 当前目标. Because 目标判断 compares against whatever 当前目标
        // is at that moment, later list entries are judged against the one picked earlier in the
        // same loop.
        for (int i = 0; i < Obj.Count; i++)
        {
            Data_单位主属性Dw Target = Obj[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(Target))
            {
                Data.当前目标 = Obj[i];
            }
        }
    }

    //目标判断
    bool 目标判断(Data_单位主属性Dw data)
    {
        // The checks run in order and any failure returns false: alive, other faction or self
        // confused (never itself), ground, floating or flying collision type, and within 视野 plus
        // the candidate's x碰撞体积.
        bool 可用 = false;

        if (data.生命值 > 0)
        { 可用 = true; }
        else { return false; }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            { 可用 = true; }
            else { return false; }
        }
        else { return false; }

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            可用 = true;
        }
        else { return false; }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            可用 = true;

            // A different candidate replaces a held target only if the held one is farther than
            // both radii + 1. The candidate must then either be within its own radius + own radius
            // + 1, or be nearer once 嘲讽范围 is subtracted. For example, with radii 0.5 and the held
            // target at 4 (more than 2), a candidate at 1.8 wins, and so does one at 3 with 嘲讽范围
            // 2, since 1 < 4.
            if (Data.当前目标 == null)
            {
                可用 = true;
            }
            else // 否则对当前目标和新目标进行判断
            {
                // 如果新目标和当前目标不同
                if (data.gameObject != Data.当前目标)
                {
                    // 如果新目标距离 比当前目标距离远1米 (判断的核心)
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
                    {
                        //如果新目标进入锁定范围 （以防乱锁）
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        { 可用 = true; }


                        //带有嘲讽的 优先级更高
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 <
                                 Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        { 可用 = true; }

                        //否则为假
                        else
                        { return false; }
                    }
                    else //否则直接为假
                    { return false; }
                }
            }
        }
        else { return false; }

        // The held target itself skips the switching rule and returns true here.
        return 可用;
    }

    // 伤害响应
    void 伤害响应(object[] A)
    {

    }

    // 打击响应
    void 打击响应(float A)
    {
        //判断打击值情况
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit")
        {
            // With 打击抗性 10, a value of 12 gives "hit", while 25 sets "hit" and then "bighit".
            // Blanking 播放动画 makes 动画 replay the clip even if the state name is unchanged.
            播放动画 = "";
            Data.当前动画 = "hit";
        }

        if (A >= Data.打击抗性 * 2)
        {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }

    // 动画事件响应
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        // Random.Range on ints excludes the upper bound, so any clip in 音效_射击 can play; the list
        // needs at least one entry.
        if (obj.name == "ATTACK") ///////////////////////////////////////////////////////////////////////////////////////
        {
            输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);

            //重置攻击间隔
            攻击间隔 = 0;

            //生成弹射物
            GameObject Tsw = Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1.5f, transform.position.y), Quaternion.identity);
            // The projectile spawns 1.5 units ahead on the facing side, with damage scaled by
            // 状态_攻击倍率, for example 攻击力 20 × 1.5 = 30. It travels horizontally along 前进方向 at speed
            // 5 for a 生命周期 of 2 and carries the shooter's faction.
            Tsw.GetComponent<Data_投射物主属性Tsw>().攻击力 = 攻击力 * Data.状态_攻击倍率;
            Tsw.GetComponent<Data_投射物主属性Tsw>().破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            Tsw.GetComponent<Data_投射物主属性Tsw>().攻击物理类型 = 攻击物理类型;
            Tsw.GetComponent<Data_投射物主属性Tsw>().攻击武器类型 = 攻击武器类型;
            Tsw.GetComponent<Data_投射物主属性Tsw>().击退值 = 击退值;
            Tsw.GetComponent<Data_投射物主属性Tsw>().打击值 = 打击值;
            Tsw.GetComponent<Data_投射物主属性Tsw>().移动方向 = new Vector2(Data.前进方向, 0);
            Tsw.GetComponent<Data_投射物主属性Tsw>().移动速度 = 5;
            Tsw.GetComponent<Data_投射物主属性Tsw>().生命周期 = 2;
            Tsw.GetComponent<Data_投射物主属性Tsw>().生命值_上限 = 1;
            Tsw.GetComponent<Data_投射物主属性Tsw>().生命值 = 1;
            Tsw.GetComponent<Data_投射物主属性Tsw>().阵营 = Data.阵营;
            Tsw.GetComponent<Data_投射物主属性Tsw>().高度 = 0.85f;

            if (Data.当前目标 != null)
                Tsw.GetComponent<Data_投射物主属性Tsw>().目标 = Data.当前目标;

        }

        // The next shot needs 攻击间隔 to refill, since it was reset at ATTACK.
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }

        if (obj.name == "HIT_END") ///////////////////////////////////////////////////////////////////////////////////////
        {
            Data.当前动画 = "stand";
        }

        if (obj.name == "DEATH")
        {
            // Destroying the object triggers OnDestroy, which removes it from the shared unit
            // list.
            Destroy(this.gameObject);
        }
    }
}
