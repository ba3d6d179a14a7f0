using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating damage or heal number: shows 显示文字 in 颜色 on the prefab's UI Text above the unit, rises, and removes
/// itself after a moment.
/// </summary>
public class Text伤害文字 : MonoBehaviour
{
    public string 显示文字;
    public Color 颜色;

    private void Start()
    {
        Text 文字 = GetComponent<Text>();
        文字.text = 显示文字;
        文字.color = 颜色;

        Destroy(gameObject, 1);
    }

    private void Update()
    {
        transform.Translate(new Vector2(0, Time.deltaTime), Space.World);
    }
}
