using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scenes in code, as a scene file would hold them. The battle scene: the battle manager (tag 战斗管理器, with
/// its damage-text prefab 对象_伤害显示), the canvas manager (tag UI管理器) and the named units, side 1 on the left
/// facing right and side 2 on the right facing left.
/// </summary>
public static class Scenes
{
    public static Prefabs Prefabs;

    /// <summary>Empties the engine and builds the managers every scene has.</summary>
    public static void Managers(int seed)
    {
        Engine.Reset(seed);
        Prefabs = new Prefabs();

        GameObject text = new GameObject("对象_伤害显示");
        Engine.MarkPrefab(text);
        text.AddComponent<Text>();
        text.AddComponent<Text伤害文字>();

        GameObject battle = new GameObject("战斗管理器") { tag = "战斗管理器" };
        battle.AddComponent<Data_战斗管理器Zd>().对象_伤害显示 = text;

        GameObject canvas = new GameObject("画布") { tag = "UI管理器" };
        canvas.AddComponent<Data_画布主属性UI>();
        GameObject money = new GameObject("金额");
        money.transform.SetParent(canvas.transform);
        money.AddComponent<Data_金额>().金额 = money.AddComponent<Text>();
    }

    /// <summary>The battle: the units of each side in rows of three, three apart.</summary>
    public static List<GameObject> Battle(IList<string> side1, IList<string> side2, int seed = 1)
    {
        Managers(seed);
        var units = new List<GameObject>();
        for (int side = 1; side <= 2; side++)
        {
            IList<string> names = side == 1 ? side1 : side2;
            float facing = side == 1 ? 1 : -1;
            for (int i = 0; i < names.Count; i++)
                units.Add(Place(names[i], side, new Vector2(-facing * (6 + 2 * (i / 3)), 1.5f * (i % 3 == 2 ? -1 : i % 3))));
        }
        return units;
    }

    /// <summary>A unit from its prefab at a point, on a side, facing the other side.</summary>
    public static GameObject Place(string name, int side, Vector2 position)
    {
        GameObject unit = Object.Instantiate(Prefabs.Get(name), position, Quaternion.identity);
        unit.name = name;
        Data_单位主属性Dw data = unit.GetComponent<Data_单位主属性Dw>();
        data.阵营 = side;
        data.前进方向 = side == 1 ? 1 : -1;
        return unit;
    }
}
