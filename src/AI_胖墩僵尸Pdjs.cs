/*
 * Runs a melee unit that heals itself once. Each physics step it clamps health, plays the
 * animation named in Data.当前动画, steers with forces, and starts melee attacks on a cooldown. A
 * timed scan over the battle manager's unit list picks ground or floating foes. When health first
 * drops to half or below, the unit enters "eat", and the EAT frame event restores 100 health.
 * While eating it neither moves toward targets nor attacks, and only very strong blows stagger it.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using System;

public class AI_胖墩僵尸Pdjs : MonoBehaviour
{
	public Data_单位主属性Dw Data;
	public string 播放动画;

	public float 移动速度;
	public Vector2 移动方向;

	public 攻击类型_武器类型 攻击武器类型;
	public 攻击类型_物理类型 攻击物理类型;
	public float 攻击力;
    public float 破甲攻击力;

	public float 攻击间隔_上限;
	public float 攻击间隔;
	public float 攻击范围;

	public float 击退值;
	public float 打击值;

	public List<AudioClip> 音效_近战 = new List<AudioClip>();

	/// <summary>
	/// Counts uses of the self-heal, not shots. It starts at 1, so the heal happens once.
	/// </summary>
	public int 弹药 = 1;

	void Start()
	{
        Data_战斗管理器Zd zdj = Find.Get战斗管理器();
		zdj.Obj单位集.Add(gameObject);
		// As in the tennis unit, the first scan is offset by the shared 单位检测时间点, which moves
		// forward one scaled frame and wraps to 0 after 3.
		InvokeRepeating("检测目标",zdj.单位检测时间点,Find.Get战斗管理器().单位检测时间间隔);
		zdj.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		if(zdj.单位检测时间点 > 3)
		{
			zdj.单位检测时间点 = 0;
		}
		Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT,动画事件响应);
	}

	void OnDestroy()
	{
		Find.Get战斗管理器().Obj单位集.Remove(gameObject);
	}

	void Update () 
	{
	}

	void FixedUpdate () 
	{
		// Health is checked first so "eat" or "death" is set before 动画 fades it in.
		检测生命值();
		动画();
		if(Data.生命值 > 0)
		{
			行动();
			攻击();
		}
	}
	void 动画()
	{
		if(Data.当前动画 != 播放动画)
		{
			 播放动画 = Data.当前动画;
			int 动画分支数量 = 0;

			switch(播放动画)
			{
				case "walk":
						// Random.Range(0,1) on integers always returns 0, so walking always plays
						// "walk0".
						动画分支数量  = UnityEngine.Random.Range(0,1);
				break;				
			
			}
			Data.Arm.animation.FadeIn(播放动画 + 动画分支数量,-1.0f,-1,0,null,AnimationFadeOutMode.SameLayerAndGroup);
		}
		if(播放动画 == "attack")
		{
			Data.Arm.animation.timeScale = (Data.动画速度_全局 * Data.动画速度_攻击) * UnityEngine.Random.Range(0.85f,1.15f);
		}
			if(播放动画 == "eat")
		{
			// Eating plays at only 65–75% of attack speed, which lengthens the heal window.
			Data.Arm.animation.timeScale = (Data.动画速度_全局 * Data.动画速度_攻击) * UnityEngine.Random.Range(0.65f,0.75f);
		}
		if(播放动画 == "stand" || 播放动画 == "walk")
		{
			Data.Arm.animation.timeScale = (Data.动画速度_全局 * Data.动画速度_移动) * UnityEngine.Random.Range(0.85f,1.15f);
		}
		if(播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
		{
			Data.Arm.animation.timeScale = (Data.动画速度_全局) * UnityEngine.Random.Range(0.85f,1.15f);
		}
	}

	void 检测生命值()//行动状态检测
	{
		if(Data.生命值 < 0)
		{
			Data.生命值 = 0;
		}
		if(Data.生命值 > Data.生命值_上限)
		{
			Data.生命值 = Data.生命值_上限;		
		}
		// With 上限 200, health 100 triggers "eat" and drops 弹药 to 0, so it never fires again. A
		// unit already at 0 health cannot eat.
		if(Data.生命值 <= Data.生命值_上限 * 0.5f && 弹药 > 0 && Data.生命值 > 0)
		{
			Data.当前动画 = "eat";
			弹药--;
		}
		// Once eating ends and the food is used up, the 食物 slot stays hidden.
		if(Data.当前动画 != "eat")
		{
			if(弹药 <= 0)
			{
				Data.Arm.armature.GetSlot("食物").displayIndex = -1;
			}
		}
		if(Data.生命值 <= 0)
		{
			if(Data.当前动画 != "death")
			{
				transform.GetComponent<Collider2D>().enabled = false;
				Data.当前动画 = "death";
			}
		}
	}

	void 行动()
	{
		Data.Data_Rig.mass = Data.质量;//重量
		Data.Data_Rig.drag = Data.质量 *0.5f;//移动阻力
		if(Data.当前动画 != "hit" && Data.当前动画 != "bighit")
		{
			if(Data.单位行动模式 == 单位属性_行动模式.前进)//移动判断
			{
				if(Data.当前目标 == null)
				{
					// Eating blocks the switch to walking just as attacking does.
					if(Data.当前动画 != "attack" && Data.当前动画 != "eat")
					{ 
						移动方向 = new Vector2(Data.前进方向, 0f).normalized;
						Data.当前动画 = "walk";
					}
				}
			}
			// Outside 坚守, a target sets the heading, and the unit walks only while beyond 攻击范围.
			if(Data.单位行动模式 != 单位属性_行动模式.坚守)
			{
				if(Data.当前目标 != null)
				{
					移动方向 = (Vector2)(Data.当前目标.transform.position - transform.position).normalized;
					if(Vector2.Distance(transform.position,Data.当前目标.transform.position) > 攻击范围)
					{
						if(Data.当前动画 != "attack" && Data.当前动画 != "eat")
						{
							Data.当前动画 = "walk";
						}
					}
				}
							
			}
			// 待命 and 坚守 return to 待命点 within 0.1 and then stand facing 前进方向.
			if(Data.单位行动模式 == 单位属性_行动模式.待命)
			{
				if(Data.当前目标 == null)
				{
					if(Data.当前动画 != "attack" && Data.当前动画 != "eat")
					{
						if(Vector2.Distance(transform.position,Data.待命点) > 0.1f)
						{
							移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
							Data.当前动画 = "walk";
						}
						else
						{
							移动方向 = new Vector2(Data.前进方向, 0f).normalized;
							Data.当前动画 = "stand";
						}
					}
				}
			}
			if(Data.单位行动模式 == 单位属性_行动模式.坚守)			
			{
				if(Data.当前动画 != "attack" && Data.当前动画 != "eat")
				{
					if(Vector2.Distance(transform.position,Data.待命点) > 0.1f)
					{
						移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
						Data.当前动画 = "walk";
					}
					else
					{
						移动方向 = new Vector2(Data.前进方向, 0f).normalized;
						Data.当前动画 = "stand";
					}
				}
			}
			if(Data.当前动画 == "walk")
			{
				// Force scaled by mass × drag, with drag at half the mass.
				Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag *Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
			}
			if(Data.当前动画 == "stand" || Data.当前动画 == "walk")
			{
				if(移动方向.x > 0f)
				{
					Data.Arm.armature.flipX = false;
					Data.显示方向 = 1f;
				}
				else
				{
					Data.Arm.armature.flipX = true;
					Data.显示方向 = 1f;
					Data.显示方向 = -1f;
				}
			}

			if(Data.当前目标 != null)
			{
				// Only "attack" turns the unit to face the target. While eating it keeps its last
				// facing.
				if(Data.当前动画 == "attack")
				{
				    if(Data.当前目标.transform.position.x > transform.position.x)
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
	}

	void 攻击()
	{
		if(Data.当前目标 != null)
		{
			// Eating also blocks attacks and target re-checks.
			if(Data.当前动画 != "hit" && Data.当前动画 != "bighit" && Data.当前动画 != "eat")
			{
				// An invalid target is cleared and a scan runs at once.
				if(目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
				{
					Data.当前目标 = null;
					检测目标();
				}
				else
				{
					if(攻击间隔 < 攻击间隔_上限)
					{
						攻击间隔 += (Data.动画速度_全局 * Data.动画速度_攻击) * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
					}
					// Melee starts within 攻击范围 plus the target's x碰撞体积. Before the cooldown fills,
					// the unit stands.
					if(Vector2.Distance(transform.position,Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
					{
						if(攻击间隔 >= 攻击间隔_上限)
						{
							if(Data.当前动画 != "attack")
							{
								 Data.当前动画 = "attack";
							}
						}
						else
						{
							if(Data.当前动画 != "stand" && Data.当前动画 != "attack")
							{
								Data.当前动画 = "stand";
							}
						}
					}
				}
			}
		}
	}

	void 检测目标()
	{
		List<GameObject> objs_ALL = Find.Get战斗管理器().Obj单位集;
		// The last qualifying unit in list order becomes the target.
		for(int i =0; i < objs_ALL.Count; i++)
		{
			Data_单位主属性Dw data = objs_ALL[i].GetComponent<Data_单位主属性Dw>();
			if(目标判断(data) == true)
			{
				Data.当前目标 = objs_ALL[i];
			}
		}
	}

	bool 目标判断(Data_单位主属性Dw data)
	{
		bool 判断 = false;
		if(data.生命值 > 0)
		{
			判断 = true;
		}
		else
		{
			return false;
		}

		if(data.阵营 != Data.阵营 || Data.状态_迷惑 > 0)
		{
			if(data != Data)
			{
				判断 = true;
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
		// Unlike the tennis unit, flying units are never valid targets.
		if(data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
		{
			判断 = true;
		}
		else
		{
			return false;
		}
		// Switching follows the same rule: only if the current target is out of contact reach and
		// the candidate is in contact or closer after subtracting 嘲讽范围.
		if(Vector2.Distance(transform.position,data.transform.position) < Data.视野 + data.x碰撞体积)
		{
			判断 = true;
			if(Data.当前目标 == null)
			{
				判断 = true;
			}
			else if(data.gameObject != Data.当前目标)
			{
				if(Vector2.Distance(transform.position,Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1f)
				{
					if(Vector2.Distance(transform.position,data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1f)
					{
						判断 = true;
					}
					else if(Vector2.Distance(transform.position,data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position,Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
					{
						判断 = true;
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
		return 判断;
	}

	void 伤害响应(object[] A)
	{

	}

	void 打击响应(float A)
	{
		// Only blows of at least twice 打击抗性 interrupt, and always into "hit". This can cut an eat
		// short before the EAT event.
		if(A >= Data.打击抗性 * 2)
		{
			播放动画 = "";
			Data.当前动画 = "hit";
		}
	}

	void 动画事件响应(string type,DragonBones.EventObject obj)
	{
		if(obj.name == "ATTACK")
		{
			攻击间隔 = 0;
			if(Data.当前目标 != null)
			{
				if(Data.生命值 > 0)
				{
					// The hit lands within 1.25× 攻击范围 plus target size, after the target is
					// checked again.
					if(Vector2.Distance(transform.position,Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
					{
						if(目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
						{
							输出.输出_伤害(Data.当前目标,gameObject,攻击力 * Data.状态_攻击倍率,破甲攻击力 * Data.状态_攻击倍率,攻击物理类型,攻击武器类型);
							// A random factor from 0.25 to 4 scales knockback and 打击值 only.
							float 倍率 = UnityEngine.Random.Range(0.25f,4f);
							输出.输出_击退(Data.当前目标,((Vector2)Data.当前目标.transform.position - (Vector2)transform.position).normalized,击退值 * 倍率);
							输出.输出_状态(Data.当前目标,"受伤",0.2f);
							输出.输出_音效(音效_近战[UnityEngine.Random.Range(0,音效_近战.Count)]);
							Data.当前目标.SendMessage("打击响应",打击值 * 倍率);
						}
					}

				}
			}
		}
		if(obj.name == "ATTACK_END")
		{
			Data.当前动画 = "stand";
		}
		if(obj.name == "HIT_END")
		{
			Data.当前动画 = "stand";
		}
		if(obj.name == "EAT_END")
		{
			Data.当前动画 = "stand";
		}
		// The heal is sent with this unit as both source and target. Health above the cap is
		// clamped on the next step.
		if(obj.name == "EAT")
		{
			输出.输出_治疗(gameObject,gameObject,100);
		}
		// Destroying the object triggers OnDestroy, which removes it from the shared list.
		if(obj.name == "DEATH")
		{
			Destroy(gameObject);
		}
	}
}
