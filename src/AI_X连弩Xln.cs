/*
 * Drives a ranged unit that adds no movement force of its own. Each physics step it clamps health,
 * plays the DragonBones clip named by the state string in Data.当前动画, turns toward its target, and
 * switches to attack once its reload timer is full and the target is in range. The state string
 * links the methods: 行动, 攻击 and 检测生命值 write it, 动画 plays it, and armature frame events call 动画事件响应
 * to fire the bolt on ATTACK and return to stand afterwards. Targets come from the battle
 * manager's shared unit list, scanned on a staggered repeating timer and filtered by 目标判断.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using UnityEngine.UI;
public class AI_X连弩Xln : MonoBehaviour
{
    /// <summary>
    /// Shared per-unit state (health, faction, target, animation state, rigidbody, armature) that
    /// every method reads and writes; it must be assigned before Start subscribes to its armature.
    /// </summary>
    public Data_单位主属性Dw Data;

    //音效设置
    public List<AudioClip> 音效_射击 = new List<AudioClip>();

    //物体设置
    public GameObject 物体_子弹;

    //状态参数
    public string 播放动画;//当前播放的动画名称

    //行动参数
    public Vector2 移动方向 = new Vector2(0, 0); //移动方向向量

    //攻击参数
    public Vector2 目标位置 = new Vector2(0, 0);//目标位置
    public Vector2 攻击方向 = new Vector2(0, 0); //攻击方向向量
    public float 目标高度;                       //目标高度

    public 攻击类型_物理类型 攻击物理类型;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public float 攻击力;                         //当前武器的基础伤害属性
    public float 破甲攻击力;                     //当前武器的基础破甲属性
    public float 攻击间隔_上限;                  //当前武器的攻击间隔
    /// <summary>
    /// Reload accumulator that grows toward 攻击间隔_上限 in 攻击 and is reset to 0 when the ATTACK frame
    /// event fires.
    /// </summary>
    public float 攻击间隔;                       //攻击间隔的判定时间
    public float 攻击范围;                       //当前武器的攻击距离
    public float 击退值;                         //当前武器的击退数值
    public float 打击值;                         //当前武器的打击数值


    // Start is called before the first frame update
    void Start()
    {
        //初始化数据
        //设置数据

        Data_战斗管理器Zd GameManager = Find.Get战斗管理器();
        GameManager.Obj单位集.Add(this.gameObject);//将单位集合置入管理器
        // Each unit starts its repeating scan at the manager's shared offset, which the next lines
        // advance by one scaled frame and wrap to 0 above 3, so units created in sequence scan on
        // different frames; e.g. with deltaTime 0.02 and game speed 1, three units start at 0,
        // 0.02 and 0.04.
        InvokeRepeating("检测目标", GameManager.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);//检测目标协程
        GameManager.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (GameManager.单位检测时间点 > 3)
        {
            GameManager.单位检测时间点 = 0;
        }

        //龙骨动画事件
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }

    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);//将单位集合移除管理器
    }

    void Update()
    {

    }

    void FixedUpdate()
    {
        // Health is clamped and death entered before 动画 runs, so a unit killed this step starts
        // its death clip at once; moving and attacking stop at 0 health.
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

        // The clip restarts only when the state string changes; the played name is the state plus
        // a numeric suffix, e.g. attack plays attack0.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            var animal = 0;
            switch (播放动画)
            {
                case "hit":
                    // With integer arguments Unity excludes the upper bound, so the suffix here is
                    // 0 and hit plays hit0.
                    animal = Random.Range(0, 1);
                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + animal, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);//刷新动画
        }

        //动画速度变换
        if (播放动画 == "attack")
        {
            // Speed is re-randomised every step; with global and attack speeds of 1 this runs
            // between 1.35 and 1.45.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range(1.35f, 1.45f);
        }

        if (播放动画 == "stand")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range(0.85f, 1.15f);
        }
    }

    void 检测生命值()
    {
        //生命值判定，生命值不能大于生命值上限，生命值不能小于0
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
            // The state check makes death entry happen once, disabling the collider a single time;
            // the DEATH frame event later destroys the object.
            if (Data.当前动画 != "death")
            {
                this.transform.GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }
        }
    }

    void 行动()
    {
        // Mass and drag are re-read each step so changes to 质量 apply at once; drag is half the
        // mass, e.g. 质量 4 gives drag 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // During a hit or bighit reaction facing and state are left alone until HIT_END returns
        // the unit to stand.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.当前目标 != null)//如果当前有目标，朝向目标
            {
                移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;
            }
            else
            {
                if (Data.当前动画 != "attack")
                {
                    Data.当前动画 = "stand";
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                }
            }

            //朝向
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                //改变朝向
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

            // While attacking, facing follows the target's x instead of 移动方向, which puts the bolt
            // spawn offset on the target's side.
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

    void 攻击()
    {
        if (Data.当前目标 != null)
        {
            // A dead target is dropped and a rescan run at once rather than waiting for the next
            // timed scan.
            if (Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
            {
                Data.当前目标 = null;
                检测目标();
            }
        }
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Passing the held target itself skips the comparison branch of 目标判断, so only life,
            // faction, collision type and sight range are rechecked.
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                return;
            }
            //攻击方向
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(this.transform.position.x + Data.显示方向 * 1, this.transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            //准备攻击间隔
            if (攻击间隔 < 攻击间隔_上限)
            {
                // Reload fills at the product of global speed, attack speed and game speed, e.g. a
                // 上限 of 1.5 with all factors 1 fills in 1.5 seconds.
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            //检测进入攻击范围
            if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // In range, a full timer starts an attack; otherwise the unit idles in stand
                // without interrupting an attack already playing.
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else
                {
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "stand";
                    }
                }
            }
        }
    }

    //检测目标
    void 检测目标()
    {
        // Each passing unit overwrites the previous choice, and because 目标判断 then compares against
        // the new 当前目标, a later unit replaces it only when nearer after taunt or in contact.
        if (Data.当前目标 == null)
        {
            List<GameObject> 单位集合 = Find.Get战斗管理器().Obj单位集;
            for (int i = 0; i < 单位集合.Count; i++)
            {
                Data_单位主属性Dw 单位 = 单位集合[i].GetComponent<Data_单位主属性Dw>();

                if (目标判断(单位))
                {
                    Data.当前目标 = 单位集合[i];
                }
            }
        }
    }

    //目标判断
    bool 目标判断(Data_单位主属性Dw data)
    {
        // Each failed filter returns false at once, so 结果 matters only after every filter passes.
        bool 结果 = false;

        if (data.生命值 > 0)
        {
            结果 = true;
        }
        else
        {
            return false;
        }

        // While 状态_迷惑 is above 0, allies also qualify; the self check keeps the unit from choosing
        // itself.
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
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

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            结果 = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(this.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            结果 = true;
        }
        else
        {
            return false;
        }

        if (Data.当前目标 == null)
        {
            结果 = true;
            return 结果;
        }

        if (data.gameObject != Data.当前目标)
        {
            // A different unit can replace the current target only when that target is beyond
            // contact distance, both radii plus 1; e.g. radii 0.5 and 0.5 make 2.
            if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
            {
                if (Vector2.Distance(this.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                {
                    结果 = true;
                    return 结果;
                }

                // Taunt is subtracted from each distance and the smaller wins, e.g. distances 6
                // and 5 with taunts 2 and 0 give 4 against 5, so the first is chosen.
                if (Vector2.Distance(this.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(this.transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                {
                    结果 = true;
                    return 结果;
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

        return 结果;
    }

    //被击响应并且处理伤害
    void 伤害响应(object[] A)
    {

    }

    //被物理打击
    void 打击响应(float A)
    {

    }

    //龙骨事件响应
    void 动画事件响应(string type, EventObject obj)
    {
        //攻击
        if (obj.name == "ATTACK")
        {
            //播放声音
            输出.输出_音效(音效_射击[Random.Range(0, 音效_射击.Count)]);

            攻击间隔 = 0;
            var 子弹 = Instantiate(物体_子弹, new Vector2(this.transform.position.x + Data.显示方向 * 1, this.transform.position.y), Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();

            // Damage is scaled by 状态_攻击倍率 at launch, e.g. 攻击力 10 at 倍率 1.5 gives 15.
            子弹.攻击力 = 攻击力 * Data.状态_攻击倍率;
            子弹.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            子弹.攻击物理类型 = 攻击物理类型;
            子弹.攻击武器类型 = 攻击武器类型;

            子弹.击退值 = 击退值;
            子弹.打击值 = 打击值;

            子弹.移动方向 = 攻击方向;
            子弹.移动速度 = 40;
            子弹.生命周期 = 1.2f;
            子弹.阵营 = Data.阵营;

            子弹.高度 = 1.5f;
            子弹.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(子弹.gameObject.transform.position.x, 子弹.gameObject.transform.position.y + 子弹.高度)).normalized;
            // Vertical speed is the height gap over flight time, distance divided by 移动速度; e.g. 20
            // units at speed 40 take 0.5, so falling from 1.5 to height 0 gives −3, then varied by
            // ±10%.
            子弹.高度速度 = ((目标高度 - 子弹.高度) / (Vector2.Distance(子弹.gameObject.transform.position, 目标位置) / 子弹.移动速度)) * Random.Range(0.9f, 1.1f);
        }
        //攻击结束
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        //受击结束
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        //死亡结束
        if (obj.name == "DEATH")
        {
            // Destroying the object runs OnDestroy, which removes it from the manager's unit list.
            Destroy(this.gameObject);
        }
    }
}
