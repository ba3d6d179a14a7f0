/*
 * Follows its owner unit every frame and deals contact damage to live enemies overlapping its
 * trigger, gated by the 周期 timer. Damage is possible while 周期 is at least 0.5. After a hit, Update
 * restarts the timer at 0, or at 0.3 while the owner plays "fn", and primes a ×3 multiplier for
 * the first hit of the next window. In "fn" damage is also ×5, so attack 10 with the primed
 * multiplier deals 150.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ba_世纪之花接触Sjzhjc : MonoBehaviour
{
    /// <summary>
    /// Starts at 0.5 so the first contact deals damage immediately.
    /// </summary>
    private float 周期 = 0.5f;

    private float 倍数 = 1f;

    public Data_单位主属性Dw Data;

    public Rigidbody2D Data_Rig;

    public 攻击类型_物理类型 攻击物理类型;

    public 攻击类型_武器类型 攻击武器类型;

    public float 攻击力;

    public float 破甲攻击力;

    public bool 击中;
    private void Start()
    {
    }
    private void Update()
    {
        行动();
    }
    private void 行动()
    {
        // Snapping to the owner keeps the trigger on the owner's body.
        base.transform.position = Data.transform.position;
        // The timer only restarts after a hit, so without contact the damage window stays open.
        if (周期 >= 0.5f && 击中)
        {
            if (Data.当前动画 == "fn")
            {
                周期 = 0.3f;
            }
            else
            {
                周期 = 0f;
            }
            倍数 = 3f;
            击中 = false;
        }
        周期 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        // The contact object disappears together with its dead owner.
        if (Data.生命值 <= 0f)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }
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
            return result;
        }
        return false;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (周期 >= 0.5f && collision.tag == "单位")
        {
            Data_单位主属性Dw component = collision.GetComponent<Data_单位主属性Dw>();
            if (目标判断(component))
            {
                击中 = true;
                if (Data.当前动画 == "fn")
                {
                    输出.输出_伤害(component.gameObject, base.gameObject, 攻击力 * 5f * 倍数, 破甲攻击力 * 5f * 倍数, 攻击物理类型, 攻击武器类型);
                }
                else
                {
                    输出.输出_伤害(component.gameObject, base.gameObject, 攻击力 * 倍数, 破甲攻击力 * 倍数, 攻击物理类型, 攻击武器类型);
                }
                // The ×3 bonus applies to a single hit.
                倍数 = 1f;
                UnityEngine.Random.Range(0.25f, 4f);
                输出.输出_状态(component.gameObject, "受伤", 0.2f);
                输出.输出_音效(音效_击中[UnityEngine.Random.Range(0, 音效_击中.Count)]);
            }
        }
    }
    public List<AudioClip> 音效_击中 = new List<AudioClip>();
}
