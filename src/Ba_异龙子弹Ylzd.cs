/*
 * Moves a projectile along its move direction and shifts its height, kept at zero or above, while
 * pointing its child along 高度方向. When health or lifetime runs out, it destroys itself at once.
 * Each eligible hit deals damage, randomized knockback, a short "受伤" status, a hit-reaction
 * message and a hit sound. Hits on units without 特性_被子弹穿透 then cost one point of health and cut
 * both attack values for later hits.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class Ba_异龙子弹Ylzd : MonoBehaviour
{
	private void Start()
	{
		this.Data.Arm.AddEventListener("frameEvent", new ListenerDelegate<EventObject>(this.动画事件响应));
		// Running 行动 in Start applies one movement step before the first Update.
		this.行动();
	}

	private void Update()
	{
		this.行动();
	}

	private void 行动()
	{
		if (this.Data.生命值 > 0f)
		{
			this.Data.高度 += this.Data.高度速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			if (this.Data.高度 < 0f)
			{
				this.Data.高度 = 0f;
			}
			base.transform.Translate(this.Data.移动方向 * this.Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
			base.transform.GetChild(0).up = this.Data.高度方向;
			this.Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			if (this.Data.生命周期 <= 0f)
			{
				this.Data.生命值 = 0f;
			}
		}
		if (this.Data.生命值 <= 0f && !this.击中)
		{
			this.击中 = true;
			Object.Destroy(base.gameObject);
		}
	}

	/// <summary>
	/// Unlike the checks in the other projectiles, this one has no height test, so units at any
	/// height can be hit.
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
		if (data.阵营 != this.Data.阵营)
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
		return result;
	}

	private void 动画事件响应(string type, EventObject obj)
	{
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (this.Data.生命值 > 0f && collision.tag == "单位")
		{
			Data_单位主属性Dw component = collision.GetComponent<Data_单位主属性Dw>();
			if (this.目标判断(component))
			{
				输出.输出_伤害(component.gameObject, base.gameObject, this.Data.攻击力, this.Data.破甲攻击力, this.Data.攻击物理类型, this.Data.攻击武器类型);
				float num = Random.Range(0.25f, 4f);
				输出.输出_击退(component.gameObject, this.Data.移动方向, this.Data.击退值 * num);
				输出.输出_状态(component.gameObject, "受伤", 0.2f);
				component.gameObject.SendMessage("打击响应", this.Data.打击值 * num);
				输出.输出_音效(this.音效_击中[Random.Range(0, this.音效_击中.Count)]);
				// Damage is dealt before the cut, so only later hits are weakened. For example,
				// 攻击力 50 is dealt in full, and then becomes 20 and then 8 after successive
				// non-piercing hits.
				if (!component.特性_被子弹穿透)
				{
					this.Data.生命值 -= 1f;
					this.Data.攻击力 *= 0.4f;
					this.Data.破甲攻击力 *= 0.4f;
				}
			}
		}
	}

	public Data_投射物主属性Tsw Data;

	public Rigidbody2D Data_Rig;

	public List<AudioClip> 音效_击中 = new List<AudioClip>();

	public bool 击中;
}
