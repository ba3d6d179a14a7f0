/*
 * Drives a unit that the player steers with the keyboard axes and fires with the mouse. Each
 * physics step it regenerates and clamps health, then keeps the DragonBones animation in step with
 * the state string in Data.当前动画. While alive, it turns the axis input into a force on the
 * Rigidbody2D and fires a projectile toward the mouse. Start and OnDestroy add and remove the
 * GameObject from the battle manager's unit list. When health reaches zero, the state switches to
 * "death", game speed freezes and the failure panel shows. The DEATH frame event in that clip then
 * destroys the object.
 */
using DragonBones;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * AI_戴夫Df
 * 跌飞·戴夫
 * 2021-11-09
 */
public class AI_戴夫Df : MonoBehaviour
{
    #region /数据/
    public Data_单位主属性Dw Data;
    public List<AudioClip> 音效_射击 = new List<AudioClip>();

    public GameObject 物体_子弹;

    public string 播放动画;                                 //播放动画缓存，用于防止重复调用动画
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
    #endregion

    #region /生命周期/
    /// <summary>
    /// 生成
    /// </summary>
    private void Start()
    {
        Find.Get战斗管理器().Obj单位集.Add(gameObject);

        //绑定播放完成响应
        Data.Arm.AddEventListener(EventObject.FRAME_EVENT, 动画事件响应);
    }
    /// <summary>
    /// 销毁
    /// </summary>
    private void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);
    }

    /// <summary>
    /// 每帧响应
    /// </summary>
    void Update()
    {

    }
    /// <summary>
    /// 每固定时间帧响应
    /// </summary>
    void FixedUpdate()
    {
        // Health is checked before animation, so a death set in this step is faded in during the
        // same step. Movement and firing are skipped once health is zero.
        检测生命值();

        动画();

        //行动
        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }
    }
    #endregion

    #region /方法/
    private void 动画()
    {
        //播放动画
        if (Data.当前动画 != 播放动画)
        {
            // FadeIn runs only when the state string changes, so holding one state does not
            // restart its clip on every step.
            播放动画 = Data.当前动画;
            int 随机数量 = 0;
            if (播放动画 == "walk")
            {
                随机数量 = UnityEngine.Random.Range(0, 1);//随机动画分支数,随机数最大值=分支数 -1
            }
            // The clip name is the state plus a branch index. For example, "walk" with index 0
            // requests "walk0", so the armature's clips must follow that naming.
            Data.Arm.animation.FadeIn(播放动画 + 随机数量.ToString(), -1f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);//随机获取动画分支
        }

        //攻击速度
        if (播放动画 == "attack")
        {
            // The speed is set again on every physics step with a fresh random factor from 0.85 to
            // 1.15. For example, global 1 and attack 1.2 give a timeScale between 1.02 and 1.38.
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        //移动速度
        if (播放动画 == "stand" || 播放动画 == "walk")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }

        //通用速度
        if (播放动画 == "death" || 播放动画 == "hit" || 播放动画 == "bighit")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    /// <summary>
    /// 检测生命值
    /// </summary>
    private void 检测生命值()
    {
        //自动恢复生命值
        if (Data.生命值 > 0)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so at game speed 1 a living
            // unit regains about 1 health per second. At game speed 0 regeneration stops.
            Data.生命值 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }

        //生命值管理
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }
        // The != "death" test makes this branch run once. Disabling the collider keeps the dead
        // body from being hit again.
        if (Data.生命值 <= 0 && Data.当前动画 != "death")
        {
            //生命值低于0时立刻死亡
            GetComponent<Collider2D>().enabled = false;//关碰撞器
            Data.当前动画 = "death";
            // Zero game speed stops every timer and force in these scripts that is scaled by
            // TIME游戏速度.
            Find.Get战斗管理器().TIME游戏速度 = 0;
            Find.Get画布管理器().失败.SetActive(true);
        }
    }

    /// <summary>
    /// 行动
    /// </summary>
    private void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag follows mass. For example, mass 4 gives drag 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        // 玩家输入方向
        移动方向 = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));

        //动画响应
        if (Data.当前动画 == "stand" && Vector2.Distance(Vector2.zero, 移动方向) > 0)
        {
            // Any nonzero axis input turns stand into walk, and zero input turns walk back into
            // stand. Other states such as death are left alone.
            Data.当前动画 = "walk";
        }
        if (Data.当前动画 == "walk" && Vector2.Distance(Vector2.zero, 移动方向) <= 0)
        {
            Data.当前动画 = "stand";
        }

        // Example: speed 10, both multipliers 1, mass 2, drag 1, fixed step 0.02 and game speed 1
        // give a force of 0.4 times the input vector.
        if (Data.当前动画 == "walk")
        {
            // 输入方向转物理力
            Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
        }

        //朝向响应
        if (Data.当前动画 == "walk" && 移动方向.x > 0)
        {
            // Facing changes only while walking. Input with x exactly 0, such as pure vertical
            // movement, falls to the else branch and faces left.
            Data.Arm.armature.flipX = false;
            Data.显示方向 = 1;
        }
        else if (Data.当前动画 == "walk")
        {
            Data.Arm.armature.flipX = true;
            Data.显示方向 = 1;
            Data.显示方向 = -1;
        }

    }

    /// <summary>
    /// 攻击
    /// </summary>
    void 攻击()
    {
        //攻击倒计时
        if (攻击间隔 < 攻击间隔_上限)
        {
            // The cooldown grows in game-scaled seconds up to 攻击间隔_上限 and stays there until a shot
            // resets it to 0.
            攻击间隔 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }

        //攻击响应
        if (Input.GetMouseButton(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && 攻击间隔 >= 攻击间隔_上限)
        {
            //子弹333
            攻击间隔 = 0;
            // A shot needs the left button held, the pointer off every UI element and a full
            // cooldown. 音效_射击 must hold at least one clip, because the index is drawn from 0 to
            // Count - 1.
            输出.输出_音效(音效_射击[UnityEngine.Random.Range(0, 音效_射击.Count)]);
            GameObject test = Instantiate(物体_子弹, transform.position, Quaternion.identity);
            Data_投射物主属性Tsw 飞行器属性 = test.GetComponent<Data_投射物主属性Tsw>();//获取目标子弹数据
            // Damage is scaled by the attack multiplier at the moment of firing. For example, 攻击力
            // 10 with 状态_攻击倍率 1.5 gives the projectile 15.
            飞行器属性.攻击力 = 攻击力 * Data.状态_攻击倍率;//获取攻击力 * 攻击倍率
            飞行器属性.破甲攻击力 = 破甲攻击力 * Data.状态_攻击倍率;//获取攻击力 * 攻击倍率
            飞行器属性.攻击物理类型 = 攻击物理类型;//获取物理类型
            飞行器属性.攻击武器类型 = 攻击武器类型;//获取物理类型
            飞行器属性.击退值 = 击退值;//获取击退值 
            飞行器属性.打击值 = 打击值;//获取打击值
            // The z of 10 is the distance in front of the camera at which ScreenToWorldPoint
            // places the mouse point. The direction is then measured from the projectile's spawn
            // point, which is this unit's position.
            Vector3 tgtPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);
            tgtPos = Camera.main.ScreenToWorldPoint(tgtPos);
            飞行器属性.移动方向 = (tgtPos - 飞行器属性.transform.position).normalized;//获取出生飞行方向
            飞行器属性.移动速度 = 30;//赋予移动速度
            飞行器属性.生命周期 = 1;//赋予飞行生命周期
            飞行器属性.生命值_上限 = 1;
            飞行器属性.生命值 = 1;
            飞行器属性.阵营 = Data.阵营;//赋予所属战队
            飞行器属性.高度 = 0.3f;//赋予碰撞高度
        }
    }

    private void 伤害响应(object[] A)
    {
        // 1:攻击力,2:攻击物理类型,3:攻击者
    }

    private void 打击响应(float A)
    {
    }

    /// <summary>
    /// 动画播放事件响应
    /// </summary>
    /// <param name="type"></param>
    /// <param name="obj"></param>
    private void 动画事件响应(string type, EventObject obj)
    {
        // Destroying the object here also runs OnDestroy, which takes the unit out of the shared
        // unit list.
        if (obj.name == "DEATH")
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 是否悬浮在UI上
    /// </summary>
    /// <param name="mousePosition"></param>
    /// <returns></returns>
    private bool IsPointerOverGameObject(Vector2 mousePosition)
    {
        //创建一个点击事件
        UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.position = mousePosition;
        // RaycastAll casts through every active UI raycaster at the given screen point. Any result
        // at all counts as being over UI.
        List<UnityEngine.EventSystems.RaycastResult> raycastResults = new List<UnityEngine.EventSystems.RaycastResult>();
        //向点击处发射射线
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, raycastResults);

        if (raycastResults.Count > 0)
        {
            return true;
        }
        return false;
    }
    #endregion
}
