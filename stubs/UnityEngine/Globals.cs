// Stand-in for the Unity engine: time, input, log and application, fed by Engine and the host.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    Q,
    R
}

public static class Time
{
    internal const float FrameTime = 1f / 60;
    public static float timeScale = 1;

    public static float deltaTime => FrameTime * timeScale;
}

/// <summary>
/// The host holds buttons, keys ("Fire1", "Q"), axes and the mouse for the frames it runs; a
/// "Down" is true only in the first frame that the button or key is held.
/// </summary>
public static class Input
{
    private static HashSet<string> _hold = new HashSet<string>();
    private static HashSet<string> _now = new HashSet<string>();
    private static HashSet<string> _last = new HashSet<string>();
    private static Dictionary<string, float> _axes = new Dictionary<string, float>();

    public static Vector3 mousePosition { get; private set; }

    public static void Hold(IEnumerable<string> buttons, Dictionary<string, float> axes, Vector3 mouse)
    {
        _hold = new HashSet<string>(buttons);
        _axes = axes;
        mousePosition = mouse;
    }

    internal static void NextFrame()
    {
        _last = _now;
        _now = _hold;
    }

    public static bool GetButton(string buttonName) => _now.Contains(buttonName);
    public static bool GetButtonDown(string buttonName) => _now.Contains(buttonName) && !_last.Contains(buttonName);
    public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float value) ? value : 0;
    public static float GetAxisRaw(string axisName) => Math.Sign(GetAxis(axisName));
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
    }
}

public static class Application
{
    public static bool quitRequested { get; internal set; }

    public static void Quit()
    {
        quitRequested = true;
    }
}
