/*
 * Flies a fireball that ends when its height drops below zero, when its lifetime runs out, or when
 * it touches an eligible unit. On ending, it plays "zd_hq_death" and a hit sound, then explodes
 * over the battle manager's unit list. Units within 2.75 plus their x碰撞体积 take full damage, and
 * those beyond that but within 5 plus x碰撞体积 take a quarter. Knockback pushes outward from the
 * blast. The "DEATH" frame event destroys the object.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class Ba_斩草者机器人火球子弹Zczjqrhqzd : MonoBehaviour
{
	private void Start()
	{
		this.Data.Arm.AddEventListener("frameEvent", new ListenerDelegate<EventObject>(this.动画事件响应));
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
			// Height is not clamped here; going below zero simply ends the fireball.
			if (this.Data.高度 < 0f)
			{
				this.Data.生命值 = 0f;
			}
			base.transform.Translate(this.Data.移动方向 * this.Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
			base.transform.GetChild(0).up = this.Data.高度方向;
			this.Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			if (this.Data.生命周期 <= 0f)
			{
				this.Data.生命值 = 0f;
			}
		}
		// 击中 limits the explosion and death animation to a single run, on the first frame health
		// is found at or below zero.
		if (this.Data.生命值 <= 0f && !this.击中)
		{
			this.击中 = true;
			this.Data.Arm.animation.Play("zd_hq_death", -1);
			输出.输出_音效(this.音效_击中[Random.Range(0, this.音效_击中.Count)]);
			List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
			// This first random value is replaced before each use inside the loop.
			float num = Random.Range(0.5f, 2.5f);
			for (int i = 0; i < obj单位集.Count; i++)
			{
				Data_单位主属性Dw component = obj单位集[i].GetComponent<Data_单位主属性Dw>();
				// The area check skips the height test, so the explosion reaches units at any
				// height.
				if (this.目标判断_范围(component))
				{
					if (Vector2.Distance(base.transform.position, component.transform.position) <= 2.75f + component.x碰撞体积)
					{
						输出.输出_伤害(obj单位集[i], base.gameObject, this.Data.攻击力, this.Data.破甲攻击力, this.Data.攻击物理类型, this.Data.攻击武器类型);
						num = Random.Range(0.25f, 4f);
						输出.输出_击退(obj单位集[i], (obj单位集[i].transform.position - base.transform.position).normalized, this.Data.击退值 * num);
						输出.输出_状态(obj单位集[i], "受伤", 0.2f);
						obj单位集[i].SendMessage("打击响应", this.Data.打击值 * num);
					}
					// The two rings do not overlap. For example, with x碰撞体积 0.5, a unit at
					// distance 3 (≤ 3.25) takes full damage, while one at distance 4 takes a
					// quarter.
					if (Vector2.Distance(base.transform.position, component.transform.position) <= 5f + component.x碰撞体积 && Vector2.Distance(base.transform.position, component.transform.position) > 2.75f + component.x碰撞体积)
					{
						输出.输出_伤害(obj单位集[i], base.gameObject, this.Data.攻击力 * 0.25f, this.Data.破甲攻击力 * 0.25f, this.Data.攻击物理类型, this.Data.攻击武器类型);
						num = Random.Range(0.25f, 4f);
						输出.输出_击退(obj单位集[i], (obj单位集[i].transform.position - base.transform.position).normalized, this.Data.击退值 * num);
						输出.输出_状态(obj单位集[i], "受伤", 0.2f);
						obj单位集[i].SendMessage("打击响应", this.Data.打击值 * num);
					}
				}
			}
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
		if (Mathf.Abs(this.Data.高度 - data.高度) < data.y碰撞体积)
		{
			result = true;
		}
		else
		{
			return false;
		}
		return result;
	}

	/// <summary>
	/// Performs the same camp, alive and collision-type tests as 目标判断, in a different order, but
	/// without the height test.
	/// </summary>
	private bool 目标判断_范围(Data_单位主属性Dw data)
	{
		bool result = false;
		if (data.阵营 != this.Data.阵营)
		{
			result = true;
		}
		else
		{
			return false;
		}
		if (data.生命值 > 0f)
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
		if (obj.name == "DEATH")
		{
			Object.Destroy(base.gameObject);
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (this.Data.生命值 > 0f && collision.tag == "单位")
		{
			Data_单位主属性Dw component = collision.GetComponent<Data_单位主属性Dw>();
			if (this.目标判断(component))
			{
				// Contact only ends the fireball. Damage comes from the explosion in the next 行动,
				// at the fireball's position at that time.
				this.Data.生命值 = 0f;
			}
		}
	}

	public Data_投射物主属性Tsw Data;

	public Rigidbody2D Data_Rig;

	public List<AudioClip> 音效_击中 = new List<AudioClip>();

	public bool 击中;
}
