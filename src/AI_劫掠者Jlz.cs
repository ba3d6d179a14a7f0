/*
 * Runs one ranged combat unit each physics tick. It clamps health and starts death, keeps the
 * DragonBones clip in step with Data.当前动画, steers the Rigidbody2D, then aims and fires. Data.当前动画
 * is the shared state written by 行动, 攻击 and the frame events, and 动画 restarts a clip only when
 * that state changes. Targets come from Obj单位集 through a staggered repeating scan and are
 * rechecked every tick. The unit also trades health for a 状态_强化剂 boost and has a single projectile
 * attack with two clip variants.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_劫掠者Jlz : MonoBehaviour
{
    public Data_单位主属性Dw Data;
    public GameObject 物体_子弹;
    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();
    public List<AudioClip> 音效_强化剂 = new List<AudioClip>();
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public string 播放动画;
    public float 移动速度;
    public Vector2 移动方向;
    public Vector2 目标位置;
    public Vector2 攻击方向;
    public float 目标高度;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    // Use this for initialization
    void Start()
	{
        var 战斗 = Find.Get战斗管理器();
        战斗.Obj单位集.Add(gameObject);
        // Each unit's first scan starts at the manager's current 单位检测时间点, which is then pushed
        // forward, so units created in sequence scan at offset times. The offset wraps to 0 past
        // 3.
        InvokeRepeating("检测目标", 战斗.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战斗.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (战斗.单位检测时间点 > 3) { 战斗.单位检测时间点 = 0; }

        // Frame events from the armature carry out the shot, the return to stand and the final
        // destruction.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);

    }
    void OnDestroy()
	{
        // Removing the object keeps other units' scans from picking a destroyed unit.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    // Update is called once per frame
    void Update()
	{

	}
    void FixedUpdate()
	{
        // Health is checked before anything else, so a unit that hit zero switches to death and
        // skips movement and attacks in the same tick.
        检测生命值();
        动画();
		if (Data.生命值>0)
		{
            行动();
            攻击();
        }
    }

    //主要功能
    void 动画()
	{
		if (Data.当前动画 != 播放动画)
		{
            播放动画 = Data.当前动画;
            int 随机 = 0;
            switch(播放动画)
			{
                // Integer Random.Range excludes its upper bound, so attack plays clip attack0 or
                // attack1 at random. Every other state uses suffix 0.
                case "attack": 随机 = Random.Range(0, 2); break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 随机, -1, -1, 0, null, global::DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        
        }
        // Playback speed is re-randomised every tick within 15 percent either way of the scaled
        // rate.
        if (播放动画 == "attack") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range(0.85f, 1.15f); }

        if (播放动画 == "stand" || 播放动画 == "walk") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * Random.Range(0.85f, 1.15f); }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range(0.85f, 1.15f); }

    }
    void 检测生命值()
	{
		if (Data.生命值<0) { Data.生命值 = 0; }
        if (Data.生命值>Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }
		// The death branch fires once because it requires the state not to be death already. 音效_死亡
		// needs at least one clip.
		if (Data.生命值 <= 0 && Data.当前动画 != "death")
		{
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
            输出.输出_音效(音效_死亡[Random.Range(0, 音效_死亡.Count)]);

        }

    }
    void 行动()
	{
        Data.Data_Rig.mass = Data.质量;
        // Mass and drag are reapplied from Data every tick.
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if ( Data.当前动画!="hit" && Data.当前动画!="bighit")
        {
            // These mode checks run in order, and later ones overwrite 移动方向 and the state. None of
            // them acts while attack is playing, so a shot is never cut short by movement.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画!="attack") { 移动方向 = new Vector2(Data.前进方向, 0).normalized; Data.当前动画 = "walk"; }
            // The walking threshold adds the target's x碰撞体积, the same range 攻击 tests, so the unit
            // stops as soon as it can shoot.
            if (Data.单位行动模式!=单位属性_行动模式.坚守 && Data.当前目标 != null) { 移动方向 = (Data.当前目标.transform.position - transform.position).normalized; if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积&& Data.当前动画 != "attack") { Data.当前动画 = "walk"; } }
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack") { if (Vector2.Distance(transform.position, Data.待命点) > 0.1f) { 移动方向 = (Data.待命点 - (Vector2)transform.position).normalized; Data.当前动画 = "walk"; } else { 移动方向 = new Vector2(Data.前进方向, 0).normalized; Data.当前动画 = "stand"; } }
            if (Data.单位行动模式==单位属性_行动模式.坚守 && Data.当前动画 != "attack") { if (Vector2.Distance(transform.position, Data.待命点) > 0.1f) { 移动方向 = (Data.待命点 - (Vector2)transform.position).normalized; Data.当前动画 = "walk"; } else { 移动方向 = new Vector2(Data.前进方向, 0).normalized; Data.当前动画 = "stand"; } }
            // Scaling by mass and drag roughly cancels both out of the steady speed, and a
            // TIME游戏速度 of zero stops movement.
            if (Data.当前动画 == "walk") { Data.Data_Rig.AddForce(移动方向* 移动速度* Data.动画速度_全局 * Data.动画速度_移动* Data.Data_Rig.mass* Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度); }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false; Data.显示方向 = 1;
                }
                else
                {
                    // An x of exactly 0 counts as facing left.
                    Data.Arm.armature.flipX = true; Data.显示方向 = 1; Data.显示方向 = -1;
                }
            }
            if (Data.当前目标!=null )
            {
                // While attacking, facing follows the target's x, so the muzzle offset used for
                // the projectile points at it.
                if (Data.当前动画== "attack" )
                {
                    if (Data.当前目标.transform.position.x > transform.position.x)
                    {
                        Data.Arm.armature.flipX = false; Data.显示方向 = 1;
                    }
                    else
                    {
                        Data.Arm.armature.flipX = true; Data.显示方向 = -1;
                    }
                }
            }
        }
    }
    void 攻击()
	{
        // The cooldown fills every tick whether or not a target is held, so the unit can fire as
        // soon as a new target comes into range. Only the ATTACK event resets it.
        if(攻击间隔<攻击间隔_上限) { 攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度; }
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // An invalid target is dropped and a new scan runs at once. The rest of the attack
            // logic waits for the next tick.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null; 检测目标();
                return;
            }

        }
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Aim is taken from the muzzle point one unit ahead in the facing direction, where the
            // projectile is spawned.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;

            // The boost needs health above 12, 状态_强化剂 used up, the target within 1.4 times 攻击范围
            // plus its size, and a game speed above 0. Example: health 40 drops to 28 and 状态_强化剂
            // becomes 6. The strict > 12 keeps the cost from bringing health to 0.
            if (Data.生命值 > 12 && Data.状态_强化剂<=0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 * 1.4f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Find.Get战斗管理器().TIME游戏速度>0)
            {
                Data.生命值 -= 12;
                Data.状态_强化剂 = 6;
                输出.输出_音效(音效_强化剂[Random.Range(0, 音效_强化剂.Count)]);
            }
            // Inside range the unit attacks when the cooldown is full and otherwise stands,
            // leaving a running attack to finish.
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                
                if (攻击间隔 >= 攻击间隔_上限) { if (Data.当前动画 != "attack") { Data.当前动画 = "attack"; } }
				else { if (Data.当前动画 != "stand" && Data.当前动画!="attack") { Data.当前动画 = "stand";}  }
            }

        }
    }
    /// <summary>
    /// Each accepted unit overwrites 当前目标, so the last one accepted in Obj单位集 wins. Later
    /// candidates are compared against the target just picked.
    /// </summary>
    void 检测目标()
    {
        List<GameObject> 集合 = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < 集合.Count; i++)
        {
            Data_单位主属性Dw 筛选目标 = 集合[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(筛选目标)) { Data.当前目标 = 集合[i]; }
        }
    }
    /// <summary>
    /// Candidates must be alive and of another 阵营, or any unit but itself while 状态_迷惑 is above 0.
    /// Their collision type must be 地面 or 漂浮, so 飞行 units are never accepted.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool bool1=false;
        if (data.生命值 > 0) { bool1 = true; } else { return false; }
        
        if(data.阵营!= Data.阵营 || Data.状态_迷惑>0) { if (data != Data) { bool1 = true; } else { return false; } } else { return false; }
        if (data.单位碰撞类型== 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) { bool1 =true;  } else { return false; }
        
        if (Vector2.Distance(transform.position, data.transform.position)< Data.视野 + data.x碰撞体积)
        {
            // Only a candidate within sight range reaches this point.
            bool1 = true; if(Data.当前目标==null) { bool1 = true; }
            else
            {
                // A different candidate replaces the current target only when the current one is
                // farther than both collision sizes plus 1.
                if (data.gameObject !=Data.当前目标)
                {
                    if ( Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            bool1 = true;
                        }
                        else
                        {
                            // The candidate wins with the smaller distance minus 嘲讽范围. Example: a
                            // candidate at 10 with 嘲讽范围 3 scores 7 and beats a current target at 8
                            // with 0.
                            if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                            {
                                bool1 = true;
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
                    
                }
                
            }
            
        }
        else { return false; }
        return bool1;
    }

    //响应
    void 伤害响应(object[] A)
    {
         

    }
    /// <summary>
    /// Empty, so strike values sent to this unit change nothing here.
    /// </summary>
    void 打击响应(float A)
    {
       

    }
    void 动画事件响应(string type, EventObject obj)
	{
        // The shot plays a sound, resets the cooldown and spawns 物体_子弹 at the muzzle. It carries
        // stats scaled by 状态_攻击倍率 and this unit's 阵营.
        if (obj.name == "ATTACK")
        { 
            输出.输出_音效(音效_射击[Random.Range(0, 音效_射击.Count)]);
            攻击间隔 = 0;
            GameObject 新子弹;
            新子弹 = Instantiate(物体_子弹, new Vector2(transform.position.x+Data.显示方向*1, transform.position.y), Quaternion.identity);
            Data_投射物主属性Tsw 子弹判定 = 新子弹.GetComponent<Data_投射物主属性Tsw>();
            子弹判定.攻击力 = 攻击力* Data.状态_攻击倍率;
            子弹判定.破甲攻击力 = 破甲攻击力*Data.状态_攻击倍率;
            子弹判定.攻击物理类型 = 攻击物理类型;
            子弹判定.攻击武器类型 = 攻击武器类型;
            子弹判定.击退值 = 击退值;
            子弹判定.打击值 = 打击值;
            子弹判定.移动方向 = 攻击方向;
            子弹判定.移动速度 = 30;
            子弹判定.生命周期 = 0.4f;
            子弹判定.生命值_上限 = 1f;
            子弹判定.生命值 = 1;
            子弹判定.阵营 = Data.阵营;
            子弹判定.高度 = 0.85f;
            子弹判定.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(子弹判定.transform.position.x, 子弹判定.transform.position.y + 子弹判定.高度)).normalized;
            // Vertical speed is the height gap over the flight time. Example: target 高度 1.45,
            // start height 0.85, distance 12 and speed 30 give a 0.4 s flight, so 高度速度 is 1.5.
            子弹判定.高度速度 = (目标高度 - 子弹判定.高度) / (Vector2.Distance(子弹判定.transform.position, 目标位置) / 子弹判定.移动速度);

        }
        if (obj.name == "ATTACK_END")
        {
            // Returning to stand lets 攻击 start the next shot once the cooldown refills.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // The death clip's DEATH event removes the object, and OnDestroy then drops it from
            // Obj单位集.
            Destroy(gameObject);
        }
    }



}
