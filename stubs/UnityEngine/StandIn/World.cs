// Part of the stand-in Unity engine: the scene's objects, the script messages and the life cycle (Awake, OnEnable, Start, OnDisable, OnDestroy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class World
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();

        internal static void Add(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static GameObject[] Snapshot()
        {
            return s_Objects.ToArray();
        }

        internal static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (go.m_Transform.m_Parent == null)
                    roots.Add(go);
            return roots;
        }

        internal static void FlushDestroyed()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] list = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in list)
                    DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.m_InScene && go.activeInHierarchy)
                    Lifecycle.ActiveChanged(go, false);
                DestroyTree(go.m_Transform);
                if (go.m_Transform.m_Parent != null)
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                return;
            }
            Component c = obj as Component;
            if (c != null && !(c is Transform))
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && c.m_GameObject.m_InScene && c.m_GameObject.activeInHierarchy && mb.enabled && mb.m_Awoken)
                    Messages.Invoke(mb, "OnDisable", null);
                if (mb != null && mb.m_Awoken)
                    Messages.Invoke(mb, "OnDestroy", null);
                Coroutines.StopAll(c);
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyTree(Transform t)
        {
            GameObject go = t.m_GameObject;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
                    Messages.Invoke(mb, "OnDestroy", null);
                Coroutines.StopAll(c);
                c.m_Destroyed = true;
            }
            foreach (Transform child in t.m_Children.ToArray())
                DestroyTree(child);
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        internal static void Clear()
        {
            foreach (GameObject go in Roots())
                DestroyNow(go);
            s_Objects.Clear();
            PendingDestroy.Clear();
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo m;
            if (s_Cache.TryGetValue((type, name), out m))
                return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition)
                    {
                        if (m == null || mi.GetParameters().Length > 0)
                            m = mi;
                    }
                }
                if (m != null)
                    break;
            }
            s_Cache[(type, name)] = m;
            return m;
        }

        internal static bool Has(MonoBehaviour mb, string name)
        {
            return Find(mb.GetType(), name) != null;
        }

        // Calls the message on the script; returns whether the script has it.
        internal static bool Invoke(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null)
                return false;
            System.Collections.IEnumerator routine = CallMethod(mb, m, arg) as System.Collections.IEnumerator;
            if (routine != null)
                Coroutines.Start(mb, routine, null);
            return true;
        }

        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            return m == null ? null : CallMethod(mb, m, arg);
        }

        static object CallMethod(MonoBehaviour mb, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { arg };
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception thrown inside a script message and carries on. This stub
                // does the same while Engine.ThrowScriptErrors is off, and the message's result is
                // null. With the flag on, it rethrows the script's own exception with its original
                // stack trace, so the exception reaches whoever sent the message.
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + mb.GetType().Name + "." + m.Name + ")\n" + e.InnerException.StackTrace);
                if (Engine.ThrowScriptErrors)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
            catch (ArgumentException)
            {
                Debug.LogError("Message " + m.Name + " of " + mb.GetType().Name + " takes another argument");
                return null;
            }
        }
    }

    internal static class Lifecycle
    {
        // Awake (once, when the object is first active), then OnEnable.
        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || !c.m_GameObject.m_InScene || !c.m_GameObject.activeInHierarchy)
                return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Invoke(mb, "Awake", null);
            }
            if (mb.enabled && Object.Alive(mb) && c.m_GameObject.activeInHierarchy)
                Messages.Invoke(mb, "OnEnable", null);
        }

        internal static void AwakenTree(GameObject root)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            Collect(root.m_Transform, list);
            foreach (MonoBehaviour mb in list)
                if (Object.Alive(mb))
                    Awaken(mb);
        }

        static void Collect(Transform t, List<MonoBehaviour> list, bool isRoot = false)
        {
            if (!isRoot && !t.m_GameObject.m_ActiveSelf)
                return;
            foreach (Component c in t.m_GameObject.m_Components)
                if (c is MonoBehaviour)
                    list.Add((MonoBehaviour)c);
            foreach (Transform child in t.m_Children)
                Collect(child, list);
        }

        // The object's activity in the hierarchy changed: Awake/OnEnable, or OnDisable and its coroutines stop.
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            Collect(go.m_Transform, list, true);
            foreach (MonoBehaviour mb in list)
            {
                if (!Object.Alive(mb))
                    continue;
                if (nowActive)
                    Awaken(mb);
                else
                {
                    if (mb.m_Awoken && mb.enabled)
                        Messages.Invoke(mb, "OnDisable", null);
                    Coroutines.StopAll(mb);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null)
                return;
            if (enabled)
                Awaken(mb);
            else if (mb.m_Awoken)
                Messages.Invoke(mb, "OnDisable", null);
        }

        internal static List<MonoBehaviour> ActiveScripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in World.Roots())
                Collect(go.m_Transform, list);
            list.RemoveAll(mb => !mb.enabled || !mb.m_Awoken || !Object.Alive(mb));
            return list;
        }
    }
}
