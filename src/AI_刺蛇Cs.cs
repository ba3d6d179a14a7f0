/*
 * Drives one combat unit each physics tick. It clamps health and starts death, keeps the
 * DragonBones clip in step with Data.当前动画, steers the Rigidbody2D, and chooses between a
 * projectile attack and a close attack. Data.当前动画 is the shared state that 行动, 攻击, 打击响应 and the
 * frame events all write, and 动画 restarts a clip only when that state differs from 播放动画. Targets
 * come from the battle manager's Obj单位集 through a staggered repeating scan and are rechecked every
 * tick by 目标判断. Hits land only when the armature fires the ATTACK or ATTACK_JZ frame events, which
 * also reset the cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_刺蛇Cs : MonoBehaviour
{
    public Data_单位主属性Dw Data;
    public GameObject 物体_子弹;
    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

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
        // Each unit's first scan starts at the manager's current 单位检测时间点, which the next lines
        // push forward, so units created one after another scan on offset schedules. Example: a
        // 0.02 s step at speed 1 starts each new unit 0.02 s after the previous one. Past 3 the
        // offset wraps back to 0.
        InvokeRepeating("检测目标", 战斗.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战斗.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (战斗.单位检测时间点 > 3) { 战斗.单位检测时间点 = 0; }

        // Armature frame events drive 动画事件响应. Without this listener no projectile, close hit,
        // return to stand or self-destruction would happen.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);

    }
    void OnDestroy()
    {
        // Removing the object keeps other units' 检测目标 scans from picking a destroyed unit.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
    void FixedUpdate()
    {
        // Health is checked first, so a unit that reached zero switches to death in the same tick
        // and then skips movement and attacks.
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }

    //主要功能
    void 动画()
    {
        // FadeIn runs only on a change, so writing the same state twice keeps the clip running.
        // 打击响应 clears 播放动画 to force a restart.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 随机 = 0;
            switch (播放动画)
            {
                // Clip names are the state plus a number. Unity's integer Random.Range excludes
                // its upper bound, so this yields 0 and the clip is walk0. Every other state also
                // gets suffix 0.
                case "walk": 随机 = Random.Range(0, 1); break;
            }
            Data.Arm.animation.FadeIn(播放动画 + 随机, -1, -1, 0, null, global::DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        
        }
    

        // Playback speed is re-randomised every tick within 15 percent either way of the scaled
        // rate, separately for the attack, movement and hit/death groups.
        if (播放动画 == "attack" || 播放动画 == "attack_jz") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range(0.85f, 1.15f); }

        if (播放动画 == "stand" || 播放动画 == "walk") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * Random.Range(0.85f, 1.15f); }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range(0.85f, 1.15f); }

    }
    void 检测生命值()
    {
        // Health is kept within 0 to 生命值_上限. The death branch fires once because it requires the
        // state not to be death already.
        if (Data.生命值 < 0) { Data.生命值 = 0; }
        if (Data.生命值 > Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // Disabling the collider takes the dying unit out of physical contact while the death
            // clip plays. The object is destroyed only at the DEATH frame event. 音效_死亡 needs at
            // least one clip for the random pick.
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
            输出.输出_音效(音效_死亡[Random.Range(0, 音效_死亡.Count)]);

        }

    }
    void 行动()
    {
        // Mass and drag are reapplied from Data every tick, so a change to 质量 takes effect at
        // once.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // These four mode checks run in order, and later ones overwrite 移动方向 and the state. 前进
            // with no target walks along 前进方向, and any mode but 坚守 heads for a held target and
            // walks while out of 攻击范围. 待命 with no target returns to 待命点, and 坚守 always returns to
            // 待命点. None of them changes the state during attack or attack_jz.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") { 移动方向 = new Vector2(Data.前进方向, 0).normalized; Data.当前动画 = "walk"; }
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null) { 移动方向 = (Data.当前目标.transform.position - transform.position).normalized; if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 && Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") { Data.当前动画 = "walk"; } }
            // Within 0.1 of 待命点 the unit stops and faces 前进方向 instead of jittering around the
            // point.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") { if (Vector2.Distance(transform.position, Data.待命点) > 0.1f) { 移动方向 = (Data.待命点 - (Vector2)transform.position).normalized; Data.当前动画 = "walk"; } else { 移动方向 = new Vector2(Data.前进方向, 0).normalized; Data.当前动画 = "stand"; } }
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") { if (Vector2.Distance(transform.position, Data.待命点) > 0.1f) { 移动方向 = (Data.待命点 - (Vector2)transform.position).normalized; Data.当前动画 = "walk"; } else { 移动方向 = new Vector2(Data.前进方向, 0).normalized; Data.当前动画 = "stand"; } }
            // The force is multiplied by mass and drag, which roughly cancels both out of the
            // steady speed under linear drag, so heavy units are not slower. Because of deltaTime
            // and TIME游戏速度, a game speed of zero stops movement.
            if (Data.当前动画 == "walk") { Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度); }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // An x of exactly 0 counts as facing left.
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false; Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true; Data.显示方向 = 1; Data.显示方向 = -1;
                }
            }
            if (Data.当前目标 != null)
            {
                // While attacking, facing follows the target's x instead of 移动方向, so 显示方向 and the
                // projectile muzzle offset point at the target.
                if (Data.当前动画 == "attack" || Data.当前动画 == "attack_jz")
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
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // A target that fails 目标判断 is dropped, for example when it is dead, out of sight or
            // beaten by a better candidate. A new scan runs at once, and the rest of the attack
            // logic waits for the next tick.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>())) { Data.当前目标 = null; 检测目标(); return; }
            // Aim is taken from a point one unit ahead in the facing direction, which is the same
            // point where 动画事件响应 spawns the projectile.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            // The cooldown fills only while a target is held. The ATTACK and ATTACK_JZ frame
            // events reset it to 0; it is not reset here.
            if (攻击间隔 < 攻击间隔_上限) { 攻击间隔 += Data.动画速度_全局*Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度; }
            // Ranges add the target's x碰撞体积, so large units are reached at their edge. Example:
            // with 攻击范围 10 and 碰撞体积 0.5, a distance of 1.8 picks attack_jz, 5 picks attack, and 11
            // leaves the state to 行动.
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <=攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (攻击间隔 >= 攻击间隔_上限) {
                    if (Data.当前动画!="attack" && Data.当前动画 != "attack_jz")
                    {
                        if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 2 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                        {
                            Data.当前动画 = "attack_jz";
                        }
                        else
                        {
                            Data.当前动画 = "attack";
                        }
                    }
                }
                else
                {
                    // Between shots inside range the unit stands instead of walking, but an attack
                    // already running is left to finish.
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "attack_jz") { Data.当前动画 = "stand"; }
                }
            }
        }
    }
    /// <summary>
    /// Every unit in Obj单位集 is tested, and each accepted one overwrites 当前目标, so the last accepted
    /// unit wins. Because 目标判断 compares against the current 当前目标, each later candidate is measured
    /// against the one just picked.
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
    /// Accepts a candidate that is alive and of another 阵营, or any unit but itself while 状态_迷惑 is
    /// above 0. It must also have collision type 地面, 漂浮 or 飞行 and lie inside 视野 plus its own x碰撞体积.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool bool1 = false;
        if (data.生命值 > 0) { bool1 = true; } else { return false; }
     
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0) { if (data != Data) { bool1 = true; } else { return false; } } else { return false; }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行) { bool1 = true; } else { return false; }

        // A unit outside sight range is rejected here, even though bool1 was already set by the
        // earlier checks.
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            // Acceptance stands when there is no current target or the candidate is that target.
            // Otherwise a switch needs the current target to be out of close contact, meaning
            // farther than both collision sizes plus 1.
            bool1 = true; if (Data.当前目标 == null) { bool1 = true; }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        // A candidate in close contact is preferred over a distant current target.
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            bool1 = true;
                        }
                        else
                        {
                            // Otherwise the candidate wins if its distance minus 嘲讽范围 is smaller.
                            // Example: a current target at 8 with 嘲讽范围 0 and a candidate at 10
                            // with 嘲讽范围 3 give 7 < 8, so the candidate is accepted.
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
    void 打击响应(float A)
    {
        // A strike of at least 打击抗性 interrupts with hit, and one of at least twice that value
        // interrupts with bighit, which a lesser strike cannot downgrade. Clearing 播放动画 restarts
        // the clip even if it is already playing. Example: with 打击抗性 10, a strike of 12 gives hit
        // and 25 gives bighit.
        if(A>=Data.打击抗性 && Data.当前动画 != "bighit") { 播放动画 = ""; Data.当前动画 = "hit"; }
        if (A>=Data.打击抗性*2) { 播放动画 = ""; Data.当前动画 = "bighit"; }
    }
    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // ATTACK plays a sound and resets the cooldown, then spawns 物体_子弹 at the muzzle point.
            // The projectile carries stats scaled by 状态_攻击倍率 and this unit's 阵营.
            输出.输出_音效(音效_射击[Random.Range(0, 音效_射击.Count)]);
            攻击间隔 = 0;
            GameObject 新子弹;
            新子弹 = Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1, transform.position.y), Quaternion.identity);
            Data_投射物主属性Tsw 子弹判定 = 新子弹.GetComponent<Data_投射物主属性Tsw>();
            子弹判定.攻击力 = 攻击力 * Data.状态_攻击倍率;
            子弹判定.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            子弹判定.攻击物理类型 = 攻击物理类型;
            子弹判定.攻击武器类型 = 攻击武器类型;
            子弹判定.击退值 = 击退值;
            子弹判定.打击值 = 打击值;
            子弹判定.移动方向 = 攻击方向;
            子弹判定.移动速度 = 35;
            子弹判定.生命周期 = 0.5f;
            子弹判定.生命值_上限 = 1f;
            子弹判定.生命值 = 2;
            子弹判定.阵营 = Data.阵营;
            子弹判定.高度 = 0.65f;
            子弹判定.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(子弹判定.transform.position.x, 子弹判定.transform.position.y + 子弹判定.高度)).normalized;
            // Vertical speed is the height gap divided by the flight time. Example: target 高度
            // 1.65, start height 0.65, distance 14 and speed 35 give a 0.4 s flight, so 高度速度 is
            // 2.5.
            子弹判定.高度速度 = (目标高度 - 子弹判定.高度) / (Vector2.Distance(子弹判定.transform.position, 目标位置) / 子弹判定.移动速度);
        }
        if (obj.name == "ATTACK_JZ")
        {
            攻击间隔 = 0;
            // The close hit re-checks when the frame event fires. The target must still exist,
            // this unit must be alive, and the target must lie within 1.25 times 攻击范围 plus its
            // size and still pass 目标判断, so a target that moved away is missed.
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {

                输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击类型_武器类型.近战);
                // One random factor from 0.25 to 4 scales both the knockback and the strike value
                // sent to the target's 打击响应, so a strong roll can trigger the target's hit or
                // bighit.
                float 额外强度 = Random.Range(0.25f, 4);
                输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 额外强度);
                输出.输出_状态(Data.当前目标, "受伤",0.2f);
                输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应", 打击值 * 额外强度);
            }
        }
        if (obj.name == "ATTACK_END")
        {
            // Returning to stand lets 行动 and 攻击 choose the next state. After ATTACK the cooldown
            // counts up from 0 again.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }

        // Destruction waits for the death clip's DEATH event, and OnDestroy then drops the unit
        // from Obj单位集.
        if (obj.name == "DEATH") { Destroy(gameObject); }
    }
}
