// Stand-in for Unity's plain physics (Unity engine): box colliders, triggers, CharacterController.Move, raycasts, layers.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger { get; set; }

        internal virtual Bounds WorldBounds
        {
            get { return Box(Vector3.zero, Vector3.one); }
        }

        internal Bounds Box(Vector3 center, Vector3 size)
        {
            Vector3 s = transform.LossyScale;
            size = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z));
            return new Bounds(transform.TransformPoint(center), size);
        }

        internal bool Live
        {
            get { return m_Enabled && Object.Alive(this) && gameObject.m_InScene && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Size = Vector3.one;

        public Vector3 center { get; set; }

        internal Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Bounds WorldBounds
        {
            get { return Box(center, m_Size); }
        }
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class ControllerColliderHit
    {
        readonly Collider m_Collider;

        internal ControllerColliderHit(Collider collider)
        {
            m_Collider = collider;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public GameObject gameObject
        {
            get { return m_Collider.gameObject; }
        }
    }

    public class CharacterController : Collider
    {
        float m_Height = 2f;
        bool m_Grounded;

        public Vector3 center { get; set; }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public bool isGrounded
        {
            get { return m_Grounded; }
        }

        internal override Bounds WorldBounds
        {
            // The box is always 1 unit wide and deep whatever the height; Unity's controller is a
            // capsule whose width comes from its radius.
            get { return Box(center, new Vector3(1f, m_Height, 1f)); }
        }

        // Moves axis by axis; a solid box stops that axis (OnControllerColliderHit); grounded on y <= 0 or on a box below.
        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            List<Collider> hits = new List<Collider>();
            Vector3 pos = transform.position;
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 step = axis == 0 ? new Vector3(motion.x, 0, 0) : axis == 1 ? new Vector3(0, motion.y, 0) : new Vector3(0, 0, motion.z);
                if (step == Vector3.zero)
                    continue;
                transform.position = pos + step;
                Collider blocker = Physics.Solid(this);
                if (blocker != null)
                {
                    // A blocked axis gives up its whole step for that call, unlike Unity, which
                    // moves up to the point of contact and slides along the surface.
                    transform.position = pos;
                    hits.Add(blocker);
                    flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                }
                else
                    pos += step;
            }
            if (pos.y <= 0f && motion.y <= 0f)
            {
                pos.y = 0f;
                transform.position = pos;
                flags |= CollisionFlags.Below;
            }
            m_Grounded = (flags & CollisionFlags.Below) != 0;
            foreach (Collider hit in hits)
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(hit), SendMessageOptions.DontRequireReceiver);
            return flags;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal float m_Distance;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            get { return m_Collider == null ? null : m_Collider.transform; }
        }

        public Vector3 point { get; set; }
    }

    public static class LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Terrain", "Hero0", "Hero1", "Hero2", "Hero3" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_Names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : string.Empty;
        }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            s_Touching.Clear();
        }

        // The colliders of the game's world. An NGUI widget's box (an object with a plug-in component) takes the
        // UI camera's clicks on its own layer and place, away from the world, so bodies and rays do not meet it.
        static List<Collider> All()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in World.Snapshot())
            {
                if (go.m_Components.Exists(c => Placeholders.IsOutsideType(c.GetType()) && c.GetType().Assembly != typeof(Collider).Assembly))
                    continue;
                foreach (Component c in go.m_Components)
                    if (c is Collider && ((Collider)c).Live)
                        list.Add((Collider)c);
            }
            return list;
        }

        internal static Collider Solid(CharacterController mover)
        {
            Bounds b = mover.WorldBounds;
            // Triggers and other character controllers never block here, whereas in Unity two
            // character controllers do collide with each other.
            foreach (Collider c in All())
                if (c != mover && !c.isTrigger && !(c is CharacterController) && !Under(c.transform, mover.transform) && c.WorldBounds.Intersects(b))
                    return c;
            return null;
        }

        static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t.m_Parent)
                if (t == (object)root)
                    return true;
            return false;
        }

        // A character controller that comes to overlap a trigger raises OnTriggerEnter once on both objects' scripts.
        internal static void Step()
        {
            List<Collider> all = All();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider mover in all)
            {
                if (!(mover is CharacterController))
                    continue;
                Bounds b = mover.WorldBounds;
                foreach (Collider trigger in all)
                {
                    if (!trigger.isTrigger || trigger.gameObject == mover.gameObject || !trigger.WorldBounds.Intersects(b))
                        continue;
                    now.Add((mover, trigger));
                    if (s_Touching.Contains((mover, trigger)))
                        continue;
                    trigger.gameObject.SendMessage("OnTriggerEnter", mover, SendMessageOptions.DontRequireReceiver);
                    if (mover.Live)
                        mover.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
                }
            }
            // Only enter is raised here: a pair that stops overlapping is just dropped, and
            // neither OnTriggerStay nor OnTriggerExit is sent, unlike Unity.
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            // The default mask here is -1, so the Ignore Raycast layer is hit too, unlike Unity,
            // whose default mask leaves that layer out.
            return Raycast(origin, direction, out hitInfo, distance, -1);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = Cast(new Ray(origin, direction), distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            // RaycastAll likewise casts on every layer, including Ignore Raycast, where Unity's
            // default mask would skip it.
            return Cast(ray, float.PositiveInfinity, -1);
        }

        static RaycastHit[] Cast(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in All())
            {
                float d;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.WorldBounds.IntersectRay(ray, out d) || d > distance)
                    continue;
                RaycastHit hit = new RaycastHit { m_Collider = c, m_Distance = d };
                hit.point = ray.GetPoint(d);
                hits.Add(hit);
            }
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits.ToArray();
        }
    }
}
