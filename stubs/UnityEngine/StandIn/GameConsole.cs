// Part of the stand-in Unity engine: the console that stands in for the screen and the touch input (tree, click, key, wait, quit, and the plug-ins' commands)
// and for an animation clip's root motion (move).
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
            s_Commands["move"] = Move;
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

        // The active object at that slash path from a root object, or null. A name taken by several active
        // siblings is told apart as tree prints it: name, name#2, name#3, ...
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Trim().Trim('/').Split('/');
            return parts[0].Length == 0 ? null : Descend(World.Roots().ConvertAll(go => go.m_Transform), parts, 0);
        }

        // Without an index, the first sibling of that name under which the rest of the path is found.
        static GameObject Descend(List<Transform> siblings, string[] parts, int at)
        {
            string name = parts[at];
            int index = 0, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
                name = name.Substring(0, hash);
            int n = 0;
            foreach (Transform t in siblings.ToArray())
            {
                if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.name != name || (index > 0 && ++n != index))
                    continue;
                GameObject found = at + 1 == parts.Length ? t.m_GameObject : Descend(t.m_Children, parts, at + 1);
                if (found != null || index > 0)
                    return found;
            }
            return null;
        }

        static void Tree(string path)
        {
            if (path.Length == 0)
            {
                PrintAll(World.Roots().ConvertAll(go => go.m_Transform), 0);
                return;
            }
            GameObject found = FindPath(path);
            if (found == null)
                Error("no active object at " + path);
            else
                Print(found.m_Transform, found.name, 0);
        }

        static void PrintAll(List<Transform> siblings, int depth)
        {
            Dictionary<string, int> seen = new Dictionary<string, int>();
            foreach (Transform t in siblings.ToArray())
            {
                if (!t.m_GameObject.m_ActiveSelf)
                    continue;
                string name = t.m_GameObject.name;
                int n;
                seen[name] = n = seen.TryGetValue(name, out n) ? n + 1 : 1;
                Print(t, n == 1 ? name : name + "#" + n, depth);
            }
        }

        static void Print(Transform t, string label, int depth)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(' ', depth * 2).Append(label);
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
            PrintAll(t.m_Children, depth + 1);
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

        // move PATH TARGET-PATH: what a root-motion clip does, which the stand-in Animator plays none of: the object goes where the other stands.
        static void Move(string paths)
        {
            string[] parts = paths.Split(' ');
            GameObject go = FindPath(parts[0]), target = parts.Length == 2 ? FindPath(parts[1]) : null;
            if (go == null || target == null)
                Error("move takes the paths of two active objects");
            else
                go.m_Transform.position = target.m_Transform.position;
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
