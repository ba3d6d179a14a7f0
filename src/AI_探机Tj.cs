/*
 * Runs a ranged unit through the same physics-step loop as the melee unit: it clamps health, keeps
 * the DragonBones clip in step with Data.当前动画, steers by action mode, and starts an attack when a
 * valid target is in range and the cooldown is full. It can also target 飞行 units, plays a death
 * sound, and records the target's direction, position and height on every step. On the ATTACK
 * frame event it applies damage directly. It also spawns a short-lived object from its own height,
 * stretched and turned toward the target's height.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_探机Tj : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    /// <summary>
    /// Prefab spawned on each ATTACK event within reach. It is stretched toward the target and
    /// destroyed after 0.5 seconds.
    /// </summary>
    public GameObject 物体_子弹;

    public string 播放动画;

    public float 移动速度;

    public Vector2 移动方向;

    public Vector2 目标位置;

    public Vector2 攻击方向;

    public float 目标高度;

    /// <summary>
    /// One of these clips is picked at random when the unit switches to death.
    /// </summary>
    public List<AudioClip> 音效_死亡 = new List<AudioClip>();

    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;

    public 攻击类型_物理类型 攻击物理类型 = 攻击类型_物理类型.能量;

    public float 攻击力;

    public float 破甲攻击力;

    public float 攻击间隔_上限;

    /// <summary>
    /// Cooldown counter. 攻击 fills it up to 攻击间隔_上限, and the ATTACK frame event resets it to 0.
    /// </summary>
    public float 攻击间隔;

    public float 攻击范围;

    public float 击退值;

    public float 打击值;

    private void Start()
    {
        Data_战斗管理器Zd data_战斗管理器Zd = Find.Get战斗管理器();
        data_战斗管理器Zd.Obj单位集.Add(base.gameObject);
        // Each unit starts scanning at the manager's shared 单位检测时间点 and then advances it. The
        // offset wraps to 0 after 3 seconds, which spreads the units' scans across frames.
        InvokeRepeating("检测目标", data_战斗管理器Zd.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        data_战斗管理器Zd.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (data_战斗管理器Zd.单位检测时间点 > 3f)
        {
            data_战斗管理器Zd.单位检测时间点 = 0f;
        }
        // Frame events from the armature drive hits, the return to stand and destruction.
        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }

    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(base.gameObject);
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        // Health is clamped first, so a unit at 0 switches to death before the alive check skips
        // movement and attacks.
        检测生命值();
        动画();
        if (Data.生命值 > 0f)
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
                case "walk":
                    // Int Random.Range excludes its upper bound, so num is 0 and the clip names
                    // become walk0, stand0, attack0 and so on.
                    num = UnityEngine.Random.Range(0, 1);
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + num.ToString(), -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "attack")
        {
            // The playback factor is re-rolled between 0.85 and 1.15 on every physics step.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    private void 检测生命值()
    {
        if (Data.生命值 < 0f)
        {
            Data.生命值 = 0f;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        // Runs once, on the first step at or below 0. It disables the collider, switches to death
        // and plays one death sound; the DEATH event destroys the object later.
        if (Data.生命值 <= 0f && Data.当前动画 != "death")
        {
            base.transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
            输出.输出_音效(音效_死亡[UnityEngine.Random.Range(0, 音效_死亡.Count)]);
        }
    }

    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag is half the mass, for example 质量 4 gives drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        // While a hit or bighit clip plays, the unit neither steers nor turns until HIT_END sets
        // stand.
        if (!(Data.当前动画 == "hit") && !(Data.当前动画 == "bighit"))
        {
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                Data.当前动画 = "walk";
            }
            // Every mode except 坚守 heads for a target, walking only while outside 攻击范围 plus the
            // target's x碰撞体积.
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - base.transform.position).normalized;
                if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack")
                {
                    Data.当前动画 = "walk";
                }
            }
            // 待命 with no target walks back to 待命点 and stands once within 0.1 units.
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                if (Vector2.Distance(base.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)base.transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                    Data.当前动画 = "stand";
                }
            }
            // 坚守 always holds 待命点 and attacks only targets that come into range.
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
            {
                if (Vector2.Distance(base.transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)base.transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0f).normalized;
                    Data.当前动画 = "stand";
                }
            }
            if (Data.当前动画 == "walk")
            {
                // The push is scaled by mass and drag. With 移动速度 2, speed factors 1, mass 4 and
                // drag 2, the force is 16 per second of scaled game time.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                // When 移动方向.x is exactly 0, the unit faces left.
                if (移动方向.x > 0f)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1f;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = 1f;
                    Data.显示方向 = -1f;
                }
            }
            // While attacking, the unit faces the target by x position.
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                if (Data.当前目标.transform.position.x > base.transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1f;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1f;
                }
            }
        }
    }

    private void 攻击()
    {
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // An invalid target is dropped and a new scan runs at once.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }
            // Direction is measured from a point 1 unit ahead on the facing side. For example,
            // facing right at (0,0) with a target at (4,3), the vector (3,3) is normalized.
            攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(base.transform.position.x + Data.显示方向 * 1f, base.transform.position.y)).normalized;
            目标位置 = Data.当前目标.transform.position;
            目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
            if (攻击间隔 < 攻击间隔_上限)
            {
                // With 攻击间隔_上限 1 and all factors 1, the cooldown fills after 1 second of game
                // time.
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }
            // In range, the unit attacks when ready and otherwise stands, so it does not close in
            // while cooling down.
            if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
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
        List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
        // Units are tested in list order, and each one that passes replaces the current target, so
        // later candidates compete with the one just chosen.
        for (int i = 0; i < obj单位集.Count; i++)
        {
            Data_单位主属性Dw component = obj单位集[i].GetComponent<Data_单位主属性Dw>();
            if (目标判断(component))
            {
                Data.当前目标 = obj单位集[i];
            }
        }
    }

    /// <summary>
    /// Accepts a living unit of another faction, or any unit except itself while 状态_迷惑 is positive.
    /// The unit may be 地面, 漂浮 or 飞行 and must lie within 视野 plus its x碰撞体积.
    /// </summary>
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool result = false;
        if (data.生命值 > 0f)
        {
            result = true;
        }
        else
        {
            return false;
        }
        if ((data.阵营 != Data.阵营 || Data.状态_迷惑 > 0f) && data != Data)
        {
            result = true;
        }
        else
        {
            return false;
        }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        {
            result = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(base.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            result = true;
            // A different candidate can replace the current target only while that target is
            // farther away than both collision sizes plus 1. It then wins if it is within its own
            // contact distance, or if its distance minus 嘲讽范围 is smaller. For example, 8 minus 3
            // beats a target at 6 with no 嘲讽范围.
            if (!(Data.当前目标 == null))
            {
                if (data.gameObject != Data.当前目标)
                {
                    if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
                    {
                        if (Vector2.Distance(base.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)
                        {
                            result = true;
                        }
                        else if (Vector2.Distance(base.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(base.transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            result = true;
                        }
                        else
                        {
                            return false;
                        }
                        return result;
                    }
                    return false;
                }
                result = true;
            }
            else
            {
                result = true;
            }
        }
        else
        {
            return false;
        }
        return result;
    }

    private void 伤害响应(object[] A)
    {
    }

    private void 打击响应(float A)
    {
    }

    private void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // The cooldown restarts on every swing, whether or not it lands.
            攻击间隔 = 0f;
            // Reach is 1.25 times 攻击范围. Once this passes, the object below is spawned even if 目标判断
            // then rejects the target.
            if (Data.当前目标 != null && Data.生命值 > 0f && Vector2.Distance(base.transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    输出.输出_伤害(Data.当前目标, base.gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                    // One roll between 0.25 and 4 scales both knockback and impact. For example,
                    // 击退值 10 and a roll of 2 give 20.
                    float num = UnityEngine.Random.Range(0.25f, 4f);
                    输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - base.transform.position).normalized, 击退值 * num);
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);
                    Data.当前目标.SendMessage("打击响应", 打击值 * num);
                }
                // Spawns 0.8 units above this unit's own 高度.
                GameObject gameObject = Object.Instantiate(物体_子弹, new Vector2(base.transform.position.x, base.transform.position.y + Data.高度 + 0.8f), Quaternion.identity);
                // The y scale is the distance to the target's raised point divided by 1.6. For
                // example, a distance of 8 gives a scale of 5.
                gameObject.transform.localScale = new Vector2(1f, Vector2.Distance(gameObject.transform.position, new Vector2(Data.当前目标.transform.position.x, Data.当前目标.transform.position.y + Data.当前目标.GetComponent<Data_单位主属性Dw>().高度)) / 1.6f);
                // Points the object's up axis at the target's position lifted by its 高度.
                gameObject.transform.up = (new Vector3(Data.当前目标.transform.position.x, Data.当前目标.transform.position.y + Data.当前目标.GetComponent<Data_单位主属性Dw>().高度, 0f) - gameObject.transform.position).normalized;
                Object.Destroy(gameObject, 0.5f);
            }
        }
        if (obj.name == "ATTACK_END")
        {
            // Attack and hit clips end by returning to stand, so 行动 and 攻击 can choose the next
            // state.
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            // OnDestroy then removes the unit from the shared list.
            Object.Destroy(base.gameObject);
        }
    }
}
