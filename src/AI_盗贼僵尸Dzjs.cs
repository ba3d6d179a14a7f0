/*
 * Drives a melee zombie unit on each physics step. It clamps health and enters death, syncs the
 * DragonBones animation to Data.当前动画, and, while the unit is alive, moves the rigidbody by its
 * action mode and decides when to attack. Data.当前动画 is the state shared by movement, attack, hit
 * reactions and frame events. Targets come from the battle manager's Obj单位集 on a staggered timer
 * and are rechecked on each attack step; only ground and floating units qualify. Damage is dealt
 * on the ATTACK frame event after range is checked again, and a JUMP event pushes the body
 * backward.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_盗贼僵尸Dzjs : MonoBehaviour
{

    public Data_单位主属性Dw Data;//引用主属性


    public List<AudioClip> 音效_近战 = new List<AudioClip>();//攻击使用音效

    /// <summary>
    /// Setting this to "" in 打击响应 forces 动画 to replay the clip even when the state is unchanged.
    /// </summary>
    public string 播放动画;//当前播放的动画
    public float 移动速度;//移动速度
    public Vector2 移动方向;//移动方向

    
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;//射击间隔
    /// <summary>
    /// Counts up toward 攻击间隔_上限 and is set back to 0 by the ATTACK frame event.
    /// </summary>
    public float 攻击间隔;//剩余射击间隔
    public float 攻击范围;//攻击范围
    public float 击退值;
    public float 打击值;

    void Start()
    {
        Data_战斗管理器Zd Data_战斗管理器 = Find.Get战斗管理器();
        Data_战斗管理器.Obj单位集.Add((GameObject)gameObject);//添加到索敌列表
        // The shared 单位检测时间点 offsets each new unit's first scan by one scaled frame and wraps past
        // 3 seconds, so scans from many units are spread over time.
        InvokeRepeating("检测目标", Data_战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        Data_战斗管理器.单位检测时间点 = Data_战斗管理器.单位检测时间点 + Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (Data_战斗管理器.单位检测时间点 > 3.0f)
        {
            Data_战斗管理器.单位检测时间点 = 0.0f;
        }
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    private void OnDestroy()
    {
        Data_战斗管理器Zd Data_战斗管理器 = Find.Get战斗管理器();
        // Every unit's 检测目标 walks Obj单位集, so a destroyed unit has to leave it.
        Data_战斗管理器.Obj单位集.Remove((GameObject)gameObject);//从 索敌列表里面移除
    }
    void Update()//更新数据
    {
    }
    void FixedUpdate()//决策
    {
        // Health is clamped and death is set before the animation sync, and movement and attack
        // run only while health is above 0.
        检测生命值();
        动画();
        if (Data.生命值 > 0.0f)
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
            // Only walk has two variants; every other state, including hit, plays variant 0, as in
            // "hit0".
            int A = 0;

            switch (播放动画)
            {
                case "walk":
                    A = UnityEngine.Random.Range(0, 2);
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + A.ToString(), -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }

        // The random 0.85 to 1.15 factor is re-rolled on each step, since timeScale is assigned
        // every time.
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
    private void 检测生命值()//刷新和检测生命值
    {
        if (Data.生命值 < 0.0f) { Data.生命值 = 0.0f; }
        if (Data.生命值 > Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }
        // This runs once per death because of the check on "death"; the DEATH frame event later
        // destroys the object.
        if (Data.生命值 <= 0.0f && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    private void 行动()//行动
    {
        // Drag is half of 质量, and walking force multiplies by mass and drag; 质量 2 gives mass 2,
        // drag 1 and a factor of 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Later checks overwrite the direction and state set by earlier ones, and none of them
            // replaces a running attack.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")//前进模式
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = ("walk");
            }
            // Except in 坚守, the unit heads for a held target and walks only while it is beyond
            // 攻击范围 plus the target's x碰撞体积.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = ("walk");
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = ("walk");
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = ("stand");
                }
            }
            // 坚守 always walks back to 待命点 and stands facing 前进方向 once within 0.1.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")//移动
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = ("walk");
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = ("stand");
                    //设置默认方向
                }
            }

            if (Data.当前动画 == "walk")
            {
                // Slower animation or game speed also reduces the walking force.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")//更换方向
            {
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
            // During an attack, facing tracks which side of the unit the target is on.
            if (Data.当前目标 != null && Data.当前动画 == "attack")//更换方向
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
    private void 攻击()//攻击
    {
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // A target that died, changed side or left sight is dropped, and a new scan runs at
            // once.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }

            // Cooldown grows at attack animation speed; at speeds of 1 and 攻击间隔_上限 1.5, an attack
            // is ready after 1.5 seconds.
            if (攻击间隔 < 攻击间隔_上限)
            {//开始计数
                攻击间隔 = 攻击间隔 + Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            }
            // In reach, the unit attacks when ready and otherwise stands; outside reach, 行动 keeps
            // it walking.
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else if (Data.当前动画 != "stand" && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "stand";
                }
            }
        }
    }
    private void 检测目标()//获取周边移动目标
    {
        List<GameObject> Data_集 = Find.Get战斗管理器().Obj单位集;
        // Because 当前目标 is updated inside the loop, each candidate is compared with the latest
        // pick, and the last unit to pass wins.
        for (int i = 0; i < Data_集.Count; i++)
        {
            Data_单位主属性Dw Dw = Data_集[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(Dw))
            {

                Data.当前目标 = Data_集[i];
            }
        }
    }
    /// <summary>
    /// Accepts only living hostile units other than itself (any unit while confused) of ground or
    /// floating type within 视野 plus their x碰撞体积. Flying units are never chosen.
    /// </summary>
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool 结果 = false;
        if (data.生命值 > 0.0f)
        {
            结果 = true;
        }
        else
        {
            return 结果; //如果已经死亡
        }

        if ((data.阵营 != Data.阵营 || Data.状态_迷惑 > 0.0f) && data != Data) //是否为敌方
        {
            结果 = true;
        }
        else
        {
            return false;
        }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            结果 = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {//是否在视野范围内部
            结果 = true;
            // The held target, or any candidate when none is held, passes on sight alone.
            if (Data.当前目标 == null)
            {//如果没有目标
                结果 = true;
            }
            else if (data.gameObject != Data.当前目标)
            {//如果不是一样的目标
                // A new candidate can replace the held target only while that target is beyond
                // both x碰撞体积 plus 1.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1.0f)
                {
                    // A candidate in contact range wins. Otherwise each distance minus that unit's
                    // 嘲讽范围 is compared, so a high 嘲讽范围 draws focus from farther away.
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1.0f)
                    {//距离小于正面接触距离 +1米
                        结果 = true;
                    }
                    else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                    {//距离小于自己的嘲讽距离范围
                        结果 = true;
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
        return 结果;
    }
    private void 伤害响应(object[] A)//公式 box = [攻击物理类型,A ,为破甲后伤害,伤害类型,本次伤害]
    {
    }
    private void 打击响应(float A)
    {
        // With 打击抗性 8, a blow of 8 to 15.9 gives hit and 16 or more gives bighit. A lesser blow
        // does not interrupt bighit.
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit")
        {
            播放动画 = "";
            Data.当前动画 = "hit";
        }
        if (A >= Data.打击抗性 * 2.0f)
        {
            播放动画 = "";
            Data.当前动画 = "bighit"; ;
        }
    }
    private void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The cooldown restarts at the ATTACK frame even if the blow then misses.
            攻击间隔 = 0.0f;
            // Reach is checked again with 25% slack: with 攻击范围 2 and a target x碰撞体积 of 0.5,
            // anything closer than 3 is hit.
            if (Data.当前目标 != null && Data.生命值 > 0.0f && Vector2.Distance(transform.position, Data.当前目标.transform.position) < (攻击范围 * 1.25f) + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积
                && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);//攻击力
                // One random factor between 0.25 and 4 scales both the knockback and the stagger
                // sent to the target. With 打击值 10 and a factor of 3, 30 is sent.
                float A = UnityEngine.Random.Range(0.25f, 4.0f);
                输出.输出_击退(Data.当前目标, ((Data.当前目标.transform.position - transform.position)).normalized, 击退值 * A);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                // Unity's SendMessage calls 打击响应 on the target's components that define it; there
                // the value is compared with the target's 打击抗性.
                Data.当前目标.SendMessage("打击响应", 打击值 * A);
            }



        }
        if (obj.name == "JUMP")
        {
            // The push goes opposite to the last 移动方向 set in 行动, which points toward a held
            // target. It scales by mass and drag but not by deltaTime or game speed.
            Vector2 移动方向 = -(this.移动方向);
            float A = 200.0f;
            Data.Data_Rig.AddForce(移动方向 * A * Data.Data_Rig.mass * Data.Data_Rig.drag);

        }
        // ATTACK_END and HIT_END hand control back to 行动 and 攻击 through the stand state.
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
            // Destroying the object here also runs OnDestroy, which removes the unit from Obj单位集.
            Destroy(gameObject);
        }
    }


}
