// Stand-in for the DragonBones runtime's Unity component. Clips come from placeholder armature data (name, length,
// play count, named frame events at times); the art stays blank. Playing a clip advances its time by the frame step
// times timeScale and sends each frame event to the listeners when its time is reached.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public enum AnimationFadeOutMode { None, SameLayer, SameGroup, SameLayerAndGroup, All, Single }

    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public const string FRAME_EVENT = "frameEvent";
        public string type;
        public string name;
        public AnimationState animationState;
    }

    /// <summary>One placeholder clip: its length in seconds, its play count (0 loops forever) and its frame events.</summary>
    [Serializable]
    public class AnimationData
    {
        public string name;
        public float duration;
        public int playTimes;
        public List<(string name, float time)> frameEvents = new List<(string, float)>();
    }

    public class AnimationState
    {
        public AnimationData data;
        public int playTimes;
        public float time;
        public int loops;
        public bool isCompleted;
        public string name => data.name;
    }

    public class Slot
    {
        public string name;
        /// <summary>-1 hides the slot's display.</summary>
        public int displayIndex;
        public string displayController;
    }

    public class Armature
    {
        internal readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public bool flipX;
        /// <summary>Null when the armature has no slot of that name, as the runtime answers.</summary>
        public Slot GetSlot(string name) => slots.TryGetValue(name, out Slot s) ? s : null;
    }

    public class Animation
    {
        internal UnityArmatureComponent owner;
        public float timeScale = 1;
        public AnimationState lastAnimationState;
        public string lastAnimationName => lastAnimationState?.name;

        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            AnimationData data = owner.animations.Find(a => a.name == animationName);
            if (data == null)
            {
                Debug.LogWarning("Non-existent animation. DragonBones: " + animationName);
                return null;
            }
            lastAnimationState = new AnimationState { data = data, playTimes = playTimes < 0 ? data.playTimes : playTimes };
            return lastAnimationState;
        }

        public AnimationState FadeIn(string animationName, float fadeInTime = -1f, int playTimes = -1, int layer = 0,
            string group = null, AnimationFadeOutMode fadeOutMode = AnimationFadeOutMode.SameLayerAndGroup) =>
            Play(animationName, playTimes);
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        /// <summary>Placeholder armature data: the clips and the slot names.</summary>
        public List<AnimationData> animations = new List<AnimationData>();
        public List<string> slotNames = new List<string>();

        [NonSerialized] Armature armatureField;
        [NonSerialized] Animation animationField;
        [NonSerialized] readonly Dictionary<string, List<ListenerDelegate<EventObject>>> listeners =
            new Dictionary<string, List<ListenerDelegate<EventObject>>>();

        public Armature armature
        {
            get
            {
                if (armatureField == null)
                {
                    armatureField = new Armature();
                    foreach (string s in slotNames) armatureField.slots[s] = new Slot { name = s };
                }
                return armatureField;
            }
        }

        public Animation animation => animationField ??= new Animation { owner = this };

        public void AddEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (!listeners.TryGetValue(type, out var list)) listeners[type] = list = new List<ListenerDelegate<EventObject>>();
            list.Add(listener);
        }

        void Update() => Advance(Time.deltaTime * animation.timeScale);

        /// <summary>Moves the playing clip on and sends each frame event whose time is passed.</summary>
        internal void Advance(float dt)
        {
            AnimationState s = animation.lastAnimationState;
            if (s == null || s.isCompleted || dt <= 0) return;
            float from = s.time, to = s.time + dt;
            float length = Math.Max(s.data.duration, 1e-4f);
            while (true)
            {
                bool ends = to >= length;
                foreach (var e in s.data.frameEvents)
                {
                    bool reached = (e.time > from || (from == 0 && e.time == 0)) && (e.time <= to || (ends && e.time >= length));
                    if (!reached) continue;
                    Dispatch(e.name, s);
                    if (animation.lastAnimationState != s) return;
                }
                if (!ends) { s.time = to; return; }
                s.loops++;
                if (s.playTimes > 0 && s.loops >= s.playTimes) { s.time = length; s.isCompleted = true; return; }
                to -= length;
                from = 0;
                s.time = 0;
                if (to <= 0 && s.data.duration <= 0) return;
            }
        }

        void Dispatch(string eventName, AnimationState state)
        {
            if (!listeners.TryGetValue(EventObject.FRAME_EVENT, out var list)) return;
            var e = new EventObject { type = EventObject.FRAME_EVENT, name = eventName, animationState = state };
            foreach (var l in list.ToArray()) l(EventObject.FRAME_EVENT, e);
        }
    }
}
