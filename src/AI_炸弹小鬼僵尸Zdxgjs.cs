/*
 * Runs a suicide melee unit that walks to a valid ground or floating enemy and explodes on its
 * attack animation's "ATTACK" frame. It registers, scans and moves like the other unit types, and
 * its behaviour is a state string in Data.当前动画 that 行动, 攻击 and 动画 all read and write. Reaching
 * range starts "attack" at once, with no cooldown. The ATTACK event sets the unit's own health to
 * 0 and damages units in two rings around it, and the DEATH event destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_炸弹小鬼僵尸Zdxgjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;                                  // 调用的基础数据

    public string 播放动画;
    public float 移动速度;
    public Vector2 移动方向;

    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;

    public float 攻击力;       // 直接攻击力
    public float 破甲攻击力;   // 破甲攻击力

    public float 攻击范围;   //（用于锁定目标）

    public float 击退值;    //击退敌人的值
    public float 打击值;    //打击敌人的值

    // 音效_近战
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    // Use this for initialization
    void Start()
    {
        Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();

        // 单位检测
        战斗管理器.Obj单位集.Add(this.gameObject);
        // The first scan delay comes from the manager's shared 单位检测时间点, which each new unit
        // advances by one scaled frame delta and wraps to 0 past 3.
        InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (战斗管理器.单位检测时间点 > 3) { 战斗管理器.单位检测时间点 = 0; }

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

    void FixedUpdate()
    {
        // Health is clamped before animation sync, and 行动 and 攻击 only run while health is above 0.
        检测生命值();
        动画();

        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }

        // 攻击时高缓冲
        if (Data.当前动画 == "attack")
        {
            // This runs after 行动, so the walk force each tick uses the drag set on the previous
            // tick. With 质量 2, drag is 20 while attacking and 1 otherwise.
            Data.Data_Rig.mass = Data.质量;
            Data.Data_Rig.drag = Data.质量 * 10f;
        }
        else
        {
            Data.Data_Rig.mass = Data.质量;
            Data.Data_Rig.drag = Data.质量 * 0.5f;
        }
    }

    // 动画表现
    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;

            int 动画编号 = 0;
            switch (播放动画)
            {
                case "walk":
                    // Random.Range(0, 1) on ints returns only 0, so walk always plays "walk0".
                    动画编号 = UnityEngine.Random.Range(0, 1);
                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + 动画编号, -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);

        }

        // 调整速度
        if (播放动画 == "attack")
            Data.Arm.animation.timeScale = UnityEngine.Random.Range(1f, 1f);

        // The attack clip plays at a fixed scale of 1 (Random.Range(1f, 1f)), without the global
        // speed factor.
        if (播放动画 == "stand" || 播放动画 == "walk")
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
    }

    // 检测生命值
    void 检测生命值()
    {
        if (Data.生命值 < 0)
            Data.生命值 = 0;

        if (Data.生命值 > Data.生命值_上限)
            Data.生命值 = Data.生命值_上限;

        // Zero health does not start "death" during an attack, so the attack animation keeps
        // playing after ATTACK sets health to 0.
        if (Data.生命值 <= 0 && Data.当前动画 != "death" && Data.当前动画 != "attack")
        {
            GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    // 行动
    void 行动()
    {
        // Hit states block movement here too, but 打击响应 in this class never sets them.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //行动模式
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";  // 移动动画  
            }

            // Outside hold mode the unit chases a held target and walks until within 攻击范围 plus the
            // target's x碰撞体积, after which 攻击 takes over.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;

                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                    Data.当前动画 = "walk";
            }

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
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);

            }

            //朝向
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // Facing is right only for a positive x; zero or negative x faces left with 显示方向
                // -1.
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
                Data.当前目标 = null;
                // Losing the target mid-attack puts the unit back to "stand", which replaces the
                // attack clip through 动画.
                if (Data.当前动画 == "attack")
                {
                    Data.当前动画 = "stand";
                }
                检测目标(); //再次查找（忽略间隔）
                return;
            }

            //执行攻击
            // 进入攻击范围内
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                //执行攻击
                if (Data.当前动画 != "attack")
                {
                    // There is no cooldown: entering range starts the attack at once, and 攻击 only
                    // clears it when the target becomes invalid.
                    Data.当前动画 = "attack";
                }

            }
        }
    }

    //查找目标
    void 检测目标()
    {
        //范围内扫描(把路过的都看一下)
        List<GameObject> Obj = Find.Get战斗管理器().Obj单位集;
        // Each passing unit overwrites 当前目标, and later entries are compared against the one chosen
        // earlier in the loop.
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

        // Only ground and floating units qualify; flying units are never targeted or hit.
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            可用 = true;
        }
        else { return false; }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            可用 = true;

            // A different candidate replaces a held target only when the held one is farther than
            // both radii + 1, and the candidate is either within own radius + its radius + 1 or
            // nearer after 嘲讽范围 is subtracted.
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

        return 可用;
    }

    // 范围单位判断
    bool 目标判断_范围(Data_单位主属性Dw data)
    {
        // It uses the same alive, faction and collision-type checks as 目标判断, but no 视野 or
        // switching rule; the caller checks distance.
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

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            可用 = true;
        }
        else { return false; }

        return 可用;
    }

    // 伤害响应
    void 伤害响应(object[] A)
    {

    }

    // 打击响应
    void 打击响应(float A)
    {

    }

    // 动画事件响应
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK") ///////////////////////////////////////////////////////////////////////////////////////
        {
            // Health drops to 0 before the splash loop, so this unit fails 目标判断_范围 and cannot hit
            // itself.
            Data.生命值 = 0; // 小恶魔死亡

            // Any clip in 音效_近战 can be picked, and the list needs at least one entry.
            输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);

            //范围伤害
            List<GameObject> Obj = Find.Get战斗管理器().Obj单位集;
            for (int i = 0; i < Obj.Count; i++)
            {
                Data_单位主属性Dw Target = Obj[i].GetComponent<Data_单位主属性Dw>();
                if (目标判断_范围(Target))
                {
                    //核心范围
                    if (Vector2.Distance(transform.position, Target.transform.position) < 攻击范围 * 1.25f + Target.x碰撞体积)
                    {
                        // 调用伤害
                        输出.输出_伤害(Obj[i], this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                        // Core ring: distance below 攻击范围 × 1.25 + the target's x碰撞体积, for example
                        // under 3 with 攻击范围 2 and radius 0.5. It deals full damage and knocks the
                        // target back along the line from the bomb, with one random 0.75–1.25
                        // factor shared by knockback and the 打击值 sent to the target's 打击响应.
                        float 击退随机 = UnityEngine.Random.Range(0.75f, 1.25f);
                        输出.输出_击退(Obj[i], (Vector2)(Obj[i].transform.position - transform.position).normalized, 击退值 * 击退随机);
                        输出.输出_状态(Obj[i], "受伤", 0.2f);
                        Obj[i].SendMessage("打击响应", 打击值 * 击退随机);
                    }

                    //边缘范围
                    if (Vector2.Distance(transform.position, Target.transform.position) >= 攻击范围 * 1.25f + Target.x碰撞体积 && Vector2.Distance(transform.position, Target.transform.position) < 攻击范围 * 2f + Target.x碰撞体积)
                    {
                        // 调用伤害
                        输出.输出_伤害(Obj[i], this.gameObject, 攻击力 * Data.状态_攻击倍率 * 0.4f, 1f, 攻击物理类型, 攻击武器类型);
                        // Edge ring: from the core limit up to 攻击范围 × 2 + radius, for example 3 to
                        // 4.5. It deals 40% damage with 破甲 fixed at 1, and half the knockback and
                        // 打击值.
                        float 击退随机 = UnityEngine.Random.Range(0.75f, 1.25f);
                        输出.输出_击退(Obj[i], (Vector2)(Obj[i].transform.position - transform.position).normalized, 击退值 * 0.5f * 击退随机);
                        输出.输出_状态(Obj[i], "受伤", 0.2f);
                        Obj[i].SendMessage("打击响应", 打击值 * 0.5f * 击退随机);
                    }
                }
            }
        }

        if (obj.name == "DEATH") ///////////////////////////////////////////////////////////////////////////////////////
        {
            // Destroying the object runs OnDestroy, which removes it from the shared unit list.
            Destroy(this.gameObject);
        }
    }
}
