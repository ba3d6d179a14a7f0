/*
 * Drives one melee unit through the shared battle manager unit list, staggered repeating target
 * scans and a per-tick sequence. Each tick runs a health check, an animation sync, movement and
 * attack-state choice, all through the Data.当前动画 string. Damage is dealt from the "ATTACK"
 * animation event, which re-validates the target and applies damage, randomized knockback and a
 * strike. A kill earns a shorter cooldown and a status on itself. Its targeting excludes flying
 * units, it has no spell, and its own 打击响应 leaves its state unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_重击巨尸Zjjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    /// <summary>
    /// Last state given to the animation player; a mismatch with Data.当前动画 starts the new clip.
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
    /// Counts up toward 攻击间隔_上限 while a valid target is held. The "ATTACK" event resets it to 0, or
    /// to three quarters of the cap after a kill.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    // Start is called before the first frame update
    void Start()
    {
        Data_战斗管理器Zd Data_战斗管理器 = Find.Get战斗管理器();
        Data_战斗管理器.Obj单位集.Add(this.gameObject);

        // Units start scanning at the manager's rolling offset, which advances per unit and wraps
        // past 3 seconds, so scans spread across frames.
        this.InvokeRepeating("检测目标", Data_战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        
        Data_战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (Data_战斗管理器.单位检测时间点 > 3) { Data_战斗管理器.单位检测时间点 = 0; }

        Data.Arm.AddEventListener("frameEvent", this.动画事件响应);
    }

    private void OnDestroy()
    {
        Data_战斗管理器Zd Data_战斗管理器 = Find.Get战斗管理器();
        Data_战斗管理器.Obj单位集.Remove(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        // Health first, so a unit at 0 enters "death" this tick and skips movement and attack.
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
            int 随机 = 0;
            switch (播放动画)
            {
                // Integer Random.Range excludes its upper bound, so "walk" plays "walk0".
                case "walk": 随机 = UnityEngine.Random.Range(0, 1); break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 随机.ToString(), -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        // Speed is re-rolled each tick with a ±15% jitter over the unit's multipliers.
        if ((播放动画 == "attack"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if ((播放动画 == "stand") || (播放动画 == "walk"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if ((播放动画 == "death") || (播放动画 == "hit") || (播放动画 == "bighit"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    void 检测生命值()
    {
        // Clamps health into 0..生命值_上限; the death branch fires once.
        if (Data.生命值 < 0) { Data.生命值 = 0; }
        if (Data.生命值 > Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // Disabling the collider stops the dying unit being hit or pushed until its "DEATH"
            // event.
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is half the mass.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Mode blocks run in order and later ones override earlier ones; 坚守 always returns to
            // 待命点 and never chases.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                // Walking stops within 攻击范围 plus the target's x碰撞体积, the same reach 攻击 uses to
                // start a swing.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "walk";
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                // 0.1 is the arrival tolerance at 待命点.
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
            if (Data.当前动画 == "walk")
            {
                // Scaling by mass and drag, which the physics engine divides back out, keeps the
                // settled speed independent of 质量.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // A zero x component faces left with 显示方向 -1.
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
            // While attacking, facing follows the target's x position.
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                    return;
                }
                Data.Arm.armature.flipX = true;
                Data.显示方向 = -1;
            }
        }
    }

    void 攻击()
    {
        // The cooldown advances only while a valid target is held and the unit is not staggered. A
        // target that no longer passes 目标判断 is dropped and a new scan runs at once.
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            if (攻击间隔 < 攻击间隔_上限) { 攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度; }
            // In reach with a full timer the unit swings; otherwise it waits in "stand".
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack") { Data.当前动画 = "attack"; }
                }
                else
                {
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack") { Data.当前动画 = "stand"; }
                }
            }
        }
    }

    void 检测目标()
    {
        // The last unit passing 目标判断 against the current target becomes the target.
        List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < 单位集.Count; i++)
        {
            Data_单位主属性Dw Data_单位主属性 = 单位集[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(Data_单位主属性))
            {
                Data.当前目标 = 单位集[i];
            }
        }
    }

    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 布尔 = false;
        if (data.生命值 > 0) { 布尔 = true; } else { return false; }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data) { 布尔 = true; } else { return false; }
        }
        else { return false; }
        // Only ground and floating units pass, so flying units are never chosen.
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) { 布尔 = true; } else { return false; }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            布尔 = true;
            if (Data.当前目标 == null)
            {
                布尔 = true;
            }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    // Switching requires the current target to be farther than both collision
                    // sizes plus 1. The candidate must also be that close, or nearer after each
                    // distance is reduced by its 嘲讽范围.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            布尔 = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            布尔 = true;
                        }
                        else { return false; }
                    }
                    else { return false; }
                }
            }
        }
        else { return false; }
        return 布尔;
    }

    void 伤害响应(object[] A)
    {

    }

    void 打击响应(float A)
    {

    }

    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            {
                攻击间隔 = 0;
                // At the hit frame the target must exist, pass 目标判断 and lie within 1.25 times 攻击范围
                // plus its x碰撞体积, and this unit must be alive. A target that stepped slightly away
                // still takes the blow.
                if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                    // One roll from 0.25 to 4 scales both knockback and strike. A roll of 2 with
                    // 击退值 5 and 打击值 10 pushes with 10 and sends 20.
                    float 随机 = UnityEngine.Random.Range(0.25f, 4);
                    输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 随机);
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                    // SendMessage calls 打击响应 on the target's scripts, which decide whether it
                    // staggers.
                    Data.当前目标.SendMessage("打击响应", 打击值 * 随机);

                    // After a killing blow the cooldown restarts at 75% of its cap, so with
                    // 攻击间隔_上限 2 only 0.5 more is needed. The unit also gives itself "重击巨尸狂热" for
                    // 0.4.
                    if (Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
                    {
                        攻击间隔 = 攻击间隔_上限 * 0.75f;
                        输出.输出_状态(this.gameObject, "重击巨尸狂热", 0.4f);
                    }

                }
            }
        }
        if (obj.name == "ATTACK_END") { Data.当前动画 = "stand"; }
        if (obj.name == "HIT_END") { Data.当前动画 = "stand"; }
        // Destroying the object triggers OnDestroy, which removes it from the shared unit list.
        if (obj.name == "DEATH") { Destroy(gameObject); }

    }
}
