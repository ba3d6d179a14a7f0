/*
 * Moves a ray trail in a straight line at game speed until its lifetime ends, then destroys it at
 * once. Its height is never changed. Every eligible unit it enters receives damage, knockback, a
 * short "受伤" status and a hit-reaction message. Hits never reduce health, so the trail passes
 * through every unit in its way until its lifetime runs out.
 */
using DragonBones;
using UnityEngine;

public class Ba_巨像射线轨迹Jxsxgj : MonoBehaviour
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
			base.transform.Translate(this.Data.移动方向 * this.Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
			this.Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			if (this.Data.生命周期 <= 0f)
			{
				this.Data.生命值 = 0f;
			}
		}
		// 击中 stops Destroy from being requested more than once.
		if (this.Data.生命值 <= 0f && !this.击中)
		{
			this.击中 = true;
			Object.Destroy(base.gameObject);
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
		// The height compared here is Data.高度, which this class never changes.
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
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (this.Data.生命值 > 0f && collision.tag == "单位")
		{
			Data_单位主属性Dw component = collision.GetComponent<Data_单位主属性Dw>();
			if (this.目标判断(component))
			{
				输出.输出_伤害(component.gameObject, base.gameObject, this.Data.攻击力, this.Data.破甲攻击力, this.Data.攻击物理类型, this.Data.攻击武器类型);
				// One random factor between 0.25 and 4 scales both knockback and 打击值.
				float num = Random.Range(0.25f, 4f);
				输出.输出_击退(component.gameObject, this.Data.移动方向, this.Data.击退值 * num);
				输出.输出_状态(component.gameObject, "受伤", 0.2f);
				component.gameObject.SendMessage("打击响应", this.Data.打击值 * num);
			}
		}
	}

	public Data_投射物主属性Tsw Data;

	public Rigidbody2D Data_Rig;

	public bool 击中;
}
