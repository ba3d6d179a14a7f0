/*
 * Runs a unit that waits through an arming phase, picks a target and then damages every hostile
 * unit around it. It starts in stand_redy, where 准备时间 counts down to redy; the REDY frame event
 * moves it to stand, and only in stand does the repeating 检测目标 scan pick a target through 目标判断. A
 * target within 攻击范围 plus its collision size sets the state to death, and the ATTACK frame event
 * applies damage, knockback and hit values in an inner circle and outer ring to units accepted by
 * 目标判断_范围. Losing all health in stand plays death; outside stand and death the object is destroyed
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; // UI
using DragonBones;

public class AI_土豆地雷Tddl : MonoBehaviour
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

    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    public Vector2 移动方向;
    public Vector2 攻击方向;
    public float 准备时间;

    public 攻击类型_物理类型 攻击物理类型 = 攻击类型_物理类型.爆炸;
    public  攻击类型_武器类型 攻击武器类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    // -------------------------------------------------------
    // 02：开始时
    void Start()
    {
        Data_战斗管理器Zd data = Find.Get战斗管理器();

        data.Obj单位集.Add(this.gameObject);

        // Scans start after the shared offset 单位检测时间点 and repeat at the manager's interval. Each
        // new unit pushes the offset on by one frame's scaled time, wrapping to 0 above 3, so
        // units spawned together scan at staggered moments; offset 0.5, deltaTime 0.02 and game
        // speed 1 give the next unit 0.52.
        InvokeRepeating("检测目标", data.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        data.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (data.单位检测时间点 > 3)
        {
            data.单位检测时间点 = 0;
        }



        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);

        // Starts the arming phase that 攻击() counts down.
        Data.当前动画 = "stand_redy";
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
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int 动画随机数 = 0;

            switch (播放动画)
            {
                case "hit":
                    // Picks hit0 or hit1, since the integer upper bound is excluded.
                    动画随机数 = UnityEngine.Random.Range(0, 2);

                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + 动画随机数.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        }

        if (播放动画 == "attack")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击
                * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        // All three waiting states share the movement speed scale.
        if (播放动画 == "stand" || 播放动画 == "stand_redy" || 播放动画 == "redy")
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

        // At zero health only stand turns into the death clip and a unit already in death is left
        // alone; in any other state, such as stand_redy, redy or attack, the object is destroyed
        // without a death clip.
        if (Data.生命值 <= 0)
        {
            if (Data.当前动画 == "stand" || Data.当前动画 == "death")
            { 
                if(Data.当前动画 != "death")
                { 
                    this.transform.GetComponent<Collider2D>().enabled = false;
                    Data.当前动画 = "death";
                }
            }
            else
            {
                Destroy(this.gameObject);

            }

        }
    }
    // -------------------------------------------------------
    // 行动
    void 行动()
    {
        // With 质量 = 4 the body gets mass 4 and drag 2.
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
          
            #region 攻击的时候目标方向
            // Facing is only set here during attack, toward the target's side.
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
        #region 待机片段

        if(Data.当前动画 == "stand_redy")
        {
            // With both speed factors 1, game speed 1 and a 0.02 fixed step, 准备时间 = 10 reaches
            // zero after 500 steps and the state moves to redy.
            准备时间 -= Data.动画速度_全局
                * Data.动画速度_攻击
                * Time.deltaTime
                * Find.Get战斗管理器().TIME游戏速度;

            if(准备时间 <= 0)
            {
                Data.当前动画 = "redy";
            }
        }

        // The trigger distance adds the target's x碰撞体积: with 攻击范围 2 and a target size of 0.5 it
        // fires within 2.5. Targets are only assigned by scans during stand.
        if (Data.当前目标 != null
            && Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积
            && Data.当前动画 != "attack")
        { 
             // Sets death while health is still above zero, so 检测生命值 leaves the state alone;
             // damage is dealt only by the ATTACK frame event handler and the object is removed on
             // DEATH.
             Data.当前动画 = "death";
        }
        #endregion
    }


    void 伤害响应(object[] A)
    {

    }
    void 打击响应(float A)
    {
        
    }

    // -------------------------------------------------------
    // 检测
    void 检测目标()
    {
        // Each accepted unit overwrites 当前目标, and since 目标判断 compares against the target set so
        // far in the loop, the last unit to beat its predecessor in list order wins.
        if(Data.当前动画 == "stand")
        { 
            List<GameObject> Objs = Find.Get战斗管理器().Obj单位集;

            for (int i = 0; i < Objs.Count; i++)
            {
                Data_单位主属性Dw 目标data = Objs[i].GetComponent<Data_单位主属性Dw>();

                if (目标判断(目标data))
                {
                    Data.当前目标 = Objs[i];
                }
            }
        }
        
    }

    /// <summary>
    /// Vetoes in order: a dead unit, a same-camp unit while not confused, itself, any collision
    /// type but ground or floating, or a unit beyond 视野 plus its x碰撞体积 returns false. With no
    /// current target, or for the current target itself, the candidate passes.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool value = false;

        #region  判断其为可攻击物体

        if (data.生命值 > 0) // 防止动画播放中的东西被选中目标
        {
            value = true;
        }
        else
        {
            return false;
        }


        // 敌方，或自身被迷惑时，且不是自己，为true
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                value = true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false; // 一票否决，后面的判据不再判断，菊花放前面
        }

        // 单位物体类型
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            value = true;
        }
        else
        {
            return false; // 一票否决，后面的判据不再判断，菊花放前面
        }

        #endregion

        #region 视野范围的值为true

        if (Vector2.Distance(this.transform.position, data.transform.position) < Data.视野 +
             data.x碰撞体积)
        {
            value = true;

            #region 由近及远找目标

            // 当前目标机制

            if (Data.当前目标 == null)
            {
                value = true;
            }
            else
            {
                // A rival only replaces the current target when that one is farther than both
                // collision sizes plus 1. The rival then wins if it is within its own such contact
                // distance, or if its distance minus its 嘲讽范围 is smaller; a rival at 6 with 嘲讽范围 3
                // scores 3, a current target at 5 with 0 scores 5, so the rival wins.
                if (data.gameObject != Data.当前目标)
                {
                    #region 菊花

                    //距离
                    if (Vector2.Distance(this.transform.position,
                            Data.当前目标.transform.position)
                         > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f
                         )
                    {
                        // 自己和新目标比较，进入视野且近的True
                        if (Vector2.Distance(this.transform.position,
                           data.transform.position)
                        <= Data.x碰撞体积
                        + data.x碰撞体积 + 1f)
                        {
                            value = true;
                        }
                        // 在视野内的，嘲讽范围大的，True
                        else if (Vector2.Distance(this.transform.position, data.transform.position) - data.嘲讽范围
                        < Vector2.Distance(this.transform.position, Data.当前目标.transform.position)
                        - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围
                        )
                        {

                            value = true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false; // 在已有目标的定位内
                    }

                    #endregion
                }


            }
            #endregion
        }
        else
        {
            return false;
        }
        #endregion

        return value;
    }
    /// <summary>
    /// Same vetoes as 目标判断 without the vision and current-target rules; the ATTACK handler then
    /// sorts accepted units by distance alone.
    /// </summary>
    bool 目标判断_范围(Data_单位主属性Dw data)
    {
        bool value = false;

        #region  判断其为可攻击物体

        if (data.生命值 > 0) // 防止动画播放中的东西被选中目标
        {
            value = true;
        }
        else
        {
            return false;
        }


        // 敌方，或自身被迷惑时，且不是自己，为true
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                value = true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false; // 一票否决，后面的判据不再判断，菊花放前面
        }

        // 单位物体类型
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            value = true;
        }
        else
        {
            return false; // 一票否决，后面的判据不再判断，菊花放前面
        }

        #endregion

        return value;
    }


    // -------------------------------------------------------
    // 动画事件
    #region 动画事件的反射
    void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }

        // Arming finished; stand enables 检测目标 scans.
        if (obj.name == "REDY")
        {
            Data.当前动画 = "stand";
        }

        if (obj.name == "ATTACK")
        {
            // Integer Random.Range picks any index of 音效_近战, so the list needs at least one clip.
            输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);

            List<GameObject> Objs = Find.Get战斗管理器().Obj单位集;

            for (int i = 0; i < Objs.Count; i++)
            {
                Data_单位主属性Dw 目标data = Objs[i].GetComponent<Data_单位主属性Dw>();

                if (目标判断_范围(目标data))
                {
                    // Inner circle, reaching 3.5 plus the target's size when 攻击范围 is 2: full
                    // attack and armour-piercing values scaled by 状态_攻击倍率. One 0.75–1.25 roll
                    // scales both the knockback directly away from this unit and the hit value
                    // sent to the target's 打击响应.
                    if (Vector2.Distance(this.transform.position, 目标data.transform.position) < 攻击范围 * 1.75f + 目标data.x碰撞体积)
                    {
                        输出.输出_伤害(Objs[i], this.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                        float 击退随机 = UnityEngine.Random.Range(0.75f, 1.25f);
                        输出.输出_击退(Objs[i], (Objs[i].transform.position - this.transform.position).normalized, 击退值 * 击退随机);
                        输出.输出_状态(Objs[i], "受伤", 0.2f);
                        Objs[i].SendMessage("打击响应", 打击值 * 击退随机);
                    }

                    // Outer ring. With 攻击范围 = 2, it covers 3.5 + r up to 6 + r: 40% damage,
                    // armour-piercing damage of 1, and half the knockback and hit value.
                    if (Vector2.Distance(this.transform.position, 目标data.transform.position) >= 攻击范围 * 1.75f + 目标data.x碰撞体积
                        && Vector2.Distance(this.transform.position, 目标data.transform.position) < 攻击范围 * 3f + 目标data.x碰撞体积)
                    {
                        输出.输出_伤害(Objs[i], this.gameObject, 攻击力 * Data.状态_攻击倍率 * 0.4f, 1, 攻击物理类型, 攻击武器类型);
                        float 击退随机 = UnityEngine.Random.Range(0.75f, 1.25f);
                        输出.输出_击退(Objs[i], (Objs[i].transform.position - this.transform.position).normalized, 击退值 * 0.5f * 击退随机);
                        输出.输出_状态(Objs[i], "受伤", 0.2f);
                        Objs[i].SendMessage("打击响应", 打击值 * 0.5f * 击退随机);
                    }

                }
            }
        }

        // Destroying the object triggers OnDestroy, which drops it from Obj单位集.
        if (obj.name == "DEATH")
        {
            Destroy(this.gameObject);
        }
    }
    #endregion
}
