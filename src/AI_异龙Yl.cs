/*
 * Runs one flying unit per physics step: FixedUpdate settles health and the death fall, syncs the
 * DragonBones clip to the state string Data.当前动画, and while the unit lives runs movement and then
 * attack. Those steps talk only through that string, each reading and overwriting it in turn. A
 * repeating scan picks targets from the battle manager's shared unit list, which Start joins and
 * OnDestroy leaves. Shots spawn from the "ATTACK" animation frame event, not from 攻击, so firing
 * waits for that frame.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class AI_异龙Yl : MonoBehaviour
{
	public Data_单位主属性Dw Data;

	public List<AudioClip> 音效_射击 = new List<AudioClip>();

	public List<AudioClip> 音效_死亡 = new List<AudioClip>();

	public GameObject 物体_子弹;

	public string 播放动画;

	public float 移动速度;

	public Vector2 移动方向;

	public Vector2 目标位置;

	public Vector2 攻击方向;

	public float 目标高度;

	public 攻击类型_物理类型 攻击物理类型;

	public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;

	public float 攻击力;

	public float 破甲攻击力;

	public float 攻击间隔_上限;

	public float 攻击间隔;

	public float 攻击范围;

	public float 击退值;

	public float 打击值;

	private float 恢复延迟 = 3f;

	public float 降落速度;

	/// <summary>
	/// Game-second countdown for flipping 偏移, so the vertical weave changes direction once per game
	/// second.
	/// </summary>
	public float 计时器 = 1f;

	public float 偏移 = 1f;

	private void Start()
	{
		// The int overload of Random.Range excludes its upper bound, so each unit starts its weave
		// up or down with equal odds.
		if (UnityEngine.Random.Range(0, 2) == 1)
		{
			this.偏移 = 1f;
		}
		else
		{
			this.偏移 = -1f;
		}
		Data_战斗管理器Zd data_战斗管理器Zd = Find.Get战斗管理器();
		data_战斗管理器Zd.Obj单位集.Add(base.gameObject);
		// The first scan waits for the shared 单位检测时间点, which each spawn advances and wraps to 0
		// past 3 seconds, so units spawned together scan on different frames.
		base.InvokeRepeating("检测目标", data_战斗管理器Zd.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
		data_战斗管理器Zd.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		if (data_战斗管理器Zd.单位检测时间点 > 3f)
		{
			data_战斗管理器Zd.单位检测时间点 = 0f;
		}
		this.Data.Arm.AddEventListener("frameEvent", new ListenerDelegate<EventObject>(this.动画事件响应));
	}

	private void OnDestroy()
	{
		Find.Get战斗管理器().Obj单位集.Remove(base.gameObject);
	}

	private void Update()
	{
	}

	private void FixedUpdate()
	{
		this.检测生命值();
		this.动画();
		if (this.Data.生命值 > 0f)
		{
			this.行动();
			this.攻击();
		}
	}

	private void 动画()
	{
		// A new clip fades in only when the state string changes, and its name is the state plus a
		// number, so "stand" plays "stand0". Speed is recomputed every step with a random
		// 0.85–1.15 factor, which keeps identical units out of step.
		if (this.Data.当前动画 != this.播放动画)
		{
			this.播放动画 = this.Data.当前动画;
			int num = 0;
			if (this.播放动画 == "walk")
			{
				num = UnityEngine.Random.Range(0, 1);
			}
			this.Data.Arm.animation.FadeIn(this.播放动画 + num, -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}
		if (this.播放动画 == "attack")
		{
			this.Data.Arm.animation.timeScale = this.Data.动画速度_全局 * this.Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
		if (this.播放动画 == "stand" || this.播放动画 == "walk")
		{
			this.Data.Arm.animation.timeScale = this.Data.动画速度_全局 * this.Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
		if (this.播放动画 == "death" || this.播放动画 == "hit" || this.播放动画 == "bighit")
		{
			this.Data.Arm.animation.timeScale = this.Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
	}

	private void 检测生命值()
	{
		// Health regrows 20 per game second once 恢复延迟 has run out. 伤害响应 puts that delay back to 3,
		// so any damage pauses regeneration for 3 game seconds.
		if (this.Data.生命值 > 0f)
		{
			this.恢复延迟 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			if (this.恢复延迟 <= 0f)
			{
				this.Data.生命值 += 20f * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			}
		}
		if (this.Data.生命值 < 0f)
		{
			this.Data.生命值 = 0f;
		}
		if (this.Data.生命值 > this.Data.生命值_上限)
		{
			this.Data.生命值 = this.Data.生命值_上限;
		}
		// Dead units fall: 降落速度 grows 10 per game second and is taken from 高度 each step, stopping
		// at 0. After 1 game second dead, the fall speed is 10.
		if (this.Data.生命值 <= 0f)
		{
			this.降落速度 += 10f * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			if (this.Data.高度 > 0f)
			{
				this.Data.高度 -= this.降落速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			}
			if (this.Data.高度 < 0f)
			{
				this.Data.高度 = 0f;
			}
			// The state check makes this run once: the collider goes off and one random death clip
			// plays, and the "DEATH" frame event later destroys the object.
			if (this.Data.当前动画 != "death")
			{
				base.transform.GetComponent<Collider2D>().enabled = false;
				this.Data.当前动画 = "death";
				输出.输出_音效(this.音效_死亡[UnityEngine.Random.Range(0, this.音效_死亡.Count)]);
			}
		}
	}

	private void 行动()
	{
		// Mass and drag are reloaded from 质量 every step, with drag at half the mass (质量 4 gives
		// drag 2).
		this.Data.Data_Rig.mass = this.Data.质量;
		this.Data.Data_Rig.drag = this.Data.质量 * 0.5f;
		if (this.Data.当前动画 != "hit" && this.Data.当前动画 != "bighit")
		{
			if (this.Data.单位行动模式 == 单位属性_行动模式.前进 && this.Data.当前目标 == null && this.Data.当前动画 != "attack")
			{
				this.移动方向 = new Vector2(this.Data.前进方向, 0f).normalized;
				this.Data.当前动画 = "walk";
			}
			if (this.Data.单位行动模式 != 单位属性_行动模式.坚守 && this.Data.当前目标 != null)
			{
				// Hit-and-run: above half health with the cooldown at least half refilled, it
				// closes in on layer 11; otherwise it moves straight away on layer 9. With 攻击间隔_上限
				// at 2, it turns back once 攻击间隔 reaches 1.
				if (this.Data.生命值 > this.Data.生命值_上限 * 0.5f && this.攻击间隔 >= this.攻击间隔_上限 * 0.5f)
				{
					base.gameObject.layer = 11;
					this.移动方向 = (this.Data.当前目标.transform.position - base.transform.position).normalized;
					// Inside attack range plus the target's radius the state is left alone, and 攻击
					// later in this step sets stand or attack.
					if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) > this.攻击范围 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && this.Data.当前动画 != "attack")
					{
						this.Data.当前动画 = "walk";
					}
				}
				else
				{
					base.gameObject.layer = 9;
					this.移动方向 = -(this.Data.当前目标.transform.position - base.transform.position).normalized;
					this.Data.当前动画 = "walk";
				}
			}
			if (this.Data.单位行动模式 == 单位属性_行动模式.待命 && this.Data.当前目标 == null && this.Data.当前动画 != "attack")
			{
				if (Vector2.Distance(base.transform.position, this.Data.待命点) > 0.1f)
				{
					this.移动方向 = (this.Data.待命点 - (Vector2)base.transform.position).normalized;
					this.Data.当前动画 = "walk";
				}
				else
				{
					this.移动方向 = new Vector2(this.Data.前进方向, 0f).normalized;
					this.Data.当前动画 = "stand";
				}
			}
			// 坚守 skips the chase branch above, so it holds 待命点 even with a target, standing toward
			// 前进方向 once within 0.1 units.
			if (this.Data.单位行动模式 == 单位属性_行动模式.坚守 && this.Data.当前动画 != "attack")
			{
				if (Vector2.Distance(base.transform.position, this.Data.待命点) > 0.1f)
				{
					this.移动方向 = (this.Data.待命点 - (Vector2)base.transform.position).normalized;
					this.Data.当前动画 = "walk";
				}
				else
				{
					this.移动方向 = new Vector2(this.Data.前进方向, 0f).normalized;
					this.Data.当前动画 = "stand";
				}
			}
			if (this.Data.当前动画 == "walk")
			{
				this.计时器 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
				if (this.计时器 <= 0f)
				{
					this.计时器 = 1f;
					if (this.偏移 == 1f)
					{
						this.偏移 = -1f;
					}
					else
					{
						this.偏移 = 1f;
					}
				}
				// The 偏移 term adds a unit vertical part, so walking right pushes along (1, ±1).
				// The push is multiplied by mass and drag, and both come from 质量.
				this.Data.Data_Rig.AddForce((this.移动方向 + new Vector2(0f, this.偏移)) * this.移动速度 * this.Data.动画速度_全局 * this.Data.动画速度_移动 * this.Data.Data_Rig.mass * this.Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
			}
			if (this.Data.当前动画 == "stand" || this.Data.当前动画 == "walk")
			{
				if (this.移动方向.x > 0f)
				{
					this.Data.Arm.armature.flipX = false;
					this.Data.显示方向 = 1f;
				}
				else
				{
					this.Data.Arm.armature.flipX = true;
					this.Data.显示方向 = 1f;
					this.Data.显示方向 = -1f;
				}
			}
			if (this.Data.当前目标 != null && this.Data.当前动画 == "attack")
			{
				if (this.Data.当前目标.transform.position.x > base.transform.position.x)
				{
					this.Data.Arm.armature.flipX = false;
					this.Data.显示方向 = 1f;
				}
				else
				{
					this.Data.Arm.armature.flipX = true;
					this.Data.显示方向 = -1f;
				}
			}
		}
	}

	private void 攻击()
	{
		if (this.Data.当前目标 != null && this.Data.当前动画 != "hit" && this.Data.当前动画 != "bighit")
		{
			// A target that fails 目标判断 is dropped, and a fresh scan runs at once instead of
			// waiting for the next scheduled one.
			if (!this.目标判断(this.Data.当前目标.GetComponent<Data_单位主属性Dw>()))
			{
				this.Data.当前目标 = null;
				this.检测目标();
			}
			else
			{
				// Aim starts one unit ahead along 显示方向, the same point the projectile spawns from
				// in 动画事件响应.
				this.攻击方向 = ((Vector2)this.Data.当前目标.transform.position - new Vector2(base.transform.position.x + this.Data.显示方向 * 1f, base.transform.position.y)).normalized;
				this.目标位置 = this.Data.当前目标.transform.position;
				this.目标高度 = this.Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
				if (this.攻击间隔 < this.攻击间隔_上限)
				{
					this.攻击间隔 += this.Data.动画速度_全局 * this.Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
				}
				// Reach is 攻击范围 plus the target's radius, so range 5 and radius 1 allow attacks
				// from 6 units.
				if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) <= this.攻击范围 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
				{
					if (this.攻击间隔 >= this.攻击间隔_上限)
					{
						if (this.Data.当前动画 != "attack")
						{
							this.Data.当前动画 = "attack";
						}
					}
					else
					{
						if (this.Data.当前动画 != "stand" && this.Data.当前动画 != "attack")
						{
							this.Data.当前动画 = "stand";
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Every passing unit overwrites 当前目标, and later units are judged against that new choice, so
	/// the loop keeps a running best pick in list order.
	/// </summary>
	private void 检测目标()
	{
		List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
		for (int i = 0; i < obj单位集.Count; i++)
		{
			Data_单位主属性Dw component = obj单位集[i].GetComponent<Data_单位主属性Dw>();
			if (this.目标判断(component))
			{
				this.Data.当前目标 = obj单位集[i];
			}
		}
	}

	/// <summary>
	/// Rejects the dead, its own side unless 状态_迷惑 is above 0, itself, collision types other than
	/// ground, floating or flying, and anything beyond 视野 plus the candidate's radius. Against
	/// another current target, a non-anti-air candidate never replaces an anti-air one, while an
	/// anti-air candidate always replaces a non-anti-air one. Between equals, the current target
	/// stays if it is within both radii plus 1. Otherwise a candidate within that distance wins;
	/// failing that, the smaller distance minus 嘲讽范围 wins. A current target at 8 with taunt 0 loses
	/// to a candidate at 10 with taunt 3, which scores 7.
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
		if ((data.阵营 == this.Data.阵营 && this.Data.状态_迷惑 <= 0f) || data == this.Data)
		{
			return false;
		}
		result = true;
		if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
		{
			result = true;
		}
		else
		{
			return false;
		}
		if (Vector2.Distance(base.transform.position, data.transform.position) < this.Data.视野 + data.x碰撞体积)
		{
			result = true;
			if (this.Data.当前目标 == null)
			{
				result = true;
			}
			else
			{
				Data_单位主属性Dw component = this.Data.当前目标.GetComponent<Data_单位主属性Dw>();
				if (data.gameObject != this.Data.当前目标)
				{
					if (!data.类型_防空单位 && component.类型_防空单位)
					{
						return false;
					}
					if (data.类型_防空单位 == component.类型_防空单位)
					{
						if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) <= this.Data.x碰撞体积 + component.x碰撞体积 + 1f)
						{
							return false;
						}
						if (Vector2.Distance(base.transform.position, data.transform.position) <= this.Data.x碰撞体积 + data.x碰撞体积 + 1f)
						{
							result = true;
						}
						else
						{
							if (Vector2.Distance(base.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) - this.Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
							{
								result = true;
							}
							else
							{
								result = false;
							}
						}
					}
				}
			}
		}
		else
		{
			result = false;
		}
		return result;
	}

	private void 伤害响应(object[] A)
	{
		this.恢复延迟 = 3f;
	}

	private void 打击响应(float A)
	{
	}

	private void 动画事件响应(string type, EventObject obj)
	{
		if (obj.name == "ATTACK")
		{
			输出.输出_音效(this.音效_射击[UnityEngine.Random.Range(0, this.音效_射击.Count)]);
			this.攻击间隔 = 0f;
			// The cooldown resets only here, so its refill in 攻击 starts when the shot actually
			// leaves.
			Data_投射物主属性Tsw component = UnityEngine.Object.Instantiate(this.物体_子弹, new Vector2(base.transform.position.x + this.Data.显示方向 * 1f, base.transform.position.y), Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();
			component.攻击力 = this.攻击力 * this.Data.状态_攻击倍率;
			component.破甲攻击力 = this.破甲攻击力 * this.Data.状态_攻击倍率;
			component.攻击物理类型 = this.攻击物理类型;
			component.攻击武器类型 = this.攻击武器类型;
			component.击退值 = this.击退值;
			component.打击值 = this.打击值;
			component.移动方向 = this.攻击方向;
			component.移动速度 = 16f;
			component.生命周期 = 0.25f;
			component.生命值_上限 = 1f;
			component.生命值 = 3f;
			component.阵营 = this.Data.阵营;
			component.高度 = 0f + this.Data.高度;
			component.高度方向 = (new Vector2(this.目标位置.x, this.目标位置.y + this.目标高度) - new Vector2(component.transform.position.x, component.transform.position.y + component.高度)).normalized;
			// Vertical speed is the height gap over flight time (distance / speed), so the shot
			// meets the target's height on arrival. From height 4 to a grounded target 8 units off
			// at speed 16, the time is 0.5, giving -8.
			component.高度速度 = (this.目标高度 - component.高度) / (Vector2.Distance(component.transform.position, this.目标位置) / component.移动速度);
		}
		if (obj.name == "ATTACK_END")
		{
			this.Data.当前动画 = "stand";
		}
		if (obj.name == "HIT_END")
		{
			this.Data.当前动画 = "stand";
		}
		if (obj.name == "DEATH")
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
