/*
 * Drives one melee unit: it joins the battle manager's shared unit list, polls for a target on a
 * staggered repeating timer, and on each physics step clamps Data.生命值, syncs the DragonBones clip
 * to Data.当前动画, moves the rigidbody and starts attacks. Data.当前动画 is the shared state string that
 * 行动, 攻击 and the frame events write and that 动画 reacts to. Damage comes only from the ATTACK frame
 * event, which hits the current target and, more weakly, other valid units near this unit.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_僵尸路障机甲Jslzjj : MonoBehaviour
{
	public Data_单位主属性Dw Data;

	//动画属性
	public string 播放动画;//现在播放的动画

	//移动属性
	public float 移动速度;
	public Vector2 移动方向;

	//攻击属性
	public 攻击类型_武器类型 攻击武器类型;
	public 攻击类型_物理类型 攻击物理类型;
	public float 攻击力;
	public float 破甲攻击力;
	public float 攻击间隔_上限;
	/// <summary>
	/// Cooldown counter: 攻击 raises it toward 攻击间隔_上限 and the ATTACK frame event resets it to 0.
	/// </summary>
	public float 攻击间隔;
	public float 攻击范围;
	public float 击退值;
	public float 打击值;

	// Use this for initialization
	void Start ()
	{
		Data_战斗管理器Zd Data_战斗管理器 = Find.Get战斗管理器();
		Data_战斗管理器.Obj单位集.Add (gameObject);

		// The first check waits for the manager's shared 单位检测时间点, which is then advanced by one
		// scaled frame and wrapped to 0 past 3, so units started in sequence poll on different
		// frames: with deltaTime 0.02 and speed 1 they start at 0, 0.02, 0.04 and so on.
		InvokeRepeating ("检测目标", Data_战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
		Data_战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		if (Data_战斗管理器.单位检测时间点 > 3) {
			Data_战斗管理器.单位检测时间点 = 0;
		}
		Data.Arm.AddEventListener("frameEvent", 动画事件响应);
	}

	private void OnDestroy ()
	{
		Find.Get战斗管理器().Obj单位集.Remove (gameObject);
	}

	// Update is called once per frame
	void Update ()
	{

	}

	void FixedUpdate ()
	{
		// Health is clamped and the death state set before 动画 runs, so a unit that just reached 0
		// starts its death clip this same step and skips movement and attacks.
		检测生命值 ();
		动画 ();
		if (Data.生命值 > 0) {
			行动 ();
			攻击 ();
		}
	}

	void 动画 ()
	{
		//播放动画判断
		if (Data.当前动画 != 播放动画) {
			播放动画 = Data.当前动画;
			int 动画编号 = 0;
			switch (播放动画) {
				case "walk":
					动画编号 = Random.Range (0, 1);
					break;
			}
			// Clips are named state plus a number; the int overload of Random.Range (0, 1) only
			// returns 0, so this plays e.g. "walk0" or "attack0". The fade runs only when the
			// state changes.
			Data.Arm.animation.FadeIn (播放动画 + 动画编号, -1f, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
		}

		if (播放动画 == "attack") {
			Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * Random.Range (0.85f, 1.15f);
		}

		if (播放动画 == "stand" || 播放动画 == "walk") {
			Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * Random.Range (0.85f, 1.15f);
		}

		if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit") {
			Data.Arm.animation.timeScale = Data.动画速度_全局 * Random.Range (0.85f, 1.15f);
		}
	}

	void 检测生命值 ()
	{
		if (Data.生命值 < 0) {
			Data.生命值 = 0;
		}
		if (Data.生命值 > Data.生命值_上限) {
			Data.生命值 = Data.生命值_上限;
		}
		if (Data.生命值 <= 0 && Data.当前动画 != "death") {
			transform.GetComponent<Collider2D> ().enabled = false;
			Data.当前动画 = "death";
		}
	}

	void 行动 ()
	{
		Data.Data_Rig.mass = Data.质量;
		Data.Data_Rig.drag = Data.质量 * 0.5f;
		if (Data.当前动画 != "hit" && Data.当前动画 != "bighit") {
			// In full-autonomy mode the unit walks forward until it has a target, unless it is
			// attacking.
			if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack") {
				移动方向 = new Vector2 (Data.前进方向, 0).normalized;
				if (Data.当前动画 != "walk") {
					Data.当前动画 = "walk";
				}
			}
			// Outside hold mode it walks toward its target until it is in reach.
			if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null) {
				移动方向 = (Data.当前目标.transform.position - transform.position).normalized;
				if (Vector2.Distance (transform.position, Data.当前目标.transform.position) > 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw> ().x碰撞体积 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack" && Data.当前动画 != "run") {
					Data.当前动画 = "walk";
				}
			}
			// 待命 and 坚守 both walk back to 待命点 and stand facing 前进方向 once within 0.1 units; 坚守 does
			// this even with a target, since the chase branch above excludes it.
			if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack") {
				if (Vector2.Distance (transform.position, Data.待命点) > 0.1f) {
					移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
					Data.当前动画 = "walk";
				} else {
					移动方向 = new Vector2 (Data.前进方向, 0).normalized;
					Data.当前动画 = "stand";
				}
			}
			if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack") {
				if (Vector2.Distance (transform.position, Data.待命点) > 0.1f) {
					移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
					Data.当前动画 = "walk";
				} else {
					移动方向 = new Vector2 (Data.前进方向, 0).normalized;
					Data.当前动画 = "stand";
				}
			}

			if (Data.当前动画 == "run") {
				// Run pushes with 8 times the walk force; both scale with mass, drag, frame time
				// and game speed.
				Data.Data_Rig.AddForce (移动方向 * 移动速度 * 8 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器 ().TIME游戏速度);
			}
			if (Data.当前动画 == "walk") {
				Data.Data_Rig.AddForce (移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器 ().TIME游戏速度);			
			}

			if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "run") {
				if (移动方向.x > 0) {
					Data.Arm.armature.flipX = false;
					Data.显示方向 = 1;
				} else {
					Data.Arm.armature.flipX = true;
					Data.显示方向 = 1;
					Data.显示方向 = -1;
				}
			}

			if (Data.当前目标 != null && (Data.当前动画 == "attack" || Data.当前动画 == "run_attack")) {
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

	void 攻击 ()
	{
		// The held target is revalidated with 目标判断 every step and dropped once it fails, for
		// example when it dies or leaves 视野 plus its x碰撞体积; the cooldown only grows while a target
		// is held.
		if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit") {
			if (!目标判断 (Data.当前目标.GetComponent<Data_单位主属性Dw> ())) {
				Data.当前目标 = null;
				return;
			}
			if (攻击间隔 < 攻击间隔_上限) {
				攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			}
			if (Vector2.Distance (transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw> ().x碰撞体积) {
				
				// In reach, a running unit switches straight to run_attack without waiting for the
				// cooldown; otherwise attack starts only with a full 攻击间隔.
				if (Data.当前动画 == "run") {
					Data.当前动画 = "run_attack";
				} else {
					if (攻击间隔 >= 攻击间隔_上限 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack") {
						Data.当前动画 = "attack";
					}

				}
			}
		}
	}

	void 检测目标 ()
	{
		// Units are tested in list order, and because 当前目标 is reassigned inside the loop, each
		// later candidate is judged against the latest pick.
		List<GameObject> obj单位集 = Find.Get战斗管理器 ().Obj单位集;
		for (int i = 0; i < obj单位集.Count; i++) {
			Data_单位主属性Dw data = obj单位集 [i].GetComponent<Data_单位主属性Dw> ();
			if (目标判断 (data)) {
				Data.当前目标 = obj单位集 [i];
			}
		}
	}

	bool 目标判断 (Data_单位主属性Dw data)
	{
		// Accepts a unit that is alive, not this unit, of another 阵营 (or any 阵营 while 状态_迷惑 is
		// above 0), of collision type 地面 or 漂浮, and closer than 视野 plus its x碰撞体积. The held target
		// needs only these checks.
		bool bool_temp = false;
		if (data.生命值 > 0) {
			bool_temp = true;
		} else {
			return false;
		}

		if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0) {
			if (data != Data) {
				bool_temp = true;
			} else {
				return false;
			}
		} else {
			return false;
		}

		if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) {
			bool_temp = true;
		} else {
			return false;
		}

		if (Vector2.Distance (transform.position, data.transform.position) < Data.视野 + data.x碰撞体积) {		
			bool_temp = true;
			if (Data.当前目标 == null) {
				bool_temp = true;
			} else {
				// Another unit replaces the held target only while the held one is farther than
				// both x碰撞体积 plus 1, and then only if the candidate is within its own such
				// distance or nearer after subtracting 嘲讽范围: held at 6 with 嘲讽范围 0, candidate at 8
				// with 嘲讽范围 3 gives 5 < 6, so the candidate wins.
				if (data.gameObject != Data.当前目标) {
					if (Vector2.Distance (transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw> ().x碰撞体积 + 1) {
						if (Vector2.Distance (transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1) {
							bool_temp = true;
						} else if (Vector2.Distance (transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance (transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw> ().嘲讽范围) {
							bool_temp = true;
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
		return bool_temp;
	}

	/// <summary>
	/// Same unit filters as 目标判断 without the preference rules; the area is 攻击范围 × 2 plus the unit's
	/// x碰撞体积 around this unit.
	/// </summary>
	bool 目标判断_冲锋范围 (Data_单位主属性Dw data)
	{
		bool bool_temp = false;
		if (data.生命值 > 0) {
			bool_temp = true;
		} else {
			return false;
		}
		if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0) {
			if (data != Data) {
				bool_temp = true;
			} else {
				return false;
			}
		} else {
			return false;
		}
		if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) {
			bool_temp = true;
		} else {
			return false;
		}
		if (!(Vector2.Distance (transform.position, data.transform.position) < 攻击范围 * 2 + data.x碰撞体积)) {
			return false;
		}

		return bool_temp;			
	}

	void 伤害响应 (object[] A)
	{

	}

	void 打击响应 (float A)
	{
	}

	public List<AudioClip> 音效_近战 = new List<AudioClip>();

	void 动画事件响应 (string type, DragonBones.EventObject obj)
	{
		if (obj.name == "ATTACK") {//所有伤害都在这里实现
			攻击间隔 = 0;
			// The hit allows 1.25 × 攻击范围, a margin over the 1 × used to start the attack, so a
			// target drifting during the swing is still struck; 固定不动 targets take double 攻击力 and
			// 破甲攻击力.
			if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance (transform.position, Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw> ().x碰撞体积 && 目标判断 (Data.当前目标.GetComponent<Data_单位主属性Dw> ())) {
				if (Data.当前目标.GetComponent<Data_单位主属性Dw> ().固定不动) {
					输出.输出_伤害 (Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率 * 2f, 破甲攻击力 * Data.状态_攻击倍率 * 2f, 攻击物理类型, 攻击武器类型);
				} else {
					输出.输出_伤害 (Data.当前目标, gameObject, 攻击力 * Data.状态_攻击倍率, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
				}
				// One roll in 0.25 to 4 scales both knockback and the 打击值 sent: 击退值 10 with a roll
				// of 2 gives knockback 20 and twice 打击值.
				float 随机力度2 = Random.Range (0.25f, 4);
				输出.输出_击退 (Data.当前目标, (Vector2)(Data.当前目标.transform.position - transform.position).normalized, 击退值 * 随机力度2);
				输出.输出_状态 (Data.当前目标, "受伤", 0.2f);
				输出.输出_音效 (音效_近战 [Random.Range (0, 音效_近战.Count)]);
				Data.当前目标.SendMessage ("打击响应", 打击值 * 随机力度2);
			}

			List<GameObject> obj单位集 = Find.Get战斗管理器 ().Obj单位集;
			for (int i = 0; i < obj单位集.Count; i++) {
				Data_单位主属性Dw data = obj单位集 [i].GetComponent<Data_单位主属性Dw> ();
				// Splash runs even when the main hit did not land; 固定不动 units take full 攻击力 and
				// 破甲攻击力, others half, with 0.75 × knockback and half 打击值. 音效_近战 needs at least one
				// clip.
				if (目标判断_冲锋范围 (data) && data.gameObject != Data.当前目标) {
					if (data.固定不动) {
						输出.输出_伤害 (obj单位集 [i], gameObject, 攻击力 * Data.状态_攻击倍率 * 1, 破甲攻击力 * Data.状态_攻击倍率, 攻击物理类型, 攻击武器类型);
					} else {
						输出.输出_伤害 (obj单位集 [i], gameObject, 攻击力 * Data.状态_攻击倍率 * 0.5f, 破甲攻击力 * Data.状态_攻击倍率 * 0.5f, 攻击物理类型, 攻击武器类型);
					}
					float 随机力度2 = Random.Range (0.25f, 4);
					输出.输出_击退 (obj单位集 [i], (Vector2)(obj单位集 [i].transform.position - transform.position).normalized, 击退值 * 0.75f * 随机力度2);
					输出.输出_状态 (obj单位集 [i], "受伤", 0.2f);
					输出.输出_音效 (音效_近战 [Random.Range (0, 音效_近战.Count)]);
					obj单位集 [i].SendMessage ("打击响应", 打击值 * 0.5f * 随机力度2);
				}
			}
		}

		if (obj.name == "ATTACK_END") {
			Data.当前动画 = "stand";
		}
		if (obj.name == "HIT_END") {
			Data.当前动画 = "stand";
		}
		if (obj.name == "DEATH") {
			Destroy (gameObject);
		}
	}
}
