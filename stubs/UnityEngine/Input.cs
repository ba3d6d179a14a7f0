// Stand-in for the Unity engine: input, camera, application and scenes; the start sets what the player types.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<int> buttons = new HashSet<int>();
        public static Vector3 mousePosition { get; set; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static bool GetMouseButton(int button) => buttons.Contains(button);
        public static void SetMouseButton(int button, bool down) { if (down) buttons.Add(button); else buttons.Remove(button); }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    /// <summary>An orthographic camera: screen pixels map to world units around its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public static class Application
    {
        public static string loadedLevelName => Engine.SceneName;
        public static void Quit() => Engine.QuitRequested = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Clears the objects at the end of the frame and has the start build the named scene.</summary>
        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current => Engine.Live<EventSystem>().FirstOrDefault();

        /// <summary>The UI elements under the point, front first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (var g in Engine.Live<UI.Graphic>())
                if (g.enabled && g.screenRect.Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
        }

        /// <summary>True only while the mouse is over a UI object.</summary>
        public bool IsPointerOverGameObject()
        {
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            return hits.Count > 0;
        }
    }
}
