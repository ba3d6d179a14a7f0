/*
 * Flies a straight-line projectile that hits opposing units on contact and deals 1.5 times damage
 * to units whose 护甲_物理 is at least 5. Each scaled frame, 行动 moves it, points child 0 along
 * Data.高度方向 and counts down 生命周期, while OnTriggerEnter2D handles each contact. Once Data.生命值
 * reaches 0, movement and further hits stop and the death animation plays once. Its DEATH frame
 * event destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

/// <summary>
/// 直线弹道，播放动画，防守单位可用，友方无效
/// </summary>
public class Ba_追猎者子弹Zlzzd : MonoBehaviour
{
    public Data_投射物主属性Tsw Data;
    public Rigidbody2D Data_Rig;
    public List<AudioClip> 音效_击中 = new List<AudioClip>();

    /// <summary>
    /// Set when the death animation starts, so it is played only once.
    /// </summary>
    public bool 击中;

    void Start()
    {
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, 动画事件响应);
    }

    // Update is called once per frame
    void Update()
    {
        行动();
    }
    void 行动()
    {
        if (Data.生命值 > 0)
        {
            Data.高度 += Data.高度速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            if (Data.高度 < 0)
            {
                Data.高度 = 0;
            }
            transform.Translate(Data.移动方向 * Data.移动速度 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度, Space.World);
            // Turns the first child's up axis to Data.高度方向, so child 0 must exist.
            transform.GetChild(0).up = Data.高度方向;
            Data.生命周期 -= Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
            if (Data.生命周期 <= 0)
            {
                Data.生命值 = 0;
            }
        }

        if (Data.生命值 <= 0 && !击中)
        {
            击中 = true;
            Data.Arm.animation.Play("zd_death", -1);
        }
    }
    bool 目标判断(Data_单位主属性Dw data)
    {
        bool R = false;
        #region 基础
        if (data.生命值 > 0)
        { R = true; }
        else
        { return false; }
        if (data.阵营 != Data.阵营)
        { R = true; }
        else
        { return false; }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮 || data.单位碰撞类型 == 单位属性_碰撞类型.飞行)
        { R = true; }
        else
        { return false; }
        if (Mathf.Abs(Data.高度 - data.高度) < data.y碰撞体积) // 判断飞行物
        { R = true; }
        else
        { return false; }
        #endregion
        return R;
    }

    private void 动画事件响应(string type, EventObject obj)
    {
        if (obj.name == "DEATH")  //单位删除
        {
            Destroy(this.gameObject);
        }
    }
    //物理
    void OnTriggerEnter2D(Collider2D collision)
    {
        // Contacts are ignored once 生命值 is 0, including while the death animation plays.
        if (Data.生命值 > 0)
        {
            if (collision.tag == "单位")
            {
                Data_单位主属性Dw data = collision.GetComponent<Data_单位主属性Dw>();
                if (目标判断(data))
                {
                    if (!data.特性_被子弹穿透)
                    { Data.生命值--; }
                    // Example: 攻击力 10 becomes 15 against 护甲_物理 5 but stays 10 against 4, and 破甲攻击力
                    // is scaled the same way.
                    if (data.护甲_物理 >= 5)
                    { 输出.输出_伤害(data.gameObject, gameObject, Data.攻击力 * 1.5f, Data.破甲攻击力 * 1.5f, Data.攻击物理类型, Data.攻击武器类型); } //伤害_对5重甲目标造成150%伤害
                    else
                    { 输出.输出_伤害(data.gameObject, gameObject, Data.攻击力, Data.破甲攻击力, Data.攻击物理类型, Data.攻击武器类型); } //伤害
                    // One random factor from 0.25 to 4 scales both knockback and hit strength, so
                    // they rise and fall together.
                    float R随机系数 = Random.Range(0.25f, 4);
                    输出.输出_击退(data.gameObject, Data.移动方向, Data.击退值 * R随机系数); //击退
                    输出.输出_状态(data.gameObject, "受伤", 0.2f);
                    data.gameObject.SendMessage("打击响应", Data.打击值 * R随机系数);  //打击
                    输出.输出_音效(音效_击中[Random.Range(0, 音效_击中.Count)]); //音效
                }
            }
        }
    }
}
