/*
 * Controls a ranged unit that scans the battle manager's unit list for a target, moves according
 * to Data.单位行动模式, and fires a paired beam attack. Target choice runs on a repeating invoke and
 * again whenever 攻击 finds its target no longer valid via 目标判断. When the target is in range and the
 * attack timer is full, the unit enters "attack" and spawns two track projectiles above and below
 * the target, plus two beam objects stretched each step from the unit toward them. The four
 * objects live in 射线1, 射线2, 轨迹1 and 轨迹2; a new volley needs all four empty, and they are destroyed
 * when the attack ends, the tracks vanish or the unit dies.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using System;

public class AI_巨像Jx : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    [Header("按顺序引用")]
    public List<AudioClip> 音效_射击 = new List<AudioClip>();

    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public 攻击类型_物理类型 攻击物理类型 = 攻击类型_物理类型.火焰;

    public GameObject 子弹_光束;
    public GameObject 子弹_轨迹;

    public GameObject 射线1;
    public GameObject 射线2;
    public GameObject 轨迹1;
    public GameObject 轨迹2;

    [System.NonSerialized] public string 播放动画;
    public float 移动速度;
    [System.NonSerialized] public Vector2 移动方向;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    [System.NonSerialized] public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    private void Start()
    {
        Data_战斗管理器Zd Management = Find.Get战斗管理器();
        Management.Obj单位集.Add(gameObject);
        // Scans start at a shared offset that is then advanced by one scaled frame and wrapped to
        // 0 past 3, so units created in sequence scan on staggered frames. Example: deltaTime 0.02
        // and game speed 1 give offsets 0, 0.02, 0.04 and so on.
        InvokeRepeating("检测目标", Management.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        Management.单位检测时间点 = Management.单位检测时间点 + Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (Management.单位检测时间点 > 3)
        {
            Management.单位检测时间点 = 0;
        }
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    void Update()
    {
    }

    private void FixedUpdate()
    {
        检测生命值();
        // Health runs first so a death this step switches the state before the armature is updated
        // and before movement and attack are skipped.
        动画();

        if (Data.生命值 > 0)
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
            int num = 0;
            switch (播放动画)
            {
                case ("walk"):
                    // Random.Range(0, 1) with ints returns only 0, so "walk" plays walk0 like
                    // every other state.
                    num = UnityEngine.Random.Range(0, 1); break;
            }
            Data.Arm.animation.FadeIn(播放动画 + num.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }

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
            // The jitter between 0.85 and 1.15 is re-rolled on every physics step.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    private void 检测生命值()
    {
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
            // Dying mid-attack removes the live beams and tracks, since 攻击 no longer runs to clean
            // them up.
            if(Data.当前动画== "attack")
            {
                Destroy(射线1);
                Destroy(射线2);
                Destroy(轨迹1);
                Destroy(轨迹2);
            }

            if (Data.当前动画 != "death")
            {
                transform.GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }

        }
    }

    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Mass and drag follow Data.质量 each step; the walk force below is multiplied by both.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //待机移动设置
            if (Data.单位行动模式 == 单位属性_行动模式.前进)
            {
                if (Data.当前目标 == null)
                {
                    if (Data.当前动画 != "attack")
                    {
                        移动方向 = new Vector2(Data.前进方向, 0).normalized;
                        Data.当前动画 = "walk";
                    }
                }
            }

            if (Data.单位行动模式 != 单位属性_行动模式.坚守)
            {
                if (Data.当前目标 != null)
                {
                    移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                    // Walking continues only while farther than 攻击范围 plus the target's x碰撞体积;
                    // inside that range 攻击 decides between "stand" and "attack".
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                    {
                        if (Data.当前动画 != "attack")
                        {
                            Data.当前动画 = "walk";
                        }
                    }
                }
            }

            if (Data.单位行动模式 == 单位属性_行动模式.待命)
            {
                if (Data.当前目标 == null)
                {
                    if (Data.当前动画 != "attack")
                    {
                        // The 0.1 tolerance stops the unit from jittering around 待命点; once there
                        // it stands facing 前进方向.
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
                }
            }

            // 坚守 ignores the target when moving and always returns to 待命点, but can still attack
            // whatever comes within range.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守)
            {
                if (Data.当前动画 != "attack")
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
            }

            if (Data.当前动画 == "walk")
            {
                // Applied only in "walk", so standing, attacking or being hit adds no drive force.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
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
                    Data.显示方向 = 1;
                    Data.显示方向 = -1;
                }
            }

            // While attacking, facing follows the target's side rather than 移动方向.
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

    private void 攻击()
    {
        if (攻击间隔 < 攻击间隔_上限)
        {
            // The timer grows only while below the limit, so it stops just past 攻击间隔_上限 until a
            // volley resets it.
            攻击间隔 = 攻击间隔 + Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }

        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // 目标判断 on the current target fails once it dies, leaves 视野 plus its size, or turns
            // friendly; the target is cleared and rescanned, and this step returns before any beam
            // update.
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            else if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // In range with a full timer the unit enters "attack"; with the timer still
                // charging it holds "stand" unless an attack is already playing.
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

        if (Data.当前动画 == "attack")
        {
            // A volley needs all four slots empty, so one attack animation fires once until the
            // previous beams and tracks are gone.
            if (Data.当前目标 != null && 射线1 == null && 射线2 == null && 轨迹1 == null && 轨迹2 == null && 攻击间隔 >= 攻击间隔_上限)
            {
                攻击间隔 = 0;

                输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);

                // The tracks start 3 units below and above the target and move toward each other
                // vertically, upward and downward, converging on the target's height.
                轨迹1 = Instantiate(子弹_轨迹, Data.当前目标.transform.position + new Vector3(0, -3, 0), Quaternion.identity);
                轨迹2 = Instantiate(子弹_轨迹, Data.当前目标.transform.position + new Vector3(0, 3, 0), Quaternion.identity);
                Data_投射物主属性Tsw zi1 = 轨迹1.GetComponent<Data_投射物主属性Tsw>();
                // Damage values are multiplied by the unit's current 状态_攻击倍率 at firing time; later
                // changes do not affect projectiles already spawned.
                zi1.攻击力 = 攻击力 * Data.状态_攻击倍率;
                zi1.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
                zi1.攻击物理类型 = 攻击物理类型;
                zi1.攻击武器类型 = 攻击武器类型;
                zi1.击退值 = 击退值;
                zi1.打击值 = 打击值;
                zi1.移动方向 = new Vector2(0, 1);
                zi1.移动速度 = 8;
                zi1.生命周期 = 0.75f;
                zi1.生命值_上限 = 1;
                zi1.生命值 = 1;
                zi1.阵营 = Data.阵营;
                Data_投射物主属性Tsw zi2 = 轨迹2.GetComponent<Data_投射物主属性Tsw>();
                zi2.攻击力 = 攻击力 * Data.状态_攻击倍率;
                zi2.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
                zi2.攻击物理类型 = 攻击物理类型;
                zi2.攻击武器类型 = 攻击武器类型;
                zi2.击退值 = 击退值;
                zi2.打击值 = 打击值;
                zi2.移动方向 = new Vector2(0, -1);
                zi2.移动速度 = 8;
                zi2.生命周期 = 0.75f;
                zi2.生命值_上限 = 1;
                zi2.生命值 = 1;
                zi2.阵营 = Data.阵营;
                // Beams are created at the unit and then placed and stretched by the block below
                // in the same step.
                射线1 = Instantiate(子弹_光束, transform.position, Quaternion.identity);
                射线2 = Instantiate(子弹_光束, transform.position, Quaternion.identity);
            }
            if (射线1 != null && 射线2 != null && 轨迹1 != null && 轨迹2 != null)
            {

                // Anchors sit 5 units above the unit and mirror with 显示方向: facing right, 射线1 is at
                // x-0.25 and 射线2 at x+1.5; facing left, at x+0.25 and x-1.5.
                射线1.transform.position = transform.position + new Vector3(Data.显示方向 * -0.25f, 5f, 0);
                射线2.transform.position = transform.position + new Vector3(Data.显示方向 * 1.5f, 5f, 0);

                // Length scale is distance divided by 3.4 with width 2, and up points at the
                // track, so each beam reaches its track as it moves. Example: a distance of 6.8
                // gives a y-scale of 2.
                射线1.transform.localScale = new Vector2(2, Vector2.Distance(射线1.transform.position, new Vector2(轨迹1.transform.position.x, 轨迹1.transform.position.y)) / 3.4f);
                射线1.transform.up = (轨迹1.transform.position - 射线1.transform.position).normalized;
                射线2.transform.localScale = new Vector2(2, Vector2.Distance(射线2.transform.position, new Vector2(轨迹2.transform.position.x, 轨迹2.transform.position.y)) / 3.4f);
                射线2.transform.up = (轨迹2.transform.position - 射线2.transform.position).normalized;
            }
        }
        else
        {
            // Leaving "attack", for example via HIT_END or ATTACK_END, removes the whole volley.
            if (射线1 != null && 射线2 != null && 轨迹1 != null && 轨迹2 != null)
            {
                Destroy(射线1);
                Destroy(射线2);
                Destroy(轨迹1);
                Destroy(轨迹2);
            }
        }
        // Once both tracks are gone while the beams remain, the beams are removed as well, which
        // frees the slots for the next volley.
        if (射线1 != null && 射线2 != null && 轨迹1 == null && 轨迹2 == null)
        {
            Destroy(射线1);
            Destroy(射线2);
        }
    }

    private void 检测目标()
    {
        // Each unit passing 目标判断 is assigned in turn, and 目标判断 compares against the current
        // target, so a later candidate can replace an earlier pick; the last one accepted wins.
        List<GameObject> n = Find.Get战斗管理器().Obj单位集;
        for (int i = 0; i < n.Count; i++)
        {
            Data_单位主属性Dw data = n[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(data) == true)
            {
                Data.当前目标 = n[i].gameObject;
            }
        }
    }

    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool 目标 = false;

        // Checks run in order and return false at the first failure: alive, hostile or 迷惑 active,
        // not itself, ground or floating, then within 视野 plus the candidate's x碰撞体积.
        if (data.生命值 > 0)
        {
            目标 = true;
        }
        else
        {
            return 目标;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                目标 = true;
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
            目标 = true;
        }
        else
        {
            return false;
        }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            目标 = true;
            // With no target, or when the candidate is the current target, passing the checks
            // above is enough.
            if (Data.当前目标 == null)
            {
                目标 = true;
            }
            else if (data.gameObject != Data.当前目标)
            {
                // Switching is only considered when the current target is out of contact (sizes
                // plus 1) and the state is not "run_attack", or when the current target is on
                // layer 8.
                if ((Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1 && Data.当前动画 != "run_attack") || Data.当前目标.layer == 8)
                {
                    // A candidate already in contact range that is not on layer 8 is taken at
                    // once.
                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1 && data.gameObject.layer != 8)
                    {
                        目标 = true;
                    }
                    else
                    {
                        Data_单位主属性Dw 当前目标数据 = Data.当前目标.GetComponent<Data_单位主属性Dw>();
                        if (data.gameObject != Data.当前目标)
                        {
                            // A non-obstacle target is never swapped for an obstacle; a
                            // non-obstacle candidate replacing an obstacle target falls through
                            // and is accepted.
                            if (data.类型_障碍物 == true && 当前目标数据.类型_障碍物 == false)
                            {
                                目标 = false;
                                return 目标;
                            }
                            else if (data.类型_障碍物 == 当前目标数据.类型_障碍物)
                            {
                                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + 当前目标数据.x碰撞体积 + 1)
                                {
                                    if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                                    {
                                        目标 = true;
                                    }
                                    else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                                    {
                                        目标 = true;
                                    }
                                    else
                                    {
                                        目标 = false;
                                        return 目标;
                                    }
                                }
                                else
                                {
                                    目标 = false;
                                    return 目标;
                                }
                            }
                        }
                    }
                }
                else
                {
                    目标 = false;
                    return 目标;
                }
            }
        }
        else
        {
            目标 = false;
            return 目标;
        }
        return 目标;
    }

    void 伤害响应(params object[] A)
    {
    }
    void 打击响应(float A)
    {
    }

    void 动画事件响应(string type, EventObject obj)
    {
        switch (obj.name)
        {
            // ATTACK_END and HIT_END return to "stand", which makes 攻击 clear any live volley;
            // DEATH destroys the object.
            case ("ATTACK_END"): Data.当前动画 = "stand"; break;
            case ("HIT_END"): Data.当前动画 = "stand"; break;
            case ("DEATH"): Destroy(this.gameObject); break;
        }
    }
}
