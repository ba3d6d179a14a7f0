/*
 * Throws a projectile in an arc toward Data.目标点. Height changes by 高度速度 plus a vertical speed that
 * drops at a rate tied to the expected flight time. The projectile ends on landing, at the end of
 * its lifetime, or on its first direct hit. A direct hit deals full damage to the target, plus 40%
 * damage and halved knockback and 打击值 to other eligible units within 1.25 plus their x碰撞体积 of the
 * impact point. Ending plays "zd_death", and the "DEATH" frame event destroys the object.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class Ba_工程师僵尸子弹Gcsjszd : MonoBehaviour
{
	private void Start()
	{
		this.Data.Arm.AddEventListener("frameEvent", new ListenerDelegate<EventObject>(this.动画事件响应));
		// The distance to the target point is measured once, at spawn, and the drop rate of y速度
		// depends on it.
		this.目标距离 = Vector2.Distance(base.transform.position, this.Data.目标点);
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
			this.Data.高度 += this.y速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			// Gravity is 20 divided by the flight time 目标距离 / 移动速度. For example, distance 10 at
			// speed 5 gives 2 seconds, so y速度 drops by 10 per second of game time and falls from
			// 10 to zero after one second.
			this.y速度 -= 20f / (this.目标距离 / this.Data.移动速度) * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			if (this.Data.高度 < 0f)
			{
				this.Data.高度 = 0f;
				this.Data.生命值 = 0f;
			}
			base.transform.Translate(this.Data.移动方向 * this.Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
			this.Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			if (this.Data.生命周期 <= 0f)
			{
				this.Data.生命值 = 0f;
				// The hit sound plays on lifetime expiry and on a direct hit, but not on a ground
				// landing.
				输出.输出_音效(this.音效_击中[Random.Range(0, this.音效_击中.Count)]);
			}
		}
		// 击中 ensures the death animation is started only once.
		if (this.Data.生命值 <= 0f && !this.击中)
		{
			this.击中 = true;
			this.Data.Arm.animation.Play("zd_death", -1);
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
				// Zeroing health first makes later trigger contacts ignore this projectile, and it
				// lets 行动 start the death animation on the next frame.
				this.Data.生命值 = 0f;
				输出.输出_伤害(component.gameObject, base.gameObject, this.Data.攻击力, this.Data.破甲攻击力, this.Data.攻击物理类型, this.Data.攻击武器类型);
				float num = Random.Range(0.25f, 4f);
				输出.输出_击退(component.gameObject, this.Data.移动方向, this.Data.击退值 * num);
				输出.输出_状态(component.gameObject, "受伤", 0.2f);
				component.gameObject.SendMessage("打击响应", this.Data.打击值 * num);
				输出.输出_音效(this.音效_击中[Random.Range(0, this.音效_击中.Count)]);
				List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
				for (int i = 0; i < obj单位集.Count; i++)
				{
					Data_单位主属性Dw component2 = obj单位集[i].GetComponent<Data_单位主属性Dw>();
					// Splash uses the same eligibility test, including the height check, skips the
					// directly hit unit, and measures distance from the projectile's position.
					if (this.目标判断(component2) && !(component2.gameObject == component.gameObject) && Vector2.Distance(base.transform.position, component2.transform.position) <= 1.25f + component2.x碰撞体积)
					{
						输出.输出_伤害(obj单位集[i], base.gameObject, this.Data.攻击力 * 0.4f, this.Data.破甲攻击力 * 0.4f, this.Data.攻击物理类型, this.Data.攻击武器类型);
						num = Random.Range(0.25f, 4f);
						// Splash knockback pushes each unit away from the impact point, not along
						// the flight direction.
						输出.输出_击退(obj单位集[i], (obj单位集[i].transform.position - base.transform.position).normalized, this.Data.击退值 * 0.5f * num);
						输出.输出_状态(obj单位集[i], "受伤", 0.2f);
						obj单位集[i].SendMessage("打击响应", this.Data.打击值 * 0.5f * num);
					}
				}
			}
		}
	}

	public Data_投射物主属性Tsw Data;

	public Rigidbody2D Data_Rig;

	public List<AudioClip> 音效_击中 = new List<AudioClip>();

	/// <summary>
	/// This starting value gives the arc its initial upward speed, which is added on top of 高度速度.
	/// </summary>
	private float y速度 = 10f;

	private float 目标距离;

	public bool 击中;
}
