/*
 * Acts as a damage area that exists only while its owner exists, and destroys itself once 主人
 * becomes null. While units stay inside its trigger, it strikes them whenever 周期 has reached 0.6
 * of game time. A strike deals damage, knockback, a short "受伤" status and a hit-reaction message.
 * 周期 grows every frame and is reset to zero only after a strike has set 击中. If nothing is struck,
 * the area stays ready, and the next unit that stays inside is hit immediately.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.Rendering;

public class Ba_喷火器僵尸子弹Phqjszd : MonoBehaviour
{
	private void Start()
	{
		this.Data.Arm.AddEventListener("frameEvent", new ListenerDelegate<EventObject>(this.动画事件响应));
	}

	private void Update()
	{
		this.行动();
		// Sorting order falls as the object moves up the screen. For example, y = 2 gives -200 +
		// 1000 = 800, while y = -1 gives 1100, which is drawn in front.
		this.Data.Arm.GetComponent<SortingGroup>().sortingOrder = (int)(-base.transform.position.y * 100f) + 1000;
	}

	private void 行动()
	{
		if (this.Data.主人 != null)
		{
			// The reset happens in 行动, not in the trigger callback. Every eligible unit seen in
			// trigger callbacks before the next Update is therefore struck in the same pulse.
			if (this.周期 >= 0.6f && this.击中)
			{
				this.周期 = 0f;
				this.击中 = false;
			}
			this.周期 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			return;
		}
		Object.Destroy(base.gameObject);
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
		// This check has no height test and rejects flying units.
		if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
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

	private void OnTriggerStay2D(Collider2D collision)
	{
		if (this.周期 >= 0.6f && collision.tag == "单位")
		{
			Data_单位主属性Dw component = collision.GetComponent<Data_单位主属性Dw>();
			if (this.目标判断(component))
			{
				this.击中 = true;
				输出.输出_伤害(component.gameObject, base.gameObject, this.Data.攻击力, this.Data.破甲攻击力, this.Data.攻击物理类型, this.Data.攻击武器类型);
				float num = Random.Range(0.25f, 4f);
				输出.输出_击退(component.gameObject, this.Data.移动方向, this.Data.击退值 * num);
				输出.输出_状态(component.gameObject, "受伤", 0.2f);
				component.gameObject.SendMessage("打击响应", this.Data.打击值 * num);
			}
		}
	}

	public Data_投射物主属性Tsw Data;

	public Rigidbody2D Data_Rig;

	public List<AudioClip> 音效_击中 = new List<AudioClip>();

	/// <summary>
	/// Starting at 0.3 makes the first pulse come after 0.3 of game time instead of 0.6.
	/// </summary>
	public float 周期 = 0.3f;

	public bool 击中;
}
