/*
 * Drives one melee unit on each physics step. It clamps health and enters the death state, plays
 * the clip named by the shared 当前动画 state, steers and pushes the unit through its Rigidbody2D, and
 * starts an attack once a target is in reach. 检测目标 picks targets from the battle manager's shared
 * 单位集 list; it runs on a repeating timer and also runs at once when the current target stops
 * passing 目标判断. Damage is dealt only when the DragonBones armature fires an ATTACK frame event, so
 * hit timing follows the animation, and a DEATH event destroys the object.
 */
using UnityEngine;
using DragonBones;
using System.Collections.Generic;

public class AI_小豆丁Xdd : MonoBehaviour {

	public Data_单位主属性Dw Data;

	public string 播放动画;
	public float 移动速度;
	public Vector2 移动方向;

	public 攻击类型_武器类型 攻击武器类型;
	public 攻击类型_物理类型 攻击物理类型;
	public float 攻击力;
	public float 破甲攻击力;
	public float 攻击间隔_上限;
	/// <summary>
	/// 攻击间隔 counts up toward 攻击间隔_上限. An attack may start only once it reaches the cap, and the
	/// ATTACK frame event resets it to zero.
	/// </summary>
	public float 攻击间隔;
	public float 攻击范围;
	public float 击退值;
	public float 打击值;

	public List<AudioClip> 音效_近战 = new List<AudioClip>();

	void Start () {
		Data_战斗管理器Zd Main = Find.Get战斗管理器();
		Main.Obj单位集.Add(this.gameObject);
		// Registering in 单位集 lets other units' target searches find this unit, and OnDestroy
		// removes it. The shared 单位检测时间点 is used as the first-call delay, then advanced by one
		// scaled frame and wrapped to 0 above 3. Units started one after another therefore run
		// their first searches at staggered times.
		InvokeRepeating("检测目标",Main.单位检测时间点,Find.Get战斗管理器().单位检测时间间隔);
		Main.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		if (Main.单位检测时间点 > 3) {
			Main.单位检测时间点 = 0;
		}
		// Armature frame events drive landing blows, ending attack and hit states, and removal
		// after death.
		Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
	}

	void OnDestroy() {
		Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
	}

	void Update () {
		
	}

	/// <summary>
	/// Health is checked first, so a unit killed this step enters death before it moves or attacks.
	/// 动画 still runs for dead units, so the death clip plays out.
	/// </summary>
	void FixedUpdate () {
		检测生命值 ();
		动画 ();
		if (Data.生命值 > 0) {
			行动 ();
			攻击 ();
		}
	}

	void 动画 () {
		// Only a change of 当前动画 fades in a new clip, named as the state plus a numeric suffix, for
		// example stand0. 打击响应 clears 播放动画, so a repeated hit restarts its clip.
		if (Data.当前动画 != 播放动画) {
			播放动画 = Data.当前动画;
			int 随机动画 = 0;
			switch (播放动画) {
			case "walk":
				随机动画 = Random.Range (0, 1);
				break;
			}
			Data.Arm.animation.FadeIn (播放动画 + 随机动画.ToString(), -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}
		if (播放动画 == "attack") {
			// Playback speed is re-randomized every step within ±15% of the state's multipliers,
			// so units of the same kind do not animate in lockstep.
			Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range (0.85f,1.15f);
		}
		if (播放动画 == "stand" || 播放动画 == "walk") {
			Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * Random.Range (0.85f,1.15f);
		}
		if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") {
			Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range (0.85f,1.15f);
		}
    }

	void 检测生命值 () {
		if (Data.生命值 < 0) {
			Data.生命值 = 0;
		}
		if (Data.生命值 > Data.生命值_上限) {
			Data.生命值 = Data.生命值_上限;
		}
		// The collider is disabled once, on entering death, so other bodies stop colliding with
		// the corpse while the death clip plays.
		if (Data.生命值 <= 0 && Data.当前动画 != "death") {
			transform.GetComponent<Collider2D>().enabled = false;
			Data.当前动画 = "death";
		}
	}

	void 行动 () {
		// Mass and drag are refreshed every step, so a change to 质量 takes effect at once. Drag is
		// half the mass, for example 质量 2 gives drag 1.
		Data.Data_Rig.mass = Data.质量;
		Data.Data_Rig.drag = Data.质量 * 0.5f;
		// Hit states freeze all steering and facing until a HIT_END event returns the unit to
		// stand.
		if (Data.当前动画 != "hit" && Data.当前动画 != "bighit") {
			// These mode checks run in sequence, and later ones overwrite 移动方向 and 当前动画. No branch
			// here interrupts the attack state.
			if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack") {
				移动方向 = new Vector2(Data.前进方向,0f).normalized;
				Data.当前动画 = "walk";
			}
			if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null) {
				移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
				// Reach is 攻击范围 plus the target's 碰撞体积, the same threshold 攻击 uses to switch to
				// attack, so the unit walks up to that edge.
				if (Vector2.Distance(transform.position,Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && Data.当前动画 != "attack") {
					Data.当前动画 = "walk";
				}
			}
			if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack") {
				if (Vector2.Distance(transform.position,Data.待命点) > 0.1f) {
					移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
					Data.当前动画 = "walk";
				} else {
					移动方向 = new Vector2(Data.前进方向,0f).normalized;
					Data.当前动画 = "stand";
				}
			}
			if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack") {
				if (Vector2.Distance(transform.position,Data.待命点) > 0.1f) {
					移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
					Data.当前动画 = "walk";
				} else {
					移动方向 = new Vector2(Data.前进方向,0f).normalized;
					Data.当前动画 = "stand";
				}
			}
			if (Data.当前动画 == "walk") {
				// The force is multiplied by the body's mass and drag, so the resulting speed
				// follows 移动速度 and the speed multipliers rather than 质量. It is also scaled by step
				// time and game speed.
				Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
			}
			if (Data.当前动画 == "stand" || Data.当前动画 == "walk") {
				// While standing or walking, facing follows movement, and an x of zero or less
				// faces left.
				if (移动方向.x > 0) {
					Data.Arm.armature.flipX = false;
					Data.显示方向 = 1;
				} else {
					Data.Arm.armature.flipX = true;
					Data.显示方向 = 1;
					Data.显示方向 = -1;
				}
			}
			// While attacking, facing follows the side the target is on instead of the movement
			// direction.
			if (Data.当前目标 != null && Data.当前动画 == "attack") {
				if (Data.当前目标.transform.position.x > transform.position.x) {
					Data.Arm.armature.flipX = false;
					Data.显示方向 = 1;
				} else {
					Data.Arm.armature.flipX = true;
					Data.显示方向 = -1;
				}
			}
		}
    }

	void 攻击 () {
		// A target that no longer passes 目标判断 is dropped, and a new search runs at once instead of
		// waiting for the timer.
		if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit") {
			if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false) {
				Data.当前目标 = null;
				检测目标();
				return;
			}
			// The interval charges only while a target is held, scaled in the same way as the
			// attack clip speed.
			if (攻击间隔 < 攻击间隔_上限) {
				攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			}
			// Inside reach, an attack starts only with a full interval; until then the unit waits
			// standing. Outside reach, 行动 keeps it walking.
			if (Vector2.Distance(transform.position,Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) {
				if (攻击间隔 >= 攻击间隔_上限) {
					if (Data.当前动画 != "attack") {
						Data.当前动画 = "attack";
					}
				} else {
					if (Data.当前动画 != "stand" && Data.当前动画 != "attack") {
						Data.当前动画 = "stand";
					}
				}
			}
		}
    }

	void 检测目标 () {
		// Each registered unit is tested in turn, and each one that passes overwrites 当前目标, so the
		// last passing unit wins. Because 目标判断 compares against the target already held, each
		// candidate is weighed against the one chosen just before it.
		List<GameObject> Obj = Find.Get战斗管理器().Obj单位集;
		for (int i =0;i< Obj.Count;i++) {
			Data_单位主属性Dw After = Obj[i].GetComponent<Data_单位主属性Dw>();
			if (目标判断(After)) {
				Data.当前目标 = Obj[i];
			}
		}
    }

	/// <summary>
	/// Returns false at the first rule that fails. The candidate must be alive, hostile (a unit of
	/// the same 阵营 counts only while 状态_迷惑 is above 0), not this unit, ground or floating, and
	/// within 视野 plus its 碰撞体积. To replace a different held target, the held one must be farther
	/// than both 碰撞体积 plus 1. The candidate must also be within that close range, or nearer once
	/// each unit's 嘲讽范围 is subtracted.
	/// </summary>
	bool 目标判断 (Data_单位主属性Dw data) {
		bool tf = false;
		if (data.生命值 > 0) {
			tf = true;
		} else {
			return false;
		}
		if (data.阵营 == Data.阵营 && Data.状态_迷惑 <= 0) {
			return false;
		} else {
			if (data != Data) {
				tf = true;
			} else {
				return false;
			}
		}
		if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) {
			tf = true;
		} else {
			return false;
		}
		if (Vector2.Distance(transform.position,data.transform.position) < Data.视野 + data.x碰撞体积) {
			tf = true;
			if (Data.当前目标 == null) {
				tf = true;
			} else {
				if (data.gameObject != Data.当前目标) {
					if (Vector2.Distance (transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1) {
						if (Vector2.Distance (transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1) {
							tf = true;
						} else if (Vector2.Distance (transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance (transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围) {
							tf = true;
						} else {
							return false;
						}
					} else {
						return false;
					}
				}
			}
		} else {
			return false;
		}
		return tf;
	}

	void 伤害响应 (object[] A) {

    }

	void 打击响应 (float A) {
		// With 打击抗性 10, a value of 15 gives hit and 25 gives bighit. A blow under 20 cannot turn
		// bighit into hit. Clearing 播放动画 makes 动画 restart the clip even when the state is
		// unchanged.
		if (A  >= Data.打击抗性 && Data.当前动画 != "bighit") {
			播放动画 = "";
			Data.当前动画 = "hit";
		}
		if (A >= Data.打击抗性 * 2) {
			播放动画 = "";
			Data.当前动画 = "bighit";
		}
    }

	void 动画事件响应 (string type, EventObject obj) {
		if (obj.name == "ATTACK") {
			// The interval restarts on the ATTACK frame whether or not the blow lands.
			攻击间隔 = 0;
			// The blow lands only if the target is still valid and within 1.25 times 攻击范围 plus its
			// 碰撞体积. A target that drifted slightly out of reach during the swing is still hit.
			if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(transform.position,Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 && 目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>())) {
				输出.输出_伤害(Data.当前目标,gameObject,攻击力 * Data.状态_攻击倍率,破甲攻击力 * Data.状态_攻击倍率,攻击物理类型,攻击武器类型);
				// One random factor between 0.25 and 4 scales both the knockback and the 打击值 sent
				// to the target's 打击响应. For example, 击退值 2 with a factor of 3 pushes with 6.
				float 击退倍率 = Random.Range(0.25f,4f);
				输出.输出_击退(Data.当前目标,(Data.当前目标.transform.position - transform.position).normalized,击退值 * 击退倍率);
				输出.输出_状态(Data.当前目标,"受伤",0.2f);
				输出.输出_音效(音效_近战[Random.Range(0,音效_近战.Count)]);
				Data.当前目标.SendMessage("打击响应", 打击值 * 击退倍率);
			}
		}
		// Ending either an attack clip or a hit clip returns the unit to stand, so 行动 and 攻击
		// choose the next state.
		if (obj.name == "ATTACK_END") {
			Data.当前动画 = "stand";
		}
		if (obj.name == "HIT_END") {
			Data.当前动画 = "stand";
		}
		if (obj.name == "DEATH") {
			// Destroying the object triggers OnDestroy, which removes it from 单位集.
			Destroy(gameObject);
		}
    }
}
