/*
 * Runs one ranged battlefield unit on each physics step. It keeps 生命值 in range, keeps the
 * DragonBones animation matched to Data.当前动画, and turns the unit toward its direction of travel or
 * its target. Once the target is in range and 攻击间隔 has refilled, it switches to "attack".
 * Data.当前动画 acts as a shared state machine: 行动, 攻击, 打击响应 and the animation frame events all write
 * to it, and 动画 acts only when it differs from 播放动画. Targets are picked on a timer by 检测目标 and
 * 目标判断 from the battle manager's Obj单位集. The projectile itself is spawned by the "ATTACK" frame
 * event, not by 攻击.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class AI_冰雪茉莉Bxml : MonoBehaviour
{
    public Data_单位主属性Dw Data;
    public GameObject 物体_子弹;
    public List<AudioClip> 音效_射击 = new List<AudioClip>();
    public string 播放动画;
    public Vector2 移动方向;
    public Vector2 目标位置;
    public Vector2 攻击方向;
    public float 目标高度;
    /// <summary>
    /// Copied into every projectile this unit spawns, along with the other attack fields below.
    /// </summary>
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Cooldown counter that rises toward 攻击间隔_上限 and is set back to 0 when a projectile is fired.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    void Start()
    {
        var 战场 = Find.Get战斗管理器();
        战场.Obj单位集.Add(gameObject);
        // Each new unit starts its 检测目标 timer at the manager's shared 单位检测时间点. It then moves that
        // offset forward by one frame of scaled time and wraps it to 0 past 3 seconds, so scans
        // from many units are spread over different frames.
        InvokeRepeating("检测目标", 战场.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战场.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (战场.单位检测时间点 > 3f) 战场.单位检测时间点 = 0f;
        // Armature frame events drive firing and the end of the "attack" and "hit" states, so this
        // listener must be attached for the unit to work.
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, this.动画事件响应);
    }

    void OnDestroy()
    {
        // Removing the unit from the shared list stops other units' scans from picking it as a
        // target.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
        // 生命值 is checked first so "death" is set before the animation sync in the same step;
        // movement and attack run only while alive.
        检测生命值();
        动画();
        if (Data.生命值 > 0) { 行动(); 攻击(); }
    }

    void 动画()
    {
        // A clip is faded in only when the state changes; 打击响应 clears 播放动画 so that a repeated hit
        // restarts its clip.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            var num = 0;
            switch (播放动画)
            {
                case "hit":
                    // With int arguments Random.Range excludes the upper bound, so num is 0 and
                    // the clip name becomes the state plus "0", for example "hit0".
                    num = UnityEngine.Random.Range(0, 1);
                    break;
                default:
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + num.ToString(), -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        // timeScale is re-rolled on every step within ±15%; for example 动画速度_全局 1 and 动画速度_攻击 1.2
        // give a rate between 1.02 and 1.38.
        if (播放动画 == "attack") Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        if (播放动画 == "stand") Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);

        
    }

    void 检测生命值()
    {
        if (Data.生命值 < 0) Data.生命值 = 0;
        if (Data.生命值 > Data.生命值_上限) Data.生命值 = Data.生命值_上限;
        // The collider is switched off once, so the dying unit stops taking collisions; the
        // "DEATH" frame event later destroys it.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is tied to mass; for example 质量 4 gives drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // While in "hit" or "bighit", facing and state are left untouched until the "HIT_END"
        // event.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.当前目标 != null)
            {
                // In this class 移动方向 only decides facing; no force is applied from it.
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
            }
            else if (Data.当前动画 != "attack")
            {
                Data.当前动画 = "stand";
                                移动方向 = new Vector2(Data.前进方向, 0).normalized;
            }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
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
            // While attacking, facing follows the target's x position rather than 移动方向.
            if (Data.当前目标 != null && Data.当前动画 == "attack")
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

    void 攻击()
    {


        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // A target that no longer passes the filter is dropped, and a new one is found only on
            // the next scheduled 检测目标.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                return;
            }
            // Aims from a point one unit ahead in the facing direction, which is the same offset
            // the projectile spawns at.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1f, transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            if (攻击间隔 < 攻击间隔_上限)
            {
                // The cooldown fills only while a valid target is held, scaled by both animation
                // speed factors and game speed.
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }

            // Range counts the target's x碰撞体积; for example 攻击范围 6 and x碰撞体积 0.5 allow attacks
            // within 6.5.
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

    void 检测目标()
    {
        var 全部單位 = Find.Get战斗管理器().Obj单位集;
        // Every unit that passes 目标判断 overwrites 当前目标, so the last qualifying unit in list order
        // wins. Each check compares against the target as it changes during the loop.
        for (var e = 0; e < 全部單位.Count; e++)
        {
            var 單位 = 全部單位[e].GetComponent<Data_单位主属性Dw>();
            if (目标判断(單位))
                Data.当前目标 = 全部單位[e];
        }
    }
    /// <summary>
    /// Accepts a unit only if it is alive, belongs to another 阵营 (or, while 状态_迷惑 &gt; 0, is any
    /// unit but itself), is of ground or floating collision type, and lies within 视野 plus its
    /// x碰撞体积. The current target itself passes on these tests alone.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 成立 = false;
        if (data.生命值 > 0) { 成立 = true; } else { return false; }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                成立 = true;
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
            成立 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {

            成立 = true;
            if (Data.当前目标 == null)
            {
                成立 = true;
            }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    // A current target within contact range (both x碰撞体积 plus 1) is never replaced.
                    // A farther one is replaced by a unit in contact range, or by one whose
                    // distance minus 嘲讽范围 is smaller; for example a candidate at 10 with 嘲讽范围 3
                    // scores 7 and beats a current target at 8 with 0.
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > (Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1))
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1.0f)
                        {
                            成立 = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            成立 = true;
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
        }
        else
        {
            return false;
        }

        return 成立;
    }
    void 伤害响应(object[] A)
    {

    }
    /// <summary>
    /// Reached through SendMessage. With 打击抗性 10, a value of 12 gives "hit" and 25 gives "bighit";
    /// a weaker hit does not interrupt "bighit".
    /// </summary>
    void 打击响应(float A)
    {

        if (A >= Data.打击抗性)
        {
            if (Data.当前动画 != "bighit")
            {
                播放动画 = "";
                Data.当前动画 = "hit";
            }

        }
        if (A >= Data.打击抗性 * 2)
        {
            播放动画 = "";
            Data.当前动画 = "bighit";

        }
    }
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // Picks a random clip; the int overload excludes Count, so every index is valid.
            输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);

            攻击间隔 = 0;
            GameObject 子弹 = Instantiate(物体_子弹, new Vector2(transform.position.x + Data.显示方向 * 1f, transform.position.y), Quaternion.identity);
            Data_投射物主属性Tsw data = 子弹.GetComponent<Data_投射物主属性Tsw>();
            data.攻击力 = 攻击力 * Data.状态_攻击倍率;
            data.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            data.攻击物理类型 = 攻击物理类型;
            data.攻击武器类型 = 攻击武器类型;
            data.击退值 = 击退值;
            data.打击值 = 打击值;
            data.移动方向 = 攻击方向;
            data.移动速度 = 12;
            data.生命周期 = 2;
            data.阵营 = Data.阵营;
            data.高度 = 0.75f + Data.高度;
            // The vertical aim points from the spawn height, 0.75 above this unit's 高度, to the
            // target's height at its recorded position.
            data.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(data.transform.position.x, data.transform.position.y + data.高度)).normalized;
            // Vertical speed is the height gap divided by flight time at speed 12; for example a
            // distance of 6 takes 0.5 s, so going from 0.75 to 0 gives −1.5.
            data.高度速度 = (目标高度 - data.高度) / (Vector2.Distance(data.transform.position, 目标位置) / data.移动速度);

        }
        // The "ATTACK_END" and "HIT_END" events return the unit to "stand", which lets 攻击 choose
        // again.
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
            // Destroying the object also runs OnDestroy, which takes the unit out of Obj单位集.
            Destroy(gameObject);
        }
    }
}
