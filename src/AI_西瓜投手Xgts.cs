/*
 * Drives one ranged unit that picks targets from the battle manager's shared unit list and, on the
 * "ATTACK" frame event, spawns a projectile given a start height, an end point and a height
 * direction. Start registers the unit and schedules 检测目标 repeatedly. FixedUpdate runs 检测生命值 and 动画
 * every physics step, and runs 行动 and 攻击 while 生命值 is above zero. The state string Data.当前动画 ties
 * these together: 攻击, 打击响应 and the frame events write it, and 动画 starts the matching clip when it
 * changes. Unlike a cooldown that always runs, 攻击间隔 here grows only while a valid target is held.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_西瓜投手Xgts : MonoBehaviour
{
    public Data_单位主属性Dw Data;//单位数值
    //基础属性
    public GameObject 物体_子弹;
    public string 播放动画;//动画
    public Vector2 移动方向;//移动方向
    public Vector2 目标位置;//目标的位置
    public Vector2 攻击方向;//攻击方向
    public float 目标高度;//目标的高度

    //攻击属性
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;//物理攻击力
    public float 破甲攻击力;//破甲攻击力
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;//武器属性
    public float 攻击间隔_上限;//单位的攻击间隔
    public float 攻击间隔;//单位本次的攻击间隔
    public float 攻击范围;//攻击范围
    public float 击退值;//攻击产生的击退效果
    public float 打击值;//攻击的打击效果

    public List<AudioClip> 音效_射击 = new List<AudioClip>();

    private void Start()
    {
        Data_战斗管理器Zd Ger = Find.Get战斗管理器();
        Ger.Obj单位集.Add(gameObject);
        // The first scan is delayed by the shared 单位检测时间点 offset, so units created in different
        // frames scan on different steps.
        InvokeRepeating("检测目标", Ger.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);//单位侦测目标
        Ger.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        // The offset grows by one scaled frame per Start and wraps to 0 past 3; at deltaTime 0.02
        // and speed 1, each later unit scans 0.02 later.
        if (Ger.单位检测时间点 > 3)
        {
            Ger.单位检测时间点 = 0;
        }
        // Shots, the return to stand and removal on death all come from animation frame events.
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }
    private void OnDestroy()
    {
        // Removing the unit keeps 检测目标 from iterating destroyed objects.
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    private void Update()
    {
    }

    private void FixedUpdate()
    {
        // Health is clamped and death detected before the clip update and before acting, so a unit
        // that just died starts its death clip at once and does not act.
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();//行动
            攻击();//攻击
        }
    }
    private void 动画()//实装动画播放
    {
        // A clip is started only on a state change; clearing 播放动画 in 打击响应 forces the hit clip to
        // restart.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int BJ = 0;
            switch (播放动画)
            {
                case "hit":
                    // The integer Random.Range excludes its maximum, so BJ is 0 and the clip name
                    // becomes, for example, "attack0".
                    BJ = Random.Range(0, 1);//有几个攻击动作
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + BJ.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "attack")//攻击动画速度实装
        {
            // The random factor between 0.85 and 1.15 is drawn again every physics step.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range(0.85f, 1.15f); ;
        }
        if (播放动画 == "stand")//移动动画速度实装
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")//其他动画速度
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range(0.85f, 1.15f); ;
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
        //死亡判断
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // This runs once thanks to the death-state guard, and it turns off collisions while
            // the death clip plays.
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    private void 行动()
    {
        // Drag is kept at half the mass on every step, so mass 4 gives drag 2.
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        //所有动画都可以直接强制播放，而以下的动画不行
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (Data.当前目标 != null)//当面的目标不是空
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
            }
            else if (Data.当前动画 != "attack")//目标是null
            {
                // With no target and no attack running, the unit stands and faces along Data.前进方向.
                Data.当前动画 = "stand";
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
            }

            if ((Data.当前动画 == "stand" || Data.当前动画 == "walk"))//动画状态是站立和奔跑
            {
                // An x of exactly 0 counts as facing left.
                if (移动方向.x > 0)//向右走
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;//向左走
                    Data.显示方向 = -1;
                }
            }
            // While attacking, facing follows the target's x position, which also decides the sign
            // of the spawn offset.
            if (Data.当前目标 != null && Data.当前动画 == "attack")//根据目标切换方向
            {
                if (Data.当前目标.transform.position.x > transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;//向左走
                    Data.显示方向 = -1;
                }
            }
        }
    }
    private void 攻击()
    {
        // A dead target is dropped and a scan runs immediately instead of waiting for the next
        // scheduled 检测目标, so a new target can be taken in the same step.
        if (Data.当前目标 != null && Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
        {
            Data.当前目标 = null;//目标死亡，需主动搜寻目标
            检测目标();
        }

        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")//目标判断,并且锁定目标
        {
            // The same rules used for scanning decide whether the held target is kept.
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
            {
                Data.当前目标 = null;
                return;
            }

            // Aim starts from a point 1.2 units behind the unit, opposite its facing, which is the
            // same point where the projectile is spawned.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x - Data.显示方向 * 1.2f, transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;

            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;

            // The cooldown advances only in this branch. At factors 1 and a 0.02 step it adds 0.02
            // per step, so an 攻击间隔_上限 of 1 needs 50 steps with a target held.
            if (攻击间隔 < 攻击间隔_上限)
            {
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }

            // Range counts the target's x碰撞体积: 攻击范围 5 plus 0.5 allows firing at a distance of 5.5.
            if (Vector2.Distance(transform.position, Data.当前目标.transform.position)
                <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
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
    private void 检测目标()
    {
        List<GameObject> Obj = Find.Get战斗管理器().Obj单位集;
        // The last passing unit in the list is kept, and each comparison uses the target as
        // updated earlier in this loop.
        for (int ii = 0; ii < Obj.Count; ii++)
        {
            var Data2 = Obj[ii].GetComponent<Data_单位主属性Dw>();
            if (目标判断(Data2))
            {
                Data.当前目标 = Obj[ii];
            }
        }
    }
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool Flag = false;
        // Each check returns false on failure: the candidate must be alive, hostile (or this unit
        // confused), not itself, of one of the three collision types, and within 视野 plus its
        // x碰撞体积.
        if (data.生命值 > 0)//目标要活着
        {
            Flag = true;
        }
        else
        {
            return false;
        }
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)//阵营可被识别
        {
            if (data != Data)
            {
                Flag = true;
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
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面
            || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮
            || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)//是空中单位
        {
            Flag = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position)
            < Data.视野 + data.x碰撞体积)//自己的视野要能看到
        {
            Flag = true;

            if (Data.当前目标 == null)//无目标
            {
                Flag = true;
            }
            else
            {
                // A target within touching distance (both x碰撞体积 plus 1) is not replaced. Otherwise
                // a candidate within touching distance, or one with a smaller distance minus 嘲讽范围,
                // is taken: 10 minus 3 scores 7 and beats 8 minus 0.
                if (data.gameObject != Data.当前目标)//判断目标等级
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)//判断是否已经攻击到了当前目标
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)//如果目标已经能攻击到自己，则禁止更换目标，否则自己会走进对方
                        {
                            Flag = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            Flag = true;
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
        return Flag;
    }
    private void 伤害响应(object[] A)//object[0]=物攻，object[1]=魔攻
    {
    }
    private void 打击响应(float A)//受到的打击判断
    {
        // With 打击抗性 10, a strike of 15 plays hit (unless bighit is running), and 25 reaches twice
        // the resistance and plays bighit.
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit")
        {
            播放动画 = "";
            Data.当前动画 = "hit";
        }
        if (A >= Data.打击抗性 * 2)
        {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }

    private void 动画事件响应(string type, EventObject obj)//攻击动作在动画中间
    {
        if (obj.name == "ATTACK")
        {
            // The shot is tied to this frame inside the attack clip, not to the start of the
            // attack state.
            输出.输出_音效(音效_射击[Random.Range(0, 音效_射击.Count)]);
            // The cooldown restarts when the shot is fired.
            攻击间隔 = 0;
            var Go = Instantiate(物体_子弹, new Vector2(transform.position.x - Data.显示方向 * 1.2f, transform.position.y), Quaternion.identity);
            Data_投射物主属性Tsw data = Go.GetComponent<Data_投射物主属性Tsw>();

            // 状态_攻击倍率 is read at the moment of firing.
            data.攻击力 = 攻击力 * Data.状态_攻击倍率;
            data.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
            data.攻击物理类型 = 攻击物理类型;
            data.攻击武器类型 = 攻击武器类型;
            data.击退值 = 击退值;
            data.打击值 = 打击值;

            data.移动方向 = 攻击方向;
            data.移动速度 = 25f;

            data.生命周期 = 1.4f;
            data.生命值_上限 = 1f;
            data.生命值 = data.生命值_上限;

            data.阵营 = Data.阵营;

            // The projectile starts 1.5 above the unit's own 高度, and 目标点 records the ground point
            // it aims for.
            data.高度 = 1.5f + Data.高度;
            data.目标点 = 目标位置;
            // 高度方向 is the unit vector from the raised spawn point to the target point raised by
            // 目标高度.
            data.高度方向 = ((new Vector2(目标位置.x, 目标位置.y + 目标高度)) - new Vector2(data.transform.position.x, data.transform.position.y + data.高度)).normalized;
            // Height changes over the flight time, distance divided by speed. For example, start
            // height 1.5, target height 0, distance 10 and speed 25 give a time of 0.4 and 高度速度
            // -3.75.
            data.高度速度 = (目标高度 - data.高度) / (Vector2.Distance(data.transform.position, 目标位置) / data.移动速度);


        }
        if (obj.name == "ATTACK_END")
        {
            // Going back to stand lets 攻击 decide the next attack once the cooldown is full.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // Destroying the object triggers OnDestroy, which removes the unit from the shared
            // list.
            Destroy(gameObject);
        }
    }
}
