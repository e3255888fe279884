// Stand-in for UnityEngine.Transform (Unity engine): the hierarchy and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        internal Transform Root
        {
            get { return m_Parent == null ? this : m_Parent.Root; }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        /// <summary>
        /// Unity sends OnTransformParentChanged to the moved transform and its children and
        /// OnTransformChildrenChanged to the old and new parents when a parent changes; here no
        /// such message is sent, and only the local values and the activity change are handled.
        /// </summary>
        internal void SetParent(Transform value, bool keepWorld)
        {
            if (value == m_Parent)
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = LossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = value;
            if (value != null)
                value.m_Children.Add(this);
            if (keepWorld)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = value == null ? Vector3.one : value.LossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (m_GameObject.m_InScene && wasActive != m_GameObject.activeInHierarchy)
                Lifecycle.ActiveChanged(m_GameObject, !wasActive);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here, where
            // Unity throws a UnityException saying the child is out of bounds.
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        internal Transform ChildNamed(string name, bool create)
        {
            foreach (Transform child in m_Children)
                if (child.m_GameObject.name == name && Alive(child))
                    return child;
            if (!create || !m_GameObject.m_Placeholder)
                return null;
            return Placeholders.MakeChild(this, name);
        }

        /// <summary>
        /// On a placeholder object each missing part of the path is created as a new child rather
        /// than giving null as Unity's Find does; on any other object a missing name gives null, as
        /// in Unity.
        /// </summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                t = t.ChildNamed(part, true);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        internal Vector3 LossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.LossyScale, m_LocalScale); }
        }

        internal Matrix4x4 LocalToWorld
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : Matrix4x4.Mul(m_Parent.LocalToWorld, local);
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return LocalToWorld.Inverse(); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : Quaternion.Mul(m_Parent.rotation, m_LocalRotation); }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Mul(Quaternion.Inverse(m_Parent.rotation), value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return LocalToWorld.MultiplyPoint3x4(point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return worldToLocalMatrix.MultiplyPoint3x4(point);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z), Space.Self);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
                m_LocalRotation = Quaternion.Mul(m_LocalRotation, Quaternion.AngleAxis(angle, axis));
            else
                rotation = Quaternion.Mul(Quaternion.AngleAxis(angle, axis), rotation);
        }
    }
}
