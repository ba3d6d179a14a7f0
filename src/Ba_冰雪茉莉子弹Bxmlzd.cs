/*
 * Flies an ice projectile that points its child along its move direction. It ends when its height
 * drops below zero or its lifetime runs out. Ending plays "zd_death", and the DragonBones "DEATH"
 * frame event then destroys the object. Hits on eligible ground or floating units apply knockback
 * and a 3-second "冰冻" status but deal no damage and never reduce health, so one projectile can
 * freeze every unit it crosses.
 */
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class Ba_冰雪茉莉子弹Bxmlzd : MonoBehaviour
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
			base.transform.GetChild(0).up = this.Data.移动方向;
			// Touching the ground ends the projectile here, rather than only clamping its height.
			if (this.Data.高度 < 0f)
			{
				this.Data.高度 = 0f;
				this.Data.生命值 = 0f;
			}
			base.transform.Translate(this.Data.移动方向 * this.Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
			base.transform.GetChild(0).up = this.Data.移动方向;
			this.Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			if (this.Data.生命周期 <= 0f)
			{
				this.Data.生命值 = 0f;
			}
		}
		// 击中 keeps the death animation from restarting on every later frame.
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
		// Flying units are not accepted, so this projectile passes under them.
		if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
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
		// Destruction waits for this animation event so that "zd_death" can play out.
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
				float num = Random.Range(0.75f, 1.5f);
				输出.输出_击退(component.gameObject, this.Data.移动方向, this.Data.击退值 * num);
				输出.输出_状态(component.gameObject, "冰冻", 3f);
			}
		}
	}

	public Data_投射物主属性Tsw Data;

	public Rigidbody2D Data_Rig;

	public bool 击中;

	public List<AudioClip> 音效_击中 = new List<AudioClip>();
}
