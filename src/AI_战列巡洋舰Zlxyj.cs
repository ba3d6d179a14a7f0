/*
 * Runs one unit per physics step: FixedUpdate clamps health and handles the death fall, syncs the
 * DragonBones clip to the state string Data.当前动画, and while the unit lives runs movement and then
 * attack. It starts in the "redy" state, which blocks both until the "REDY_END" frame event
 * switches it to stand; the "REDY" event before that makes its collision type flying. Firing
 * happens directly in 攻击 once the cooldown is full, not in a frame event. Targets come from a
 * repeating scan over the battle manager's shared unit list, which Start joins and OnDestroy
 * leaves.
 */
using System;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class AI_战列巡洋舰Zlxyj : MonoBehaviour
{
	public Data_单位主属性Dw Data;

	public List<AudioClip> 音效_射击 = new List<AudioClip>();

	public List<AudioClip> 音效_死亡 = new List<AudioClip>();

	public List<AudioClip> 音效_折越 = new List<AudioClip>();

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

	public float 降落速度;

	private void Start()
	{
		Data_战斗管理器Zd data_战斗管理器Zd = Find.Get战斗管理器();
		data_战斗管理器Zd.Obj单位集.Add(base.gameObject);
		// The first scan is delayed by the shared counter, which each spawn advances and wraps to
		// 0 past 3 seconds, spreading out the scans of units spawned together.
		base.InvokeRepeating("检测目标", data_战斗管理器Zd.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
		data_战斗管理器Zd.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		if (data_战斗管理器Zd.单位检测时间点 > 3f)
		{
			data_战斗管理器Zd.单位检测时间点 = 0f;
		}
		this.Data.Arm.AddEventListener("frameEvent", new ListenerDelegate<EventObject>(this.动画事件响应));
		this.Data.当前动画 = "redy";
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
		// A clip fades in only on a state change and is named as the state plus a number, so
		// "redy" plays "redy0". Speed gets a random 0.85–1.15 factor each step.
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
		// There is no regeneration here: health is only clamped to 0..生命值_上限.
		if (this.Data.生命值 < 0f)
		{
			this.Data.生命值 = 0f;
		}
		if (this.Data.生命值 > this.Data.生命值_上限)
		{
			this.Data.生命值 = this.Data.生命值_上限;
		}
		// Dead units fall as 降落速度 grows 10 per game second and is taken from 高度 down to 0. The
		// death sound waits for the "DEATH_SY" frame event.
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
			if (this.Data.当前动画 != "death")
			{
				base.transform.GetComponent<Collider2D>().enabled = false;
				this.Data.当前动画 = "death";
			}
		}
	}

	private void 行动()
	{
		this.Data.Data_Rig.mass = this.Data.质量;
		this.Data.Data_Rig.drag = this.Data.质量 * 0.5f;
		// While "redy" or a hit reaction plays, nothing here steers or pushes the unit.
		if (this.Data.当前动画 != "hit" && this.Data.当前动画 != "bighit" && this.Data.当前动画 != "redy")
		{
			if (this.Data.单位行动模式 == 单位属性_行动模式.前进 && this.Data.当前目标 == null)
			{
				this.移动方向 = new Vector2(this.Data.前进方向, 0f).normalized;
				this.Data.当前动画 = "walk";
			}
			if (this.Data.单位行动模式 != 单位属性_行动模式.坚守 && this.Data.当前目标 != null)
			{
				this.移动方向 = (this.Data.当前目标.transform.position - base.transform.position).normalized;
				// It walks until within half of 攻击范围 plus the target's radius, which is closer
				// than its firing reach; inside that distance it leaves the state for 攻击 to set.
				// With range 10 and radius 1, it stops pushing at 6 units but can fire from 11.
				if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) > this.攻击范围 * 0.5f + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
				{
					this.Data.当前动画 = "walk";
				}
			}
			if (this.Data.单位行动模式 == 单位属性_行动模式.待命 && this.Data.当前目标 == null && this.Data.当前动画 != "attack" && this.Data.当前动画 != "redy")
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
			// 坚守 skips the chase branch, so it holds 待命点 even with a target, facing 前进方向 once
			// within 0.1 units.
			if (this.Data.单位行动模式 == 单位属性_行动模式.坚守 && this.Data.当前动画 != "attack" && this.Data.当前动画 != "redy")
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
				// The push is multiplied by mass and drag, both from 质量, and has no vertical
				// weave.
				this.Data.Data_Rig.AddForce(this.移动方向 * this.移动速度 * this.Data.动画速度_全局 * this.Data.动画速度_移动 * this.Data.Data_Rig.mass * this.Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
			}
			if (this.Data.当前动画 == "stand" || this.Data.当前动画 == "walk" || this.Data.当前动画 == "redy")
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
			// While attacking, facing follows the target's side instead of the move direction.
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
		if (this.Data.当前目标 != null && this.Data.当前动画 != "hit" && this.Data.当前动画 != "bighit" && this.Data.当前动画 != "redy")
		{
			if (!this.目标判断(this.Data.当前目标.GetComponent<Data_单位主属性Dw>()))
			{
				this.Data.当前目标 = null;
				this.检测目标();
			}
			else
			{
				// 攻击方向 is stored, but the shot below aims from its own spawn point.
				this.攻击方向 = ((Vector2)this.Data.当前目标.transform.position - new Vector2(base.transform.position.x + this.Data.显示方向 * 1f, base.transform.position.y)).normalized;
				this.目标位置 = this.Data.当前目标.transform.position;
				this.目标高度 = this.Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
				if (this.攻击间隔 < this.攻击间隔_上限)
				{
					this.攻击间隔 += this.Data.动画速度_全局 * this.Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
				}
				if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) <= this.攻击范围 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
				{
					if (this.攻击间隔 >= this.攻击间隔_上限)
					{
						// Firing happens in the step the cooldown fills: the state becomes attack,
						// the cooldown resets, and the shot spawns at an integer x offset of -2 to
						// 1 from the body, because the int Random.Range excludes 2.
						this.Data.当前动画 = "attack";
						输出.输出_音效(this.音效_射击[UnityEngine.Random.Range(0, this.音效_射击.Count)]);
						this.攻击间隔 = 0f;
						Data_投射物主属性Tsw component = UnityEngine.Object.Instantiate(this.物体_子弹, new Vector2(base.transform.position.x + UnityEngine.Random.Range(-2, 2), base.transform.position.y), Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();
						component.攻击力 = this.攻击力 * this.Data.状态_攻击倍率;
						component.破甲攻击力 = this.破甲攻击力 * this.Data.状态_攻击倍率;
						component.攻击物理类型 = this.攻击物理类型;
						component.攻击武器类型 = this.攻击武器类型;
						component.击退值 = this.击退值;
						component.打击值 = this.打击值;
						component.移动速度 = 30f;
						component.生命周期 = 0.5f;
						component.生命值_上限 = 1f;
						component.生命值 = 1f;
						component.阵营 = this.Data.阵营;
						component.高度 = this.Data.高度;
						component.移动方向 = ((Vector2)this.Data.当前目标.transform.position - new Vector2(component.transform.position.x, component.transform.position.y)).normalized;
						component.高度方向 = (new Vector2(this.目标位置.x, this.目标位置.y + this.目标高度) - new Vector2(component.transform.position.x, component.transform.position.y + component.高度)).normalized;
						// Vertical speed is the height gap over flight time (distance / 30). From
						// height 6 to a grounded target 15 units away, the time is 0.5 and the
						// speed is -12.
						component.高度速度 = (this.目标高度 - component.高度) / (Vector2.Distance(component.transform.position, this.目标位置) / component.移动速度);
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
	/// Each passing unit overwrites 当前目标, and later ones are judged against it, giving a running
	/// best pick in list order.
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
	/// Accepts only living units of other sides (any side while 状态_迷惑 is above 0), not itself, with
	/// ground, floating or flying collision, within 视野 plus their radius. Against another current
	/// target, it keeps that target if it is within both radii plus 1, takes a candidate within
	/// that distance, and otherwise prefers the smaller distance minus 嘲讽范围; 类型_防空单位 plays no part.
	/// With radii 1 and 1, no other candidate replaces a target 3 units off.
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
				if (data.gameObject != this.Data.当前目标)
				{
					if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) <= this.Data.x碰撞体积 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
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
		else
		{
			return false;
		}
		return result;
	}

	private void 伤害响应(object[] A)
	{
	}

	private void 打击响应(float A)
	{
	}

	/// <summary>
	/// The frame events drive the life cycle: "REDY_END" and "ATTACK_END" return to stand,
	/// "DEATH_SY" plays a random death clip, and "DEATH" destroys the object, whose OnDestroy
	/// leaves the unit list.
	/// </summary>
	private void 动画事件响应(string type, EventObject obj)
	{
		if (obj.name == "REDY")
		{
			this.Data.单位碰撞类型 = 单位属性_碰撞类型.飞行;
		}
		if (obj.name == "ATTACK_END")
		{
			this.Data.当前动画 = "stand";
		}
		if (obj.name == "REDY_END")
		{
			this.Data.当前动画 = "stand";
		}
		if (obj.name == "DEATH")
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (obj.name == "DEATH_SY")
		{
			输出.输出_音效(this.音效_死亡[UnityEngine.Random.Range(0, this.音效_死亡.Count)]);
		}
	}
}
