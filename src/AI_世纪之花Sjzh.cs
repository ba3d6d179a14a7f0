/*
 * Runs one ranged unit that walks along its forward direction, switches to a faster "fn" state
 * below half health, and fires projectiles at its current target. Start adds the unit to the
 * battle manager's shared unit list, staggers a repeating target scan, and listens for DragonBones
 * frame events; OnDestroy removes it from the list. Each FixedUpdate clamps health and handles
 * death, syncs the animation, then moves and attacks while the unit is alive. Frame events from
 * the armature apply melee hits, return to "stand", and destroy the unit when its death animation
 * ends.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_世纪之花Sjzh : MonoBehaviour
{
    /// <summary>
    /// Shared unit data that every method reads and writes: health, current animation name,
    /// rigidbody, armature and current target.
    /// </summary>
    public Data_单位主属性Dw Data;
    public GameObject 物体_子弹;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    public string 播放动画;
    public float 移动速度;
    public Vector2 移动方向;
    public Vector2 目标位置;
    public Vector2 攻击方向;
    public float 目标高度;
    public Vector2 移动向量;
    public Vector2 转向;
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
        // The first scan starts at the manager's shared offset, so units spawned together do not
        // all scan on the same tick.
        InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);//使用延时处理
        // Moves the shared offset forward by one scaled frame, so the next unit spawned starts its
        // scan a little later.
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
        // Health is checked first so "death" is set before 动画 picks a clip. Movement and attack
        // stop at zero health, but the death clip keeps playing until its DEATH event destroys the
        // object.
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
        // Strict test here, while 行动 uses <=. For example, with a maximum of 100, health 49 makes
        // a walking unit switch to "fn".
        if(Data.生命值 < Data.生命值_上限 * 0.5f && Data.当前动画 =="walk")
        {
            Data.当前动画 ="fn";
        }
        // The clip fades in only when the state changes. The clip name is the state plus a digit,
        // and the int Range(0, 1) can only return 0, so "walk" plays as "walk0" and "fn" as "fn0".
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 随机 = 0;
            switch (播放动画)
            {
                case "walk": 
                    随机 = UnityEngine.Random.Range(0, 1); 
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 随机, -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);         
        }
        // The time scale is rerolled within ±15% on every tick. "fn" matches none of these three
        // branches, so it keeps the last scale that was set.
        if (播放动画 == "attack") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f); }//确定动画速度
        if (播放动画 == "stand" || 播放动画 == "walk") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f); }//确定动画速度
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") { Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f); }//确定动画速度
    }
    void 检测生命值()//检测生命，死亡单位开始一宗列动作
    {
        //数据修正
        if (Data.生命值 < 0) { Data.生命值 = 0; }
        if (Data.生命值 > Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }
        //死亡判定
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // Runs once, because the state becomes "death" and the guard above stops it from
            // running again.
            this.transform.GetComponent<Collider2D>().enabled = false;//坐标有问题应关闭碰撞
            Data.当前动画 = "death";
        }
    }
    void 行动()//实现移动
    {
        // Rewritten every tick, so changes to 质量 take effect at once. With 质量 20, drag becomes 2.
        Data.Data_Rig.mass = Data.质量;//实际经过计算影响执行效果
        Data.Data_Rig.drag = Data.质量 * 0.1f;//实际经过计算影响执行效果
              
        if (Data.当前动画 != "death")
        {
            // Only the sign of 前进方向 matters after normalizing, for example (-3,0) becomes (-1,0).
            移动方向 =new Vector2( Data.前进方向, 0).normalized;//这个影响方向是左/右
            if(Data.生命值 <= Data.生命值_上限 * 0.5){
                Data.当前动画 ="fn";
            }
            else{
                Data.当前动画 ="walk";     
            }

            // Without a target the unit builds speed along its forward direction, at 2x in "fn"
            // and 0.5x otherwise. With a target it uses 攻击方向, which 攻击 set on the previous tick
            // because 攻击 runs after 行动.
            if(Data.当前目标==null){
                if (Data.当前动画 == "fn")
                {
                    移动向量 += 移动方向 * 移动速度 *2f* Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;//移动向量实现移动速度
                }else{
                    移动向量 += 移动方向 * 移动速度 *0.5f* Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;//移动向量实现移动速度
                }
                
                // Caps the accumulated vector at 移动速度. With speed 4, a vector of (5,0) becomes
                // (4,0).
                if (Vector2.Distance(Vector2.zero, 移动向量) > 移动速度) { 移动向量 = 移动向量.normalized * 移动速度; }
                转向 = Vector2.Lerp(转向, 移动方向, 0.1f);
            }else{
                 if (Data.当前动画 == "fn")
                {
                    移动向量 += 攻击方向 * 移动速度 *1.2f* Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;//移动向量实现移动速度
                }else{
                    移动向量 += 攻击方向 * 移动速度 *0.5f* Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;//移动向量实现移动速度
                }
                
                if (Vector2.Distance(Vector2.zero, 移动向量) > 移动速度) { 移动向量 = 移动向量.normalized * 移动速度; }
                转向 = Vector2.Lerp(转向, 攻击方向, 0.1f);//当速度较快时转向不直接对齐正在运动的方向
            }

            if (Data.当前动画 == "fn") {
                // The force is multiplied by mass × drag, so heavier units get more push to match
                // their higher drag. "fn" gets an extra 1.5x.
                Data.Data_Rig.AddForce(移动向量 * Data.动画速度_全局 * Data.动画速度_移动  * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度*1.5f);
            }else{
                  Data.Data_Rig.AddForce(移动向量 * Data.动画速度_全局 * Data.动画速度_移动  * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            // Rotates the first child so its up axis follows the eased 转向.
            transform.GetChild(0).up = 转向;//重定向有问题，第一个GameObject旋转180度失效
        }
    }
    void 攻击()
    {
        if (Data.当前目标 != null)
        {  
            // Aims from a muzzle point one unit ahead on x in the facing direction, which is the
            // same point the projectile spawns from.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(this.transform.position.x + Data.显示方向 * 1, this.transform.position.y)).normalized; //this.transform.position前要加上偏移？为了显示方向不影响发射地点，显示方向将发射修正 
            目标位置 = Data.当前目标.transform.position;//攻击目标的坐标
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            // In "fn" the unit neither fires nor checks that its target is still valid, so it
            // keeps steering toward that target.
            if (Data.当前动画!="fn") { 
                if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))//对目标进行判断，不合法目标换为合法目标
                {
                    Data.当前目标 = null;
                    检测目标();
                    return;
                }
                // Cooldown grows by scaled time until it reaches 攻击间隔_上限. A shot resets it to 0.
                if (攻击间隔 < 攻击间隔_上限) { 攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度; }
                if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 攻击间隔 >= 攻击间隔_上限)
                {
                    输出.输出_音效(音效_射击[Random.Range(0, 音效_射击.Count)]);
                    攻击间隔 = 0;
                    // The projectile copies this unit's attack stats, with damage scaled by
                    // 状态_攻击倍率, and fixed flight values: speed 25, lifetime 1.2, and 5 health.
                    Data_投射物主属性Tsw 投射 = Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y), Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();
                    投射.攻击力 = 攻击力 * Data.状态_攻击倍率;
                    投射.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
                    投射.攻击物理类型 = 攻击物理类型;
                    投射.攻击武器类型 = 攻击武器类型;
                    投射.击退值 = 击退值;
                    投射.打击值 = 打击值;
                    投射.移动方向 = 攻击方向;
                    投射.移动速度 = 25;
                    投射.生命周期 = 1.2f;
                    投射.生命值_上限 = 5;
                    投射.生命值 = 5;
                    投射.阵营 = Data.阵营;
                    //高度相对统一
                    投射.高度 = 0.75f;
                    // Vertical speed equals the height change divided by flight time. For a target
                    // at height 1.75, a distance of 10 and speed 25, the flight time is 0.4, so
                    // (1.75−0.75)/0.4 = 2.5.
                    投射.高度速度 = (目标高度 - 投射.高度) / (Vector2.Distance(投射.transform.position, 目标位置) / 投射.移动速度);//目标高度 - 源头高度等于变化高度，时间等于距离/速度
                }
            }
        }
    }
    /// <summary>
    /// Each unit that passes 目标判断 overwrites 当前目标, and later candidates are compared against it, so
    /// the last one to pass in list order is kept.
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
    /// The target must be alive, and not in the same camp unless this unit has 迷惑, and never this
    /// unit itself. It must be ground, floating or flying, and within 视野 plus its own x碰撞体积. A new
    /// candidate replaces the current target only if the current one is not in contact (more than
    /// both sizes plus 1 away), and the candidate is either in contact or nearer once each unit's
    /// 嘲讽范围 is subtracted.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 允许 = false;//允许更改目标
        if (data.生命值 > 0) {}else { return false; } //目标尸体
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0){ 
            if (data != Data) { 允许 = true; }else{ return false; } //允许更改目标，不是自己
        }else{ return false; }            //同一阵营无法更改，迷惑不会选自己

        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行){ 允许 = true; }else{ return false; }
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
    void 伤害响应(System.Object[] A)
    {

    }
    /// <summary>
    /// Receiver for the "打击响应" SendMessage that attackers send to their targets; it does nothing
    /// for this unit.
    /// </summary>
    void 打击响应(float A)
    {

    }
    //动画事件响应，实现动作伴随效果的发生
    void 动画事件响应(string type, EventObject obj)
    {
        // On ATTACK the cooldown resets, and a hit lands only if the target is still valid and
        // within 1.25 × 攻击范围 plus its size.
        if (obj.name == "ATTACK")//控制动画过程中切换状态
        {          
            攻击间隔 = 0;
            //目标为死或距离不合适或目标不合适则攻击判断无效
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position,  Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                //攻击实现
                输出.输出_伤害(Data.当前目标, this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                // One roll from 0.25 to 4 scales both knockback and the 打击 value for this hit.
                float 倍率 = Random.Range(0.25f, 4f);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 倍率);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应",打击值 * 倍率);
            }
        }
        // Both end events return to "stand" so 动画 fades out of the attack or hit clip.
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
            // Destruction waits for the DEATH frame so the death clip can finish; OnDestroy then
            // removes the unit from the list.
            Destroy(this.gameObject);
        }
    }
}
