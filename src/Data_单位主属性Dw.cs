/*
 * Holds a unit's combat stats, type flags, status timers and animation-speed outputs, and turns
 * incoming hits, heals, knockbacks and status effects into changes to those fields. Each frame,
 * Update re-sorts the sprite by screen height, counts down every status timer by game-scaled time
 * while rebuilding speed multipliers and tint slots from scratch, then blends the four tint slots
 * onto the armature meshes. The response methods take untyped object arrays and only write fields;
 * the per-frame pass is what turns the timers they set into speed and colour effects.
 */
using UnityEngine;
using DragonBones;

public class Data_单位主属性Dw : MonoBehaviour
{
    public string 标签;
    public int 价格;

    public Rigidbody2D Data_Rig;

    //生命值,防御值,抗性,护盾值,抗击打
    public float 生命值_上限 = 100;
    public float 生命值 = 100;

    public float 护盾值_上限 = 0;
    public float 护盾值 = 0;

    public float 打击抗性 = 0;
    public float 击退抗性 = 0;

    /// <summary>
    /// Resistances are damage multipliers: 1 takes full damage, 0.5 halves it, 0 reduces a hit to
    /// the minimum of 1.
    /// </summary>
    public float 抗性_物理 = 1;
    public float 抗性_火焰 = 1;
    public float 抗性_近战 = 1;
    public float 抗性_投射物 = 1;
    public float 抗性_物理投射物 = 1;

    public float 护甲_物理 = 0; //减少伤害

    //动画
    public DragonBones.UnityArmatureComponent Arm;
    public string 当前动画;

    public float 显示方向;
    public float 动画速度_全局 = 1;
    public float 动画速度_攻击 = 1;
    public float 动画速度_移动 = 1;

    public float 高度;

    //类型
    public bool 类型_远程单位;
    public bool 类型_防空单位;
    public bool 类型_机械;
    public bool 类型_障碍物;
    public bool 类型_生物 = true; //默认为生物，影响lm子弹的命中判断

    //状态设定: 受伤,冰冻,迷惑
    public float 状态_受伤;
    public float 状态_冰冻;
    public float 状态_冻结;
    public float 状态_强化剂;
    public float 状态_迷惑;
    public float 状态_缠绕;

    public Color[] 颜色 = new Color[4]; //受伤，强化，冰冻，迷惑
    public Color 当前颜色 = new Color(1, 1, 1);

    public float 状态_工程师加速;
    public float 状态_震荡弹;
    public float 状态_香苞苞花粉;
    public float 状态_鼠巨魔狂暴;
    public float 状态_震晕;
    public float 状态_重击巨尸狂热;

    /// <summary>
    /// External multipliers folded into the animation speeds at the end of 状态设定; they are never
    /// reset here.
    /// </summary>
    public float 状态_攻击速度 = 1;
    public float 状态_移动速度 = 1;
    public float 状态_攻击倍率 = 1;
    public float 状态_抗性_投射物 = 1;

    //阵营
    public int 阵营 = 1;

    //体型
    public int 体型 = 1;

    //单位碰撞体积设定
    public float 视野 = 20;
    public float x碰撞体积 = 1;
    public float y碰撞体积 = 2;
    public float 前进方向 = 1;
    public 单位属性_碰撞类型 单位碰撞类型;
    public float 质量 = 1;

    //单位AI设定
    public GameObject 当前目标;
    public float 嘲讽范围 = 0;

    public bool 特性_被子弹穿透 = false; //设置该项为true,则子弹不会停止追踪该对象
    public bool 特性_冰冻免疫 = false; //设置该项为true,则冰冻效果失效
    public bool 特性_控制免疫;//设置该项为true,则单位免疫震荡弹，迷惑等
    public bool 特性_抵御冲锋 = false; //设置该项为true,则冲锋失效

    public 单位属性_行动模式 单位行动模式;
    public Vector2 待命点;

    public bool 固定不动 = false;

    /// <summary>
    /// Outside RPG mode, the standby point is where the unit was placed.
    /// </summary>
    private void Start()
    {
        if (!Find.Get画布管理器().RPG模式)
        {
            待命点 = transform.position;
        }
    }

    /// <summary>
    /// 状态设定 runs before 颜色设定 so the tint uses this frame's slots.
    /// </summary>
    private void Update()
    {
        层次();
        状态设定();
        颜色设定();
    }

    private void FixedUpdate()
    {

    }

    /// <summary>
    /// Units lower on screen get a higher sorting order and draw in front; for example y = 3 with
    /// 高度 = 1 gives -200. "世纪之花" ignores height and gets +1000.
    /// </summary>
    private void 层次()
    {
        if (标签 == "世纪之花")
        {
            Arm.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = (int)(-transform.position.y * 100) + 1000;
        }
        else
        {
            Arm.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = (int)(-(transform.position.y - 高度) * 100);
        }
    }

    /// <summary>
    /// Moves child 0 and the collider up by 高度 so the visual and the hit area rise together.
    /// </summary>
    private void 状态设定()
    {
        transform.GetChild(0).transform.localPosition = new Vector2(0, 高度);

        GetComponent<Collider2D>().offset = new Vector2(0, 高度+0.2f);

        // Speeds, projectile resistance and tint slots are reset every frame, so an effect lasts
        // only while its timer is above zero.
        动画速度_全局 = 1;
        动画速度_攻击 = 1;
        动画速度_移动 = 1;

        状态_抗性_投射物 = 1;

        颜色[0] = new Color(1, 1, 1);
        颜色[1] = new Color(1, 1, 1);
        颜色[2] = new Color(1, 1, 1);
        颜色[3] = new Color(1, 1, 1);

        // Every timer counts down in game-scaled seconds, so a game speed of 0 pauses it.
        if (状态_受伤 > 0)
        {
            状态_受伤 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            颜色[0] = new Color(5, 2, 2);
        }

        if (状态_冰冻 > 0)
        {
            状态_冰冻 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            颜色[2] = new Color(0, 0, 2);

            动画速度_全局 *= 0.6f;
        }

        // Frozen solid overrides the slow tint in slot 2, and the ×0 speed cancels any other slow.
        if (状态_冻结 > 0)
        {
            状态_冻结 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            颜色[2] = new Color(0, 0, 5);

            动画速度_全局 *= 0;
        }

        if (状态_震荡弹 > 0)
        {
            状态_震荡弹 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            动画速度_移动 *= 0.4f;
        }

        if (状态_震晕 > 0)
        {
            状态_震晕 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            动画速度_全局 *= 0.25f;
        }

        // Attack and move speeds are assigned, not multiplied, so a later block wins: engineer
        // haste or rat-troll rage set attack speed back to 1.5, and 重击巨尸狂热 sets it to 2.
        if (状态_强化剂 > 0)
        {
            状态_强化剂 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            颜色[1] = new Color(3, 1, 1);

            动画速度_攻击 = 1.75f;
            动画速度_移动 = 2.25f;
        }

        if (状态_迷惑 > 0)
        {
            状态_迷惑 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            颜色[3] = new Color(3, 1, 3);
        }

        if (状态_香苞苞花粉 > 0)
        {
            状态_香苞苞花粉 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            颜色[3] = new Color(5, 1, 5);

            状态_抗性_投射物 *= 0.7f;
        }

        if (状态_缠绕 > 0)
        {
            状态_缠绕 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }

        //工程师加速
        if (状态_工程师加速 > 0)
        {
            状态_工程师加速 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            颜色[1] = new Color(3, 1, 1);

            动画速度_攻击 = 1.5f;
        }

        //鼠巨魔狂暴
        if (状态_鼠巨魔狂暴 > 0)
        {
            状态_鼠巨魔狂暴 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            颜色[1] = new Color(3, 1, 1);

            动画速度_攻击 = 1.5f;
        }

        //重击巨尸狂热
        if (状态_重击巨尸狂热 > 0)
        {
            状态_重击巨尸狂热 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;

            颜色[1] = new Color(3, 1, 1);

            动画速度_攻击 = 2f;
        }

        // The external multipliers apply after the status overrides, e.g. 1.75 × 0.8 = 1.4.
        动画速度_攻击 *= 状态_攻击速度;
        动画速度_移动 *= 状态_移动速度;
    }

    /// <summary>
    /// Two half-way lerps weight each slot by one quarter. Hurt alone, (5,2,2) plus three whites,
    /// gives (2, 1.25, 1.25).
    /// </summary>
    private void 颜色设定()
    {
        Color 颜色A = Color.Lerp(颜色[0], 颜色[1], 0.5f);
        Color 颜色B = Color.Lerp(颜色[2], 颜色[3], 0.5f);
        当前颜色 = Color.Lerp(颜色A, 颜色B, 0.5f);

        for (int i = 0; i < Arm.transform.childCount; i++)
        {
            Arm.transform.GetChild(i).GetComponent<MeshRenderer>().material.color = 当前颜色;
        }
    }

    /// <summary>
    /// Shield soaks physical damage first, then magic. Only when the shield ends at zero do armour,
    /// resistances and health loss apply.
    /// </summary>
    private void 伤害响应(object[] A) //object[] [物伤,魔伤,攻击物理类型(物理，火焰),攻击武器类型(近战，远程)]
    {
        float 物伤 = (float)A[0];
        float 魔伤 = (float)A[1];
        int 攻击物理类型 = (int)A[2];
        int 攻击武器类型 = (int)A[3];

        // If the shield absorbs everything, this raw total is what the floating number shows.
        float 伤害值 = 物伤 + 魔伤; //记录伤害的总值

        // Example: 物伤 10, 魔伤 5, shield 12 → shield 2, 物伤 0; then 魔伤 3 with the shield at 0, so the
        // rest of the pipeline runs.
        if (护盾值 > 0)
        {
            if (物伤 <= 护盾值)
            {
                护盾值 -= 物伤;
                物伤 = 0;
            }
            else
            {
                物伤 -= 护盾值;
                护盾值 = 0;
            }

            if (魔伤 <= 护盾值)
            {
                护盾值 -= 魔伤;
                魔伤 = 0;
            }
            else
            {
                魔伤 -= 护盾值;
                护盾值 = 0;
            }
        }

        if (护盾值 <= 0)
        {
            // For this label, a full skill gauge ignores the hit entirely, and no damage number is
            // spawned.
            if (标签 == "追猎者")
            {
                if (GetComponent<AI_追猎者Zlz>().技能间隔 >= GetComponent<AI_追猎者Zlz>().技能间隔_上限)
                {
                    return; //技能间隔上限时免疫伤害
                }
            }

            // Armour cuts 25% to 100% of its value at random; armour 8 removes 2 to 8 from
            // physical damage.
            物伤 -= 护甲_物理 * Random.Range(0.25f, 1.0f); //溅射类（具有打击次序区分）伤害应该在技能方法脚本中声明，防止克隆等问题

            if (物伤 < 0)
            {
                物伤 = 0;
            }

            伤害值 = 物伤 + 魔伤;

            if (攻击物理类型 == 0)
            {
                伤害值 *= 抗性_物理; //物理伤害响应抗性_物理
            }
            if (攻击物理类型 == 1)
            {
                状态_冰冻 = 0;
                状态_冻结 = 0;

                伤害值 *= 抗性_火焰; //火焰伤害解除冰冻和冻结，响应抗性_火焰
            }

            if (攻击武器类型 == 0)
            {
                伤害值 *= 抗性_近战;
            }
            if (攻击武器类型 == 1)
            {
                伤害值 *= 抗性_投射物 * 状态_抗性_投射物;
            }

            if (攻击武器类型 == 1 && 攻击物理类型 == 0)
            {
                伤害值 *= 抗性_物理投射物; //触发物理投射物抗性判断
            }

            // Every hit that reaches health costs at least 1, after which the fraction is dropped:
            // 3.7 becomes 3.
            if (伤害值 < 1)
            {
                伤害值 = 1;
            }

            伤害值 = (int)伤害值;

            生命值 -= 伤害值;
            if (生命值 < 0)
            {
                生命值 = 0;
            }
        }

        // The number spawns 2 units above the unit, blue for camp 1 and orange otherwise.
        Text伤害文字 伤害文字 = Instantiate(Find.Get战斗管理器().对象_伤害显示, new Vector2(transform.position.x, transform.position.y + 2), Quaternion.identity).GetComponent<Text伤害文字>();
        伤害文字.显示文字 = 伤害值.ToString();
        if (阵营 == 1)
        {
            伤害文字.颜色 = new Color(0.35f, 0.55f, 0.75f);
        }
        else
        {
            伤害文字.颜色 = new Color(0.75f, 0.55f, 0.35f);
        }
    }

    /// <summary>
    /// Healing is capped at the maximum; the text shows the requested amount, even if less was
    /// restored.
    /// </summary>
    private void 治疗响应(object[] A)
    {
        float 治疗 = (float)A[0];

        生命值 += 治疗;
        if(生命值 > 生命值_上限)
        {
            生命值 = 生命值_上限;
        }

        Text伤害文字 文字 = Instantiate(Find.Get战斗管理器().对象_伤害显示, new Vector2(transform.position.x, transform.position.y + 2), Quaternion.identity).GetComponent<Text伤害文字>();
        文字.显示文字 = 治疗.ToString();
        文字.颜色 = new Color(0.35f, 1, 0.35f);
    }

    /// <summary>
    /// Force is cut by knockback resistance and clamped to 0..200, then scaled by mass and drag.
    /// For example, force 50, resistance 20, mass 2 and drag 5 give 30 × 2 × 5 × 0.5 = 150 along
    /// the vector.
    /// </summary>
    private void 击退响应(object[] A)//object[] [击退向量,击退力]
    {
        if (!固定不动)
        {
            Vector2 击退向量 = (Vector2)A[0];
            float 击退力 = (float)A[1];

            击退力 -= 击退抗性;
            if(击退力 < 0)
            {
                击退力 = 0;
            }
            if(击退力 > 200)
            {
                击退力 = 200;
            }

            Data_Rig.AddForce(击退向量 * 击退力 * Data_Rig.mass * Data_Rig.drag * 0.5f);
        }
    }

    /// <summary>
    /// Each state keeps the longer of its current and incoming durations, so a repeat can extend a
    /// timer but never shorten it. Unknown names are ignored.
    /// </summary>
    private void 状态响应(object[] A) //object[] [字符串，值]
    {
        string 状态类型 = A[0].ToString();
        float 状态值 = (float)A[1];

        switch (状态类型)
        {
            case "受伤":
                if (状态值 > 状态_受伤)
                {
                    状态_受伤 = 状态值;
                }
                break;
            case "冰冻":
                if (特性_冰冻免疫 == false)
                {
                    if (状态值 > 状态_冰冻)
                    {
                        状态_冰冻 = 状态值;
                    }
                }
                break;
            case "冻结":
                if (特性_冰冻免疫 == false)
                {
                    if (状态值 > 状态_冻结)
                    {
                        状态_冻结 = 状态值;
                    }
                }
                break;
            case "震荡弹":
                // Only units of 体型 below 3 can be hit with the shock effect.
                if(特性_控制免疫 == false && 体型 < 3)
                {
                    if(状态值 > 状态_震荡弹)
                    {
                        状态_震荡弹 = 状态值;
                    }
                }
                break;
            case "震晕":
                // Stun needs 体型 below 1, which excludes the default 体型 of 1.
                if(特性_控制免疫 == false && 体型 < 1)
                {
                    if(状态值 > 状态_震晕)
                    {
                        状态_震晕 = 状态值;
                    }
                }
                break;
            case "迷惑":
                if(特性_控制免疫 == false)
                {
                    if (状态值 > 状态_迷惑)
                    {
                        状态_迷惑 = 状态值;
                    }
                }
                break;
            case "缠绕":
                if (状态值 > 状态_缠绕)
                {
                    状态_缠绕 = 状态值;
                }
                break;
            case "工程师加速":
                if (状态值 > 状态_工程师加速)
                {
                    状态_工程师加速 = 状态值;
                }
                break;
            case "鼠巨魔狂暴":
                if (状态值 > 状态_鼠巨魔狂暴)
                {
                    状态_鼠巨魔狂暴 = 状态值;
                }
                break;
            case "重击巨尸狂热":
                if (状态值 > 状态_重击巨尸狂热)
                {
                    状态_重击巨尸狂热 = 状态值;
                }
                break;
            case "香苞苞花粉":
                if (状态值 > 状态_香苞苞花粉)
                {
                    状态_香苞苞花粉 = 状态值;
                }
                break;
        }
    }
}
