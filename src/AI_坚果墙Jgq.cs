/*
 * Runs a unit with no attack step of its own that registers in the battle manager's Obj单位集 and
 * reacts to its DragonBones frame events. Each fixed step clamps health and syncs the played clip,
 * and while alive sets mass and drag and faces toward its target or 前进方向. Hit values sent to 打击响应
 * switch it into hit or bighit until HIT_END returns it to stand; at zero health it disables its
 * collider, plays death, and the DEATH event destroys it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; // UI
using DragonBones;

public class AI_坚果墙Jgq : MonoBehaviour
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
    // 检测 

    // -------------------------------------------------------
    // 01：变量
    public Data_单位主属性Dw Data;
    public string 播放动画;

    public Vector2 移动方向;
    public Vector2 攻击方向;

    public float 移动速度;

    // -------------------------------------------------------
    // 02：开始时
    void Start()
    {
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
        }
    }
    // -------------------------------------------------------
    // 动画
    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 动画随机数 = 0;

            switch (播放动画)
            {
                case "hit":
                    // Picks hit0 or hit1; the integer upper bound is excluded.
                    动画随机数 = UnityEngine.Random.Range(0, 2);

                    break;
            }

            // FadeIn runs only on a state change, which is why 打击响应 clears 播放动画 to replay a hit.
            Data.Arm.animation.FadeIn(播放动画 + 动画随机数.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (播放动画 == "attack")
        {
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

        // Death is entered once; 行动 stops running while the clip plays because health stays
        // clamped at zero.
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
                // Without a target and outside attack the state is forced to stand and facing
                // follows the sign of 前进方向; zero falls to the flipped branch.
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


    void 伤害响应(object[] A)
    {

    }
    /// <summary>
    /// With 打击抗性 = 8, a value of 9 gives hit, 16 or more ends on bighit, and a weaker value during
    /// bighit leaves it there.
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
    /// <summary>
    /// Only HIT_END and DEATH are handled; other frame events are ignored.
    /// </summary>
    void 动画事件响应(string type, EventObject obj)
    {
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
