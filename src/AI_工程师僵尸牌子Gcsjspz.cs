/*
 * A self-destructing support unit that buffs nearby allied ranged units, losing 9% of its maximum
 * health per second until it dies. Start adds the object to the battle manager's shared unit list,
 * which OnDestroy removes it from, and schedules 检测目标 to repeat. FixedUpdate clamps health, plays
 * whatever Data.当前动画 names, and updates facing while alive. The animation state moves from
 * "pz_redy" to "pz_stand" on the REDY frame event, to "pz_death" at zero health, and the DEATH
 * frame event destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AI_工程师僵尸牌子Gcsjspz : MonoBehaviour
{
	public Data_单位主属性Dw Data;

	public string 播放动画;

	public Vector2 移动方向;

	public float 攻击范围;

	private void Start()
	{
		Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();
		战斗管理器.Obj单位集.Add(base.gameObject);
		// The first delay comes from a counter shared through the battle manager, and each spawn
		// advances it by one scaled frame. Consecutive units therefore start scanning at staggered
		// times, for example 0, 0.02 and 0.04 s at 50 fps and speed 1. Once the counter passes 3
		// it wraps to 0.
		base.InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
		战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		if (战斗管理器.单位检测时间点 > 3f)
		{
			战斗管理器.单位检测时间点 = 0f;
		}
		this.Data.Arm.AddEventListener("frameEvent", new DragonBones.ListenerDelegate<DragonBones.EventObject>(this.动画事件响应));
		this.Data.当前动画 = "pz_redy";
	}

	private void OnDestroy()
	{
		Find.Get战斗管理器().Obj单位集.Remove(base.gameObject);
	}

	private void Update()
	{
		// At game speed 1 this drains a full bar in about 1 / 0.09 ≈ 11.1 seconds. 检测生命值 then
		// clamps the value at 0 and starts the death animation.
		this.Data.生命值 -= this.Data.生命值_上限 * 0.09f * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
	}

	private void FixedUpdate()
	{
		this.检测生命值();
		this.动画();
		if (this.Data.生命值 > 0f)
		{
			this.行动();
		}
	}

	private void 动画()
	{
		if (this.Data.当前动画 != this.播放动画)
		{
			this.播放动画 = this.Data.当前动画;
			int num = 0;
			string text = this.播放动画;
			if (text == "hit")
			{
				num = UnityEngine.Random.Range(0, 1);
			}
			// Unity's integer Random.Range excludes its maximum, so num is 0 and every clip name
			// ends in "0", for example "pz_redy0".
			this.Data.Arm.animation.FadeIn(this.播放动画 + num.ToString(), -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
		}
		if (this.播放动画 == "pz_stand" || this.播放动画 == "pz_redy")
		{
			this.Data.Arm.animation.timeScale = this.Data.动画速度_全局 * this.Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
		if (this.播放动画 == "pz_death")
		{
			this.Data.Arm.animation.timeScale = this.Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
	}

	private void 检测生命值()
	{
		if (this.Data.生命值 < 0f)
		{
			this.Data.生命值 = 0f;
		}
		if (this.Data.生命值 > this.Data.生命值_上限)
		{
			this.Data.生命值 = this.Data.生命值_上限;
		}
		// Checking the current animation makes this fire once, which disables the collider and
		// switches to "pz_death" without restarting it on later steps.
		if (this.Data.生命值 <= 0f && this.Data.当前动画 != "pz_death")
		{
			base.transform.GetComponent<Collider2D>().enabled = false;
			this.Data.当前动画 = "pz_death";
		}
	}

	private void 行动()
	{
		this.Data.Data_Rig.mass = this.Data.质量;
		this.Data.Data_Rig.drag = this.Data.质量 * 0.5f;
		if (this.Data.当前动画 != "hit" && this.Data.当前动画 != "bighit")
		{
			if (this.Data.前进方向 > 0f)
			{
				this.Data.Arm.armature.flipX = false;
				this.Data.显示方向 = 1f;
				return;
			}
			this.Data.Arm.armature.flipX = true;
			this.Data.显示方向 = -1f;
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
		List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
		for (int i = 0; i < obj单位集.Count; i++)
		{
			Data_单位主属性Dw component = obj单位集[i].GetComponent<Data_单位主属性Dw>();
			if (this.目标判断(component))
			{
				输出.输出_状态(component.gameObject, "工程师加速", 3f);
			}
		}
	}

	/// <summary>
	/// A unit qualifies when it is alive, flagged 类型_远程单位, on the same 阵营 but not this unit, and on
	/// the ground or floating. It must also be within 攻击范围 plus its own x碰撞体积, for example within
	/// 5.5 when the range is 5 and the size is 0.5.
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
		if (data.类型_远程单位)
		{
			result = true;
		}
		else
		{
			return false;
		}
		if (data.阵营 == this.Data.阵营 && data != this.Data)
		{
			result = true;
		}
		else
		{
			return false;
		}
		if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
		{
			result = true;
		}
		else
		{
			return false;
		}
		if (Vector2.Distance(base.transform.position, data.transform.position) < this.攻击范围 + data.x碰撞体积)
		{
			result = true;
		}
		else
		{
			return false;
		}
		return result;
	}

	private void 动画事件响应(string type, DragonBones.EventObject obj)
	{
		if (obj.name == "REDY")
		{
			this.Data.当前动画 = "pz_stand";
		}
		if (obj.name == "DEATH")
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
