// Stand-in for UnityEngine.GameObject (Unity engine): components, activity, tags, layers, messages, scene search.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal bool m_KeepOnLoad;
        internal bool m_Placeholder;
        internal string m_PrefabPath;
        string m_Tag = "Untagged";

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (inScene)
            {
                m_InScene = true;
                World.Add(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        public bool isStatic { get; set; }

        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (m_InScene && before != activeInHierarchy)
                Lifecycle.ActiveChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = AddComponentNoAwake(type);
            if (m_InScene)
                Lifecycle.Awaken(c);
            return c;
        }

        internal Component AddComponentNoAwake(Type type, bool wire = true)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_Placeholder && wire)
                Placeholders.WireFields(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        /// <summary>
        /// On a placeholder object, a missing component that Placeholders.Addable names is added
        /// and awakened on demand; Unity's GetComponent never adds a component and returns null
        /// instead.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && Alive(c))
                    return c;
            Type add = m_Placeholder ? Placeholders.Addable(type) : null;
            if (add != null)
                return AddComponent(add);
            return null;
        }

        internal Component GetComponent(string typeName)
        {
            foreach (Component c in m_Components)
                if (c.GetType().Name == typeName && Alive(c))
                    return c;
            Type t = Placeholders.FindType(typeName);
            return t == null ? null : GetComponent(t);
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T && Alive(c))
                    list.Add((T)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            Collect(m_Transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list) where T : Component
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy)
                return;
            foreach (Component c in t.m_GameObject.m_Components)
                if (c is T && Alive(c))
                    list.Add((T)c);
            foreach (Transform child in t.m_Children.ToArray())
                Collect(child, includeInactive, list);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(m_Transform, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool Broadcast(Transform t, string methodName, object parameter)
        {
            if (!t.m_GameObject.activeInHierarchy)
                return false;
            bool received = t.m_GameObject.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in t.m_Children.ToArray())
                received |= Broadcast(child, methodName, parameter);
            return received;
        }

        internal bool SendMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !Alive(mb))
                    continue;
                if (Messages.Invoke(mb, methodName, parameter))
                    received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            return received;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            string path = name.TrimStart('/');
            foreach (GameObject go in World.Snapshot())
            {
                if (go.m_Transform.m_Parent != null || !go.m_ActiveSelf)
                    continue;
                if (!path.Contains("/") && !name.StartsWith("/"))
                {
                    GameObject found = FindByName(go.m_Transform, name);
                    if (found != null)
                        return found;
                }
                else
                {
                    GameObject found = FindByPath(go, path);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        static GameObject FindByName(Transform t, string name)
        {
            if (!t.m_GameObject.m_ActiveSelf)
                return null;
            if (t.m_GameObject.name == name)
                return t.m_GameObject;
            foreach (Transform child in t.m_Children)
            {
                GameObject found = FindByName(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal static GameObject FindByPath(GameObject root, string path)
        {
            string[] parts = path.Split('/');
            if (root.name != parts[0])
                return null;
            Transform t = root.m_Transform;
            for (int i = 1; i < parts.Length && t != null; i++)
                t = t.ChildNamed(parts[i], true);
            return t != null && t.m_GameObject.activeInHierarchy ? t.m_GameObject : null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// An undefined tag just yields an empty array here, as FindWithTag then yields null,
        /// unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in World.Snapshot())
                if (go.m_Tag == tag && go.activeInHierarchy)
                    list.Add(go);
            return list.ToArray();
        }
    }
}
