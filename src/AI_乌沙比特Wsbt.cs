/*
 * Runs one melee unit that moves according to its action mode, chases targets, and swings when its
 * cooldown is full and a target is in range. Start adds the unit to the battle manager's shared
 * unit list, staggers a repeating target scan, and listens for DragonBones frame events; OnDestroy
 * removes it. Each FixedUpdate clamps health and handles death, syncs the animation, then runs
 * movement and attack while the unit is alive. 攻击 only switches the animation to "attack". Damage
 * is applied when the clip's ATTACK frame event fires: it hits the main target, then splashes up
 * to ten nearby enemies with falling damage.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_乌沙比特Wsbt : MonoBehaviour
{
    /// <summary>
    /// Shared unit data that every method reads and writes: health, animation state, rigidbody,
    /// armature, current target and action mode.
    /// </summary>
    public Data_单位主属性Dw Data;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public string 播放动画;
    public float 移动速度;
    public Vector2 移动方向;
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    void Start()
    {
        Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();//找到战斗管理器，获取数据
        战斗管理器.Obj单位集.Add(this.gameObject);//将单位添加进入战场单位集合
        // The first scan starts at the manager's shared offset; the lines below push that offset
        // forward by one scaled frame and wrap it to 0 past 3.
        InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);//使用延时处理
        战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;//此处为顺序修正，在之后有单位实现生成时会影响速度
        if (战斗管理器.单位检测时间点 > 3) { 战斗管理器.单位检测时间点 = 0; }//此处时间点大于检测间隔则重置
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, 动画事件响应);//监听骨骼动画中的事件（攻击等）
    }
    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }
    void Update()
    {

    }
    void FixedUpdate()
    {
        // Health is handled first so a dead unit switches to "death" before the clip is chosen,
        // and movement and attack are skipped from then on.
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }
    void 动画()//播放骨骼动画
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 随机 = 0;
            switch (播放动画)
            {
                // The int Range excludes its upper bound, so an attack plays "attack0" or
                // "attack1" at random. Other states play with the suffix 0.
                case "attack": 随机 = UnityEngine.Random.Range(0, 2); break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 随机, -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        // The time scale is rerolled within ±15% every tick, scaled by the global speed and by the
        // attack or move factor.
        if (播放动画 == "attack") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f); }//确定动画速度
        if (播放动画 == "stand" || 播放动画 == "walk") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f); }//确定动画速度
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") { Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f); }//确定动画速度

    }
    void 检测生命值()//检测生命，死亡单位开始一宗列动作
    {
        //数据修正
        if (Data.生命值 < 0) { Data.生命值 = 0; }
        // Keeps health within [0, 生命值_上限] before the death check.
        if (Data.生命值 > Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }
        //死亡判定
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // The "death" guard makes the collider switch and state change happen only once.
            this.transform.GetComponent<Collider2D>().enabled = false;//坐标有问题应关闭碰撞
            Data.当前动画 = "death";
        }
    }
    void 行动()//实现移动
    {
        Data.Data_Rig.mass = Data.质量;//实际经过计算影响执行效果
        // Drag is half the mass here. For example, 质量 10 gives drag 5, and the walking force below
        // is scaled by that product.
        Data.Data_Rig.drag = Data.质量 * 0.5f;//实际经过计算影响执行效果
        // While a hit clip plays, no new state is chosen, no force is applied and facing does not
        // change.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //保证士兵恶魔始终有一个移动方向
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")//进攻
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;//这个影响方向是左/右
                Data.当前动画 = "walk";//这个影响动作
            }
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)//追击
            {//保证落单下会靠近上去
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                // Walks only if the target is beyond range plus its size. Inside that range the
                // state is left for 攻击 to set.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")//目标距离过远，则开始移动
                {
                    Data.当前动画 = "walk";
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")//待命
            {
                // The 0.1 tolerance stops the unit from jittering around 待命点. Once there it stands
                // facing its forward direction.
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
            // 坚守 holds the post even with a target in view. 攻击 can still start a swing if the
            // target comes within range.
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
            // Force is applied only in "walk", scaled by mass × drag, so standing and attacking
            // units just slow under drag.
            if (Data.当前动画 == "walk") { Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度); }//移动向量实现移动速度
            //实现方向显示
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")//当攻击时不会改变方向（主动攻击）
            {
                // A zero or negative x counts as facing left.
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = 1f;
                    Data.显示方向 = -1;
                }
            }
            // During an attack the unit faces its target by comparing x positions, not by using
            // 移动方向.
            if (Data.当前目标 != null && Data.当前动画 == "attack")//被动朝向攻击目标
            {
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1f;
                }
            }
        }
    }
    void 攻击()
    {
        // Being hit pauses cooldown growth and target checks as well as movement.
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // An invalid target is dropped and a fresh scan runs at once, rather than waiting for
            // the next scheduled scan.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))//对目标进行判断，不合法目标换为合法目标
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            if (攻击间隔 < 攻击间隔_上限) { 攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度; }
            // In range with the cooldown full starts a swing. In range while cooling makes the
            // unit stand, unless a swing is already playing. Out of range leaves the state to 行动.
            if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)//设置一个忍耐距离，为了攻击判定确认有目标
            {
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack") { Data.当前动画 = "attack"; }//动画能够再次被调用
                }
                else { if (Data.当前动画 != "stand" && Data.当前动画 != "attack") { Data.当前动画 = "stand"; } }
            }
        }
    }
    /// <summary>
    /// Each passing unit overwrites 当前目标, so the last unit in list order that passes 目标判断 is kept.
    /// </summary>
    void 检测目标()
    {
        //将集合内的单位判断为目标
        List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;//目标有返回计算结果
        for (int i = 0; i < 单位集.Count; i++)
        {
            Data_单位主属性Dw 检测单位 = 单位集[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(检测单位))
            {
                Data.当前目标 = 单位集[i];
            }
        }
    }
    /// <summary>
    /// Same rules as the ranged unit's check, except that flying units are excluded: only ground
    /// and floating targets qualify.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 允许 = false;//允许更改目标
        if (data.生命值 > 0) {} else { return false; } //目标尸体
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0){ 
            if (data != Data) { 允许 = true; }else{ return false; } //允许更改目标，不是自己
        }else{ return false; }            //同一阵营无法更改，迷惑不会选自己

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮){} else { return false; }//对空恶魔攻击不会更改目标
        if (Vector2.Distance(this.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            允许 = true; //距离在视野内
            if (Data.当前目标 == null ) { 允许 = true; }//目标为空
            else//之后进行战术行动判断
            {
                if (data.gameObject != Data.当前目标)//目标已经被选择，不进行选择其他目标
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)//目标和脸接触不更换目标
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1){ //能打到
                            允许 = true;
                        }else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围){//相对遵循嘲讽
                            允许 = true;
                        }else{ return false; }
                    }else{ return false; }
                }
            }
        }else{ return false; }//不在视野里
        return 允许;
    }
    /// <summary>
    /// Used for splash targets. It excludes the current target and needs no tactical comparison.
    /// The distance limit is 1.25 × 攻击范围 plus the candidate's size, the same reach the main hit
    /// uses.
    /// </summary>
    bool 目标判断_范围(Data_单位主属性Dw data)
    {
        bool 允许 = false;//允许更改目标

        if (data != Data.当前目标) { 允许 = true; }else{ return false; } //目标不在主体上
        if (data.生命值 > 0) {} else { return false; } //目标尸体
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0){ 
            if (data != Data) { 允许 = true; }else{ return false; } //允许更改目标，不是自己
        }else{ return false; }            //同一阵营无法更改，迷惑不会选自己

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮){} else { return false; }//对空恶魔攻击不会更改目标
        if (Vector2.Distance(this.transform.position, data.transform.position) < 攻击范围 * 1.25f + data.x碰撞体积)
        {
            允许 = true; //距离在视野内
        }else{ return false; }//不在视野里
        return 允许;
    }
    void 伤害响应(System.Object[] A)
    {

    }
    void 打击响应(float A)
    {
    }
    //动画事件响应，实现动作伴随效果的发生
    void 动画事件响应(string type, EventObject obj)
    {
        // Sound and cooldown reset happen on every ATTACK frame while alive, even when no unit is
        // hit.
        if (obj.name == "ATTACK" && Data.生命值 > 0)//控制动画过程中切换状态
        {
            输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
            攻击间隔 = 0;
            {
                List<GameObject> 单位集;
                int 数量;
                float 倍率;
                //单体攻击
                if (Data.当前目标 != null)
                {
                    // A random multiplier from 0.25 to 4 for the main target's knockback and 打击
                    // value.
                    float 倍率_主体 = Random.Range(0.25f, 4f);
                    //目标为死或距离不合适或目标不合适则攻击判断无效
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                    {
                        //攻击实现                       
                        if (Data.当前目标.GetComponent<Data_单位主属性Dw>().体型 <= 1)//小型目标特判
                        {
                            输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * Data.状态_攻击倍率 * 1.8f, 破甲攻击力 * Data.状态_攻击倍率 * 1.8f, 攻击物理类型, 攻击武器类型);
                           倍率_主体 *= 3f;
                        }else 
                        {
                            输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * Data.状态_攻击倍率 , 破甲攻击力 * Data.状态_攻击倍率 , 攻击物理类型, 攻击武器类型);
                        }
                        输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 倍率_主体);
                        输出.输出_状态(Data.当前目标, "受伤", 0.2f);

                        Data.当前目标.SendMessage("打击响应",打击值 * 倍率_主体);
                    }
                }

                // Up to 10 extra units in splash range are hit in list order. 倍率 falls by 0.8
                // after each hit, so large targets take 0.45, 0.36, then 0.288 of attack, and
                // small targets take twice that.
                单位集 = Find.Get战斗管理器().Obj单位集;
                数量 = 10;
                倍率 = 1f;
                for (int i = 0; i < 单位集.Count; i++)
                {
                    // Each splashed unit gets its own 0.25–4 roll, scaled by 0.75 for knockback
                    // and 打击, and tripled for small targets.
                    float 倍率_周围 = Random.Range(0.25f, 4f);
                    Data_单位主属性Dw 检测对象 = 单位集[i].GetComponent<Data_单位主属性Dw>();
                    if (目标判断_范围(检测对象) && 检测对象.gameObject != Data.当前目标)
                    {
                        if (单位集[i].GetComponent<Data_单位主属性Dw>().体型 <= 1)//小型目标特判
                        {
                            输出.输出_伤害(单位集[i], this.gameObject, 攻击力 * Data.状态_攻击倍率 * 0.9f * 倍率, 破甲攻击力 * Data.状态_攻击倍率 * 0.9f * 倍率, 攻击物理类型, 攻击武器类型);
                           倍率_周围 *= 3f;
                        }else{
                            输出.输出_伤害(单位集[i], this.gameObject, 攻击力 * Data.状态_攻击倍率 * 0.45f * 倍率, 破甲攻击力 * Data.状态_攻击倍率 * 0.45f * 倍率, 攻击物理类型, 攻击武器类型);        
                        }
                        输出.输出_击退(单位集[i], (单位集[i].transform.position - transform.position).normalized, 击退值 * 0.75f * 倍率_周围);
                        输出.输出_状态(单位集[i], "受伤", 0.2f);
                        
                        // Tells the struck unit its 打击 value through its "打击响应" method, if it has
                        // one.
                        单位集[i].SendMessage("打击响应",打击值 * 0.75f * 倍率_周围);
                        数量--;
                        倍率 *= 0.8f;
                        // Stops after ten hits, even if more units are in range.
                        if (数量 <= 0) { break; }
                    }
                }

            }
        }
        // The end events put the unit back in "stand" so 攻击 and 行动 can choose the next state.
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
            // Destroying on the DEATH frame lets the death clip finish first; OnDestroy then
            // removes the unit from the shared list.
            Destroy(this.gameObject);
        }
    }
}
