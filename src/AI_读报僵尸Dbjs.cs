using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unit that carries a newspaper until first hurt (状态 0), then turns aggressive (状态 1) with faster
/// attacks and a rushing walk.
/// </summary>
public class AI_读报僵尸Dbjs : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    public GameObject 报纸;

    public string 播放动画;
    public int 状态;
    public float 移动速度;
    public Vector2 移动方向;
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    // Start is called before the first frame update
    void Start()
    {
        Data_战斗管理器Zd xx = Find.Get战斗管理器();
        xx.Obj单位集.Add(gameObject);
        InvokeRepeating("检测目标", xx.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        xx.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (xx.单位检测时间点 > 3)
        {
            xx.单位检测时间点 = 0;
        }

        Data.Arm.AddEventListener("frameEvent", 动画事件响应);
    }

    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }

    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            // After the paper drops, stand and walk are swapped for their "_fn" forms before being
            // recorded, so 行动 sees walk_fn and applies the stronger rushing force.
            if (状态 != 0 && Data.当前动画 == "stand") { Data.当前动画 = "stand_fn"; }
            if (状态 != 0 && Data.当前动画 == "walk") { Data.当前动画 = "walk_fn"; }
            播放动画 = Data.当前动画;

            int 序号 = 0;
            switch (播放动画)
            {
                case "walk":
                    // Range(0, 0) always gives 0.
                    序号 = Random.Range(0, 0);
                    break;
                default:
                    break;
            }

            Data.Arm.animation.FadeIn(播放动画 + 序号.ToString());
        }

        if (播放动画 == "attack")
        {
            // Attacks play 1.25 to 1.4 times faster, above the 0.85 to 1.15 factor of the other
            // unit.
            Data.Arm.animation.timeScale = (Data.动画速度_全局 * Data.动画速度_攻击) * Random.Range(1.25f, 1.4f);
        }

        if (播放动画 == "stand" || 播放动画 == "walk" || 播放动画 == "walk_fn" || 播放动画 == "stand_fn" || 播放动画 == "fn")
        {
            Data.Arm.animation.timeScale = (Data.动画速度_全局 * Data.动画速度_移动) * Random.Range(0.85f, 1.15f);
        }

        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range(0.85f, 1.15f);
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

        // Any damage below full health drops the paper once: armour is removed and health is reset
        // to one below full. The reset keeps 状态 from being judged again, and it discards the
        // damage of that first hit.
        if (Data.生命值 < Data.生命值_上限 && 状态 == 0)
        {
            Instantiate(报纸, transform.position, Quaternion.identity);
            状态 = 1;
            Data.护甲_物理 = 0f;
            Data.当前动画 = "fn";
            Data.生命值 = Data.生命值_上限 - 1;
        }

        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
            
        }
    }
    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Mode checks skip "fn", so the paper-dropping clip finishes before the unit moves;
            // its FN frame event returns it to stand.
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "fn")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                // The rushing walk is never downgraded to a plain walk while wandering.
                if (Data.当前动画 != "walk_fn") { Data.当前动画 = "walk"; }
            }

            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 && Data.当前动画 != "attack" && Data.当前动画 != "walk_fn" && Data.当前动画 != "fn")
                {
                    Data.当前动画 = "walk";
                }
            }

            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "fn")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = 状态 != 0 ? "walk_fn" : "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = 状态 != 0 ? "stand_fn" : "stand";
                }
            }

            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "fn")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = 状态 != 0 ? "walk_fn" : "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = 状态 != 0 ? "stand_fn" : "stand";
                }
            }
            if (Data.当前动画 == "walk")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }
            if (Data.当前动画 == "walk_fn")
            {
                // Same force as a plain walk with an extra factor of 8.
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * 8 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "walk_fn" || Data.当前动画 == "stand_fn")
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
        if (Data.当前目标 != null && Data.当前动画 != "fn" && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
                return;
            }

            if (攻击间隔 < 攻击间隔_上限)
            {
                攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            }

            if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // Unlike the other unit, nothing switches to stand while the cooldown fills, so
                // the unit keeps its current clip, walk included, when in range.
                if (攻击间隔 >= 攻击间隔_上限)
                {


                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "attack";
                    }
                    
                }


            }
        }
    }

    void 检测目标()
    {
        // No targets are picked while the paper is held, so the unit only advances or holds its
        // post until first damaged.
        if (状态 != 0)
        {
            List<GameObject> 目标列表 = Find.Get战斗管理器().Obj单位集;
            for (int i = 0; i < 目标列表.Count; i++)
            {
                Data_单位主属性Dw 目标数据 = 目标列表[i].GetComponent<Data_单位主属性Dw>();

                if (目标判断(目标数据))
                {
                    Data.当前目标 = 目标列表[i];
                }
            }
        }
    }

    bool 目标判断(Data_单位主属性Dw data)
    {
        bool 开关 = false;

        if (data.生命值 > 0)
        {
            开关 = true;
        }
        else
        {
            return false;
        }

        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            if (data != Data)
            {
                开关 = true;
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
            开关 = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            开关 = true;
            if (Data.当前目标 == null)
            {
                开关 = true;
            }
            else
            {
                if (data.gameObject == Data.当前目标)
                {
                }
                else
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            开关 = true;
                        }
                        else
                        {
                            if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                            {
                                开关 = true;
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
        else
        {
            return false;
        }

        return 开关;
    }

    void 伤害响应(object[] A)
    {
        float 物伤 = (float)A[0];
        float 法伤 = (float)A[1];
        int 类型 = (int)A[2];
        int 系数 = (int)A[3];
        // A type 1 hit caps health at 75% of maximum, e.g. 200 max becomes at most 150.
        if (类型 == 1 && Data.生命值 > Data.生命值_上限 * 0.75f)
        {
            Data.生命值 = Data.生命值_上限 * 0.75f;
        }
    }

    void 打击响应(float A)
    {

    }
    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0;

            if (Data.当前目标 != null)
            {
                if (Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
                {
                    输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
                    // The narrower 0.5 to 2.5 spread gives less extreme knockback and impact than
                    // the other unit.
                    float 系数 = Random.Range(0.5f, 2.5f);
                    输出.输出_击退(Data.当前目标, (Data.当前目标.transform.position - transform.position).normalized, 击退值 * 系数);
                    输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                    输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
                    Data.当前目标.SendMessage("打击响应", 打击值 * 系数);
                }
            }

        }
        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "FN")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "DEATH")
        {
            Destroy(gameObject);
        }
    }
}
