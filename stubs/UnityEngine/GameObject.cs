// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        [NonSerialized] internal bool isPrefab;
        /// <summary>The script whose message made this copy with Instantiate.</summary>
        [NonSerialized] internal Component spawner;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only turning the object on does anything more than set the flag. No OnEnable or
            // OnDisable is sent, unlike Unity, which sends them on each change.
            if (activeSelfField == value) return;
            activeSelfField = value;
            if (value) Engine.Awaken(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        /// <summary>
        /// Inactive children and their components are included, unlike Unity's default, which
        /// leaves out inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            components.Where(c => !c.destroyed).OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        /// <summary>Calls the method on every component of this object whose parameter takes the argument; a
        /// mismatch or no receiver is logged, as Unity does.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                var m = Engine.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                if (ps.Length == 0) { Engine.Call(c, m, null); continue; }
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    Engine.Call(c, m, new[] { value });
                else
                    Engine.Log("error", $"Failed to call function {methodName} of class {c.GetType().Name}: the argument {value?.GetType().Name ?? "null"} does not fit {ps[0].ParameterType.Name}.");
            }
            if (!received)
                Engine.Log("error", $"SendMessage {methodName} has no receiver!");
        }

        /// <summary>
        /// A tag that is not defined just finds nothing here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this to false sends no OnDisable, unlike Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal class Invocation { public string method; public float at, repeat; }
        [NonSerialized] internal List<Invocation> invocations = new List<Invocation>();
        [NonSerialized] internal bool awoken, started;

        /// <summary>Calls the method by name after <paramref name="time"/> seconds of game time.</summary>
        public void Invoke(string methodName, float time) => invocations.Add(new Invocation { method = methodName, at = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            invocations.Add(new Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 localPositionField;
        [NonSerialized] internal float localAngle;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentField;
            set => SetParent(value);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            float angle = WorldAngle;
            parentField?.children.Remove(this);
            parentField = null;
            if (p != null) AttachTo(p);
            // Only the position and the z angle are kept, and localScale is left as it is. Unity
            // also keeps the world scale as far as it can.
            if (worldPositionStays) { position = world; WorldAngle = angle; }
        }

        internal void AttachTo(Transform p) { parentField = p; p.children.Add(this); }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        Vector2 LossyScale2 => parentField == null ? new Vector2(localScale.x, localScale.y)
            : new Vector2(localScale.x * parentField.LossyScale2.x, localScale.y * parentField.LossyScale2.y);

        internal float WorldAngle
        {
            get => parentField == null ? localAngle : parentField.WorldAngle + localAngle;
            set => localAngle = parentField == null ? value : value - parentField.WorldAngle;
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        public Vector3 localPosition { get => localPositionField; set => localPositionField = value; }

        public Vector3 position
        {
            get
            {
                if (parentField == null) return localPositionField;
                Vector2 s = parentField.LossyScale2;
                var scaled = new Vector3(localPositionField.x * s.x, localPositionField.y * s.y, localPositionField.z);
                return parentField.position + Turn(scaled, parentField.WorldAngle);
            }
            set
            {
                if (parentField == null) { localPositionField = value; return; }
                Vector3 d = Turn(value - parentField.position, -parentField.WorldAngle);
                Vector2 s = parentField.LossyScale2;
                localPositionField = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, d.z);
            }
        }

        public Quaternion rotation { get => Quaternion.FromZ(WorldAngle); set => WorldAngle = value.ZDegrees; }

        public Vector3 up
        {
            get => Turn(new Vector3(0, 1, 0), WorldAngle);
            set { if (value.x != 0 || value.y != 0) WorldAngle = (float)(Math.Atan2(-value.x, value.y) * 180 / Math.PI); }
        }

        /// <summary>Rotation about z only, as in a 2D game.</summary>
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => localAngle += eulers.z;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : Turn(translation, WorldAngle);
    }
}
