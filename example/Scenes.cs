using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds scenes in code, as a scene file would hold them. Every scene has the battle manager (tag 战斗管理器, with
/// its damage-text prefab 对象_伤害显示), the canvas manager (tag UI管理器) with its money label and its 胜利 and 失败
/// panels (shut until the battle ends), the main camera and the event system. The battle (战斗): the named units,
/// side 1 on the left facing right and side 2 on the right facing left. The formation (摆阵) and the RPG defence
/// (守家) are built by <see cref="Build"/>, which is also what SceneManager.LoadScene calls.
/// </summary>
public static class Scenes
{
    public static Prefabs Prefabs;
    static GameObject damageText;
    /// <summary>The units of the battle and the formation (its side 2 and its starting side 1).</summary>
    static IList<string> Side1, Side2;

    /// <summary>Empties the engine and builds the managers every scene has.</summary>
    public static void Managers(int seed)
    {
        Begin(seed);
        Common();
    }

    /// <summary>Builds a scene by name from an empty engine; the battle and the formation take the given units (by
    /// default three pea shooters against two zombies).</summary>
    public static void Load(string name, int seed = 1, IList<string> side1 = null, IList<string> side2 = null)
    {
        Begin(seed);
        Side1 = side1 ?? new[] { "豌豆射手", "豌豆射手", "豌豆射手" };
        Side2 = side2 ?? new[] { "普通僵尸", "普通僵尸" };
        Build(name);
    }

    /// <summary>Empties the engine and the player's input; makes the prefabs.</summary>
    static void Begin(int seed)
    {
        Engine.Reset(seed);
        Engine.SceneBuilder = Build;
        Engine.SceneName = "战斗";
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Input.SetMouseButton(0, false);
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
        Prefabs = new Prefabs();

        damageText = new GameObject("对象_伤害显示");
        Engine.MarkPrefab(damageText);
        damageText.AddComponent<Text>();
        damageText.AddComponent<Text伤害文字>();
    }

    static Data_画布主属性UI Common()
    {
        GameObject battle = new GameObject("战斗管理器") { tag = "战斗管理器" };
        battle.AddComponent<Data_战斗管理器Zd>().对象_伤害显示 = damageText;

        GameObject canvas = new GameObject("画布") { tag = "UI管理器" };
        Data_画布主属性UI ui = canvas.AddComponent<Data_画布主属性UI>();
        Ui<Data_金额>(canvas, "金额", 0, 0, 0, 0).金额 = Ui<Text>(canvas, "金额", 20, 1000, 200, 60);
        ui.胜利 = Ui<Image>(canvas, "胜利", 660, 340, 600, 400, false).gameObject;
        ui.失败 = Ui<Image>(canvas, "失败", 660, 340, 600, 400, false).gameObject;

        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        return ui;
    }

    /// <summary>A component on the canvas's child of that name (made if missing), lying at a screen rectangle.</summary>
    static T Ui<T>(GameObject canvas, string name, float x, float y, float w, float h, bool active = true) where T : Component
    {
        Transform child = canvas.GetComponentsInChildren<Transform>().FirstOrDefault(c => c.parent == canvas.transform && c.name == name);
        if (child == null)
        {
            child = new GameObject(name).transform;
            child.SetParent(canvas.transform);
            child.gameObject.SetActive(active);
        }
        T c = child.gameObject.AddComponent<T>();
        if (c is Graphic g && w > 0) g.screenRect = new Rect(x, y, w, h);
        return c;
    }

    /// <summary>The buttons both the formation and the RPG canvas carry.</summary>
    static void Buttons(Data_画布主属性UI ui)
    {
        GameObject canvas = ui.gameObject;
        Ui<Image>(canvas, "初始化", 1700, 1000, 200, 60);
        Ui<Image>(canvas, "加载场景", 1700, 920, 200, 60);
        Ui<Image>(canvas, "退出游戏", 1700, 840, 200, 60);
    }

    /// <summary>The scene of that name: 战斗, 摆阵 or 守家 (SceneManager.LoadScene calls this).</summary>
    public static void Build(string name)
    {
        Engine.SceneName = name;
        if (name == "摆阵") Formation();
        else if (name == "守家") Defence();
        else { Common(); Layout(Side1, Side2); }
    }

    /// <summary>The battle: the units of each side in rows of three, three apart.</summary>
    public static List<GameObject> Battle(IList<string> side1, IList<string> side2, int seed = 1)
    {
        Managers(seed);
        Side1 = side1;
        Side2 = side2;
        return Layout(side1, side2);
    }

    static List<GameObject> Layout(IList<string> side1, IList<string> side2)
    {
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

    /// <summary>摆阵: the game waits (speed 0) with the card frame open until 开始战斗 is pressed; side 2 stands
    /// ready and side 1 has its first units; 胜利 opens once side 2 has no living unit.</summary>
    static void Formation()
    {
        Data_画布主属性UI ui = Common();
        Find.Get战斗管理器().TIME游戏速度 = 0;
        ui.摆阵模式 = true;
        ui.开始后关闭卡牌 = true;
        ui.卡牌框 = Ui<Image>(ui.gameObject, "卡牌框", 0, 0, 1920, 200).gameObject;
        ui.阵营1价值显示 = Ui<Text>(ui.gameObject, "阵营1价值显示", 20, 940, 300, 50);
        ui.阵营2价值显示 = Ui<Text>(ui.gameObject, "阵营2价值显示", 1300, 940, 300, 50);
        Ui<Image>(ui.gameObject, "开始战斗", 860, 980, 200, 80);
        Buttons(ui);
        Layout(Side1, Side2);
    }

    /// <summary>守家: the hero 戴夫 (moved by the axes, shooting at the mouse) with its bar on the canvas and the
    /// camera on it, the house 房子 behind it and a pea shooter on guard; the wave spawner sends side-2 waves from
    /// the right toward the house. 失败 opens when the hero or the house falls.</summary>
    static void Defence()
    {
        Data_画布主属性UI ui = Common();
        ui.RPG模式 = true;
        Buttons(ui);

        ui.房子 = Place("房子", 1, new Vector2(-9, 0));
        Place("豌豆射手", 1, new Vector2(-7, 2));
        GameObject hero = Place("戴夫", 1, new Vector2(-5, 0));
        Find.Get战斗管理器().主角 = hero;
        Data_生命值条Hp主角UI bar = Ui<Data_生命值条Hp主角UI>(ui.gameObject, "主角生命值", 0, 0, 0, 0);
        bar.Data = hero.GetComponent<Data_单位主属性Dw>();
        bar.文字数值 = Ui<Text>(ui.gameObject, "主角生命值", 20, 20, 400, 60);
        Image[] parts = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            parts[i] = new GameObject("条" + i).AddComponent<Image>();
            parts[i].transform.SetParent(bar.transform);
        }
        (bar.生命值条, bar.生命值损失条, bar.生命值治疗条) = (parts[0], parts[1], parts[2]);
        Camera.main.gameObject.AddComponent<Data_摄像机跟踪Sxj>().跟踪目标 = hero.transform;

        var spawner = new GameObject("出怪管理器").AddComponent<Data_出怪管理器Cgglq>();
        spawner.敌人1 = Prefabs.Get("进攻僵尸");
        spawner.出怪点 = new List<Transform> { Marker("出怪点", 12, 2), Marker("出怪点", 12, -2) };
        spawner.目标点 = Marker("目标点", -6, 0);
        spawner.最大波数 = 3;
        // The spawner reads one wave past 最大波数, so each list has 最大波数 + 1 entries, the last all zero.
        spawner.数量1 = new List<int> { 1, 2, 3, 0 };
        for (int i = 2; i <= 14; i++)
            typeof(Data_出怪管理器Cgglq).GetField("数量" + i).SetValue(spawner, new List<int> { 0, 0, 0, 0 });
        spawner.每波时间 = new List<float> { 20, 20, 20, 0 };
        spawner.初始出兵时间 = 3;
    }

    static Transform Marker(string name, float x, float y)
    {
        var marker = new GameObject(name);
        marker.transform.position = new Vector2(x, y);
        return marker.transform;
    }

    /// <summary>A unit from its prefab at a point, on a side, facing the other side, holding that point.</summary>
    public static GameObject Place(string name, int side, Vector2 position)
    {
        GameObject unit = Object.Instantiate(Prefabs.Get(name), position, Quaternion.identity);
        unit.name = name;
        Data_单位主属性Dw data = unit.GetComponent<Data_单位主属性Dw>();
        data.阵营 = side;
        data.前进方向 = side == 1 ? 1 : -1;
        data.待命点 = position;
        return unit;
    }
}
