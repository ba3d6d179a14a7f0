/*
 * Reads units.json once into a shared root element and turns each named entry into a prefab
 * GameObject, marked through Engine.MarkPrefab and cached by name so later requests return the
 * same object. Get builds the armature child first, then the entry's "children", then the unit or
 * projectile parts, then the optional script; it then wires unset references and finally applies
 * the entry's "fields". Field values pass through Apply and Convert, which call Get again for
 * GameObject and Component fields and Sound for AudioClip fields. The prefab is cached before its
 * parts are added, so a reference back to a prefab still being built returns that partly built
 * object instead of recursing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using DragonBones;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Builds prefabs from the plain data file units.json, as the editor's prefab files would hold them: a unit is a
/// GameObject tagged 单位 with Rigidbody2D, BoxCollider2D, Data_单位主属性Dw, its AI script, child 0 the armature
/// (UnityArmatureComponent + SortingGroup + a child with a MeshRenderer), the data's "children" next in their order,
/// then its health and shield bars; a projectile carries Data_投射物主属性Tsw and its Ba_ script; an effect its Dust
/// script.
/// </summary>
public class Prefabs
{
    /// <summary>
    /// A default JsonElement has ValueKind Undefined, so the file is parsed on the first read of
    /// Data and then shared by every Prefabs instance.
    /// </summary>
    static JsonElement data;
    readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
    readonly Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

    public static JsonElement Data
    {
        get
        {
            if (data.ValueKind == JsonValueKind.Undefined)
            {
                string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "units.json"));
                // Comments and trailing commas in the file are accepted.
                data = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
            }
            return data;
        }
    }

    /// <summary>
    /// Any top-level key of the file counts as a name here.
    /// </summary>
    public static bool Has(string name) => Data.TryGetProperty(name, out _);

    public GameObject Get(string name)
    {
        if (built.TryGetValue(name, out GameObject go)) return go;
        if (!Data.TryGetProperty(name, out JsonElement e)) throw new ArgumentException("No prefab named " + name + " in units.json");
        go = new GameObject(name);
        Engine.MarkPrefab(go);
        // Cached before building, so a field naming this same prefab gets this object back during
        // the build.
        built[name] = go;
        // Kinds other than "unit" and "projectile" get only the armature, the children and the
        // script.
        string kind = e.TryGetProperty("kind", out JsonElement k) ? k.GetString() : "unit";
        // The armature is created before anything else so it is always child 0, which Unit,
        // Projectile and Wire read through GetChild(0).
        GameObject arm = new GameObject("Arm");
        arm.transform.SetParent(go.transform, false);
        new GameObject("display").transform.SetParent(arm.transform, false);
        arm.transform.GetChild(0).gameObject.AddComponent<MeshRenderer>();
        arm.AddComponent<SortingGroup>();
        UnityArmatureComponent armature = arm.AddComponent<UnityArmatureComponent>();
        Clips(armature, e);
        // The data's children follow the armature in array order, so they sit at child indexes 1
        // to n, and any bars come after them.
        if (e.TryGetProperty("children", out JsonElement children))
            foreach (JsonElement child in children.EnumerateArray()) Child(go, child);
        if (kind == "unit") Unit(go, e);
        if (kind == "projectile") Projectile(go, e);
        Component main = null;
        // The script is added after the unit or projectile components, so Wire can find them on
        // the root.
        if (e.TryGetProperty("script", out JsonElement script)) main = go.AddComponent(Type(script.GetString()));
        foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>()) Wire(b, go);
        // "fields" is applied to the script component added above, after wiring, so its values
        // override the wired references.
        if (e.TryGetProperty("fields", out JsonElement fields)) Apply(main, fields);
        return go;
    }

    /// <summary>
    /// The name must be a full type name in the assembly that holds Data_单位主属性Dw; otherwise an
    /// ArgumentException is thrown.
    /// </summary>
    static Type Type(string name) => typeof(Data_单位主属性Dw).Assembly.GetType(name) ?? throw new ArgumentException("No script " + name);

    void Unit(GameObject go, JsonElement e)
    {
        go.tag = "单位";
        go.layer = 8;
        Rigidbody2D rig = go.AddComponent<Rigidbody2D>();
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        Data_单位主属性Dw dw = go.AddComponent<Data_单位主属性Dw>();
        dw.Arm = go.transform.GetChild(0).GetComponent<UnityArmatureComponent>();
        dw.Data_Rig = rig;
        // The "dw" values are applied before the collider is sized, so with x碰撞体积 0.5 and y碰撞体积
        // 1.2 the box is (1, 1.2).
        if (e.TryGetProperty("dw", out JsonElement values)) Apply(dw, values);
        box.size = new Vector2(dw.x碰撞体积 * 2, dw.y碰撞体积);
        Bar<Data_生命值条Hp>(go, "生命值条", dw, 2.5f);
        // Whether a shield bar is built depends on the 护盾值_上限 value already applied from "dw".
        if (dw.护盾值_上限 > 0) Bar<Data_护盾值条>(go, "护盾值条", dw, 2.8f);
    }

    static void Bar<T>(GameObject go, string name, Data_单位主属性Dw dw, float y) where T : MonoBehaviour
    {
        GameObject bar = new GameObject(name);
        bar.transform.SetParent(go.transform, false);
        bar.transform.localPosition = new Vector2(0, y);
        string[] parts = { "生命值条", "生命值损失条", "生命值治疗条" };
        // The three parts are the bar's only children, so child i matches parts[i] in the loop
        // below.
        foreach (string part in parts) new GameObject(part).transform.SetParent(bar.transform, false);
        T script = bar.AddComponent<T>();
        // T is expected to have public fields named Data and like each part; GetField returns null
        // for a missing name and the SetValue call fails.
        typeof(T).GetField("Data").SetValue(script, dw);
        for (int i = 0; i < parts.Length; i++)
            typeof(T).GetField(parts[i]).SetValue(script, bar.transform.GetChild(i).gameObject.AddComponent<Image>());
    }

    void Projectile(GameObject go, JsonElement e)
    {
        Rigidbody2D rig = go.AddComponent<Rigidbody2D>();
        rig.bodyType = RigidbodyType2D.Kinematic;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        // Without a "size", the trigger box is 0.4 by 0.4.
        box.size = e.TryGetProperty("size", out JsonElement size) ? (Vector2)Convert(size, typeof(Vector2)) : new Vector2(0.4f, 0.4f);
        Data_投射物主属性Tsw tsw = go.AddComponent<Data_投射物主属性Tsw>();
        tsw.Arm = go.transform.GetChild(0).GetComponent<UnityArmatureComponent>();
        if (e.TryGetProperty("tsw", out JsonElement values)) Apply(tsw, values);
    }

    void Child(GameObject go, JsonElement e)
    {
        // "name" is required; GetProperty throws if it is missing.
        GameObject child = new GameObject(e.GetProperty("name").GetString());
        child.transform.SetParent(go.transform, false);
        if (e.TryGetProperty("position", out JsonElement p)) child.transform.localPosition = (Vector2)Convert(p, typeof(Vector2));
        if (e.TryGetProperty("components", out JsonElement cs))
            foreach (JsonElement c in cs.EnumerateArray())
                child.AddComponent(ComponentType(c.GetString()));
        // "fields": { component type name: { field: value } } for the child's own components.
        if (e.TryGetProperty("fields", out JsonElement fields))
            foreach (JsonProperty c in fields.EnumerateObject())
                Apply(child.GetComponent(ComponentType(c.Name)), c.Value);
    }

    /// <summary>
    /// Looks for a type named UnityEngine.&lt;name&gt; in Engine's assembly first, and falls back
    /// to a script type looked up by Type.
    /// </summary>
    static Type ComponentType(string name) => typeof(Engine).Assembly.GetType("UnityEngine." + name) ?? Type(name);

    static void Clips(UnityArmatureComponent armature, JsonElement e)
    {
        if (e.TryGetProperty("slots", out JsonElement slots))
            foreach (JsonElement s in slots.EnumerateArray()) armature.slotNames.Add(s.GetString());
        if (!e.TryGetProperty("clips", out JsonElement clips)) return;
        foreach (JsonProperty clip in clips.EnumerateObject())
        {
            // A clip lasts 1 and plays once unless "len" or "loop" says otherwise; loop true sets
            // playTimes 0.
            var a = new AnimationData { name = clip.Name, duration = 1, playTimes = 1 };
            if (clip.Value.TryGetProperty("len", out JsonElement len)) a.duration = len.GetSingle();
            if (clip.Value.TryGetProperty("loop", out JsonElement loop) && loop.GetBoolean()) a.playTimes = 0;
            if (clip.Value.TryGetProperty("events", out JsonElement events))
                foreach (JsonProperty ev in events.EnumerateObject())
                    foreach (JsonElement t in ev.Value.ValueKind == JsonValueKind.Array ? ev.Value.EnumerateArray().ToArray() : new[] { ev.Value })
                        a.frameEvents.Add((ev.Name, t.GetSingle()));
            // The sort mixes all event names by time, so shoot at 0.6 and hit at 0.3 end up with
            // hit first.
            a.frameEvents.Sort((x, y) => x.time.CompareTo(y.time));
            armature.animations.Add(a);
        }
    }

    /// <summary>Points the script's unset references to its own prefab's parts, as the editor's prefab holds them.</summary>
    static void Wire(MonoBehaviour b, GameObject go)
    {
        foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Unity's bool conversion is false for null and destroyed objects, so only those
            // references are filled and live ones are kept.
            if (f.GetValue(b) is UnityEngine.Object o && o) continue;
            // Components come from the prefab root, so scripts on child objects such as the bars
            // get the root's data, body and armature.
            if (f.FieldType == typeof(Data_单位主属性Dw) || f.FieldType == typeof(Data_投射物主属性Tsw) || f.FieldType == typeof(Rigidbody2D))
                f.SetValue(b, go.GetComponent(f.FieldType));
            if (f.FieldType == typeof(UnityArmatureComponent))
                f.SetValue(b, go.transform.GetChild(0).GetComponent<UnityArmatureComponent>());
        }
    }

    /// <summary>Sets the named fields from plain values: numbers, booleans, strings, enum names, [x, y], colours,
    /// prefab names (or the name of one of the prefab's own children) for GameObject fields and sound names for
    /// AudioClip fields, and lists of those.</summary>
    public void Apply(object target, JsonElement values)
    {
        foreach (JsonProperty p in values.EnumerateObject())
        {
            // Non-public instance fields are found too; a name the type lacks throws.
            FieldInfo f = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new ArgumentException(target.GetType().Name + " has no field " + p.Name);
            // For a GameObject field on a component, a direct child of that component's object
            // with the value's name wins over a prefab of the same name.
            GameObject part = target is Component c && f.FieldType == typeof(GameObject) ? Part(c.transform, p.Value.GetString()) : null;
            f.SetValue(target, part != null ? part : Convert(p.Value, f.FieldType));
        }
    }

    /// <summary>A child of the prefab itself, named as the field's value: a reference the prefab holds to its own part.</summary>
    static GameObject Part(Transform t, string name)
    {
        // Only direct children are searched, and the first with the name is returned.
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.name == name) return t.GetChild(i).gameObject;
        return null;
    }

    object Convert(JsonElement v, Type t)
    {
        if (t == typeof(float)) return v.GetSingle();
        if (t == typeof(int)) return v.GetInt32();
        if (t == typeof(bool)) return v.GetBoolean();
        if (t == typeof(string)) return v.GetString();
        if (t.IsEnum) return Enum.Parse(t, v.GetString());
        if (t == typeof(Vector2)) return new Vector2(v[0].GetSingle(), v[1].GetSingle());
        // Alpha defaults to 1, so [1, 0, 0] gives opaque red.
        if (t == typeof(Color)) return new Color(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle(), v.GetArrayLength() > 3 ? v[3].GetSingle() : 1);
        if (t == typeof(GameObject)) return Get(v.GetString());
        if (t == typeof(AudioClip)) return Sound(v.GetString());
        // Other component fields take a prefab name and get that component from the prefab's root.
        if (typeof(Component).IsAssignableFrom(t)) return Get(v.GetString()).GetComponent(t);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(t);
            // Each element converts with the list's element type, so a List<GameObject> takes
            // prefab names.
            foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0]));
            return list;
        }
        throw new ArgumentException("Cannot set a field of type " + t.Name);
    }

    /// <summary>A placeholder clip with the sound's name; its length comes from "$sounds" (default 0.5 s).</summary>
    AudioClip Sound(string name)
    {
        if (sounds.TryGetValue(name, out AudioClip clip)) return clip;
        float length = Data.TryGetProperty("$sounds", out JsonElement s) && s.TryGetProperty(name, out JsonElement l) ? l.GetSingle() : 0.5f;
        // Clips are cached per name on this instance and sized at 44100 mono samples a second, so
        // a 0.5 s sound holds 22050 samples.
        return sounds[name] = AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);
    }
}
