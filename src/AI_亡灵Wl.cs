/*
 * Drives a ranged unit that walks by rigidbody force and fires short-lived projectiles. Each
 * physics step it clamps health and, once dead, lowers its height with growing speed until it
 * lands, then plays the DragonBones clip named by Data.当前动画. While alive it picks a movement
 * direction from its action mode and target, and attacks once reloaded and in range. The state
 * string links the methods: 行动 and 攻击 write walk, stand or attack, 动画 plays it, and armature frame
 * events call 动画事件响应 to launch the projectile and reset to stand. Scans run on a staggered
 * repeating timer over the battle manager's shared unit list and may switch targets on any scan.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using UnityEngine.UI;
public class AI_亡灵Wl : MonoBehaviour
{
    /// <summary>
    /// Shared per-unit state read and written by every method; it must be assigned before Start
    /// subscribes to its armature's frame events.
    /// </summary>
    public Data_单位主属性Dw Data;

    //音效设置
    public List<AudioClip> 音效_射击 = new List<AudioClip>();

    //物体设置
    public GameObject 物体_子弹;

    //状态参数
    public string 播放动画;//当前播放的动画名称

    //行动参数
    public float 移动速度;
    /// <summary>
    /// Set by 行动 from the action mode or the target, and used both for the walking force and for
    /// facing.
    /// </summary>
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
    public float 攻击间隔;                       //攻击间隔的判定时间
    public float 攻击范围;                       //当前武器的攻击距离
    public float 击退值;                         //当前武器的击退数值
    public float 打击值;                         //当前武器的打击数值

    /// <summary>
    /// Grows while dead, so the fall speeds up over time.
    /// </summary>
    public float 降落速度;                       //单位死亡下落速度

    // Start is called before the first frame update
    void Start()
    {
        //初始化数据
        //设置数据

        Data_战斗管理器Zd GameManager = Find.Get战斗管理器();
        GameManager.Obj单位集.Add(this.gameObject);//将单位集合置入管理器
        // The scan starts at the manager's shared offset, which is then advanced one scaled frame
        // and wrapped to 0 above 3, spreading units' scans over different frames.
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
        // Clamping and death entry come before 动画 so death plays at once; movement and attacks
        // stop at 0 health.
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
            var animal = 0;
            switch (播放动画)
            {
                case "walk":
                    // With integer arguments Unity excludes the upper bound, so the suffix is 0
                    // and walk plays walk0.
                    animal = Random.Range(0, 1);
                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + animal, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);//刷新动画
        }

        //动画速度变换
        if (播放动画 == "attack")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range(0.85f, 1.15f);
        }

        // Stand and walk share the movement speed factor, randomised between 0.85 and 1.15 every
        // step.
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
            // Fall speed gains 10 per scaled second and height drops by it each step, clamped at
            // 0; e.g. after 0.5 scaled seconds the unit falls at 5 per second.
            降落速度 += 10 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            if (Data.高度 > 0)
            {
                Data.高度 -= 降落速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            if (Data.高度 < 0)
            {
                Data.高度 = 0;
            }

            if (Data.当前动画 != "death")
            {
                // Guarded by the state check so the collider is disabled and death entered only
                // once.
                this.transform.GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }
        }
    }

    void 行动()
    {
        // Drag is half the mass, e.g. 质量 2 gives drag 1; both are refreshed each step.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // During hit or bighit no direction, state or facing changes apply until HIT_END returns
        // to stand.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //准备移动
            if (Data.单位行动模式 == 单位属性_行动模式.前进)//自由行动，判断有无目标再判断当前动画
            {
                // In 前进 mode with no target the unit walks along 前进方向, unless an attack clip is
                // still finishing.
                if (Data.当前目标 == null)//如果当前没有目标，默认前进
                {
                    if (Data.当前动画 != "attack")
                    {
                        移动方向 = new Vector2(Data.前进方向, 0).normalized;
                        Data.当前动画 = "walk";//状态转移至行走
                    }
                }
            }

            // Every mode except 坚守 chases a held target; beyond 攻击范围 plus the target's radius it
            // walks, otherwise 攻击 picks stand or attack.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守)//非坚守状态下
            {
                if (Data.当前目标 != null)//如果当前有目标，前进至目标
                {
                    移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;

                    if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "walk";
                        }
                    }
                }
            }

            // Without a target, 待命 returns to 待命点 and stops within 0.1 of it, facing 前进方向.
            if (Data.单位行动模式 == 单位属性_行动模式.待命)//待命状态下，优先前进至目标，然后返回待命点
            {
                if (Data.当前目标 == null)//如果当前没有目标，默认回待命点
                {
                    if (Data.当前动画 != "attack")
                    {
                        var 当前距离 = Vector2.Distance(this.transform.position, Data.待命点);
                        if (当前距离 > 0.1f)
                        {
                            移动方向 = (Data.待命点 - (Vector2)this.transform.position).normalized;
                            Data.当前动画 = "walk";
                        }
                        else
                        {
                            移动方向 = new Vector2(Data.前进方向, 0).normalized;
                            Data.当前动画 = "stand";
                        }
                    }
                }
            }

            // 坚守 ignores the target for movement and always heads back to 待命点, while 攻击 can still
            // fire from there.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守)//坚守状态下，回待命点
            {
                if (Data.当前动画 != "attack")
                {
                    var 当前距离 = Vector2.Distance(this.transform.position, Data.待命点);
                    if (当前距离 > 0.1f)
                    {
                        移动方向 = (Data.待命点 - (Vector2)this.transform.position).normalized;
                        Data.当前动画 = "walk";
                    }
                    else
                    {
                        移动方向 = new Vector2(Data.前进方向, 0).normalized;
                        Data.当前动画 = "stand";
                    }
                }
            }

            //应用力行动
            if (Data.当前动画 == "walk")
            {
                // Force scales with mass times drag, e.g. 质量 2 gives drag 1 and a factor of 2,
                // multiplied by speed, animation speeds and scaled frame time.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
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

            // While attacking, facing follows the target's x so the projectile spawn offset lands
            // on its side.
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
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // The held target is rechecked without the comparison branch; a failing one, including
            // a dead one, is dropped and a rescan run at once.
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            //攻击方向
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(this.transform.position.x + Data.显示方向 * 1, this.transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            //准备攻击间隔
            if (攻击间隔 < 攻击间隔_上限)
            {
                // Reload fills at global speed times attack speed times game speed, e.g. a 上限 of 2
                // with all factors 1 fills in 2 seconds.
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            //检测进入攻击范围
            if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // In range, a full timer starts an attack; otherwise the unit idles in stand
                // without cutting off an attack already playing.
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
        // Runs even with a target held, and each passing unit overwrites the last; since 目标判断
        // compares against the updated 当前目标, a nearer or taunting unit can take over mid-scan.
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

        // While 状态_迷惑 is above 0, allies also qualify, but the unit never picks itself.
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

        // Flying units qualify here as well as ground and floating ones.
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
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
            // A switch is considered only when the current target is beyond contact distance, both
            // radii plus 1; e.g. radii 1 and 0.5 make 2.5.
            if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
            {
                // A unit already in contact range wins regardless of taunt.
                if (Vector2.Distance(this.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                {
                    结果 = true;
                    return 结果;
                }

                // Taunt is subtracted from each distance and the smaller wins, e.g. distances 4
                // and 3 with taunts 2 and 0 give 2 against 3, so the new unit is chosen.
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

            // Damage is scaled by 状态_攻击倍率 at launch, e.g. 破甲攻击力 4 at 倍率 2 gives 8.
            子弹.攻击力 = 攻击力 * Data.状态_攻击倍率;
            子弹.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            子弹.攻击物理类型 = 攻击物理类型;
            子弹.攻击武器类型 = 攻击武器类型;

            子弹.击退值 = 击退值;
            子弹.打击值 = 打击值;

            子弹.移动方向 = 攻击方向;
            子弹.移动速度 = 10;
            子弹.生命周期 = 0.5f;
            // The projectile also gets a health of 1 alongside its speed 10 and lifetime 0.5.
            子弹.生命值_上限 = 1;
            子弹.生命值 = 1;
            子弹.阵营 = Data.阵营;

            // Launch height starts 0.4 above the unit's own 高度, so an airborne unit fires from
            // higher up.
            子弹.高度 = 0.4f + Data.高度;
            子弹.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(子弹.gameObject.transform.position.x, 子弹.gameObject.transform.position.y + 子弹.高度)).normalized;
            // Vertical speed is the height gap over flight time, with no random spread; e.g. 5
            // units at speed 10 take 0.5, so from 0.4 to a target at height 0 it is −0.8.
            子弹.高度速度 = ((目标高度 - 子弹.高度) / (Vector2.Distance(子弹.gameObject.transform.position, 目标位置) / 子弹.移动速度));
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
            // Destroying the object runs OnDestroy, which removes it from the shared unit list.
            Destroy(this.gameObject);
        }
    }
}
