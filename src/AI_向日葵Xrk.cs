/*
 * Registers the unit in the battle manager's Obj单位集 and listens to its DragonBones armature frame
 * events. Each fixed step clamps health, syncs the played clip to Data.当前动画, and while alive sets
 * mass, drag and facing, then advances an attack timer. A full timer switches to attack; the
 * ATTACK frame event zeroes the timer and adds 5 to the canvas manager's 金额, and ATTACK_END
 * returns to stand. Hit values arriving in 打击响应 switch to hit or bighit until HIT_END, and the
 * DEATH event destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; // UI
using DragonBones;

public class AI_向日葵Xrk : MonoBehaviour

{
    // ============================= 索引 ============================= //
    // 01：变量
    // 02：开始时
    // 03：销毁时
    // 04：每帧更新
    // 05：固定更新

    // 动画
    // 数据检测
    // 行动
    // 攻击

    // -------------------------------------------------------
    // 01：变量
    public Data_单位主属性Dw Data;
    public string 播放动画;

    public Vector2 移动方向;
    public float 攻击间隔_上限;
    public float 攻击间隔;

    public List<AudioClip> 音效_射击 = new List<AudioClip>();



    // -------------------------------------------------------
    // 02：开始时
    void Start()
    {
        // Registration lets scans over Obj单位集 find this unit; OnDestroy removes it again.
        Find.Get战斗管理器().Obj单位集.Add(this.gameObject);

        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    // 03：销毁时
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }
    // 04：每帧更新
    void Update()
    {
        
    }
    // 05：固定更新
    private void FixedUpdate()
    {
        检测生命值();
        动画();

        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }
    // -------------------------------------------------------
    // 动画
    void 动画()
    {
        // A clip restarts only when the state changed; 打击响应 clears 播放动画 so a repeated hit still
        // replays. The clip name is the state plus a digit, so "attack" plays "attack0".
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 动画随机数 = 0;

            switch (播放动画)
            {
                case "hit":
                    // Integer Random.Range excludes its upper bound, so this always yields 0 and
                    // the clip is hit0.
                    动画随机数 = UnityEngine.Random.Range(0, 1);

                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + 动画随机数.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (播放动画 == "attack")
        {
            // The time scale is recomputed every fixed step with a fresh 0.85–1.15 jitter.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击
                * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "stand")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动
                * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局
                * UnityEngine.Random.Range(0.85f, 1.15f);

        }
    }


    void 检测生命值()
    {
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }

        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        // Enters death once; the collider is disabled while the death clip plays until its DEATH
        // event destroys the object.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            this.transform.GetComponent<Collider2D>().enabled = false;

            Data.当前动画 = "death";
        }
    }
    // -------------------------------------------------------
    // 行动
    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        

        // 选择目标
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // 选择了目标
            if (Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;
            }
            // 没选择目标的时候
            else
            {
                if (Data.当前动画 != "attack")
                {
                    Data.当前动画 = "stand";
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                }
            }

            #region 动画播放方向
            // 行动里面的一个动画方向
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
            #endregion


            #region 攻击的时候目标方向
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                if (Data.当前目标.transform.position.x > this.transform.position.x)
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
            #endregion
        }
    }
    // -------------------------------------------------------
    // 攻击
    void 攻击()
    {
        #region 攻击时间计时
        // Time.deltaTime inside FixedUpdate is the fixed step. With both speed factors 1, game
        // speed 1 and a 0.02 step, 攻击间隔_上限 = 3 fills after 150 steps.
        if (攻击间隔 < 攻击间隔_上限)
        {
            攻击间隔 += Data.动画速度_全局
                * Data.动画速度_攻击
                * Time.deltaTime
                * Find.Get战斗管理器().TIME游戏速度; ;
        }
        #endregion

        #region 待机片段
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        { 
            if(攻击间隔 >= 攻击间隔_上限)
            {
                // The timer stays at or above the limit until the ATTACK frame event zeroes it, so
                // this switches once per cycle.
                if(Data.当前动画 != "attack")
                {
                    Data.当前动画 = "attack";
                    return;
                }

            }
            else
            {
                // Hit and bighit are excluded above, so they play out until HIT_END instead of
                // falling back to stand.
                if (Data.当前动画 != "stand" && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "stand";
                }
            }
        }
        #endregion
    }


    void 伤害响应(object[] A)
    {

    }
    /// <summary>
    /// With 打击抗性 = 10, a value of 12 gives hit and 25 passes both checks and ends on bighit; a
    /// weaker value during bighit leaves it there.
    /// </summary>
    void 打击响应(float A)
    {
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

    #region 动画事件的反射
    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0;

            Find.Get画布管理器().金额 += 5;
        }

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
            Destroy(this.gameObject);
        }
    }
    #endregion
}
