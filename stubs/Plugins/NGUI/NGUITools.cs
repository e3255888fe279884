// Replacement for NGUI's NGUITools (outside plug-in), written from the game's calls.
using UnityEngine;

public static class NGUITools
{
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        return AddWidgetCollider(go, false);
    }

    // Adds (or keeps) a trigger box sized to the widgets of the object and its children.
    public static BoxCollider AddWidgetCollider(GameObject go, bool considerInactive)
    {
        if (go == null)
            return null;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
            box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            Vector3 lo, hi;
            w.Corners(go.transform, out lo, out hi);
            if (!any)
            {
                min = lo;
                max = hi;
                any = true;
            }
            else
            {
                min = new Vector3(System.Math.Min(min.x, lo.x), System.Math.Min(min.y, lo.y), System.Math.Min(min.z, lo.z));
                max = new Vector3(System.Math.Max(max.x, hi.x), System.Math.Max(max.y, hi.y), System.Math.Max(max.z, hi.z));
            }
        }
        if (any)
        {
            box.center = (min + max) * 0.5f;
            box.size = new Vector3(max.x - min.x, max.y - min.y, 0f);
        }
        return box;
    }

    // The first camera that draws the layer.
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Camera.allCameras)
            if (cam != null && (cam.cullingMask & mask) != 0)
                return cam;
        return null;
    }

    internal static bool ColliderEnabled(Behaviour b)
    {
        if (!b.enabled)
            return false;
        foreach (Collider c in b.gameObject.GetComponents<Collider>())
            if (!c.enabled)
                return false;
        return true;
    }

    // Turns the object's colliders on or off; a button with none gets one, so that it can be off.
    internal static void SetColliderEnabled(GameObject go, bool on)
    {
        Collider[] colliders = go.GetComponents<Collider>();
        if (colliders.Length == 0)
        {
            if (on)
                return;
            colliders = new Collider[] { AddWidgetCollider(go) };
        }
        foreach (Collider c in colliders)
            c.enabled = on;
    }
}
