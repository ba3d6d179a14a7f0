using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prints what a player would see after each frame: each damage or heal number as Text伤害文字 shows it, units
/// that enter and die, the clip each unit starts (and where it stands), the status effects that begin and end on
/// it, the effects that appear, UI labels as their text changes, the canvas's panels and buttons as they open or go,
/// the sounds that play and what the engine logs; on request the whole screen; at the end each unit's health and
/// which side still stands.
/// </summary>
public class Show
{
    readonly Action<string> print;
    readonly Dictionary<Data_单位主属性Dw, string> labels = new Dictionary<Data_单位主属性Dw, string>(ReferenceEqualityComparer.Instance);
    readonly HashSet<object> seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
    readonly Dictionary<string, int> counts = new Dictionary<string, int>();
    readonly Dictionary<Text, string> labelTexts = new Dictionary<Text, string>(ReferenceEqualityComparer.Instance);
    GameObject canvas;
    HashSet<string> panels = new HashSet<string>();
    int played;
    readonly HashSet<(Data_单位主属性Dw, string)> statuses = new HashSet<(Data_单位主属性Dw, string)>();

    /// <summary>The timed status effects: 状态_ timers, not the multipliers (状态_受伤 shows as the damage number).</summary>
    static readonly System.Reflection.FieldInfo[] Timers = typeof(Data_单位主属性Dw).GetFields()
        .Where(f => f.Name.StartsWith("状态_") && f.FieldType == typeof(float)).Where(f => !new[] {
            "状态_受伤", "状态_攻击速度", "状态_移动速度", "状态_攻击倍率", "状态_抗性_投射物" }.Contains(f.Name)).ToArray();

    public Show(Action<string> print)
    {
        this.print = print;
        Engine.LogSink = (level, message) => print($"{Stamp}  [{level}] {message}");
    }

    static string Stamp => $"{Time.time,7:F2}s";

    public string Label(Data_单位主属性Dw unit)
    {
        if (!labels.TryGetValue(unit, out string label))
        {
            string name = unit.gameObject.name.Replace("(Clone)", "");
            counts[name] = counts.TryGetValue(name, out int n) ? n + 1 : 1;
            labels[unit] = label = $"{name}#{counts[name]}";
        }
        return label;
    }

    /// <summary>What changed on the screen since the last call.</summary>
    public void Frame()
    {
        List<Data_单位主属性Dw> units = Engine.Live<Data_单位主属性Dw>();
        foreach (var unit in units)
            if (seen.Add(unit) && Time.time > Engine.FrameDeltaTime * 1.5f)
                print($"{Stamp}  {Label(unit)} enters on side {unit.阵营}");
        foreach (var text in Engine.Live<Text伤害文字>())
        {
            if (!seen.Add(text)) continue;
            var over = Engine.SpawnerOf(text.gameObject)?.GetComponent<Data_单位主属性Dw>();
            print($"{Stamp}  {(over == null ? "?" : Label(over)),-12} shows {text.显示文字,5} in {Colour(text.颜色)}");
        }
        foreach (var unit in units)
        {
            var clip = unit.Arm == null ? null : unit.Arm.animation.lastAnimationState;
            if (clip != null && seen.Add(clip))
                print($"{Stamp}  {Label(unit),-12} plays {clip.name} at ({unit.transform.position.x:F1}, {unit.transform.position.y:F1})");
            foreach (var f in Timers)
            {
                if ((float)f.GetValue(unit) <= 0) { if (statuses.Remove((unit, f.Name))) print($"{Stamp}  {Label(unit),-12} {f.Name.Substring(3)} ends"); }
                else if (statuses.Add((unit, f.Name))) print($"{Stamp}  {Label(unit),-12} gets {f.Name.Substring(3)}");
            }
        }
        foreach (var effect in Engine.Live<MonoBehaviour>().Where(b => b.GetType().Name.StartsWith("Dust")))
            if (seen.Add(effect))
                print($"{Stamp}  effect {effect.gameObject.name.Replace("(Clone)", "")} appears at {effect.transform.position}");
        foreach (var unit in units)
            if (unit.生命值 <= 0 && seen.Add(unit.gameObject))
                print($"{Stamp}  {Label(unit)} dies");
        foreach (var label in Engine.Live<Text>())
        {
            if (label.GetComponent<Text伤害文字>() != null) continue;
            if (labelTexts.TryGetValue(label, out string was) ? was == label.text : label.text == "") continue;
            labelTexts[label] = label.text;
            print($"{Stamp}  label {label.gameObject.name}: {label.text}");
        }
        GameObject now = GameObject.FindWithTag("UI管理器");
        var open = Panels(now);
        if (now == canvas)
        {
            foreach (string p in open.Except(panels)) print($"{Stamp}  {p} opens");
            foreach (string p in panels.Except(open)) print($"{Stamp}  {p} gone");
        }
        (canvas, panels) = (now, open);
        if (played > Engine.Played.Count) played = 0;
        for (; played < Engine.Played.Count; played++)
        {
            AudioClip clip = Engine.Played[played];
            print($"{Stamp}  sound {clip.name} ({Engine.Live<AudioSource>().Count(a => a.clip == clip)} playing)");
        }
    }

    /// <summary>The canvas's children that are shown, other than labels.</summary>
    static HashSet<string> Panels(GameObject canvas) => canvas == null ? new HashSet<string>() :
        canvas.GetComponentsInChildren<Transform>().Where(t => t.parent == canvas.transform && t.gameObject.activeInHierarchy
            && t.GetComponent<Text>() == null).Select(t => t.name).ToHashSet();

    public void Note(string message) => print($"{Stamp}  {message}");

    /// <summary>All the screen shows now: the labels, the panels and buttons, the game speed, the camera and each
    /// unit's health and place.</summary>
    public void Screen()
    {
        GameObject ui = GameObject.FindWithTag("UI管理器");
        GameObject battle = GameObject.FindWithTag("战斗管理器");
        var texts = Engine.Live<Text>().Where(t => t.GetComponent<Text伤害文字>() == null).Select(t => $"{t.gameObject.name} {t.text}");
        print($"{Stamp}  screen {Application.loadedLevelName}: {string.Join(" | ", texts)}; showing {string.Join(", ", Panels(ui))}"
            + $"; game speed {battle?.GetComponent<Data_战斗管理器Zd>().TIME游戏速度}; camera at {(Vector2)(Camera.main?.transform.position ?? Vector3.zero)}");
        foreach (var unit in Engine.Live<Data_单位主属性Dw>())
            print($"{"",9}{Label(unit),-12} side {unit.阵营}: health {unit.生命值:0.#}/{unit.生命值_上限:0.#} at {(Vector2)unit.transform.position}");
    }

    static string Colour(Color c) => c.g > 0.9f ? "green (heal)" : c.r > c.b ? "orange (side 2 hurt)" : "blue (side 1 hurt)";

    /// <summary>Each unit's health, and the sides that still have a living unit.</summary>
    public void End(IEnumerable<Data_单位主属性Dw> all)
    {
        print("-- at the end --");
        var living = new SortedSet<int>();
        foreach (var unit in all)
        {
            bool gone = unit == null;
            string shield = unit.护盾值_上限 > 0 ? $", shield {unit.护盾值:0.#}/{unit.护盾值_上限:0.#}" : "";
            print($"{Label(unit),-12} side {unit.阵营}: health {unit.生命值:0.#}/{unit.生命值_上限:0.#}{shield}{(gone ? " (gone)" : "")}");
            if (!gone && unit.生命值 > 0) living.Add(unit.阵营);
        }
        print(living.Count == 0 ? "no side stands" : string.Join(", ", living.Select(s => "side " + s)) + " still stands");
    }

    public IEnumerable<Data_单位主属性Dw> Known => labels.Keys;
}
