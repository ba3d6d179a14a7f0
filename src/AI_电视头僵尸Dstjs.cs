/*
 * Drives a ranged zombie unit on each physics step. It clamps health and enters the death state,
 * syncs the DragonBones animation to Data.当前动画, and, while the unit is alive, moves the rigidbody
 * by its action mode and decides when to attack. Data.当前动画 is the state they all share: movement,
 * attack, hit reactions and animation frame events write it, and 动画 replays only when it differs
 * from 播放动画. Targets come from the battle manager's Obj单位集, which is scanned on a staggered timer
 * and rechecked on each attack step. The shot is spawned on the animation's ATTACK frame event,
 * using aim data captured in 攻击.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_电视头僵尸Dstjs : MonoBehaviour
{

    public Data_单位主属性Dw Data;//引用主属性
    public List<AudioClip> 音效_射击 = new List<AudioClip>();//攻击使用音效
    public GameObject  物体_子弹;//子弹预制体
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    /// <summary>
    /// Holds the state name last sent to FadeIn, without its variant digit; setting it to "" makes
    /// the next 动画 call replay even an unchanged state.
    /// </summary>
    public string 播放动画;//当前播放的动画
    public float 移动速度;//移动速度
    public Vector2 移动方向;//移动方向

    /// <summary>
    /// 目标位置, 攻击方向 and 目标高度 are refreshed on every step in 攻击 while a valid target is held, then
    /// read by the ATTACK frame event when it builds the projectile.
    /// </summary>
    public Vector2 目标位置;//发射时获取
    public Vector2 攻击方向;//发射时获取
    public float 目标高度;//发射时获取

    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;//射击间隔
    /// <summary>
    /// Counts up from 0 toward 攻击间隔_上限 and is reset to 0 by the ATTACK frame event; an attack can
    /// start only once it reaches the cap.
    /// </summary>
    public float 攻击间隔;//剩余射击间隔
    public float 攻击范围;//攻击范围
    public float 击退值;
    public float 打击值;
    void Start()
    {
        Data_战斗管理器Zd Data_战斗管理器 = Find.Get战斗管理器();
        Data_战斗管理器.Obj单位集.Add((GameObject)gameObject);//添加到索敌列表
        // The first scan waits for the manager's shared 单位检测时间点. Each new unit pushes that offset
        // forward by one frame's scaled time, and it wraps to 0 past 3 seconds, so units spawned
        // together do not all scan on the same frame.
        InvokeRepeating("检测目标", Data_战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        Data_战斗管理器.单位检测时间点 = Data_战斗管理器.单位检测时间点 + Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if(Data_战斗管理器.单位检测时间点 > 3.0f)
        {
            Data_战斗管理器.单位检测时间点 = 0.0f;
        }


        // Frame events named ATTACK, ATTACK_END, HIT_END and DEATH drive shooting, the return to
        // stand, and destruction through 動画事件响应.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    private void OnDestroy()
    {
        Data_战斗管理器Zd Data_战斗管理器 = Find.Get战斗管理器();
        // Takes the unit out of Obj单位集, which every unit's 检测目标 iterates.
        Data_战斗管理器.Obj单位集.Remove((GameObject)gameObject);//从 索敌列表里面移除
    }
    void Update()//更新数据
    {
    }
    void FixedUpdate()//决策
    {
        // Health is checked before 动画, so a unit that died this step switches to the death clip in
        // the same step; movement and attack stop once health is 0.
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
            // Clip names are the state plus a digit. Walk and hit pick variant 0 or 1 at random,
            // because the int Random.Range excludes its upper bound; every other state plays
            // variant 0, so "attack" plays "attack0".
            int A = 0;
            switch (播放动画)
            {
                case "walk":
                    A = UnityEngine.Random.Range(0, 2);
                    break;
                case "hit":
                    A = UnityEngine.Random.Range(0, 2);
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + A.ToString(), -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }

        // timeScale is set on every step, so the random 0.85 to 1.15 factor is re-rolled each
        // time. Attack uses 动画速度_攻击, stand and walk use 动画速度_移动, and death and hits use only the
        // global speed.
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
        // The check on "death" makes this run once: the collider is turned off here, and the DEATH
        // frame event destroys the object later.
        if (Data.生命值 <= 0.0f && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    private void 行动()//行动
    {
        // Drag follows mass and the walking force below multiplies by both; for example, 质量 4
        // gives mass 4 and drag 2, so the force is multiplied by 8.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // While hit or bighit plays, no movement, force or facing change happens; the HIT_END
        // event ends that state.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // These checks run in order, and later ones overwrite 移动方向 and 当前动画. None of them
            // replaces a running attack with walk or stand, so the attack clip plays until
            // ATTACK_END.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")//前进模式
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = ("walk");
            }
            // With a target held, in any mode except 坚守, the unit heads for the target. It walks
            // only while farther than 攻击范围 plus the target's x碰撞体积; inside that range, 攻击 chooses
            // attack or stand.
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
            // 坚守 ignores targets for movement: the unit returns to 待命点 and stands there facing
            // 前进方向, while 攻击 can still fire at targets in range.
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
                // Force is direction × 移动速度 × both animation speeds × mass × drag × deltaTime ×
                // game speed, so slower animation or game speed also slows walking.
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
            // While attacking, facing follows the target's x position rather than 移动方向, so the
            // muzzle offset used in 攻击 is on the target's side.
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
            // Rechecking on every step drops a target that died, changed side or left sight range,
            // and scans again at once instead of waiting for the timed scan.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }

            // Aim starts from the muzzle point 1 unit ahead in the facing direction, which is also
            // where the projectile spawns.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1.0f, transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            if (攻击间隔 < 攻击间隔_上限)
            {//开始计数
                // The cooldown advances at attack animation speed. With both speeds at 1, game
                // speed 1 and 攻击间隔_上限 2, a shot is ready after 2 seconds of steps.
                攻击间隔 = 攻击间隔 + Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            }
            // Out of range nothing changes here, and 行动 keeps the unit walking in.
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
        // Each unit that passes is written to 当前目标 at once, so later candidates are compared with
        // the newest pick and the last one to pass wins.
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
    /// Returns true only for a unit that is alive, hostile (or any unit while this one is
    /// confused), not itself, of ground, floating or flying type, and within 视野 plus its x碰撞体积.
    /// When another target is already held, the candidate must also win the comparison below.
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
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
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
            // With no target held, or for the held target itself, sight range alone is enough.
            if (Data.当前目标 == null)
            {//如果没有目标
                结果 = true;
            }
            else if (data.gameObject != Data.当前目标)
            {//如果不是一样的目标
                // A switch is considered only while the held target is farther than contact
                // distance, which is both x碰撞体积 plus 1; once the unit is engaged, no other unit
                // can take its focus.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1.0f)
                {
                    // A candidate within contact distance wins. Otherwise the distances are
                    // compared after each unit's 嘲讽范围 is subtracted: a held target at 10 with 嘲讽范围
                    // 0 and a candidate at 12 with 嘲讽范围 5 give 7 < 10, so the candidate wins.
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
        // Both checks run. With 打击抗性 10, a blow of 15 gives hit and a blow of 20 gives bighit,
        // overriding hit. A weaker blow cannot interrupt a running bighit. Clearing 播放动画 restarts
        // the clip even if the unit is already in that state.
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
    private void 动画事件响应(string type ,EventObject obj)
    {
        // Picks a random clip from 音效_射击, restarts the cooldown, and spawns the projectile at the
        // muzzle point.
        if (obj.name == "ATTACK")
        {
            输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);
            攻击间隔 = 0.0f;

            //生成发射物体


            Data_投射物主属性Tsw Data_投射物 = UnityEngine.Object.Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1.0f, transform.position.y), Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();

            // Damage is scaled by the unit's 状态_攻击倍率 at the moment of firing.
            Data_投射物.攻击力 = 攻击力 * Data.状态_攻击倍率;
            Data_投射物.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            Data_投射物.攻击物理类型 = 攻击物理类型;
            Data_投射物.攻击武器类型 = 攻击武器类型;
            Data_投射物.击退值 = 击退值;
            Data_投射物.打击值 = 打击值;
            Data_投射物.移动方向 = 攻击方向;
            Data_投射物.移动速度 = 20.0f;

            Data_投射物.生命周期 = 1.5f;
            Data_投射物.生命值_上限 = 1.0f;
            Data_投射物.生命值 = 1.0f;
            Data_投射物.阵营 = Data.阵营;

            Data_投射物.高度 = 0.85f;
            // 高度 is a vertical offset kept apart from the 2D position. 高度方向 points from the muzzle
            // at height 0.85 to the target's position raised by its 高度.
            Data_投射物.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(Data_投射物.transform.position.x, Data_投射物.transform.position.y + Data_投射物.高度)).normalized;

            // This is the height change per unit of time needed to reach the target's height on
            // arrival, with flight time equal to distance ÷ 20. For example, 目标高度 1.85 at distance
            // 10 gives (1.85 − 0.85) ÷ 0.5 = 2.0.
            Data_投射物.高度速度 =  (目标高度 - Data_投射物.高度) / (Vector2.Distance(Data_投射物.transform.position, 目标位置) / Data_投射物.移动速度);
        }
        // ATTACK_END and HIT_END return the unit to stand, so 行动 and 攻击 can choose the next state.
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
            // Destroying the object at the DEATH frame also runs OnDestroy, which removes the unit
            // from Obj单位集.
            Destroy(gameObject);
        }
    }


}
