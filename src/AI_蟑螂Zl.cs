/*
 * Runs one unit that walks, chases and fights, using a ranged shot and a close jump attack, all
 * steered by a string animation state in Data.当前动画. FixedUpdate clamps health, syncs the
 * DragonBones clip to that state, and while alive runs 行动 and 攻击, which write the next state.
 * DragonBones frame events named ATTACK, ATTACK_JZ, ATTACK_END, HIT_END and DEATH fire the
 * projectile, land the melee hit, return to stand or destroy the unit. Targets come from the
 * battle manager's shared unit list, scanned on a repeating timer and rechecked every tick by
 * 目标判断. Other units push it into hit or bighit through the 打击响应 message.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_蟑螂Zl : MonoBehaviour {
    //数据
    public Data_单位主属性Dw Data;
    //变量
    public GameObject 物体_子弹;//外部变量，投射物
    /// <summary>
    /// Caches the state last passed to FadeIn; 动画() starts a new clip only when Data.当前动画 differs
    /// from it, and 打击响应 blanks it to force a replay.
    /// </summary>
    public string 播放动画;
    public float 移动速度;//速度
    public Vector2 移动方向;//前进方向
    /// <summary>
    /// 目标位置 and 目标高度 are refreshed every tick in 攻击 so the ATTACK event can aim the projectile's
    /// vertical arc at the target.
    /// </summary>
    public Vector2 目标位置;
    /// <summary>
    /// Unit vector from the muzzle point, one unit ahead in 显示方向, to the target; it becomes the
    /// projectile's 移动方向.
    /// </summary>
    public Vector2 攻击方向;//发射方向
    public float 目标高度;

    //
    public 攻击类型_物理类型 攻击物理类型;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Grows toward 攻击间隔_上限 only while a target is held, and is reset to 0 by the ATTACK and
    /// ATTACK_JZ events.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    //播放音效容器
    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    //初始化
    void Start () { 
        //加入全局列表
        Find.Get战斗管理器().Obj单位集.Add(gameObject);
        //检测敌对目标周期
        InvokeRepeating("检测目标", Find.Get战斗管理器().单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        // Staggers scanning: this unit's first 检测目标 waits the current 单位检测时间点, which then advances
        // by one scaled frame and wraps to 0 past 3. Example: offset 0.5, deltaTime 0.02, speed 1
        // gives the next unit a 0.52 delay.
        Find.Get战斗管理器().单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if(Find.Get战斗管理器().单位检测时间点 > 3.0f) {
            Find.Get战斗管理器().单位检测时间点 = 0.0f;
        }
        
        //建立事件链接
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }
    //删除
    void OnDestroy() {
        //从全局列表移除
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    //Update is called once per frame
    void Update () {
        
    }
    //以固定时间间隔调用
    void FixedUpdate() {
        // Health is clamped and death entered before 动画 runs, so the death clip starts in the same
        // tick health reaches 0; 行动 and 攻击 stop from then on.
        检测生命值();
        动画();
        //具有生命值时，进行刷新
        if (Data.生命值 > 0) {
            行动();
            攻击();
        }
    }
    //动画
    void 动画() {
        //动画控制器
        if (Data.当前动画 != 播放动画) {
            //刷新缓存状态
            播放动画 = Data.当前动画;
            //追加动作类型
            int coo = 0;
            switch (播放动画) {
                case "walk":
                    // Integer Random.Range excludes its maximum, so coo is always 0 and every clip
                    // name ends in "0", such as "walk0" or "stand0".
                    coo = UnityEngine.Random.Range(0, 1);
                    break;
                default:
                    break;
            }
            //播放动作
            Data.Arm.animation.FadeIn(播放动画 + coo.ToString(), 
            -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        //动画速度控制：攻击
        if (播放动画 == "attack" || 播放动画 == "attack_jz") {
            // Clip speed is rescaled every fixed step with a fresh 0.85–1.15 factor, so each
            // unit's pace jitters slightly.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        //动画速度控制：移动
        if (播放动画 == "stand" || 播放动画 == "walk") {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        //动画速度控制：其他
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }
    //检测生命值
    void 检测生命值() {
        //生命值上下限
        if (Data.生命值 < 0) {
            Data.生命值 = 0;
        }
        if(Data.生命值 > Data.生命值_上限) {
            Data.生命值 = Data.生命值_上限;
        }
        //生命值为0后，停止碰撞
        if (Data.生命值 <= 0 && Data.当前动画 != "death") {
            //关闭碰撞体
            transform.GetComponent<Collider2D>().enabled = false;
            // The "death" check makes this block run once; with the collider off the dying unit
            // stops colliding, and the DEATH frame event later destroys it.
            Data.当前动画 = "death";
            //播放音效
            输出.输出_音效(音效_死亡[UnityEngine.Random.Range(0, 音效_死亡.Count)]);
        }
    }
    //行为相应
    void 行动() {
        //更新基础属性
        Data.Data_Rig.mass = Data.质量;
        // Drag follows mass (mass 2 gives drag 1); the walk force multiplies by both, so heavier
        // units push harder against their own drag.
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        //受打时，无法操作
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit") {
            //单位朝向
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") {
                // These blocks run in order and later ones overwrite 移动方向 and the state within the
                // same tick; attack states are never replaced here, so a started attack runs until
                // ATTACK_END.
                移动方向 = new Vector2(Data.前进方向, 0.0f).normalized;
                Data.当前动画 = "walk";
            }
            //进行攻击
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null) {
                // Heads straight at the target, but switches to walk only beyond 攻击范围 alone, while
                // 攻击() starts attacks within 攻击范围 plus the target's x碰撞体积.
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                //接近敌方单位行为
                float 攻击范围_temp = 攻击范围;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围_temp && Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") {
                    Data.当前动画 = "walk";
                }
            }
            //待命行为
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") {
                // 0.1 is the arrival tolerance around 待命点; once inside it the unit stands facing
                // 前进方向.
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f) {
                    //移动到待命点
                    移动方向 = (Data.待命点 - new Vector2(transform.position.x, transform.position.y)).normalized;
                    Data.当前动画 = "walk";
                } else {
                    移动方向 = new Vector2(Data.前进方向, 0.0f).normalized;
                    Data.当前动画 = "stand";
                }
            }
            //坚守行为
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f) {
                    //移动到待命点
                    移动方向 = (Data.待命点 - new Vector2(transform.position.x, transform.position.y)).normalized;
                    Data.当前动画 = "walk";
                } else {
                    移动方向 = new Vector2(Data.前进方向, 0.0f).normalized;
                    Data.当前动画 = "stand";
                }
            }
            //行动-朝向目标移动
            if (Data.当前动画 == "walk") {
                //力
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动
                                                                * Data.Data_Rig.mass * Data.Data_Rig.drag
                                                                * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);

            }
            //位移
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk") {
                // Facing follows movement: x above 0 faces right, anything else, including exactly
                // 0, flips to face left.
                if (移动方向.x > 0) {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                } else {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = 1;
                    Data.显示方向 = -1;
                }
            }
            //攻击动作方向
            if (Data.当前目标 != null) {
                if (Data.当前动画 == "attack" || Data.当前动画 == "attack_jz") {
                    // During attacks facing follows the target's x instead of movement, so the
                    // muzzle point and shots sit on the target's side.
                    if (Data.当前目标.transform.position.x > transform.position.x) {
                        Data.Arm.armature.flipX = false;
                        Data.显示方向 = 1;
                    } else {
                        Data.Arm.armature.flipX = true;
                        Data.显示方向 = -1;
                    }
                }
            }
        }
    }
    //战斗判断
    void 攻击() {
        //判断目标
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit") {
            //目标合法性判断
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>())) {
                //目标不合法，取消目标，重新捕获
                Data.当前目标 = null;
                // A target that fails 目标判断 is dropped and the list rescanned at once; the rest of
                // this tick's attack logic is skipped.
                检测目标();
                return;
            }
            //瞄准方向
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1.0f, transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            //攻击间隔控制
            if (攻击间隔 < 攻击间隔_上限) {
                // Example: global speed 1, attack speed 1.5, deltaTime 0.02, game speed 1 add 0.03
                // per tick, so a limit of 0.9 refills in 30 ticks.
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            //触发攻击
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 ) {
                //攻击间隔已经满足，进行攻击
                if (攻击间隔 >= 攻击间隔_上限) {
                    // Chooses close or ranged: within 2 plus the target's size it plays attack_jz
                    // (melee via ATTACK_JZ), otherwise attack (projectile via ATTACK). With 攻击范围 8
                    // and size 0.5, distance 2.3 gives attack_jz and 6 gives attack.
                    if (Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") {
                        //跳跃攻击判断
                        if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 2 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) {
                            Data.当前动画 = "attack_jz";
                        } else {
                            Data.当前动画 = "attack";
                        }
                    }
                } else {
                    //攻击间隔不满足，保持不区分，保持站立进行攻击间隔恢复
                    switch (Data.当前动画) {
                        case "stand":
                            break;
                        case "attack":
                            break;
                        case "attack_jz":
                            break;
                        default:
                            // While reloading in range, any other state, walk included, drops to
                            // stand so the unit halts; attacks already playing are left to finish.
                            Data.当前动画 = "stand";
                            break;
                    }
                }
            }
        }
    }
    //目标检测
    void 检测目标() {
        // Each unit that passes 目标判断 overwrites 当前目标, and since the test compares against the
        // current target, each later match must beat the one just picked.
        List<GameObject> 集合_单位 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < 集合_单位.Count; i++) {
            //取得对应集合单位的属性
            Data_单位主属性Dw data_singleObj = 集合_单位[i].GetComponent<Data_单位主属性Dw>(); 
            if (目标判断(data_singleObj) == true) {
                Data.当前目标 = 集合_单位[i];
                continue;
            }
        }
    }
    //判定目标是否合法
    bool 目标判断(Data_单位主属性Dw data) {
        // Passes only a living unit of another camp (any camp while 状态_迷惑 is above 0, never
        // itself) with collision type 地面 or 漂浮, inside 视野 plus its size; with no current target,
        // or if it is the current target, that is enough.
        bool temp = false;
        //存活目标判断
        if (data.生命值 > 0) { temp = true; } else { return false; }
        //阵营判断
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0) { if (data != Data) { temp = true; } else { return false; } } else { return false; }
        //碰撞框判断
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) { temp = true; } else { return false; }
        //检测范围判定
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积) {
            temp = true;
            //当前是否有目标
            if (Data.当前目标 == null) {
                temp = true;
            } else if (data.gameObject != Data.当前目标) {
                //与当前目标的距离
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1.0f) {
                    //在当前目标附近
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1.0f) {
                        // Switching needs the current target out of reach (own size plus its size
                        // plus 1); then a candidate that close wins, else one whose distance minus
                        // 嘲讽范围 is smaller. Current at 10 with 嘲讽范围 0, candidate at 8 with 3: 5 <
                        // 10, so it switches.
                        temp = true;
                    } else {
                        //与检查目标碰撞体的相对距离 小于 与当前目标的
                        if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围) {
                            temp = true;
                        } else { return false; }
                    }
                }else { return false; }
            }
        } else { return false; }
        //返回结果
        return temp;
    }
    void 伤害响应(object[] A) {
    }
    void 打击响应(float A) {
        // Strength at or above 打击抗性 gives hit unless in bighit; at twice it gives bighit. With
        // resistance 10, 15 gives hit and 25 gives bighit; clearing 播放动画 restarts the clip even if
        // the state is unchanged.
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit") {
            播放动画 = "";
            Data.当前动画 = "hit";
        }
        if (A >= Data.打击抗性 * 2.0f) {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }
    /// <summary>
    /// Registered in Start for "frameEvent"; obj.name is the keyframe event name set in the clip.
    /// </summary>
    void 动画事件响应(string type, DragonBones.EventObject obj) {
        //单次攻击动作事件节点
        #region 单次攻击动作事件节点
        if (obj.name == "ATTACK") {
            //播放音效
            输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);
            //重置攻击间隔
            攻击间隔 = 0;
            //实例化投射物
            Data_投射物主属性Tsw 投射物 = Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1.0f, transform.position.y), Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();
            投射物.攻击力 = 攻击力 * Data.状态_攻击倍率;
            投射物.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            投射物.攻击物理类型 = 攻击物理类型;
            投射物.攻击武器类型 = 攻击武器类型;
            投射物.击退值 = 击退值;
            投射物.打击值 = 打击值;
            投射物.移动方向 = 攻击方向;
            投射物.移动速度 = 25;
            投射物.生命周期 = 0.4f;
            投射物.生命值_上限 = 1;
            投射物.生命值 = 1;
            投射物.阵营 = Data.阵营;
            //高度差 计算
            投射物.高度 = 0.4f;
            投射物.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) 
                            - new Vector2(投射物.transform.position.x, 投射物.transform.position.y + 投射物.高度)).normalized;
            // Vertical speed is the height gap over flight time at speed 25: distance 10 takes
            // 0.4, so 目标高度 1.4 gives (1.4 − 0.4) / 0.4 = 2.5.
            投射物.高度速度 = (目标高度 - 投射物.高度) / (Vector2.Distance(投射物.transform.position, 目标位置) / 投射物.移动速度);
        }
        if (obj.name == "ATTACK_JZ") {
            //重置攻击间隔
            攻击间隔 = 0;
            //攻击目标判定
            if(Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>())) {
                // The target is rechecked when the keyframe fires, with 25% extra range so a
                // target that moved slightly still gets hit.
                输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击类型_武器类型.近战);
                // One factor from 0.25 to 4 scales both knockback and the 打击值 sent to the target's
                // 打击响应; 打击值 5 with factor 3 sends 15.
                float 随机系数 = UnityEngine.Random.Range(0.25f, 4.0f);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 随机系数);
                输出.输出_状态(Data.当前目标, "受伤",0.2f);
                输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应",打击值 * 随机系数);
            }
        }
        if (obj.name == "ATTACK_END") {
            // ATTACK_END and HIT_END both return to stand; the next tick's 行动 and 攻击 pick the
            // following state.
            Data.当前动画 = "stand";
        }
        if(obj.name == "HIT_END") {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH") {
            // DEATH destroys the object, and OnDestroy then removes it from the shared unit list.
            Destroy(gameObject);
        }
        #endregion
    }
}
