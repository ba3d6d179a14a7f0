/*
 * A combat unit with three attacks: a melee hit with splash damage, a horizontal flying-punch
 * projectile, and an arcing fireball. The string Data.当前动画 is the state machine. 行动 and 攻击 choose
 * it each physics step, 动画 plays it, and animation frame events deal damage, spawn projectiles and
 * return to "stand". Targets come from a staggered repeating scan of the battle manager's shared
 * unit list, and 攻击 rescans immediately when the current target stops qualifying. Each attack has
 * its own cooldown counter that fills over time and is reset by that attack's frame event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class AI_斩草者720僵尸机器人Zczjqr : MonoBehaviour
{
	public Data_单位主属性Dw Data;

	public GameObject 子弹_飞拳;

	public GameObject 子弹_火球;

	public string 播放动画;

	public float 移动速度;

	public Vector2 移动方向;

	public Vector2 目标位置;

	public Vector2 攻击方向;

	public float 目标高度;

	public 攻击类型_武器类型 攻击武器类型;

	public 攻击类型_物理类型 攻击物理类型;

	public float 攻击力;

	public float 破甲攻击力;

	/// <summary>
	/// Each 攻击间隔 value counts up toward its _上限 in 攻击. The attack may start only once the counter
	/// reaches the cap, and its frame event sets it back to 0.
	/// </summary>
	public float 攻击间隔近战_上限;

	public float 攻击间隔近战;

	public float 攻击范围近战;

	public float 攻击间隔飞拳_上限;

	public float 攻击间隔飞拳;

	public float 攻击范围飞拳;

	public float 攻击间隔火球_上限;

	public float 攻击间隔火球;

	public float 攻击范围火球;

	public float 击退值;

	public float 打击值;

	private void Start()
	{
		Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();
		战斗管理器.Obj单位集.Add(base.gameObject);
		// The first delay is taken from a shared counter that each spawn advances by one scaled
		// frame and wraps to 0 past 3. This spreads the units' scans over time.
		base.InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
		战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		if (战斗管理器.单位检测时间点 > 3f)
		{
			战斗管理器.单位检测时间点 = 0f;
		}
		this.Data.Arm.AddEventListener("frameEvent", new DragonBones.ListenerDelegate<DragonBones.EventObject>(this.动画事件响应));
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
		if (this.Data.当前动画 != this.播放动画)
		{
			this.播放动画 = this.Data.当前动画;
			int num = 0;
			string text = this.播放动画;
			if (text == "walk")
			{
				num = UnityEngine.Random.Range(0, 1);
			}
			// Integer Random.Range excludes the maximum, so num is always 0 and clip names become
			// "walk0", "stand0" and so on.
			this.Data.Arm.animation.FadeIn(this.播放动画 + num.ToString(), -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
		}
		// Attack clips scale with the attack speed, movement clips with the move speed, and death
		// or hit clips with the global speed only. Each gets ±15% random jitter every step.
		if (this.播放动画 == "attack_jz" || this.播放动画 == "attack_qt" || this.播放动画 == "attack_hq" || this.播放动画 == "attack_bd" || this.播放动画 == "attack_zh")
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
		if (this.Data.生命值 < 0f)
		{
			this.Data.生命值 = 0f;
		}
		if (this.Data.生命值 > this.Data.生命值_上限)
		{
			this.Data.生命值 = this.Data.生命值_上限;
		}
		if (this.Data.生命值 <= 0f && this.Data.当前动画 != "death")
		{
			base.transform.GetComponent<Collider2D>().enabled = false;
			this.Data.当前动画 = "death";
		}
	}

	private void 行动()
	{
		this.Data.Data_Rig.mass = this.Data.质量;
		this.Data.Data_Rig.drag = this.Data.质量 * 0.5f;
		if (this.Data.当前动画 != "hit" && this.Data.当前动画 != "bighit")
		{
			// With no target, 前进 mode walks straight along 前进方向. Any in-progress attack animation
			// blocks these state changes so the attack finishes.
			if (this.Data.单位行动模式 == 单位属性_行动模式.前进 && this.Data.当前目标 == null && this.Data.当前动画 != "attack_jz" && this.Data.当前动画 != "attack_hq" && this.Data.当前动画 != "attack_qt" && this.Data.当前动画 != "attack_bd" && this.Data.当前动画 != "attack_zh")
			{
				this.移动方向 = new Vector2(this.Data.前进方向, 0f).normalized;
				this.Data.当前动画 = "walk";
			}
			// In every mode except 坚守, a target pulls the unit toward it, and it keeps walking
			// only while beyond melee reach plus the target's size.
			if (this.Data.单位行动模式 != 单位属性_行动模式.坚守 && this.Data.当前目标 != null)
			{
				this.移动方向 = (this.Data.当前目标.transform.position - base.transform.position).normalized;
				if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) > this.攻击范围近战 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && this.Data.当前动画 != "attack_jz" && this.Data.当前动画 != "attack_hq" && this.Data.当前动画 != "attack_qt" && this.Data.当前动画 != "attack_bd" && this.Data.当前动画 != "attack_zh")
				{
					this.Data.当前动画 = "walk";
				}
			}
			if (this.Data.单位行动模式 == 单位属性_行动模式.待命 && this.Data.当前目标 == null && this.Data.当前动画 != "attack_jz" && this.Data.当前动画 != "attack_hq" && this.Data.当前动画 != "attack_qt" && this.Data.当前动画 != "attack_bd" && this.Data.当前动画 != "attack_zh")
			{
				// A 0.1 tolerance stops the unit from jittering around 待命点. Once there, it stands
				// facing 前进方向.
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
			// 坚守 always returns to 待命点 whether or not there is a target, so this unit attacks only
			// what comes within range of that point.
			if (this.Data.单位行动模式 == 单位属性_行动模式.坚守 && this.Data.当前动画 != "attack_jz" && this.Data.当前动画 != "attack_hq" && this.Data.当前动画 != "attack_qt" && this.Data.当前动画 != "attack_bd" && this.Data.当前动画 != "attack_zh")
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
				// The push is multiplied by mass and by drag, which 行动 derives as 0.5 × 质量. This
				// makes the force grow with the inertia and damping set just above.
				this.Data.Data_Rig.AddForce(this.移动方向 * this.移动速度 * this.Data.动画速度_全局 * this.Data.动画速度_移动 * this.Data.Data_Rig.mass * this.Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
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
			// Facing the target overrides the movement facing set above, but only while no attack
			// animation is playing, so an attack keeps its direction.
			if (this.Data.当前目标 != null && this.Data.当前动画 != "attack_jz" && this.Data.当前动画 != "attack_hq" && this.Data.当前动画 != "attack_qt" && this.Data.当前动画 != "attack_bd" && this.Data.当前动画 != "attack_zh")
			{
				if (this.Data.当前目标.transform.position.x > base.transform.position.x)
				{
					this.Data.Arm.armature.flipX = false;
					this.Data.显示方向 = 1f;
					return;
				}
				this.Data.Arm.armature.flipX = true;
				this.Data.显示方向 = -1f;
			}
		}
	}

	private void 攻击()
	{
		if (this.攻击间隔近战 < this.攻击间隔近战_上限)
		{
			// The counters advance by scaled time multiplied by the global and attack animation
			// speeds, so faster attack animations also shorten cooldowns.
			this.攻击间隔近战 += this.Data.动画速度_全局 * this.Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		}
		if (this.攻击间隔飞拳 < this.攻击间隔飞拳_上限)
		{
			this.攻击间隔飞拳 += this.Data.动画速度_全局 * this.Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		}
		if (this.攻击间隔火球 < this.攻击间隔火球_上限)
		{
			this.攻击间隔火球 += this.Data.动画速度_全局 * this.Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		}
		if (this.Data.当前目标 != null && this.Data.当前动画 != "hit" && this.Data.当前动画 != "bighit")
		{
			// The target is re-validated every step. Once it dies, moves out of 视野, or is
			// displaced by a closer or taunting unit, the target is cleared and the unit rescans
			// at once.
			if (!this.目标判断(this.Data.当前目标.GetComponent<Data_单位主属性Dw>()))
			{
				this.Data.当前目标 = null;
				this.检测目标();
				return;
			}
			// Aim is taken from a point one unit ahead in the facing direction. At (0,0) facing
			// right with a target at (4,3), this gives (3,3) normalized ≈ (0.707, 0.707).
			this.攻击方向 = ((Vector2)this.Data.当前目标.transform.position - new Vector2(base.transform.position.x + this.Data.显示方向 * 1f, base.transform.position.y)).normalized;
			this.目标位置 = this.Data.当前目标.transform.position;
			this.目标高度 = this.Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
			// Melee is checked first, so when it is ready it takes priority over both ranged
			// attacks. Flying targets are excluded here but can still draw the fireball or punch.
			if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) <= this.攻击范围近战 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && this.Data.当前目标.GetComponent<Data_单位主属性Dw>().单位碰撞类型 != 单位属性_碰撞类型.飞行)
			{
				if (this.攻击间隔近战 >= this.攻击间隔近战_上限)
				{
					if (this.Data.当前动画 != "attack_jz" && this.Data.当前动画 != "attack_hq" && this.Data.当前动画 != "attack_qt" && this.Data.当前动画 != "attack_bd" && this.Data.当前动画 != "attack_zh")
					{
						this.Data.当前动画 = "attack_jz";
					}
				}
				else if (this.Data.当前动画 != "stand" && this.Data.当前动画 != "attack_jz" && this.Data.当前动画 != "attack_hq" && this.Data.当前动画 != "attack_qt" && this.Data.当前动画 != "attack_bd" && this.Data.当前动画 != "attack_zh")
				{
					this.Data.当前动画 = "stand";
				}
			}
			// The fireball is checked before the flying punch. Once "attack_hq" is set, the punch
			// check fails, so the fireball wins when both are ready.
			if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) <= this.攻击范围火球 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && this.攻击间隔火球 >= this.攻击间隔火球_上限 && this.Data.当前动画 != "attack_jz" && this.Data.当前动画 != "attack_hq" && this.Data.当前动画 != "attack_qt" && this.Data.当前动画 != "attack_bd" && this.Data.当前动画 != "attack_zh")
			{
				this.Data.当前动画 = "attack_hq";
			}
			if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) <= this.攻击范围飞拳 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && this.攻击间隔飞拳 >= this.攻击间隔飞拳_上限 && this.Data.当前动画 != "attack_jz" && this.Data.当前动画 != "attack_hq" && this.Data.当前动画 != "attack_qt" && this.Data.当前动画 != "attack_bd" && this.Data.当前动画 != "attack_zh")
			{
				this.Data.当前动画 = "attack_qt";
			}
		}
	}

	/// <summary>
	/// Every accepted unit overwrites 当前目标, and later candidates are compared against that newest
	/// choice. The final target is therefore the last unit in list order to pass 目标判断.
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
	/// Same rules as 目标判断 except that flying units are rejected.
	/// </summary>
	private bool 目标判断_地面(Data_单位主属性Dw data)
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
		if ((data.阵营 != this.Data.阵营 || this.Data.状态_迷惑 > 0f) && data != this.Data)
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
		if (Vector2.Distance(base.transform.position, data.transform.position) < this.Data.视野 + data.x碰撞体积)
		{
			result = true;
			if (this.Data.当前目标 == null)
			{
				result = true;
			}
			else if (data.gameObject != this.Data.当前目标)
			{
				if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) > this.Data.x碰撞体积 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
				{
					if (Vector2.Distance(base.transform.position, data.transform.position) <= this.Data.x碰撞体积 + data.x碰撞体积 + 1f)
					{
						result = true;
					}
					else if (Vector2.Distance(base.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) - this.Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
					{
						result = true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}
		return result;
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
		if ((data.阵营 != this.Data.阵营 || this.Data.状态_迷惑 > 0f) && data != this.Data)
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
		if (Vector2.Distance(base.transform.position, data.transform.position) < this.Data.视野 + data.x碰撞体积)
		{
			result = true;
			if (this.Data.当前目标 == null)
			{
				result = true;
			}
			else if (data.gameObject != this.Data.当前目标)
			{
				// A current target in contact, within both sizes plus 1, is never dropped for
				// another. Otherwise, a candidate wins if it is in contact or if its distance
				// minus its 嘲讽范围 is smaller. For example, a candidate 8 away with 嘲讽范围 5 (score 3)
				// beats a target 6 away with none (score 6).
				if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) > this.Data.x碰撞体积 + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
				{
					if (Vector2.Distance(base.transform.position, data.transform.position) <= this.Data.x碰撞体积 + data.x碰撞体积 + 1f)
					{
						result = true;
					}
					else if (Vector2.Distance(base.transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) - this.Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
					{
						result = true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}
		return result;
	}

	private bool 目标判断_范围(Data_单位主属性Dw data)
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
		if ((data.阵营 != this.Data.阵营 || this.Data.状态_迷惑 > 0f) && data != this.Data)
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
		// Splash victims are measured from the current target, not from this unit, within 3 plus
		// this unit's size. 当前目标 must therefore be non-null when this is called.
		return Vector2.Distance(this.Data.当前目标.transform.position, data.transform.position) < 3f + this.Data.x碰撞体积 && result;
	}

	private void 伤害响应(object[] A)
	{
	}

	private void 打击响应(float A)
	{
	}

	private void 动画事件响应(string type, DragonBones.EventObject obj)
	{
		if (obj.name == "ATTACK_JZ")
		{
			this.攻击间隔近战 = 0f;
			if (this.Data.当前目标 != null && this.Data.生命值 > 0f)
			{
				// The hit check allows 25% extra melee reach, so a unit with range 2 hits a target
				// of size 0.5 up to 3.0 away.
				if (Vector2.Distance(base.transform.position, this.Data.当前目标.transform.position) < this.攻击范围近战 * 1.25f + this.Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && this.目标判断(this.Data.当前目标.GetComponent<Data_单位主属性Dw>()))
				{
					输出.输出_伤害(this.Data.当前目标, base.gameObject, this.攻击力 * this.Data.状态_攻击倍率, this.破甲攻击力 * this.Data.状态_攻击倍率, this.攻击物理类型, this.攻击武器类型);
					// One random roll, d in 0.25–4, scales knockback and 打击值 together so the two
					// stay proportional.
					float d = UnityEngine.Random.Range(0.25f, 4f);
					输出.输出_击退(this.Data.当前目标, (this.Data.当前目标.transform.position - base.transform.position).normalized, this.击退值 * d);
					输出.输出_状态(this.Data.当前目标, "受伤", 0.2f);
					输出.输出_音效(this.音效_近战[UnityEngine.Random.Range(0, this.音效_近战.Count)]);
					this.Data.当前目标.SendMessage("打击响应", this.打击值 * d);
				}
				// The splash runs even when the main hit misses. Every other qualifying unit near
				// the target takes 0.4× damage, 0.75× knockback and half the 打击值, each with its
				// own random roll.
				List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
				for (int i = 0; i < obj单位集.Count; i++)
				{
					Data_单位主属性Dw component = obj单位集[i].GetComponent<Data_单位主属性Dw>();
					if (this.目标判断_范围(component) && component.gameObject != this.Data.当前目标)
					{
						输出.输出_伤害(obj单位集[i], base.gameObject, this.攻击力 * this.Data.状态_攻击倍率 * 0.4f, this.破甲攻击力 * this.Data.状态_攻击倍率 * 0.4f, this.攻击物理类型, this.攻击武器类型);
						float num = UnityEngine.Random.Range(0.25f, 4f);
						输出.输出_击退(obj单位集[i], (obj单位集[i].transform.position - base.transform.position).normalized, this.击退值 * 0.75f * num);
						输出.输出_状态(obj单位集[i], "受伤", 0.2f);
						obj单位集[i].SendMessage("打击响应", this.打击值 * 0.5f * num);
					}
				}
			}
		}
		if (obj.name == "ATTACK_QT")
		{
			输出.输出_音效(this.音效_射击_飞拳[UnityEngine.Random.Range(0, this.音效_射击_飞拳.Count)]);
			this.攻击间隔飞拳 = 0f;
			// The punch spawns 1.5 ahead and flies horizontally along 前进方向 rather than 攻击方向, at
			// 0.75× damage, speed 15, for 2 seconds. The target is passed along when present.
			Data_投射物主属性Tsw component2 = UnityEngine.Object.Instantiate(this.子弹_飞拳, new Vector2(base.transform.position.x + this.Data.显示方向 * 1.5f, base.transform.position.y), Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();
			component2.攻击力 = this.攻击力 * 0.75f * this.Data.状态_攻击倍率;
			component2.破甲攻击力 = this.破甲攻击力 * 0.75f * this.Data.状态_攻击倍率;
			component2.攻击物理类型 = this.攻击物理类型;
			component2.攻击武器类型 = 攻击类型_武器类型.投射物;
			component2.击退值 = this.击退值;
			component2.打击值 = this.打击值;
			component2.移动方向 = new Vector2(this.Data.前进方向, 0f);
			component2.移动速度 = 15f;
			component2.生命周期 = 2f;
			component2.生命值_上限 = 1f;
			component2.生命值 = 1f;
			component2.阵营 = this.Data.阵营;
			component2.高度 = 6f;
			if (this.Data.当前目标 != null)
			{
				component2.目标 = this.Data.当前目标;
			}
		}
		if (obj.name == "ATTACK_HQ")
		{
			this.攻击间隔火球 = 0f;
			输出.输出_音效(this.音效_射击_火球[UnityEngine.Random.Range(0, this.音效_射击_火球.Count)]);
			// The fireball is always fire-typed and deals 3× damage. It flies along the 攻击方向
			// captured in 攻击, at speed 30, starting at height 7.
			Data_投射物主属性Tsw component3 = UnityEngine.Object.Instantiate(this.子弹_火球, new Vector2(base.transform.position.x + this.Data.显示方向 * 1f, base.transform.position.y), Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();
			component3.攻击力 = this.攻击力 * 3f * this.Data.状态_攻击倍率;
			component3.破甲攻击力 = this.破甲攻击力 * 3f * this.Data.状态_攻击倍率;
			component3.攻击物理类型 = 攻击类型_物理类型.火焰;
			component3.攻击武器类型 = 攻击类型_武器类型.投射物;
			component3.击退值 = this.击退值;
			component3.打击值 = this.打击值;
			component3.移动方向 = this.攻击方向;
			component3.移动速度 = 30f;
			component3.生命周期 = 1.5f;
			component3.生命值_上限 = 1f;
			component3.生命值 = 1f;
			component3.阵营 = this.Data.阵营;
			component3.高度 = 7f;
			component3.高度方向 = (new Vector2(this.目标位置.x, this.目标位置.y + this.目标高度) - new Vector2(component3.transform.position.x, component3.transform.position.y + component3.高度)).normalized;
			// Vertical speed is the height gap divided by flight time. At 15 units away and target
			// height 1, time is 15 / 30 = 0.5 s and speed is (1 − 7) / 0.5 = −12, so the fireball
			// reaches target height on arrival.
			component3.高度速度 = (this.目标高度 - component3.高度) / (Vector2.Distance(component3.transform.position, this.目标位置) / component3.移动速度);
		}
		// Each END event returns to "stand", which unblocks 行动 and 攻击 so they can choose the next
		// state.
		if (obj.name == "ATTACK_JZ_END")
		{
			this.Data.当前动画 = "stand";
		}
		if (obj.name == "ATTACK_QT_END")
		{
			this.Data.当前动画 = "stand";
		}
		if (obj.name == "ATTACK_HQ_END")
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

	/// <summary>
	/// Sounds are chosen with integer Random.Range(0, Count), so any clip can play, and each list
	/// must hold at least one clip before its attack fires.
	/// </summary>
	public List<AudioClip> 音效_近战 = new List<AudioClip>();

	public List<AudioClip> 音效_射击_飞拳 = new List<AudioClip>();

	public List<AudioClip> 音效_射击_火球 = new List<AudioClip>();
}
