/*
 * Drives one unit whose hits land as timed area pulses rather than on animation events. On each
 * physics step it clamps health, plays the state's clip and steers through its Rigidbody2D. While
 * it is in the attack state with a full interval, it damages every valid unit close around it.
 * 检测目标 runs on a repeating timer: it picks 当前目标 from the battle manager's shared 单位集 list, records
 * 最近目标 and forces the attack state when an enemy is within 攻击范围. 目标判断 chooses the tracked target,
 * 目标判断_附近单位 tests reach, and 目标判断_伤害范围 decides who a pulse hits.
 */
using UnityEngine;
using DragonBones;
using System.Collections.Generic;

public class AI_幽灵椒Ylj : MonoBehaviour {

	public Data_单位主属性Dw Data;

	/// <summary>
	/// 检测目标 clears this at the start of each search and sets it to an enemy within 攻击范围 plus that
	/// enemy's 碰撞体积. While it is set, 行动 does not switch a chasing unit back to walk.
	/// </summary>
	public GameObject 最近目标;
	public string 播放动画;
	public float 移动速度;
	public Vector2 移动方向;

	public 攻击类型_武器类型 攻击武器类型;
	public 攻击类型_物理类型 攻击物理类型;
	public float 攻击力;
	public float 破甲攻击力;
	public float 攻击间隔_上限;
	/// <summary>
	/// Charges every step whether or not a target is held, and each damage pulse in 攻击 resets it to
	/// 0.
	/// </summary>
	public float 攻击间隔;
	public float 攻击范围;
	public float 击退值;
	public float 打击值;

	public List<AudioClip> 音效_近战 = new List<AudioClip>();

	void Start () {
		Data_战斗管理器Zd Main = Find.Get战斗管理器();
		Main.Obj单位集.Add(this.gameObject);
		// The shared 单位检测时间点 staggers each unit's first search, advancing by one scaled frame per
		// unit and wrapping to 0 above 3.
		InvokeRepeating("检测目标",Main.单位检测时间点,Find.Get战斗管理器().单位检测时间间隔);
		Main.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		if (Main.单位检测时间点 > 3) {
			Main.单位检测时间点 = 0;
		}
		Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
	}

	void OnDestroy() {
		Find.Get战斗管理器().Obj单位集.Remove(this.gameObject);
	}

	void Update () {
		
	}

	/// <summary>
	/// Health is checked first, so death is set before movement. 动画 still runs after death, so the
	/// death clip plays and its DEATH event can fire.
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
		// example attack0.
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
			// Clip speed is re-randomized every step within ±15% of the state's multipliers.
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
		// Disabling the collider once on entering death stops the body from blocking other units.
		if (Data.生命值 <= 0 && Data.当前动画 != "death") {
			transform.GetComponent<Collider2D>().enabled = false;
			Data.当前动画 = "death";
		}
	}

	void 行动 () {
		Data.Data_Rig.mass = Data.质量;
		Data.Data_Rig.drag = Data.质量 * 0.5f;
		if (Data.当前动画 != "hit" && Data.当前动画 != "bighit") {
			// These checks do not skip the attack state, so the movement modes can turn attack
			// back into walk or stand.
			if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null) {
				移动方向 = new Vector2(Data.前进方向,0f).normalized;
				Data.当前动画 = "walk";
			}
			if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null) {
				移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
				// Distance here is compared with 攻击范围 alone, without the target's 碰撞体积.
				if (Vector2.Distance(transform.position,Data.当前目标.transform.position) > 攻击范围 && 最近目标 == null) {
					Data.当前动画 = "walk";
				}
			}
			if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null) {
				if (Vector2.Distance(transform.position,Data.待命点) > 0.1f) {
					移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
					Data.当前动画 = "walk";
				} else {
					移动方向 = new Vector2(Data.前进方向,0f).normalized;
					Data.当前动画 = "stand";
				}
			}
			// 坚守 runs last and always returns the unit to 待命点, ignoring any target.
			if (Data.单位行动模式 == 单位属性_行动模式.坚守) {
				if (Vector2.Distance(transform.position,Data.待命点) > 0.1f) {
					移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
					Data.当前动画 = "walk";
				} else {
					移动方向 = new Vector2(Data.前进方向,0f).normalized;
					Data.当前动画 = "stand";
				}
			}
			if (Data.当前动画 == "walk" || Data.当前动画 == "attack") {
				// Force is applied during attack as well as walk, so the unit keeps pushing toward
				// its target while attacking. Scaling by mass and drag makes speed follow 移动速度
				// rather than 质量.
				Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
			}
			if (Data.当前动画 == "stand" || Data.当前动画 == "walk") {
				if (移动方向.x > 0) {
					Data.Arm.armature.flipX = false;
					Data.显示方向 = 1;
				} else {
					Data.Arm.armature.flipX = true;
					Data.显示方向 = 1;
					Data.显示方向 = -1;
				}
			}
			// While attacking, facing follows the side the target is on.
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
		// The interval charges even with no target, so a pulse can fire on the first step of
		// attack.
		if (攻击间隔 < 攻击间隔_上限) {
			攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		}
		if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit") {
			// An invalid target is dropped and a search runs at once.
			if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false) {
				Data.当前目标 = null;
				检测目标();
				return;
			}
			if (Vector2.Distance(transform.position,Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) {
				if (Data.当前动画 != "attack") {
					Data.当前动画 = "attack";
				}
			}
			// A pulse hits every registered unit that passes 目标判断_伤害范围, not just 当前目标. The
			// interval restarts once per pulse, however many units are hit.
			if (Data.当前动画 == "attack" && 攻击间隔 >= 攻击间隔_上限) {
				攻击间隔 = 0;
				List<GameObject> Obj = Find.Get战斗管理器().Obj单位集;
				for (int i =0;i< Obj.Count;i++) {
					Data_单位主属性Dw After = Obj[i].GetComponent<Data_单位主属性Dw>();
					if (目标判断_伤害范围(After)) {
						输出.输出_伤害(Obj[i],gameObject,攻击力 * Data.状态_攻击倍率,破甲攻击力 * Data.状态_攻击倍率,攻击物理类型,攻击武器类型);
						// The factor, between 0.85 and 1.25, is drawn for each victim and scales
						// both the knockback and the 打击值 sent to 打击响应. For example, 打击值 10 with a
						// factor of 1.2 sends 12.
						float 击退倍率 = Random.Range(0.85f,1.25f);
						输出.输出_击退(Obj[i],(Obj[i].transform.position - transform.position).normalized,击退值 * 击退倍率);
						输出.输出_状态(Obj[i],"受伤",0.2f);
						输出.输出_音效(音效_近战[Random.Range(0,音效_近战.Count)]);
						Obj[i].SendMessage("打击响应", 打击值 * 击退倍率);
					}
				}
			}
		}
    }

	void 检测目标 () {
		// Clearing first means 最近目标 can only name an enemy found in reach during this search.
		最近目标 = null;
		List<GameObject> Obj = Find.Get战斗管理器().Obj单位集;
		for (int i =0;i< Obj.Count;i++) {
			Data_单位主属性Dw After = Obj[i].GetComponent<Data_单位主属性Dw>();
			if (目标判断(After)) {
				// Each passing unit overwrites 当前目标, so the last one wins, and each candidate is
				// weighed against the one just chosen.
				Data.当前目标 = Obj[i];
			}
			// An enemy in reach forces attack during the search itself. Once attack is set the
			// test is skipped, so 最近目标 keeps the first unit found while not attacking. If the unit
			// is already attacking, 最近目标 stays null.
			if (Data.当前动画 != "attack" && 目标判断_附近单位(After)) {
				最近目标 = After.gameObject;
				Data.当前动画 = "attack";
			}
		}
    }

	/// <summary>
	/// Uses the same alive, hostile, not-self, ground-or-floating and 视野 tests as the melee unit. A
	/// candidate that is not 类型_远程单位 never replaces a ranged 当前目标, while a ranged candidate
	/// replaces a non-ranged one at once. Between two units of the same kind, switching follows the
	/// close-range and 嘲讽范围 distance rules.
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
				Data_单位主属性Dw Tar_Data = Data.当前目标.GetComponent<Data_单位主属性Dw>();
				if (data.gameObject != Data.当前目标) {
					if (data.类型_远程单位 == false && Tar_Data.类型_远程单位 == true) {
						return false;
					} else {
						if (data.类型_远程单位 == Tar_Data.类型_远程单位) {
							if (Vector2.Distance (transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Tar_Data.x碰撞体积 + 1) {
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
				}
			}
		} else {
			return false;
		}
		return tf;
	}

	/// <summary>
	/// Applies the same alive, hostile, not-self and ground-or-floating tests, then only requires
	/// the unit to be within 攻击范围 plus its 碰撞体积, with no comparison to the held target.
	/// </summary>
	bool 目标判断_附近单位 (Data_单位主属性Dw data) {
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
		if (Vector2.Distance (transform.position, data.transform.position) <= 攻击范围 + data.x碰撞体积) {
			tf = true;
		} else {
			return false;
		}
		return tf;
	}

	/// <summary>
	/// Pulse reach is 1 plus this unit's own 碰撞体积, independent of 攻击范围 and of the victim's size.
	/// For example, 碰撞体积 0.5 hits units closer than 1.5.
	/// </summary>
	bool 目标判断_伤害范围 (Data_单位主属性Dw data) {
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
		if (Vector2.Distance(transform.position,data.transform.position) < 1 + Data.x碰撞体积) {
			tf = true;
		} else {
			return false;
		}
		return tf;
	}

	void 伤害响应 (object[] A) {

    }

	void 打击响应 (float A) {

    }

	void 动画事件响应 (string type, EventObject obj) {
		// Only the DEATH event is handled here. Destroying the object triggers OnDestroy, which
		// removes it from 单位集.
		if (obj.name == "DEATH") {
			Destroy(gameObject);
		}
    }
}
