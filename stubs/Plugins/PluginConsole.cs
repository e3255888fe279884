// Replacement for the plug-ins' side of the screen and touch input (NGUI's widgets and clicks, FingerGestures' touches) in the stand-in console.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.StandIn;

public static class PluginConsole
{
    const float SwipeLength = 200f;
    static readonly System.Func<Component, string> s_Describer = Describe;

    // Adds the describers, the click copy for UICamera.genericEventHandler and the commands type, swipe, tap and drag.
    public static void Install()
    {
        if (!GameConsole.Describers.Contains(s_Describer))
            GameConsole.Describers.Add(s_Describer);
        GameConsole.Clicked -= ForwardClick;
        GameConsole.Clicked += ForwardClick;
        GameConsole.Register("type", TypeCommand);
        GameConsole.Register("swipe", SwipeCommand);
        GameConsole.Register("tap", TapCommand);
        GameConsole.Register("drag", DragCommand);
    }

    static string Describe(Component c)
    {
        if (c is UILabel)
            return "UILabel " + Quote(((UILabel)c).text);
        if (c is UIInput)
            return "UIInput " + Quote(((UIInput)c).value);
        if (c is UIToggle)
            return "UIToggle=" + (((UIToggle)c).value ? "true" : "false");
        if (c is UISprite)
            return "UISprite " + Quote(((UISprite)c).spriteName);
        if (c is UISlider)
            return "UISlider=" + ((UISlider)c).value.ToString("0.###", CultureInfo.InvariantCulture);
        return null;
    }

    static string Quote(string text)
    {
        return "\"" + (text ?? string.Empty).Replace("\r", "").Replace("\n", "\\n") + "\"";
    }

    // NGUI hands every click to the generic event handler as well.
    static void ForwardClick(GameObject clicked)
    {
        GameObject handler = UICamera.genericEventHandler;
        if (handler != null && handler != clicked)
            handler.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    // type PATH TEXT
    static void TypeCommand(string rest)
    {
        int space = rest.IndexOf(' ');
        string path = space < 0 ? rest : rest.Substring(0, space);
        string text = space < 0 ? string.Empty : rest.Substring(space + 1);
        GameObject go = Find(path);
        if (go == null)
            return;
        UIInput[] inputs = go.GetComponents<UIInput>();
        if (inputs.Length == 0)
        {
            GameConsole.Error("no UIInput at " + path);
            return;
        }
        inputs[0].isSelected = true;
        inputs[0].value = text;
    }

    // swipe left|right|up|down [PATH]: a finger goes down mid-screen, moves SwipeLength pixels that way and comes up.
    static void SwipeCommand(string rest)
    {
        string[] words = rest.Split(new[] { ' ' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
        FingerGestures.SwipeDirection dir;
        Vector2 move;
        switch (words.Length > 0 ? words[0].ToLowerInvariant() : string.Empty)
        {
            case "left": dir = FingerGestures.SwipeDirection.Left; move = new Vector2(-SwipeLength, 0f); break;
            case "right": dir = FingerGestures.SwipeDirection.Right; move = new Vector2(SwipeLength, 0f); break;
            case "up": dir = FingerGestures.SwipeDirection.Up; move = new Vector2(0f, SwipeLength); break;
            case "down": dir = FingerGestures.SwipeDirection.Down; move = new Vector2(0f, -SwipeLength); break;
            default:
                GameConsole.Error("swipe left|right|up|down [PATH]");
                return;
        }
        GameObject selection = null;
        if (words.Length > 1 && (selection = Find(words[1])) == null)
            return;
        Vector2 start = ScreenCentre();
        Vector2 end = new Vector2(start.x + move.x, start.y + move.y);
        FingerStroke(start, end);
        SwipeGesture swipe = new SwipeGesture { Direction = dir, Position = start, Selection = selection, ElapsedTime = 0.2f };
        FingerGestures.Fire(swipe);
        GestureRecognizerTS<SwipeGesture>.RaiseAll(swipe);
        SendGestureMessage("OnSwipe", swipe, GestureRecognizerTS<SwipeGesture>.LiveObjects());
    }

    // tap [PATH]: a finger goes down and up on the object (at its screen point) or mid-screen.
    static void TapCommand(string rest)
    {
        GameObject selection = null;
        if (rest.Length > 0 && (selection = Find(rest)) == null)
            return;
        Vector2 pos = ScreenCentre();
        Camera cam = Camera.main;
        if (selection != null && cam != null)
        {
            Vector3 p = cam.WorldToScreenPoint(selection.transform.position);
            pos = new Vector2(p.x, p.y);
        }
        FingerEventDetector<FingerDownEvent>.RaiseAll(new FingerDownEvent { Position = pos });
        FingerEventDetector<FingerUpEvent>.RaiseAll(new FingerUpEvent { Position = pos });
        TapGesture tap = new TapGesture { Position = pos, Selection = selection, ElapsedTime = 0.1f };
        FingerGestures.Fire(tap);
        GestureRecognizerTS<TapGesture>.RaiseAll(tap);
        SendGestureMessage("OnTap", tap, GestureRecognizerTS<TapGesture>.LiveObjects());
    }

    // drag DX DY: a finger goes down at the left middle of the screen (where the hall's and the mall's
    // characters stand), moves DX, DY pixels (y up) and comes up.
    static void DragCommand(string rest)
    {
        string[] words = rest.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        float dx, dy;
        if (words.Length != 2 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
        {
            GameConsole.Error("drag DX DY");
            return;
        }
        Vector2 start = new Vector2(Screen.width * 0.25f, Screen.height * 0.5f);
        FingerStroke(start, new Vector2(start.x + dx, start.y + dy));
        DragGesture drag = new DragGesture { Position = start, DeltaMove = new Vector2(dx, dy), ElapsedTime = 0.3f };
        FingerGestures.Fire(drag);
        GestureRecognizerTS<DragGesture>.RaiseAll(drag);
    }

    // The finger detectors' view of a stroke: down, motion started, updated, ended, up.
    static void FingerStroke(Vector2 start, Vector2 end)
    {
        FingerEventDetector<FingerDownEvent>.RaiseAll(new FingerDownEvent { Position = start });
        FingerEventDetector<FingerMotionEvent>.RaiseAll(new FingerMotionEvent { Position = start, Phase = FingerMotionPhase.Started });
        FingerEventDetector<FingerMotionEvent>.RaiseAll(new FingerMotionEvent { Position = end, Phase = FingerMotionPhase.Updated });
        FingerEventDetector<FingerMotionEvent>.RaiseAll(new FingerMotionEvent { Position = end, Phase = FingerMotionPhase.Ended });
        FingerEventDetector<FingerUpEvent>.RaiseAll(new FingerUpEvent { Position = end });
    }

    // A gesture's message goes to the recognizers' objects and to the selected object and up its parents.
    static void SendGestureMessage(string message, Gesture gesture, List<GameObject> targets)
    {
        for (Transform t = gesture.Selection != null ? gesture.Selection.transform : null; t != null; t = t.parent)
            if (!targets.Contains(t.gameObject))
                targets.Add(t.gameObject);
        foreach (GameObject go in targets)
            if (go != null)
                go.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
    }

    static Vector2 ScreenCentre()
    {
        return new Vector2(Screen.width / 2, Screen.height / 2);
    }

    static GameObject Find(string path)
    {
        GameObject go = GameConsole.FindPath(path);
        if (go == null)
            GameConsole.Error("no active object at " + path);
        return go;
    }
}
