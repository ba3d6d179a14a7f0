/*
 * A melee unit controller that registers itself with the battle manager, scans the shared unit
 * list on a staggered timer to pick a target, and drives movement, attack timing and animation
 * from the Data component each physics step. Animation state is the hub: the movement and attack
 * methods write Data.当前动画, 动画 fades in the matching DragonBones clip, and frame events from that
 * clip deal damage on "ATTACK" and reset the state afterwards. Taking damage once grants a
 * temporary 100-point shield that expires after 充能时间 or breaks when the shield reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_不朽者Bxz : MonoBehaviour//单位AI原型--近战（不朽者）
{
    /// <summary>
    /// Shared unit data that holds health, shield, target, faction, speeds and the armature; most
    /// methods here read or write it.
    /// </summary>
    public Data_单位主属性Dw Data;
    public List<AudioClip> 音效_近战 = new List<AudioClip>();
    public GameObject 弹药爆炸;//需要显示/不需要显示
    public 攻击类型_物理类型 攻击物理类型;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Accumulates toward 攻击间隔_上限 in 攻击 and is reset to 0 by the ATTACK frame event, so it gates
    /// how often an attack animation may start.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;//需要显示/不需要显示
    public float 打击值;//需要显示/不需要显示

    /// <summary>
    /// A single charge; 伤害响应 sets it to 0 the first time it grants the shield bonus, and nothing
    /// here restores it.
    /// </summary>
    public int 充能 = 1;
    /// <summary>
    /// True while the temporary +100 shield is active; it shows child 2 and hides the child 1
    /// shield overlay.
    /// </summary>
    public bool 充能状态;
    /// <summary>
    /// Counts down only while charging and is never reset, so the bonus lasts this long in total.
    /// </summary>
    public float 充能时间 = 2;//需要显示/不需要显示
   
    void Start()
    {
        Find.Get战斗管理器().Obj单位集.Add(this.gameObject);
        // Each unit starts its scan at the shared offset, then advances that offset by one frame's
        // scaled time and wraps it to 0 past 3 seconds, so units spread their scans over time
        // instead of all scanning on the same frame.
        InvokeRepeating("检测目标", Find.Get战斗管理器().单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        Find.Get战斗管理器().单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (Find.Get战斗管理器().单位检测时间点 > 3.0f) { Find.Get战斗管理器().单位检测时间点 = 0; }

        // Frame events from the armature drive damage and state resets in 动画事件响应.
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, 动画事件响应);

    }

    void OnDestroy()
    {
        // Keeps the shared unit list free of destroyed units so other scans never read them.
        Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FixedUpdate()
    {
        检测生命值();
        动画();
        // Health is clamped and death handled first, so a unit that dies this step neither moves
        // nor attacks.
        if(Data.生命值 > 0){行动();攻击();}

    }

    private void 动画()
    {
        // 播放动画 remembers the last clip faded in, so a new fade happens only when the requested
        // state changes.
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int itmp = 0;
            switch (播放动画)
            {
                case "walk":
                    // The integer overload excludes its upper bound, so this is always 0 and every
                    // clip name gets a "0" suffix, such as "walk0" or "attack0".
                    itmp = Random.Range(0, 1);
                    break;
            }
            Data.Arm.animation.FadeIn(播放动画 + itmp.ToString(), -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);

        }


        //速度变化
        if (播放动画 == "attack"){Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range(0.85f, 1.15f);}
        // The random factor is drawn again every physics step, so playback speed jitters
        // continuously within ±15%.
        if (播放动画 == "stand" || 播放动画 == "walk"){Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * Random.Range(0.85f, 1.15f);}
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") { Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range(0.85f, 1.15f); }
    }

    private void 检测生命值()
    {
        // Sorting by height draws lower units in front; for example y = 2.5 gives (int)(-250) +
        // 100 = -150.
        transform.GetChild(1).transform.GetComponent<SpriteRenderer>().sortingOrder = (int)(-transform.position.y*100) + 100;
        transform.GetChild(2).transform.GetComponent<SpriteRenderer>().sortingOrder = (int)(-transform.position.y*100) + 100;
        // Child 1 fades toward transparent by 10% per step after being set opaque by 伤害响应, which
        // gives a brief shield flash on each hit.
        if (Data.护盾值 > 0 && !充能状态)
        {transform.GetChild(1).transform.GetComponent<SpriteRenderer>().color = Color.Lerp(transform.GetChild(1).transform.GetComponent<SpriteRenderer>().color, new Color(1, 1, 1, 0), 0.1f);}
        else{transform.GetChild(1).transform.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);}
        if(充能状态)
        {
            充能时间 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            transform.GetChild(2).transform.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
            // On expiry the bonus is taken back from the maximum and the current shield is clamped
            // to it, so any unspent bonus is lost.
            if(充能时间<=0){Data.护盾值_上限 -= 100;if(Data.护盾值>Data.护盾值_上限){Data.护盾值 = Data.护盾值_上限;}充能状态 = false;}
        }
        else{transform.GetChild(2).transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);}

        if (Data.生命值 < 0) { Data.生命值 = 0; }
        if (Data.生命值 > Data.生命值_上限) { Data.生命值 = Data.生命值_上限; }
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            // Disabling the collider keeps the dying unit from being hit or pushed; the DEATH
            // frame event later destroys it.
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
                      
        }


    }

    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag scales with mass, and the force below is multiplied by both, so heavier units push
        // harder but also slow down faster.
        Data.Data_Rig.drag = Data.质量 * 0.5f;
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            //前进 - 如果在动画不是攻击的情况下 没有目标 且 目前看起来 位在预定行军路线
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                Data.当前动画 = "walk";
            }
            //进攻 - 如果当前目标不是空 + 有目标就进攻
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)
            {
                移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
                // Range is measured to the target's edge: attack range plus the target's x碰撞体积.
                // Inside it the unit stops choosing walk and 攻击 takes over.
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
                {
                    if (Data.当前动画 != "attack")
                    {
                        Data.当前动画 = "walk";
                    } 
                } 
            }
            //待命 - 如果有待命点
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack")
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
            //坚守
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack")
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

            if (Data.当前动画 == "walk")
            {
                // The force is scaled by frame time and game speed, so movement speed follows
                // TIME游戏速度.
                Data.Data_Rig.AddForce(移动方向 * 移动速度  * Data.动画速度_全局 * Data.动画速度_移动*Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }




            //根据移动方向调整显示方向
            if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
            {
                if (移动方向.x > 0) { Data.Arm.armature.flipX = false; Data.显示方向 = 1; }
                else { Data.Arm.armature.flipX = true; Data.显示方向 = 1; Data.显示方向 = -1; }
            }

            //根据敌人的方向调整显示方向
            if (Data.当前目标 != null && Data.当前动画 == "attack")
            {
                // While attacking, facing follows the target rather than the movement direction.
                if (Data.当前目标.transform.position.x > transform.position.x) { Data.Arm.armature.flipX = false; Data.显示方向 = 1; }
                else { Data.Arm.armature.flipX = true; Data.显示方向 = -1; }
            }
        }

    }

    private void 攻击()
    {
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // A target that died, left sight, or otherwise fails 目标判断 is dropped and a new scan
            // runs at once instead of waiting for the timer.
            if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = null;
                检测目标();
            }
            else
            {
                //攻击间隔
                if (攻击间隔 < 攻击间隔_上限) { 攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度; }
                //攻击姿势
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) <= (攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积))
                {
                    // Inside range but still cooling down, the unit idles in "stand"; an attack
                    // already playing is left to finish.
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
        }
    }

    private void 检测目标()
    {
        List<GameObject> ObjList = Find.Get战斗管理器().Obj单位集;
        // Every passing unit overwrites the target, and each later candidate is judged against
        // that new target, so the last one in list order that passes is kept.
        for (int i = 0; i < ObjList.Count; i++)
        {


            //单位检测
            if (目标判断(ObjList[i].GetComponent<Data_单位主属性Dw>()))
            {
                Data.当前目标 = ObjList[i];
            }


        }
    }

    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool tmp = false;

        //生命
        if (data.生命值 > 0) { tmp = true; }
        else { return false; }


        //阵营以及迷惑
        if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
        {
            // Confusion lets allies become targets, but the unit can never target itself.
            if (data != Data)
            {
                tmp = true;
            }
            else { return false; }
        }
        else { return false; }


        //碰撞体
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
        {
            tmp = true;
        }
        else { return false; }


        //单位在检测范围内
        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            tmp = true;
            //检测到当前目标有没有离开攻击范围
            if (Data.当前目标 == null)
            {
                tmp = true;
            }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    // Switching is considered only when the current target is more than both sizes
                    // plus 1 away, meaning it is not in contact.
                    if(Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        // A candidate in contact always wins. Otherwise taunt range lowers its
                        // effective distance: a candidate at 7 with 嘲讽范围 2 scores 5, which beats a
                        // target at 6 with 嘲讽范围 0.
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1)
                        {
                            tmp = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            tmp = true;
                        }
                        else { return false; }
                    }
                    else { return false; }
                }
               
            }
        }
        else { return false; }


        return tmp;
    }
   

    private void 伤害响应(object[] A)
    {
        // Sets the shield overlay opaque; 检测生命值 then fades it out.
        if (Data.护盾值 > 0 && !充能状态)
        {
            transform.GetChild(1).transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }
        //充能
        if (充能 > 0)
        {
            充能 = 0;
            Data.护盾值_上限 += 100;
            Data.护盾值 += 100;
            充能状态 = true;
        }
        //充能中断
        if(Data.护盾值 <= 0 && 充能状态){Data.护盾值_上限 -= 100;充能状态 = false;}

    }

    private void 打击响应(float A)
    {
      
    }

    /// <summary>
    /// Name of the clip last faded in, compared against Data.当前动画 in 动画.
    /// </summary>
    public string 播放动画;
    


    public float 移动速度;//需要显示/不需要显示
    public Vector2 移动方向 = new Vector2 (0f,0f);
 


    //动画编辑器
    private void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            攻击间隔 = 0;
            // The hit lands within 1.25 times attack range, which lets a target that drifts
            // slightly during the swing still be struck, and only if it still passes 目标判断.
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position, Data.当前目标.transform.position) < 攻击范围*1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
            {
                GameObject obj1 = Instantiate(弹药爆炸, Data.当前目标.transform.position, Quaternion.identity);
                obj1.transform.GetChild(0).transform.position += new Vector3(0,1,0);
                obj1.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 1) * Random.Range(0, 360));


                //基础效果
                if (Data.当前目标.GetComponent<Data_单位主属性Dw>().护甲_物理 >= 5) { 输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率 * 2.25f, 攻击物理类型, 攻击武器类型); }
                else { 输出.输出_伤害(Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率 , 攻击物理类型, 攻击武器类型); }
                // One random factor from 0.25 to 4 scales both knockback and the strike value sent
                // to the target, so the two vary together.
                float Cool = Random.Range(0.25f, 4f);
                输出.输出_击退(Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * Cool);
                输出.输出_状态(Data.当前目标, "受伤", 0.2f);
                输出.输出_音效(音效_近战[Random.Range(0, 音效_近战.Count)]);
                Data.当前目标.SendMessage("打击响应", 打击值 * Cool);
            }

        }

        // Attack and hit states end through these events, which return the unit to "stand" so
        // movement and attack logic can choose again.
        if (obj.name == "ATTACK_END") { Data.当前动画 = "stand"; }
        if (obj.name == "HIT_END") { Data.当前动画 = "stand"; }
        if (obj.name == "DEATH") { Destroy(this.gameObject); }
    }
}
