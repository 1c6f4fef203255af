// Stands in for SimpleGesture: recognises a mouse drag given through the engine's Input as a swipe and calls the registered actions.
using System;
using System.Collections.Generic;
using Standins;
using UnityEngine;

public static class SimpleGesture
{
    // Shortest drag taken as a swipe, as a share of the screen's height; shorter ones are taps.
    const float MinSwipe = 0.05f;
    static readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();
    static Vector3 start;
    static bool down, flicked;

    static SimpleGesture()
    {
        EngineHost.Resetting += () => { actions.Clear(); down = false; };
        FrameRunner.Tick += Poll;
    }

    // Directions in 45° steps from the right, counter-clockwise: 0 right, 2 up, 4 left, 6 down.
    public static void On4AxisSwipeUp(Action action) => Add("4Swipe2", action);
    public static void On4AxisSwipeDown(Action action) => Add("4Swipe6", action);
    public static void On4AxisSwipeRight(Action action) => Add("4Swipe0", action);
    public static void On4AxisSwipeLeft(Action action) => Add("4Swipe4", action);
    public static void On4AxisFlickSwipeDown(Action action) => Add("4Flick6", action);
    public static void On4AxisFlickSwipeRight(Action action) => Add("4Flick0", action);
    public static void On4AxisFlickSwipeLeft(Action action) => Add("4Flick4", action);
    public static void On9AxisFlickSwipeUp(Action action) => Add("9Flick2", action);

    static void Add(string key, Action action)
    {
        FrameRunner.Ensure();
        actions.TryGetValue(key, out var had);
        actions[key] = had + action;
    }

    // A drag's flick is reported once it has moved far enough while held, its swipe on release.
    static void Poll()
    {
        if (Input.GetMouseButtonDown(0))
        {
            start = Input.mousePosition;
            down = true;
            flicked = false;
        }
        if (!down) return;
        float dx = Input.mousePosition.x - start.x, dy = Input.mousePosition.y - start.y;
        bool far = Math.Sqrt(dx * dx + dy * dy) >= MinSwipe * Screen.height;
        var steps = Math.Atan2(dy, dx) * 4 / Math.PI;
        int four = ((int)Math.Round(steps / 2) * 2 + 8) % 8, nine = ((int)Math.Round(steps) + 8) % 8;
        if (far && !flicked)
        {
            flicked = true;
            Call("4Flick" + four);
            Call("9Flick" + nine);
        }
        if (!Input.GetMouseButtonUp(0)) return;
        down = false;
        if (far) Call("4Swipe" + four);
    }

    static void Call(string key)
    {
        if (actions.TryGetValue(key, out var action)) action?.Invoke();
    }
}
