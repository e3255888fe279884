// Part of the stand-in Unity engine: the console that stands in for the screen and the touch input (tree, click, key, wait, quit, and the plug-ins' commands).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.StandIn
{
    public static class GameConsole
    {
        static readonly Dictionary<string, Action<string>> s_Commands = new Dictionary<string, Action<string>>();

        public static readonly List<Func<Component, string>> Describers = new List<Func<Component, string>>();

        public static event Action<GameObject> Clicked;

        public static TextWriter Out = Console.Out;

        internal static bool QuitRequested;

        static GameConsole()
        {
            s_Commands["tree"] = Tree;
            s_Commands["click"] = Click;
            s_Commands["key"] = Key;
            s_Commands["wait"] = Wait;
            s_Commands["quit"] = rest => QuitRequested = true;
        }

        public static void Register(string command, Action<string> handler)
        {
            s_Commands[command] = handler;
        }

        public static void Error(string message)
        {
            Out.WriteLine("error: " + message);
        }

        // Reads commands until quit or the end of the input; one frame runs after each.
        public static void Run(TextReader input, bool echo)
        {
            QuitRequested = false;
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null)
            {
                if (echo && line.Trim().Length > 0)
                    Out.WriteLine("> " + line);
                Execute(line);
                Engine.Step();
            }
        }

        public static void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return;
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            Action<string> handler;
            if (!s_Commands.TryGetValue(command, out handler))
            {
                Error("unknown command: " + command);
                return;
            }
            handler(rest);
        }

        // The active object at that slash path from a root object, or null.
        public static GameObject FindPath(string path)
        {
            path = path.Trim().Trim('/');
            if (path.Length == 0)
                return null;
            foreach (GameObject root in World.Roots())
            {
                if (!root.m_ActiveSelf || !path.StartsWith(root.name) || (path.Length > root.name.Length && path[root.name.Length] != '/'))
                    continue;
                GameObject found = Descend(root.m_Transform, path.Substring(root.name.Length).TrimStart('/'));
                if (found != null)
                    return found;
            }
            return null;
        }

        static GameObject Descend(Transform t, string rest)
        {
            if (rest.Length == 0)
                return t.m_GameObject;
            foreach (Transform child in t.m_Children)
            {
                string name = child.m_GameObject.name;
                if (!child.m_GameObject.m_ActiveSelf || !rest.StartsWith(name) || (rest.Length > name.Length && rest[name.Length] != '/'))
                    continue;
                GameObject found = Descend(child, rest.Substring(name.Length).TrimStart('/'));
                if (found != null)
                    return found;
            }
            return null;
        }

        static void Tree(string path)
        {
            if (path.Length == 0)
            {
                foreach (GameObject root in World.Roots())
                    if (root.m_ActiveSelf)
                        Print(root.m_Transform, 0);
                return;
            }
            GameObject go = FindPath(path);
            if (go == null)
                Error("no active object at " + path);
            else
                Print(go.m_Transform, 0);
        }

        static void Print(Transform t, int depth)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(' ', depth * 2).Append(t.m_GameObject.name);
            foreach (Component c in t.m_GameObject.m_Components)
            {
                foreach (Func<Component, string> describe in Describers)
                {
                    string text = describe(c);
                    if (text != null)
                        sb.Append("  ").Append(text);
                }
            }
            Out.WriteLine(sb.ToString());
            foreach (Transform child in t.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf)
                    Print(child, depth + 1);
        }

        static void Click(string path)
        {
            GameObject go = FindPath(path);
            if (go == null)
            {
                Error("no active object at " + path);
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (c is Collider && !((Collider)c).enabled)
                {
                    Error("disabled: " + path);
                    return;
                }
            }
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            if (Clicked != null)
                Clicked(go);
        }

        static void Key(string name)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key) || key == KeyCode.None)
                Error("unknown key: " + name);
            else
                Input.Press(key);
        }

        static void Wait(string seconds)
        {
            float s;
            if (!float.TryParse(seconds, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out s) || s < 0)
                Error("wait takes a number of seconds");
            else
                Engine.Run(s, true);
        }
    }
}
