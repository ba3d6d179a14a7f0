using System;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

/// <summary>
/// Drives a flying unit: weaves up and down while walking, backs off when below half health or
/// while its attack is charging, regenerates after three seconds without damage, and fires a
/// projectile on the ATTACK animation frame.
/// </summary>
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

	public float 计时器 = 1f;

	public float 偏移 = 1f;

	private void Start()
	{
		// Random.Range with int arguments excludes the upper bound, so this is a coin flip between
		// 0 and 1 that picks the starting weave side.
		bool flag = UnityEngine.Random.Range(0, 2) == 1;
		if (flag)
		{
			this.偏移 = 1f;
		}
		else
		{
			this.偏移 = -1f;
		}
		Data_战斗管理器Zd data_战斗管理器Zd = Find.Get战斗管理器();
		data_战斗管理器Zd.Obj单位集.Add(base.gameObject);
		// Each new unit's target scan starts at a different offset, so units spread their scans
		// across frames instead of all scanning together; the shared offset wraps back to 0 once
		// it passes 3 seconds.
		base.InvokeRepeating("检测目标", data_战斗管理器Zd.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
		data_战斗管理器Zd.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		bool flag2 = data_战斗管理器Zd.单位检测时间点 > 3f;
		if (flag2)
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
		bool flag = this.Data.生命值 > 0f;
		if (flag)
		{
			this.行动();
			this.攻击();
		}
	}

	private void 动画()
	{
		bool flag = this.Data.当前动画 != this.播放动画;
		if (flag)
		{
			this.播放动画 = this.Data.当前动画;
			int num = 0;
			string a = this.播放动画;
			bool flag2 = a == "walk";
			if (flag2)
			{
				// Random.Range(0, 1) on ints always returns 0, so the clip requested is always
				// "walk0"; every other state requests its name with "0" appended as well.
				num = UnityEngine.Random.Range(0, 1);
			}
			this.Data.Arm.animation.FadeIn(this.播放动画 + num, -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}
		bool flag3 = this.播放动画 == "attack";
		if (flag3)
		{
			// Playback speed gets a random ±15% jitter on every physics step, not only when the
			// clip changes.
			this.Data.Arm.animation.timeScale = this.Data.动画速度_全局 * this.Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
		bool flag4 = this.播放动画 == "stand" || this.播放动画 == "walk";
		if (flag4)
		{
			this.Data.Arm.animation.timeScale = this.Data.动画速度_全局 * this.Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
		bool flag5 = this.播放动画 == "death" || this.播放动画 == "hit" || this.播放动画 == "bighit";
		if (flag5)
		{
			this.Data.Arm.animation.timeScale = this.Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
	}

	private void 检测生命值()
	{
		bool flag = this.Data.生命值 > 0f;
		if (flag)
		{
			// The regen delay counts down only while alive; 伤害响应 puts it back to 3, so healing
			// starts three game-seconds after the last hit and then adds 20 per game-second, up to
			// 生命值_上限.
			this.恢复延迟 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			bool flag2 = this.恢复延迟 <= 0f;
			if (flag2)
			{
				this.Data.生命值 += 20f * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			}
		}
		bool flag3 = this.Data.生命值 < 0f;
		if (flag3)
		{
			this.Data.生命值 = 0f;
		}
		bool flag4 = this.Data.生命值 > this.Data.生命值_上限;
		if (flag4)
		{
			this.Data.生命值 = this.Data.生命值_上限;
		}
		bool flag5 = this.Data.生命值 <= 0f;
		if (flag5)
		{
			// The fall speed grows by 10 per game-second, so height drops faster and faster until
			// it is clamped at 0.
			this.降落速度 += 10f * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			bool flag6 = this.Data.高度 > 0f;
			if (flag6)
			{
				this.Data.高度 -= this.降落速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			}
			bool flag7 = this.Data.高度 < 0f;
			if (flag7)
			{
				this.Data.高度 = 0f;
			}
			bool flag8 = this.Data.当前动画 != "death";
			if (flag8)
			{
				// The collider is turned off and the death sound played once, on the first step
				// the unit is at zero health; the "death" check keeps this from repeating.
				base.transform.GetComponent<Collider2D>().enabled = false;
				this.Data.当前动画 = "death";
				输出.输出_音效(this.音效_死亡[UnityEngine.Random.Range(0, this.音效_死亡.Count)]);
			}
		}
	}

	private void 行动()
	{
		this.Data.Data_Rig.mass = this.Data.质量;
		// Drag is tied to mass here, and the walk force below is multiplied by both, so a change
		// to 质量 changes acceleration and speed cap together.
		this.Data.Data_Rig.drag = this.Data.质量 * 0.5f;
		bool flag = this.Data.当前动画 != "hit" && this.Data.当前动画 != "bighit";
		if (flag)
		{
			bool flag2 = this.Data.单位行动模式 == 单位属性_行动模式.前进 && this.Data.当前目标 == null && this.Data.当前动画 != "attack";
			if (flag2)
			{
				this.移动方向 = new Vector2(this.Data.前进方向, 0f).normalized;
				this.Data.当前动画 = "walk";
			}
			bool flag3 = this.Data.单位行动模式 != 单位属性_行动模式.坚守 && this.Data.当前目标 != null;
			if (flag3)
			{
				// The unit closes in only while above half health and with its attack at least
				// half charged; otherwise it moves straight away from the target on layer 9
				// instead of 11.
				bool flag4 = this.Data.生命值 > this.Data.生命值_上限 * 0.5f && this.攻击间隔 >= this.攻击间隔_上限 * 0.5f;
				if (flag4)
				{
					base.gameObject.layer = 11;
					this.移动方向 = (this.Data.当前目标.transform.position - base.transform.position).normalized;
					bool flag5 = Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) > this.攻击范围 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && this.Data.当前动画 != "attack";
					if (flag5)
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
			bool flag6 = this.Data.单位行动模式 == 单位属性_行动模式.待命 && this.Data.当前目标 == null && this.Data.当前动画 != "attack";
			if (flag6)
			{
				bool flag7 = Vector2.Distance(base.transform.position, this.Data.待命点) > 0.1f;
				if (flag7)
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
			bool flag8 = this.Data.单位行动模式 == 单位属性_行动模式.坚守 && this.Data.当前动画 != "attack";
			if (flag8)
			{
				bool flag9 = Vector2.Distance(base.transform.position, this.Data.待命点) > 0.1f;
				if (flag9)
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
			bool flag10 = this.Data.当前动画 == "walk";
			if (flag10)
			{
				this.计时器 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
				bool flag11 = this.计时器 <= 0f;
				if (flag11)
				{
					this.计时器 = 1f;
					bool flag12 = this.偏移 == 1f;
					if (flag12)
					{
						this.偏移 = -1f;
					}
					else
					{
						this.偏移 = 1f;
					}
				}
				// Adds ±1 on the y axis to the move direction and flips it every game-second,
				// which makes the sideways weave; the force is scaled by mass × drag × deltaTime.
				this.Data.Data_Rig.AddForce((this.移动方向 + new Vector2(0f, this.偏移)) * this.移动速度 * this.Data.动画速度_全局 * this.Data.动画速度_移动 * this.Data.Data_Rig.mass * this.Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
			}
			bool flag13 = this.Data.当前动画 == "stand" || this.Data.当前动画 == "walk";
			if (flag13)
			{
				bool flag14 = this.移动方向.x > 0f;
				if (flag14)
				{
					this.Data.Arm.armature.flipX = false;
					this.Data.显示方向 = 1f;
				}
				else
				{
					this.Data.Arm.armature.flipX = true;
					this.Data.显示方向 = 1f;
					// The later assignment wins, so facing left always ends up as -1.
					this.Data.显示方向 = -1f;
				}
			}
			bool flag15 = this.Data.当前目标 != null && this.Data.当前动画 == "attack";
			if (flag15)
			{
				bool flag16 = this.Data.当前目标.transform.position.x > base.transform.position.x;
				if (flag16)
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
		bool flag = this.Data.当前目标 == null || this.Data.当前动画 == "hit" || this.Data.当前动画 == "bighit";
		if (!flag)
		{
			// A target that has died, changed side or left sight range is dropped and a new scan
			// runs right away, instead of waiting for the next repeating scan.
			bool flag2 = !this.目标判断(this.Data.当前目标.GetComponent<Data_单位主属性Dw>());
			if (flag2)
			{
				this.Data.当前目标 = null;
				this.检测目标();
			}
			else
			{
				// Aim is taken from a point 1 unit in front of the body on the facing side, which
				// is where the projectile spawns.
				this.攻击方向 = ((Vector2)this.Data.当前目标.transform.position - new Vector2(base.transform.position.x + this.Data.显示方向 * 1f, base.transform.position.y)).normalized;
				this.目标位置 = this.Data.当前目标.transform.position;
				this.目标高度 = this.Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
				bool flag3 = this.攻击间隔 < this.攻击间隔_上限;
				if (flag3)
				{
					this.攻击间隔 += this.Data.动画速度_全局 * this.Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
				}
				// Range is measured to the target's edge: attack range plus the target's x碰撞体积.
				bool flag4 = Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) <= this.攻击范围 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积;
				if (flag4)
				{
					bool flag5 = this.攻击间隔 >= this.攻击间隔_上限;
					if (flag5)
					{
						bool flag6 = this.Data.当前动画 != "attack";
						if (flag6)
						{
							this.Data.当前动画 = "attack";
						}
					}
					else
					{
						bool flag7 = this.Data.当前动画 != "stand" && this.Data.当前动画 != "attack";
						if (flag7)
						{
							this.Data.当前动画 = "stand";
						}
					}
				}
			}
		}
	}

	private void 检测目标()
	{
		List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
		// Every unit that passes 目标判断 replaces the current target in turn, so the list order
		// decides ties and 当前目标 changes during the loop.
		for (int i = 0; i < obj单位集.Count; i++)
		{
			Data_单位主属性Dw component = obj单位集[i].GetComponent<Data_单位主属性Dw>();
			bool flag = this.目标判断(component);
			if (flag)
			{
				this.Data.当前目标 = obj单位集[i];
			}
		}
	}

	private bool 目标判断(Data_单位主属性Dw data)
	{
		bool result = false;
		bool flag = data.生命值 > 0f;
		if (flag)
		{
			result = true;
		}
		else
		{
			return false;
		}
		// Units of the same side count as targets only while 状态_迷惑 is positive, and a unit never
		// picks itself.
		bool flag2 = (data.阵营 != this.Data.阵营 || this.Data.状态_迷惑 > 0f) && data != this.Data;
		if (!flag2)
		{
			return false;
		}
		result = true;
		bool flag4 = data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行;
		if (flag4)
		{
			result = true;
		}
		else
		{
			return false;
		}
		bool flag6 = Vector2.Distance(base.transform.position, data.transform.position) < this.Data.视野 + data.x碰撞体积;
		if (flag6)
		{
			result = true;
			bool flag7 = this.Data.当前目标 == null;
			if (flag7)
			{
				result = true;
			}
			else
			{
				Data_单位主属性Dw component = this.Data.当前目标.GetComponent<Data_单位主属性Dw>();
				bool flag8 = data.gameObject != this.Data.当前目标;
				if (flag8)
				{
					// Once locked on an anti-air unit, this unit will not switch to a target that
					// is not anti-air.
					bool flag9 = !data.类型_防空单位 && component.类型_防空单位;
					if (flag9)
					{
						return false;
					}
					bool flag10 = data.类型_防空单位 == component.类型_防空单位;
					if (flag10)
					{
						// Switching is blocked while the current target is within both bodies'
						// x碰撞体积 plus 1 of this unit.
						bool flag11 = Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) > this.Data.x碰撞体积 + component.x碰撞体积 + 1f;
						if (!flag11)
						{
							return false;
						}
						bool flag12 = Vector2.Distance(base.transform.position, data.transform.position) <= this.Data.x碰撞体积 + data.x碰撞体积 + 1f;
						if (flag12)
						{
							result = true;
						}
						else
						{
							// A taunt range of 嘲讽范围 counts as that much less distance; for
							// example, at 10 with taunt 4 the unit scores 6 and wins over a
							// current target at 7 with no taunt.
							bool flag13 = Vector2.Distance(base.transform.position, data.transform.position) - data.嘲讽范围 >= Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) - this.Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围;
							if (!flag13)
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
		bool flag = obj.name == "ATTACK";
		if (flag)
		{
			输出.输出_音效(this.音效_射击[UnityEngine.Random.Range(0, this.音效_射击.Count)]);
			this.攻击间隔 = 0f;
			// The ATTACK frame event is what fires a shot and resets the charge, so an attack clip
			// without that event never shoots.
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
			// Vertical speed is the height gap divided by the flight time, distance / 16; for
			// example, a gap of 2 over 8 units gives 2 / 0.5 = 4.
			component.高度速度 = (this.目标高度 - component.高度) / (Vector2.Distance(component.transform.position, this.目标位置) / component.移动速度);
		}
		bool flag2 = obj.name == "ATTACK_END";
		if (flag2)
		{
			this.Data.当前动画 = "stand";
		}
		bool flag3 = obj.name == "HIT_END";
		if (flag3)
		{
			this.Data.当前动画 = "stand";
		}
		bool flag4 = obj.name == "DEATH";
		if (flag4)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
