/*
 * Runs a unit that throws one ranged shot and then fights in melee. Each physics step it clamps
 * health, plays the animation named in Data.当前动画, steers with forces by action mode, and chooses
 * an attack state. Data.当前动画 is the state machine that every method reads and writes, and 播放动画
 * records the state last faded in. A target scan runs on a timer over the battle manager's shared
 * unit list. Animation frame events do the work: "ATTACK" deals melee damage, "ATTACK_SJ" spends
 * 弹药 to fire one projectile, and "DEATH" destroys the unit.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using System;

public class AI_网球僵尸Wqjs : MonoBehaviour
{
	public Data_单位主属性Dw Data;
	public GameObject 物体_子弹;

	/// <summary>
	/// Compared with Data.当前动画 each step. Clearing it to "" forces the same state to fade in again.
	/// </summary>
	public string 播放动画;

	public float 移动速度;
	public Vector2 移动方向;
	/// <summary>
	/// 目标位置, 攻击方向 and 目标高度 are refreshed by 攻击 while a target is valid, and the ATTACK_SJ event
	/// reads them to aim the projectile.
	/// </summary>
	public Vector2 目标位置;
	public Vector2 攻击方向;
	public float 目标高度;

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
	public List<AudioClip> 音效_射击 = new List<AudioClip>();

	/// <summary>
	/// While above zero, the unit starts "attack_sj" at up to 15 units and may also target flying
	/// units. The ATTACK_SJ event sets it to 0.
	/// </summary>
	public float 弹药 = 1;

	void Start()
	{
        // The first scan is delayed by the shared 单位检测时间点. That value then grows by one scaled
        // frame and wraps to 0 after 3, so units spawned in a row scan at staggered times. For
        // example, deltaTime 0.02 at speed 1 gives the next unit a delay 0.02 longer.
        Data_战斗管理器Zd zdj = Find.Get战斗管理器();
		zdj.Obj单位集.Add(gameObject);
		InvokeRepeating("检测目标",zdj.单位检测时间点,Find.Get战斗管理器().单位检测时间间隔);
		zdj.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
		if(zdj.单位检测时间点 > 3)
		{
			zdj.单位检测时间点 = 0;
		}
		// Frame events drive damage, projectile spawn, the return to "stand" and destruction.
		Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT,动画事件响应);
	}

	void OnDestroy()
	{
		// Keeps other units' scans from finding this object after it is destroyed.
		Find.Get战斗管理器().Obj单位集.Remove(gameObject);
	}

	void Update () 
	{
	}

	void FixedUpdate () 
	{
		// Health is checked first so the death state is set before 动画 runs. Dead units skip
		// movement and attacks but keep animating until the DEATH event.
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
			// The integer Random.Range excludes its maximum, so "walk" and "hit" become
			// "walk0"/"walk1" or "hit0"/"hit1", and every other state gets suffix 0, such as
			// "attack0".
			int 动画分支数量 = 0;

			switch(播放动画)
			{
				case "walk":
						动画分支数量  = UnityEngine.Random.Range(0,2);
				break;				
				case "hit":
						动画分支数量  = UnityEngine.Random.Range(0,2);
				break;				
			
			}
			Data.Arm.animation.FadeIn(播放动画 + 动画分支数量,-1.0f,-1,0,null,AnimationFadeOutMode.SameLayerAndGroup);
		}
		// The time scale is set again every step with a random factor of ±15%, even when the
		// animation does not change.
		if(播放动画 == "attack" || 播放动画 == "attack_sj")
		{
			Data.Arm.animation.timeScale = (Data.动画速度_全局 * Data.动画速度_攻击) * UnityEngine.Random.Range(0.85f,1.15f);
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
		// Keeps health within [0, 生命值_上限].
		if(Data.生命值 < 0)
		{
			Data.生命值 = 0;
		}
		if(Data.生命值 > Data.生命值_上限)
		{
			Data.生命值 = Data.生命值_上限;		
		}
		if(Data.生命值 <= 0)
		{
			if(Data.当前动画 != "death")
			{
				// Turns off the collider and enters "death" only once.
				transform.GetComponent<Collider2D>().enabled = false;
				Data.当前动画 = "death";
			}
		}
	}

	void 行动()
	{
		Data.Data_Rig.mass = Data.质量;//重量
		// Drag is half the mass. Mass 4 gives drag 2.
		Data.Data_Rig.drag = Data.质量 *0.5f;//移动阻力
		// During "hit" or "bighit" no movement or facing decision is made until HIT_END sets
		// "stand".
		if(Data.当前动画 != "hit" && Data.当前动画 != "bighit")
		{
			if(Data.单位行动模式 == 单位属性_行动模式.前进)//移动判断
			{
				if(Data.当前目标 == null)
				{
					if(Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
					{ 
						移动方向 = new Vector2(Data.前进方向, 0f).normalized;
						Data.当前动画 = "walk";
					}
				}
			}
			// In any mode but 坚守, a target sets the heading. The unit walks only while farther
			// than 攻击范围, and inside that range 攻击 picks the state.
			if(Data.单位行动模式 != 单位属性_行动模式.坚守)
			{
				if(Data.当前目标 != null)
				{
					移动方向 = (Vector2)(Data.当前目标.transform.position - transform.position).normalized;
					if(Vector2.Distance(transform.position,Data.当前目标.transform.position) > 攻击范围)
					{
						if(Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
						{
							Data.当前动画 = "walk";
						}
					}
				}
							
			}
			// Without a target, 待命 walks back to 待命点 until within 0.1, then stands facing 前进方向.
			if(Data.单位行动模式 == 单位属性_行动模式.待命)
			{
				if(Data.当前目标 == null)
				{
					if(Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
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
			// 坚守 ignores targets for movement and always holds 待命点.
			if(Data.单位行动模式 == 单位属性_行动模式.坚守)			
			{
				if(Data.当前动画 != "attack" && Data.当前动画 != "attack_sj")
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
				// The force is multiplied by mass × drag. With mass 4, drag 2, speed 1 and
				// deltaTime 0.02, the factor on 移动方向 × 移动速度 is 0.16.
				Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag *Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
			}
			// Facing follows the sign of 移动方向.x. A zero x counts as facing left.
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
			// While attacking, the unit faces the target instead of its heading.
			if(Data.当前目标 != null)
			{
				if(Data.当前动画 == "attack" || Data.当前动画 == "attack_sj")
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
			if(Data.当前动画 != "hit" && Data.当前动画 != "bighit")
			{
				// If the current target no longer qualifies, it is dropped and a scan runs at once
				// instead of waiting for the timer.
				if(目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) == false)
				{
					Data.当前目标 = null;
					检测目标();
				}
				else
				{
					if(攻击间隔 < 攻击间隔_上限)
					{
						// Scaled time builds up to the cap. Both attack events reset it to 0.
						攻击间隔 += (Data.动画速度_全局 * Data.动画速度_攻击) * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
					}
					// Aim is measured from one unit in front along 显示方向, which is where the
					// projectile spawns.
					攻击方向 = ((Vector2)Data.当前目标.transform.position - new Vector2(transform.position.x + Data.显示方向 * 1f,transform.position.y)).normalized;
					目标位置 = Data.当前目标.transform.position;
					目标高度 = Data.当前目标.GetComponent<Data_单位主属性Dw>().高度;
					// While ammo remains, "attack_sj" starts within 15 units without waiting on
					// 攻击间隔.
					if(弹药 > 0)
					{
						if(Vector2.Distance(transform.position,Data.当前目标.transform.position) <= 15)
						{
							if(Data.当前动画 != "attack_sj")
							{ 
								Data.当前动画 = "attack_sj";
							}
						}
					}
					else if(Data.当前动画 != "attack_sj" && Vector2.Distance(transform.position,Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
					{
						// Melee runs only once ammo is spent and the target is within 攻击范围 plus
						// its x碰撞体积. Before the cooldown fills, the unit stands.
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
		// Every listed unit is tested, and a later match overwrites an earlier one, so the last
		// qualifying unit in the list wins.
		List<GameObject> objs_ALL = Find.Get战斗管理器().Obj单位集;
		for(int i =0; i < objs_ALL.Count; i++)
		{
			Data_单位主属性Dw data = objs_ALL[i].GetComponent<Data_单位主属性Dw>();
			if(目标判断(data) == true)
			{
				Data.当前目标 = objs_ALL[i];
			}
		}
	}

	/// <summary>
	/// Requires the unit to be alive, a foe (or any other unit while confused), a valid collision
	/// type and within 视野 plus its size. When a different target is already held, it switches only
	/// if that target is out of contact reach and the candidate is in contact or closer after
	/// subtracting 嘲讽范围. For example, current at 10 with 嘲讽范围 0 and candidate at 12 with 嘲讽范围 3
	/// gives 9 &lt; 10, so the candidate is taken.
	/// </summary>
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
		// Flying units count only while 弹药 is above zero.
		if(data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || (弹药 > 0 && data.单位碰撞类型 == 单位属性_碰撞类型.飞行))
		{
			判断 = true;
		}
		else
		{
			return false;
		}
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
		// The ranged wind-up cannot be interrupted. A blow at or above 打击抗性 gives "hit", and at or
		// above twice it gives "bighit".
		if(Data.当前动画 != "attack_sj")
		{
		    if(A >= Data.打击抗性)
			{
				if(Data.当前动画 != "bighit")
				{
					播放动画 = "";
					Data.当前动画 = "hit";
				}
			}
			if(A >= Data.打击抗性 * 2)
			{
				播放动画 = "";
				Data.当前动画 = "bighit";
			}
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
					// The melee event allows 1.25× reach. 攻击范围 2 with target size 0.5 hits below
					// 3.
					if(Vector2.Distance(transform.position,Data.当前目标.transform.position) < 攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
					{
						if(目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()))
						{
							输出.输出_伤害(Data.当前目标,gameObject,攻击力 * Data.状态_攻击倍率,破甲攻击力 * Data.状态_攻击倍率,攻击物理类型,攻击武器类型);
							// One roll from 0.25 to 4 scales both knockback and 打击值 but not
							// damage.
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
		if(obj.name == "ATTACK_SJ")
		{
			// The single shot is spent here, and the 球拍 slot's display is hidden.
			弹药 = 0;
			攻击间隔 = 0;
		    Slot 球拍 = Data.Arm.armature.GetSlot("球拍");
			球拍.displayIndex = -1;
			球拍.displayController = "null";
			输出.输出_音效(音效_射击[UnityEngine.Random.Range(0,音效_射击.Count)]);
			GameObject 弹药子弹 = Instantiate(物体_子弹,new Vector2(transform.position.x + Data.显示方向 * 1f,transform.position.y),Quaternion.identity);
			Data_投射物主属性Tsw wdka = 弹药子弹.GetComponent<Data_投射物主属性Tsw>();
			// The projectile gets 5× damage, 3× knockback and 4× 打击值.
			wdka.攻击力 = 攻击力 * Data.状态_攻击倍率 *5;
			wdka.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率 *5;
			wdka.攻击物理类型 = 攻击物理类型;
			wdka.攻击武器类型 = 攻击武器类型;
			wdka.击退值 = 击退值 *3;
			wdka.打击值 = 打击值 * 4;
			wdka.移动方向 = 攻击方向;
			wdka.移动速度 = 30;
			wdka.生命周期 = 0.75f;
			wdka.生命值_上限 = 1;
			wdka.生命值 = 1;
			wdka.阵营 = Data.阵营;
			wdka.高度 = 0.85f;
			wdka.高度方向 = (new Vector2(目标位置.x,目标位置.y + 目标高度) -  new Vector2(wdka.transform.position.x,wdka.transform.position.y + wdka.高度)).normalized;
			// Vertical speed is the height gap divided by flight time, which is distance / 30.
			// Target height 0.5, start height 0.85 and distance 15 give time 0.5 and speed -0.7.
			wdka.高度速度 = ((目标高度 - wdka.高度))/ (Vector2.Distance(wdka.transform.position,目标位置) / wdka.移动速度);
		}
		if(obj.name == "ATTACK_END")
		{
			// Ending back in "stand" lets 行动 and 攻击 choose the next state on the next step.
			Data.当前动画 = "stand";
		}
		if(obj.name == "HIT_END")
		{
			Data.当前动画 = "stand";
		}
		if(obj.name == "DEATH")
		{
			// Destroying the object also triggers OnDestroy, which removes it from the shared
			// list.
			Destroy(gameObject);
		}
	}
}
