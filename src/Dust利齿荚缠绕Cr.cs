/*
 * Entangle effect: each frame it pins its target in place and refreshes the "缠绕" state. It
 * destroys itself when the target is gone or airborne. A control-immune target is not held; the
 * effect follows it instead.
 */
using UnityEngine;

public class Dust利齿荚缠绕Cr : MonoBehaviour
{
    public GameObject 目标;

    private void Start()
    {
        
    }

    private void Update()
    {
        transform.GetChild(0).GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = (int)(-transform.position.y * 100);

        if(目标 == null)
        {

            Destroy(gameObject);
            return;
        }

        // A target with height above 0 cannot be held.
        if(目标.GetComponent<Data_单位主属性Dw>().高度 > 0)
        {
            Destroy(gameObject);
            return;
        }

        if(目标.GetComponent<Data_单位主属性Dw>().特性_控制免疫)
        {
            transform.position = 目标.transform.position;
        }
        else
        {
            目标.transform.position = transform.position;
        }

        // Sent every frame, so the entangle timer keeps being refreshed to 1 while the effect
        // lives; the name matches a case in Data_单位主属性Dw.状态响应.
        输出.输出_状态(目标, "缠绕", 1);
    }
}
