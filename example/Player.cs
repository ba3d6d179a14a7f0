using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's typed input, one command a line (see README: "Playing a scene"): let game time pass, press one of
/// the canvas's buttons, hold an input axis as the keyboard would, move the mouse and hold or release button 0.
/// After each command it prints what the screen shows.
/// </summary>
public class Player
{
    readonly Show show;

    public Player(Show show) => this.show = show;

    /// <summary>Does one command; false if it is not understood.</summary>
    public bool Do(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        switch (w[0])
        {
            case "wait" when w.Length <= 2: Pass(w.Length == 2 ? Number(w[1]) : 1); break;
            case "press" when w.Length >= 2: Press(w[1], w.Length > 2 ? w[2] : null); break;
            case "axis" when w.Length == 3: Input.SetAxis(w[1], Number(w[2])); break;
            case "mouse" when w.Length == 3: Input.mousePosition = new Vector3(Number(w[1]), Number(w[2])); break;
            case "hold": Input.SetMouseButton(0, true); break;
            case "release": Input.SetMouseButton(0, false); break;
            case "screen": break;
            default: return false;
        }
        show.Screen();
        return true;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Game time passes, frame by frame.</summary>
    public void Pass(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f && !Engine.QuitRequested; t += Engine.FrameDeltaTime)
        {
            Engine.Step();
            show.Frame();
        }
    }

    /// <summary>A click on the canvas's button of that name calls the canvas manager's method of the same name, as
    /// the button's click event is wired in the scene (开始战斗 gets the button, 加载场景 the scene name); a frame
    /// then passes, and one more when a new scene was built.</summary>
    void Press(string button, string scene)
    {
        GameObject canvas = GameObject.FindWithTag("UI管理器");
        Transform found = null;
        if (canvas != null)
            foreach (Transform child in canvas.GetComponentsInChildren<Transform>())
                if (child.name == button && child.gameObject.activeInHierarchy && child.GetComponent<UnityEngine.UI.Image>() != null) found = child;
        if (found == null || typeof(Data_画布主属性UI).GetMethod(button) == null) { show.Note("no button " + button + " on the screen"); return; }
        if (button == "加载场景" && scene == null) { show.Note("加载场景 needs a scene name"); return; }
        canvas.SendMessage(button, button == "开始战斗" ? found.gameObject : scene);
        Pass(Engine.FrameDeltaTime);
        if (GameObject.FindWithTag("UI管理器") != canvas) Pass(Engine.FrameDeltaTime);
    }
}
