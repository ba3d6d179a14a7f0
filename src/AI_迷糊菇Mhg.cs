/*
 * A unit with no attack of its own that adds itself to the battle manager's unit list, keeps its
 * animation and facing updated while alive, and reacts to its own death. When its health first
 * reaches zero it disables its collider, starts the death clip and gives the 迷惑 status for 6 to
 * every unit in the list that passes 目标判断_范围 and stands within 攻击范围. The DEATH frame event then
 * destroys the object, and OnDestroy removes it from the list.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_迷糊菇Mhg : MonoBehaviour
{
    public Data_单位主属性Dw Data;

    public string 播放动画;

    public Vector2 移动方向;

    public Vector2 攻击方向;

    public float 攻击范围;

    // Start is called before the first frame update
    private void Start()
	{
		Find.Get战斗管理器().Obj单位集.Add(base.gameObject);
		Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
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
		}
    }

    private void 动画()
	{
		if (Data.当前动画 != 播放动画)
		{
			播放动画 = Data.当前动画;
			int num = 0;
			string text = 播放动画;
			// Integer Random.Range excludes its max, so the hit clip is always "hit0".
			if (text == "hit")
			{
				num = UnityEngine.Random.Range(0, 1);
			}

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
		if (Data.生命值 <= 0f && Data.当前动画 != "death")
		{
			base.transform.GetComponent<Collider2D>().enabled = false;
			Data.当前动画 = "death";
			// This burst sits inside the once-only death check, so it fires a single time.
			List<GameObject> obj单位集 = Find.Get战斗管理器().Obj单位集;
			for (int i = 0; i < obj单位集.Count; i++)
			{
				Data_单位主属性Dw component = obj单位集[i].GetComponent<Data_单位主属性Dw>();
				if (目标判断_范围(component) && Vector2.Distance(base.transform.position, component.transform.position) < 攻击范围)
				{
					输出.输出_状态(obj单位集[i], "迷惑", 6f);
				}
			}
		}
	}

	private void 行动()
	{
		Data.Data_Rig.mass = Data.质量;
		Data.Data_Rig.drag = Data.质量 * 0.5f;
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

	/// <summary>
	/// Unlike the shooter's check, flying units are excluded and distance is left to the caller.
	/// </summary>
	private bool 目标判断_范围(Data_单位主属性Dw data)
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
		if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮)
		{
			flag = true;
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
	}

	private void 动画事件响应(string type, EventObject obj)
	{
		// No ATTACK handling here; only the end of a hit and death are handled.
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
