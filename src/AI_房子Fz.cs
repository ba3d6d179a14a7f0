/*
 * Runs a unit that applies no movement force and never attacks. Each physics step it clamps
 * health, keeps the DragonBones animation in step with Data.当前动画, sets mass and drag, and turns
 * the armature toward its target or its forward direction. Strike values arrive through 打击响应,
 * which is called by SendMessage from attackers such as AI_执政官Zzg, and switch it into "hit" or
 * "bighit". The HIT_END frame event ends those states. At zero health it plays death, freezes game
 * speed and shows the failure panel. The DEATH event then destroys it, and OnDestroy removes it
 * from the battle manager's unit list.
 */
using DragonBones;
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * AI_房子Fz
 * 判官·房子
 * 2021-12-23
 */
public class AI_房子Fz : MonoBehaviour
{
    #region /数据/
    public Data_单位主属性Dw Data;

    public string 播放动画;                                 //播放动画缓存，用于防止重复调用动画
    public Vector2 移动方向;
    public Vector2 攻击方向;
    #endregion

    #region /生命周期/
    /// <summary>
    /// 生成
    /// </summary>
    private void Start()
    {
        Find.Get战斗管理器().Obj单位集.Add(gameObject);

        //绑定播放完成响应
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    /// <summary>
    /// 销毁
    /// </summary>
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    /// <summary>
    /// 每帧响应
    /// </summary>
    void Update()
    {

    }
    /// <summary>
    /// 每固定时间帧响应
    /// </summary>
    void FixedUpdate()
    {
        // There is no regeneration here, so health changes only when other code alters Data.生命值.
        检测生命值();

        动画();

        //行动
        if (Data.生命值 > 0)
        {
            行动();
        }
    }
    #endregion

    #region /方法/
    private void 动画()
    {
        //播放动画
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 随机数量 = 0;
            if (播放动画 == "hit")
            {
                随机数量 = UnityEngine.Random.Range(0, 1);//随机动画分支数,随机数最大值=分支数 -1
            }
            // Only "hit" draws a branch index. Every state asks for its clip as the state name
            // plus an index, such as "stand0".
            Data.Arm.animation.FadeIn(播放动画 + 随机数量.ToString(), -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);//随机获取动画分支
        }

        //攻击速度
        if (播放动画 == "attack")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        //移动速度
        if (播放动画 == "stand")
        {
            // Only "stand" takes the movement speed factor, because 行动 here never sets a walk
            // state.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        //通用速度
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    /// <summary>
    /// 检测生命值
    /// </summary>
    private void 检测生命值()
    {
        //生命值管理
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            //生命值低于0时立刻死亡
            GetComponent<Collider2D>().enabled = false;//关碰撞器
            Data.当前动画 = "death";
            // Freezing game speed stops every timer and force scaled by TIME游戏速度.
            Find.Get战斗管理器().TIME游戏速度 = 0;
            Find.Get画布管理器().失败.SetActive(true);
        }
    }

    /// <summary>
    /// 行动
    /// </summary>
    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        //是否不与动画冲突
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // 有目标
            if (Data.当前目标 != null)
            {
                // During hit or bighit, facing is frozen. Because no force is applied, 移动方向 only
                // drives the facing below.
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
            }
            //无目标
            else
            {
                if (Data.当前动画 != "attack")
                {
                    // With no target, an ongoing attack is left alone; otherwise the unit idles
                    // facing 前进方向. For example, -1 gives direction (-1, 0), while 0 gives a zero
                    // vector, which falls to the left-facing branch.
                    Data.当前动画 = "stand";//播放待机
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                }
            }

            //对向响应
            if ((Data.当前动画 == "stand" || Data.当前动画 == "walk") && 移动方向.x > 0)
            {
                Data.Arm.armature.flipX = false;
                Data.显示方向 = 1;
            }
            else if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                Data.Arm.armature.flipX = true;
                Data.显示方向 = -1;
            }

            //攻击朝向
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                // During an attack, facing follows the target's x position instead of 移动方向. An
                // equal x faces left.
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

    private void 伤害响应(object[] A)
    {
        // 1:攻击力,2:攻击物理类型,3:攻击者
    }

    private void 打击响应(float A)
    {
        if (A >= Data.打击抗性 && Data.当前动画 != "bighit")//如果打击力 >= 打击抗性 受击，如果 = 打击抗性的两倍 则被击飞
        {
            播放动画 = "";
            Data.当前动画 = "hit";
        }
        // With 打击抗性 10, a strike of 12 gives hit, and 25 first sets hit and then bighit. While in
        // bighit, strikes from 10 to 19 are ignored. Clearing 播放动画 forces 动画() to fade the clip in
        // again, even when the state string did not change.
        if (A >= Data.打击抗性 * 2)
        {
            播放动画 = "";
            Data.当前动画 = "bighit";
        }
    }

    /// <summary>
    /// 动画播放事件响应
    /// </summary>
    /// <param name="type"></param>
    /// <param name="obj"></param>
    private void 动画事件响应(string type, EventObject obj)
    {
        // Both hit and bighit clips end here. 行动 then sets the facing again on the next step.
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // Destroying the object runs OnDestroy, which removes it from the shared unit list.
            Destroy(gameObject);
        }
    }
    #endregion
}
