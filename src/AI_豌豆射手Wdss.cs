/*
 * A ranged unit that adds itself to the battle manager's unit list, rescans that list on a timer
 * for a target, and fires a projectile on the attack animation's ATTACK frame event. Each
 * FixedUpdate clamps health, syncs the DragonBones clip to Data.当前动画, and while alive sets facing
 * and chooses between attack and stand. Data.当前动画 is the shared state: the logic methods write it,
 * 动画 plays it, and frame events send it back to stand or destroy the object. The cooldown 攻击间隔
 * fills only while a target is held and is reset when a shot is fired.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DragonBones;

public class AI_豌豆射手Wdss : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    public GameObject 物体_子弹;

    public string 播放动画;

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

    public List<AudioClip> 音效_射击 = new List<AudioClip>();

    // Start is called before the first frame update
    private void Start()
	{
        Data_战斗管理器Zd Data_战斗管理器Zd = Find.Get战斗管理器();
        Data_战斗管理器Zd.Obj单位集.Add(base.gameObject);
        // The first scan time comes from a shared counter that each new unit pushes one frame
        // (times game speed) later, wrapping to 0 past 3 seconds, so units spawned together scan
        // on different frames.
        base.InvokeRepeating("检测目标", Data_战斗管理器Zd.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        Data_战斗管理器Zd.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        if (Data_战斗管理器Zd.单位检测时间点 > 3f)
        {
            Data_战斗管理器Zd.单位检测时间点 = 0f;
        }
        // Frame events drive shooting, returning to stand and self-destruction, so this listener
        // must be in place before any clip plays.
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
		Data.当前动画 = "stand";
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
        检测生命值();
        动画();
        if (Data.生命值 > 0f)
        {
            行动();
            攻击();
        }
    }
	private void 动画()
	{
		// 播放动画 holds the clip last started; 打击响应 blanks it so a repeated hit restarts the clip.
		if (Data.当前动画 != 播放动画)
		{
			播放动画 = Data.当前动画;
			int num = 0;
			string text = 播放动画;
			if (text == "hit")
			{
				num = UnityEngine.Random.Range(0, 1);
			}

			// Clip names are the state plus a number, e.g. "hit0"; integer Random.Range excludes
			// its max, so num is 0.
			Data.Arm.animation.FadeIn(播放动画 + num, -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}
		if (播放动画 == "attack")
		{
			Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
		if (播放动画 == "stand")
		{
			Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
		if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
		{
			Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
		}
	}

	private void 检测生命值()
	{
		if (Data.生命值 < 0f)
		{
			Data.生命值 = 0f;
		}
		if (Data.生命值 > Data.生命值_上限)
		{
			Data.生命值 = Data.生命值_上限;
		}
		// Runs once: the death state blocks repeats, and the DEATH frame event later destroys the
		// object.
		if (Data.生命值 <= 0f && Data.当前动画 != "death")
		{
			base.transform.GetComponent<Collider2D>().enabled = false;
			Data.当前动画 = "death";
		}
	}

	private void 行动()
	{
		Data.Data_Rig.mass = Data.质量;
		Data.Data_Rig.drag = Data.质量 * 0.5f;
		// While staggered the unit keeps its current facing.
		if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
		{
			if (Data.当前目标 != null)
			{
				移动方向 = (Data.当前目标.transform.position - base.transform.position).normalized;
			}
			else if (Data.当前动画 != "attack")
			{
				Data.当前动画 = "stand";
				移动方向 = new Vector2(Data.前进方向, 0f).normalized;
			}
			if (Data.当前动画 == "stand" || Data.当前动画 == "walk")
			{
				if (移动方向.x > 0f)
				{
					Data.Arm.armature.flipX = false;
					Data.显示方向 = 1f;
				}
				else
				{
					Data.Arm.armature.flipX = true;
					Data.显示方向 = -1f;
				}
			}
			// During an attack the facing follows the target's x position, not 移动方向.
			if (Data.当前目标 != null && Data.当前动画 == "attack")
			{
				if (Data.当前目标.transform.position.x > base.transform.position.x)
				{
					Data.Arm.armature.flipX = false;
					Data.显示方向 = 1f;
				}
				else
				{
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1f;
                }
			}
		}
	}

	private void 攻击()
	{

		
		if (!(Data.当前目标 == null) && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
		{
			// The held target is rechecked every step; with the held target itself 目标判断 tests only
			// life, side, collision type and sight range.
			if (!目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
			{
				Data.当前目标 = null;
				return;
			}
			// Aim starts one unit ahead in the facing direction, the same point where 动画事件响应
			// spawns the projectile.
			攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(base.transform.position.x+ Data.显示方向*1, base.transform.position.y)).normalized;
			目标位置 = (Vector2)Data.当前目标.transform.position;
			目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
			if (攻击间隔 < 攻击间隔_上限)
			{
				攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
			}
			// Range is widened by the target's x碰撞体积.
			if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
			{
				if (攻击间隔 >= 攻击间隔_上限)
				{
					if (Data.当前动画 != "attack")
					{
						Data.当前动画 = "attack";
					}
				}
				else if (Data.当前动画 != "stand" && Data.当前动画 != "attack")
				{
					Data.当前动画 = "stand";
				}
			}
		}
	}

	private void 检测目标()
	{
		// Every passing unit replaces the target in turn, and 目标判断 compares each one against the
		// target just set.
		List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
		for (int i = 0; i < obj单位集.Count; i++)
		{
			Data_单位主属性Dw component = obj单位集[i].GetComponent<Data_单位主属性Dw>();
			if (目标判断(component))
			{
				Data.当前目标 = obj单位集[i];
			}
		}
	}

	private bool 目标判断(Data_单位主属性Dw data)
	{
		bool flag = false;
		if (data.生命值 > 0f)
		{
			flag = true;
		}
		else
		{
			return false;
		}
		if (data.阵营 != Data.阵营 || Data.状态_迷惑 > 0f)
		{
			if (data != Data)
			{
				flag = true;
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
		if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
		{
			flag = true;
		}
		else
		{
			return false;
		}
		// Switching rules: keep a target in contact range (sizes plus 1); take a candidate in
		// contact; otherwise switch only if the candidate's distance minus its 嘲讽范围 is smaller,
		// e.g. 8−3=5 beats 6−0=6.
		if (Vector2.Distance(base.transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
		{
			flag = true;
			if (Data.当前目标 == null)
			{
				flag = true;
			}
			else if (data.gameObject != Data.当前目标)
			{
				if (Vector2.Distance(base.transform.position, Data.当前目标.transform.position) <= Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
				{
					return false;
				}
				if (Vector2.Distance(base.transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)
				{
					flag = true;
				}
				else
				{
					if (Vector2.Distance(base.transform.position, data.transform.position) - data.嘲讽范围 >= Vector2.Distance(base.transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
					{
						return false;
					}
					flag = true;
				}
			}
		}
		else
		{
			return false;
		}

		return flag;
	}

	private void 伤害响应(object[] A)
	{
	}

	private void 打击响应(float A)
	{
		// With 打击抗性 10, a value of 12 gives hit and 25 gives bighit, which overrides hit.
		if (A >= Data.打击抗性 && Data.当前动画 != "bighit")
		{
			播放动画 = "";
			Data.当前动画 = "hit";
		}
		if (A >= Data.打击抗性 * 2f)
		{
			播放动画 = "";
			Data.当前动画 = "bighit";
		}
	}

	private void 动画事件响应(string type, EventObject obj)
	{
		
		if (obj.name == "ATTACK")
		{
			输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);
			攻击间隔 = 0f;
			// The projectile copies this unit's damage, scaled by 状态_攻击倍率, and its side.
			Data_投射物主属性Tsw component = UnityEngine.Object.Instantiate(物体_子弹, new Vector2(base.transform.position.x + Data.显示方向 * 1, base.transform.position.y), Quaternion.identity).GetComponent<Data_投射物主属性Tsw>();
			component.攻击力 = 攻击力 * Data.状态_攻击倍率;
			component.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;
			component.攻击物理类型 = 攻击物理类型;
			component.攻击武器类型 = 攻击武器类型;
			component.击退值 = 击退值;
			component.打击值 = 打击值;
			component.移动方向 = 攻击方向;
			component.移动速度 = 25f;
			component.生命周期 = 1.2f;
			component.生命值_上限 = 1f;
			component.生命值 = 1f;
			component.阵营 = Data.阵营;
			component.高度 = 0.75f + Data.高度;
			component.高度方向 = (new Vector2(目标位置.x, 目标位置.y + 目标高度) - new Vector2(component.transform.position.x, component.transform.position.y + component.高度)).normalized;
			// Vertical speed is height change over flight time: from height 0.75 to 0 over 10
			// units at speed 25 takes 0.4 s, giving −1.875.
			component.高度速度 = (目标高度 - component.高度) / (Vector2.Distance(component.transform.position, 目标位置) / component.移动速度);
		}
		if (obj.name == "ATTACK_END")
		{
			Data.当前动画 = "stand";
		}
		if (obj.name == "HIT_END")
		{
			Data.当前动画 = "stand";
		}
		if (obj.name == "DEATH")
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
