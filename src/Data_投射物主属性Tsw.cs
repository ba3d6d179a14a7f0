/*
 * Places a projectile's armature and collider at its current height and sorts it by screen y each
 * frame. Damage, knockback, motion and owner fields are only stored here.
 */
using UnityEngine;
using DragonBones;

public class Data_投射物主属性Tsw : MonoBehaviour
{
    //投射物主属性 投射物主属性

    public DragonBones.UnityArmatureComponent Arm;

    //攻击类型
    public 攻击类型_物理类型 攻击物理类型;
    public 攻击类型_武器类型 攻击武器类型 = 攻击类型_武器类型.投射物;

    //生命值
    public float 生命值_上限 = 1;
    public float 生命值 = 1;

    public float 攻击力;
    public float 破甲攻击力;

    public float 击退值;
    public float 打击值;

    public float 生命周期 = 1;

    public Vector2 移动方向;
    public Vector2 高度方向;
    public float 移动速度;
    public float 高度速度;
    public float 高度;

    public Vector2 目标点;

    public int 阵营;

    public GameObject 目标;
    public GameObject 主人;

    private void Start()
    {
        // Runs one Update at spawn so position and sorting are right before the first frame.
        Update();
    }

    private void Update()
    {
        层次();

        Arm.transform.localPosition = new Vector2(0, 高度);
        GetComponent<Collider2D>().offset = new Vector2(0, 高度);
    }

    private void 层次()
    {
        // Same y-based ordering as units, plus 100.
        Arm.GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = (int)(-transform.position.y * 100) + 100;
    }
}
