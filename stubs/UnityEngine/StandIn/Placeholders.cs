// Part of the stand-in Unity engine: placeholders for the prefabs, scenes and art that are not here, and the scripts they carry (Resources/attached.txt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAttribute : Attribute
    {
    }

    internal static class Placeholders
    {
        sealed class Line
        {
            internal string Path;
            internal string[] Scripts = new string[0];
            internal readonly List<KeyValuePair<string, string[]>> Arrays = new List<KeyValuePair<string, string[]>>();
        }

        static List<Line> s_Lines;
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static void Clear()
        {
            s_Loaded.Clear();
            s_Lines = null;
        }

        static List<Line> Lines
        {
            get
            {
                if (s_Lines != null)
                    return s_Lines;
                s_Lines = new List<Line>();
                string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "attached.txt");
                if (!File.Exists(file))
                    return s_Lines;
                foreach (string raw in File.ReadAllLines(file))
                {
                    if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#"))
                        continue;
                    string[] cols = raw.Split('\t');
                    Line line = new Line { Path = cols[0].Trim().Trim('/') };
                    if (cols.Length > 1 && cols[1].Trim().Length > 0)
                        line.Scripts = cols[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 2; i < cols.Length; i++)
                    {
                        int eq = cols[i].IndexOf('=');
                        if (eq > 0)
                            line.Arrays.Add(new KeyValuePair<string, string[]>(cols[i].Substring(0, eq).Trim(), cols[i].Substring(eq + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)));
                    }
                    s_Lines.Add(line);
                }
                return s_Lines;
            }
        }

        // An engine or plug-in type: one that a placeholder may add on GetComponent, and that Instantiate copies whole.
        internal static bool IsOutsideType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(PluginAttribute), false);
        }

        internal static Type Addable(Type t)
        {
            if (t == typeof(Collider))
                return typeof(BoxCollider);
            if (t == typeof(Renderer))
                return typeof(MeshRenderer);
            if (t.IsAbstract || t == typeof(Transform) || !typeof(Component).IsAssignableFrom(t) || !IsOutsideType(t))
                return null;
            return t;
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (s_Types.TryGetValue(name, out found))
                return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && !t.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(t))
                        found = t;
            }
            s_Types[name] = found;
            return found;
        }

        static string LastSegment(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Where Unity's Resources.Load gives null for a path with no asset, this stub reads
        /// nothing and every path yields an object. A GameObject or component type gets a new
        /// placeholder named after the path's last segment. When a component type is asked for, it
        /// is looked up on that placeholder and added if it is absent. Any other type is a bare
        /// instance made through its constructor. Each result is kept per type and path until
        /// Clear, or until it is destroyed.
        /// </summary>
        internal static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object cached;
            if (s_Loaded.TryGetValue(key, out cached) && Object.Alive(cached))
                return cached;
            Object result;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject template = new GameObject(LastSegment(path), false);
                template.m_Placeholder = true;
                template.m_PrefabPath = path;
                foreach (Line line in Lines)
                    if (line.Path.StartsWith(path + "/"))
                        template.m_Transform.Find(line.Path.Substring(path.Length + 1));
                result = template;
                if (type != typeof(GameObject))
                {
                    Type add = Addable(type) ?? type;
                    result = template.GetComponent(type) ?? template.AddComponentNoAwake(add);
                }
            }
            else
            {
                result = (Object)Activator.CreateInstance(type, true);
                result.name = LastSegment(path);
            }
            s_Loaded[key] = result;
            return result;
        }

        internal static Transform MakeChild(Transform parent, string name)
        {
            GameObject child = new GameObject(name, parent.m_GameObject.m_InScene);
            child.m_Placeholder = true;
            child.m_Transform.SetParent(parent, false);
            return child.m_Transform;
        }

        // Adds the scripts that attached.txt lists for a prefab (on its copy) or a scene object, with their tags (tag=), starting activity (active=false),
        // colliders that are triggers (isTrigger=true)
        // and the fields it sets (field=); the other fields are wired as the inspector would.
        static void Apply(GameObject root, string prefix)
        {
            foreach (Line line in Lines)
            {
                if (line.Path != prefix && !line.Path.StartsWith(prefix + "/"))
                    continue;
                Transform node = line.Path == prefix ? root.m_Transform : root.m_Transform.Find(line.Path.Substring(prefix.Length + 1));
                foreach (string script in line.Scripts)
                {
                    Type t = FindType(script.Trim());
                    if (t == null)
                        Debug.LogError("attached.txt: no script " + script + " for " + line.Path);
                    else if (node.m_GameObject.GetComponent(t) == null)
                        node.m_GameObject.AddComponentNoAwake(t, false);
                }
                foreach (KeyValuePair<string, string[]> array in line.Arrays)
                {
                    if (array.Key == "tag")
                        node.m_GameObject.tag = array.Value[0];
                    else if (array.Key == "active")
                        node.m_GameObject.m_ActiveSelf = array.Value[0] != "false";
                    else if (array.Key == "isTrigger")
                        foreach (Collider c in node.m_GameObject.GetComponents<Collider>())
                            c.isTrigger = array.Value[0] == "true";
                    else
                        FillField(root, node.m_GameObject, array.Key, array.Value);
                }
                foreach (Component c in node.m_GameObject.m_Components.ToArray())
                    WireFields(c);
            }
        }

        internal static void Attach(GameObject clone, string prefabPath)
        {
            Apply(clone, prefabPath);
            WireTree(clone.m_Transform);
        }

        // A script's field of a project script type points at the child named after it that carries that script (declared in attached.txt).
        static void WireTree(Transform t)
        {
            foreach (Component c in t.m_GameObject.m_Components.ToArray())
                WireFields(c);
            foreach (Transform child in t.m_Children.ToArray())
                WireTree(child);
        }

        internal static void CreateScene(string level)
        {
            string prefix = "scene:" + level + "/";
            List<GameObject> roots = new List<GameObject>();
            foreach (Line line in Lines)
            {
                if (!line.Path.StartsWith(prefix))
                    continue;
                string rootName = line.Path.Substring(prefix.Length).Split('/')[0];
                if (roots.Exists(r => r.name == rootName))
                    continue;
                GameObject root = new GameObject(rootName, true);
                root.m_Placeholder = true;
                roots.Add(root);
                Apply(root, prefix + rootName);
                WireTree(root.m_Transform);
            }
            foreach (GameObject root in roots)
                Lifecycle.AwakenTree(root);
        }

        // field=child[,child...]: an array field gets those children in order, another field the one object;
        // a path is relative to the object, or to the prefab's root when it starts with '/' ('/' alone: the root);
        // '@' and a Resources path name another prefab. A field of a value type (a number, an enum) takes the value written.
        static void FillField(GameObject root, GameObject go, string fieldName, string[] paths)
        {
            foreach (Component c in go.m_Components)
            {
                FieldInfo f = c.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null)
                    continue;
                Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                Array array = Array.CreateInstance(element, paths.Length);
                for (int i = 0; i < paths.Length; i++)
                {
                    string path = paths[i].Trim();
                    if (!typeof(Object).IsAssignableFrom(element))
                    {
                        array.SetValue(element.IsEnum ? Enum.Parse(element, path) : Convert.ChangeType(path, element, System.Globalization.CultureInfo.InvariantCulture), i);
                        continue;
                    }
                    Transform target = path.StartsWith("@") ? ((GameObject)Load(path.Substring(1), typeof(GameObject))).m_Transform
                        : path.StartsWith("/") ? root.m_Transform.Find(path.Substring(1)) : go.m_Transform.Find(path);
                    array.SetValue(element == typeof(GameObject) ? target.m_GameObject : element == typeof(Transform) ? target : (object)target.m_GameObject.GetComponent(element), i);
                }
                f.SetValue(c, f.FieldType.IsArray ? array : array.GetValue(0));
                return;
            }
            Debug.LogError("attached.txt: no field " + fieldName + " on " + go.name);
        }

        // The inspector's wiring: each public GameObject, Transform or engine/plug-in component field still null gets a child named after it;
        // a field of a project script type gets that script on the child of its name, where attached.txt puts one.
        internal static void WireFields(Component c)
        {
            if (!(c is MonoBehaviour) || IsOutsideType(c.GetType()))
                return;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (Object.Alive(f.GetValue(c) as Object) || !typeof(Object).IsAssignableFrom(t))
                    continue;
                if (t == typeof(GameObject) || t == typeof(Transform) || Addable(t) != null)
                {
                    Transform child = c.transform.Find(f.Name);
                    f.SetValue(c, t == typeof(GameObject) ? child.m_GameObject : (object)child.m_GameObject.GetComponent(t));
                }
                else if (typeof(Component).IsAssignableFrom(t))
                {
                    Transform child = c.transform.ChildNamed(f.Name, false);
                    if (child != null)
                        f.SetValue(c, child.m_GameObject.GetComponent(t));
                }
            }
        }
    }
}
