/*
 * Runs a support unit that registers in the battle manager's unit list and applies no movement
 * force. On each ATTACK frame event it gives every living allied creature within 攻击范围 plus that
 * unit's collider size a pollen status for 3, and heals 10 to those below maximum health. Each
 * physics step clamps health, syncs the DragonBones clip and resets rigidbody mass and drag.
 */
using DragonBones;
using System.Collections.Generic;
using UnityEngine;

public class AI_香苞苞Xbb : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    //Anim
    public string 播放动画;

    // Connecter
    public Vector2 移动方向;


    public float 攻击范围;

    void Start()
    {
        Find.Get战斗管理器().Obj单位集.Add(gameObject);
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
        // Starting in stand makes 动画 fade in "stand0" on the first step.
        Data.当前动画 = "stand";
    }
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }
    // Update is called once per frame
    void Update()
    {
       
    }
    private void FixedUpdate()
    {
        检测生命值();
        动画();
        if (Data.生命值 > 0)
        {
            行动();
        }
    }
    #region 扩展
    private void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int aaa = 0;
            switch (播放动画)
            {
                // With int bounds Random.Range excludes the maximum, so the suffix is 0, as in
                // "hit0".
                case "hit": aaa = UnityEngine.Random.Range(0, 1); break;
            }
            Data.Arm.animation.FadeIn(播放动画 + aaa.ToString(), -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        if (播放动画 == "stand")
        {

            // Stand plays at 65–75% of the scaled speed.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.65f, 0.75f);
        }
        if (播放动画 == "death")
        {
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
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            transform.GetComponent<Collider2D>().enabled = false;
            Data.当前动画 = "death";
        }
    }
    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        Data.Data_Rig.drag = Data.质量 * 0.5f;


        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
        }
    }

    
    private void 伤害响应(object[] A)
    {
    }
    private void 打击响应(float A)
    {
    }
    
    private void 检测目标()
    {
    }
    private bool 目标判断(Data_单位主属性Dw data)
    {
        bool i = false;
        if (data.生命值 > 0)
        {
            i = true;
        }
        else
        {
            return false;
        }
        // Only allies pass, never this unit itself. Range uses 攻击范围, not 视野.
        if (data.阵营 == Data.阵营 && data != Data)
        {
            i = true;
        }
        else
        {
            return false;
        }
        if (data.类型_生物)
        {
            i = true;
        }
        else
        {
            return false;
        }
        if (Vector2.Distance(transform.position, data.transform.position) < 攻击范围 + data.x碰撞体积)
        {
            i = true;
        }
        else
        {
            return false;
        }
        return i;
    }


    private void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            {
                List<GameObject> lc = Find.Get战斗管理器().Obj单位集;
                for (int j = 0; j < lc.Count; j++)
                {
                    Data_单位主属性Dw uudata = lc[j].GetComponent<Data_单位主属性Dw>();
                    if (目标判断(uudata))
                    {
                        输出.输出_状态(uudata.gameObject, "香苞苞花粉", 3);
                        // The status is applied even at full health, but healing only happens
                        // below the maximum.
                        if (uudata.生命值 < uudata.生命值_上限)
                        {
                            输出.输出_治疗(uudata.gameObject, gameObject, 10);

                        }
                    }
                }
            }
        }
        if (obj.name == "DEATH")
        {
            Destroy(gameObject);
        }
    }
    #endregion
}
