// Part of the stand-in Unity engine: Instantiate, a deep copy of a hierarchy whose references inside it point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)original).m_GameObject;
            if (source == null)
            {
                // A shallow copy: reference fields, such as a Material's value dictionary, stay
                // shared with the original, whereas Unity gives an independent copy.
                Object asset = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, null, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.m_Transform.localPosition = position ?? source.m_Transform.position;
            clone.m_Transform.localRotation = rotation ?? source.m_Transform.rotation;
            if (source.m_PrefabPath != null)
                Placeholders.Attach(clone, source.m_PrefabPath);
            Lifecycle.AwakenTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.m_Placeholder = source.m_Placeholder;
            go.tag = source.tag;
            go.layer = source.layer;
            go.isStatic = source.isStatic;
            map[source] = go;
            map[source.m_Transform] = go.m_Transform;
            if (parent != null)
                go.m_Transform.SetParent(parent, false);
            go.m_Transform.localPosition = source.m_Transform.localPosition;
            go.m_Transform.localRotation = source.m_Transform.localRotation;
            go.m_Transform.localScale = source.m_Transform.localScale;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || !Object.Alive(c))
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
                CopyTree(child.m_GameObject, go.m_Transform, map);
            return go;
        }

        static bool IsScript(Type t)
        {
            return typeof(MonoBehaviour).IsAssignableFrom(t) && !Placeholders.IsOutsideType(t);
        }

        static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            bool script = IsScript(source.GetType());
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute)))
                        continue;
                    // Only public, non-readonly fields of a serializable type are copied for
                    // scripts, so private fields marked [SerializeField], which Unity carries into
                    // the clone, keep the values the new instance was constructed with.
                    if (script && (!f.IsPublic || f.IsInitOnly || !Serializable(f.FieldType)))
                        continue;
                    f.SetValue(copy, CopyValue(f.GetValue(source), map));
                }
            }
            if (source is Behaviour)
                ((Behaviour)copy).m_Enabled = ((Behaviour)source).m_Enabled;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IDictionary).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == typeof(Object).Assembly);
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            Type t = value.GetType();
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (t.IsValueType || value is string)
                return value;
            if (value is Delegate)
            {
                Delegate d = (Delegate)value;
                object target;
                if (d.Target != null && map.TryGetValue(d.Target, out target))
                    return Delegate.CreateDelegate(t, target, d.Method);
                return d;
            }
            if (map.ContainsKey(value))
                return map[value];
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(t.GetElementType(), source.Length);
                map[value] = array;
                for (int i = 0; i < source.Length; i++)
                    array.SetValue(CopyValue(source.GetValue(i), map), i);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (object item in (IList)value)
                    list.Add(CopyValue(item, map));
                return list;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) && !Placeholders.IsOutsideType(t))
                return value;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            map[value] = copy;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Fields))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
            return copy;
        }
    }
}
