/*
 * Drives one ranged unit that also summons minions. It adds itself to the battle manager's shared
 * unit list and rescans for targets on a staggered repeating timer. Each physics tick it clamps
 * health, syncs the DragonBones animation to Data.当前动画, then moves and picks an attack or spell
 * state. That string is the state machine shared by every method: 行动 and 攻击 write it, and 动画 plays
 * it. Animation frame events fire the projectile, spawn minions, return the unit to "stand" or
 * destroy it, and destruction removes it from the shared list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_迪斯科僵尸Dskjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;
    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    public List<AudioClip> 音效_召唤 = new List<AudioClip>();
    public GameObject 物体_子弹;
    public GameObject 物体_召唤物;
    /// <summary>
    /// Minions spawned by the "SPELL" event; 攻击 drops destroyed entries, and both the spell trigger
    /// and the spawn stop adding once it holds 4.
    /// </summary>
    public List<GameObject> 随从 = new List<GameObject>();

    /// <summary>
    /// Last state handed to the animation player. Comparing it with Data.当前动画 lets 动画 start a clip
    /// only on a state change, and clearing it forces a restart.
    /// </summary>
    public string 播放动画;

    public float 移动速度;
    public Vector2 移动方向;
    public Vector2 目标位置;
    /// <summary>
    /// Aim vector, target position and target height are captured each tick in 攻击 so the "ATTACK"
    /// event can launch the projectile with them.
    /// </summary>
    public Vector2 攻击方向;
    public float 目标高度;

    public 攻击类型_物理类型 攻击物理类型;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Attack and spell timers count up to their 上限 values and are reset to 0 by the matching
    /// animation event.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    public float 施法间隔_上限;
    public float 施法间隔;

    // Start is called before the first frame update
    void Start()
    {
        Data_战斗管理器Zd Data_战斗管理器 = Find.Get战斗管理器();
        Data_战斗管理器.Obj单位集.Add(this.gameObject);

        // Each unit starts its repeating scan at the manager's current offset. The offset then
        // advances by one scaled frame and wraps to 0 past 3 seconds, so units created together
        // scan on different frames.
        this.InvokeRepeating("检测目标", Data_战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);

        Data_战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (Data_战斗管理器.单位检测时间点 > 3) { Data_战斗管理器.单位检测时间点 = 0; }

        // Frame events from the armature drive the actual shot, summon and state resets in 动画事件响应.
        Data.Arm.AddEventListener("frameEvent", this.动画事件响应);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnDestroy()
    {
        Data_战斗管理器Zd Data_战斗管理器 = Find.Get战斗管理器();
        Data_战斗管理器.Obj单位集.Remove(this.gameObject);
    }

    void FixedUpdate()
    {
        // Health is checked first so a unit at 0 switches to "death" in the same tick, and 行动 and
        // 攻击 are skipped once it is dead.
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
                // Clip names are the state plus a number. Integer Random.Range excludes its upper
                // bound, so 随机 stays 0 and "walk" plays "walk0".
                case "walk": 随机 = UnityEngine.Random.Range(0, 1); break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 随机.ToString(), -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        // Playback speed is re-rolled every tick with a ±15% jitter on top of the unit's
        // multipliers; hit and death clips use only the global multiplier.
        if ((播放动画 == "attack") || (播放动画 == "spell"))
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
        // Clamps health into 0..生命值_上限. The death branch runs once because it checks that the
        // state is not already "death".
        if (Data.生命值 < 0) { Data.生命值 = 0; }
        if (Data.生命值 > Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // Disabling the collider stops the dying unit being hit or pushed while the death clip
            // plays until its "DEATH" event.
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }

    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is half the mass, e.g. 质量 4 gives drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        // While staggered ("hit" or "bighit") the unit neither steers nor moves; "HIT_END" returns
        // it to "stand".
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Mode blocks run in order, and later ones can overwrite 移动方向 and the state. 前进
            // without a target walks along 前进方向, and any mode but 坚守 chases a target. 待命 without a
            // target returns to 待命点, while 坚守 always holds 待命点 and never chases.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "spell")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                // Walks toward a target only while it is farther than 攻击范围; inside that range 攻击
                // sets the state.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 && Data.当前动画 != "attack" && Data.当前动画 != "spell")
                {
                    Data.当前动画 = "walk";
                }
            }
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "spell")
            {
                // 0.1 is the arrival tolerance; once inside it the unit stands facing its 前进方向.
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
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "spell")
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
                // The force is scaled by the body's mass and drag, which the physics engine
                // divides back out. The settled walking speed therefore follows 移动速度 and the speed
                // multipliers rather than 质量.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // A zero x component falls into the else branch and faces left with 显示方向 -1.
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
            // During an attack the unit faces the target by x position instead of its movement
            // direction; the return just ends the method after facing right.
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
        // Timers advance with animation and game speed even without a target, so a summon can
        // start while idle.
        if (攻击间隔 < 攻击间隔_上限) { 攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度; }
        if (施法间隔 < 施法间隔_上限) { 施法间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度; }

        // A spell starts when its timer is full, fewer than 4 minions exist, and the unit is not
        // staggered, casting or attacking.
        if (施法间隔 >= 施法间隔_上限 && 随从.Count < 4 && Data.当前动画 != "hit" && Data.当前动画 != "bighit" && Data.当前动画 != "spell" && Data.当前动画 != "attack")
        {
            Data.当前动画 = "spell";
        }
        if (随从.Count > 0)
        {
            for (int i = 0; i < 随从.Count; i++)
            {
                // Destroyed GameObjects compare equal to null in Unity, so dead minions are
                // removed here and free room under the cap.
                if (随从[i] == null)
                {
                    随从.Remove(随从[i]);
                }
            }
        }
        // Targeting pauses while casting. A target that no longer passes 目标判断 is cleared and a new
        // scan runs at once.
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit" && Data.当前动画 != "spell")
        {
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            // Aim is taken from the muzzle one unit in front of the body, the same point the
            // projectile spawns at.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            // Reach includes the target's x碰撞体积. In range with a full timer the unit attacks;
            // otherwise it waits in "stand" unless already attacking or casting.
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack") { Data.当前动画 = "attack"; }
                }
                else
                {
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "spell") { Data.当前动画 = "stand"; }
                }
            }
        }
    }

    void 检测目标()
    {
        // Every unit passing 目标判断 is assigned in turn. Because 目标判断 compares against the current
        // target, the last one that still beats it wins.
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
        // A candidate must be alive, from another 阵营 (or any other unit while 状态_迷惑 > 0), not
        // itself, ground, floating or flying, and closer than 视野 plus its x碰撞体积.
        bool 布尔 = false;
        if (data.生命值 > 0) { 布尔 = true; } else { return false; }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data) { 布尔 = true; } else { return false; }
        }
        else { return false; }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行) { 布尔 = true; } else { return false; }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            布尔 = true;
            // With no current target, or when data is the current target, passing the filters
            // above is enough.
            if (Data.当前目标 == null)
            {
                布尔 = true;
            }
            else
            {
                // A candidate replaces the current target only when the current one is farther
                // than both collision sizes plus 1. The candidate must also be that close, or
                // nearer after subtracting 嘲讽范围 from each distance. Example: current at 6 with
                // 嘲讽范围 0, candidate at 8 with 嘲讽范围 3: 8−3=5 < 6, so it switches.
                if (data.gameObject != Data.当前目标)
                {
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
        // A strike of at least 打击抗性 causes "hit", and at least twice that causes "bighit"; casting
        // is never interrupted. With 打击抗性 10, A 25 ends as "bighit" and A 12 gives "hit". Clearing
        // 播放动画 makes 动画 restart the clip even if the state is unchanged.
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit" && Data.当前动画 != "spell")
        {
            播放动画 = "";
            Data.当前动画 = "hit";
        }
        if (A >= Data.打击抗性 * 2 && Data.当前动画 != "spell")
        {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }

    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            {
                // The sound list must not be empty, or indexing at 0 throws.
                输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);
                攻击间隔 = 0;
                // Spawned one unit in front of the body on the facing side, matching 攻击方向's
                // origin.
                GameObject Obj = Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y), Quaternion.identity);
                Data_投射物主属性Tsw Data_投射物主属性 = Obj.GetComponent<Data_投射物主属性Tsw>();

                Data_投射物主属性.Arm.transform.up = 攻击方向;
                // Damage is scaled by 状态_攻击倍率 at the moment of firing.
                Data_投射物主属性.攻击力 = 攻击力 * Data.状态_攻击倍率;
                Data_投射物主属性.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
                Data_投射物主属性.攻击物理类型 = 攻击物理类型;
                Data_投射物主属性.攻击武器类型 = 攻击武器类型;

                Data_投射物主属性.击退值 = 击退值;
                Data_投射物主属性.打击值 = 打击值;

                Data_投射物主属性.移动方向 = 攻击方向;
                // Speed 30 for 0.75 seconds gives a reach of about 22.5 units.
                Data_投射物主属性.移动速度 = 30;
                Data_投射物主属性.生命周期 = 0.75f;
                Data_投射物主属性.生命值_上限 = 1;
                Data_投射物主属性.生命值 = 1;
                Data_投射物主属性.阵营 = Data.阵营;
                Data_投射物主属性.高度 = 0.85f;
                // The projectile starts at height 0.85; 高度方向 points from that raised launch point
                // to the target position raised by 目标高度.
                Data_投射物主属性.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(Data_投射物主属性.transform.position.x, Data_投射物主属性.transform.position.y + Data_投射物主属性.高度)).normalized;
                // Vertical speed is the height gap over flight time, so it arrives at target
                // height. A target height of 1.85 at distance 15 means 0.5 s of travel, giving
                // (1.85−0.85)/0.5 = 2.
                Data_投射物主属性.高度速度 = (目标高度 - Data_投射物主属性.高度) / (Vector2.Distance(Data_投射物主属性.transform.position, 目标位置) / Data_投射物主属性.移动速度);
            }
        }
        // The cap is checked again at the spawn frame, in case minions were added after the spell
        // began.
        if (obj.name == "SPELL" && 随从.Count < 4)
        {
            输出.输出_音效(音效_召唤[UnityEngine.Random.Range(0, 音效_召唤.Count)]);
            施法间隔 = 0;
            // The minion appears two units ahead on the facing side, offset vertically by up to 2
            // either way.
            GameObject Obj = Instantiate(物体_召唤物, new Vector2(transform.position.x + Data.显示方向 * 2, transform.position.y + UnityEngine.Random.Range(-2f, 2f)), Quaternion.identity);
            Data_单位主属性Dw Data1 = Obj.GetComponent<Data_单位主属性Dw>();
            Data1.阵营 = Data.阵营;
            Data1.前进方向 = Data.前进方向;
            Data1.当前动画 = "redy";
            // Runs the minion's FixedUpdate once at once, so its "redy" state is applied before
            // the next physics tick.
            Data1.SendMessage("FixedUpdate");
            随从.Add(Obj);
        }
        if(obj.name == "SPELL_END") { Data.当前动画 = "stand" ; }
        if (obj.name == "ATTACK_END") { Data.当前动画 = "stand"; }
        if (obj.name == "HIT_END") { Data.当前动画 = "stand"; }
        // Destroying the object triggers OnDestroy, which removes it from the shared unit list.
        if (obj.name == "DEATH") { Destroy(gameObject); }

    }
}
