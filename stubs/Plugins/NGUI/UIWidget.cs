// Replacement for NGUI's UIWidget (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIWidget : MonoBehaviour
{
    int m_Width = 100;
    int m_Height = 100;
    int m_Depth;
    Texture m_MainTexture;
    internal Color color = Color.white;
    internal int changeCount;

    public int width
    {
        get { return m_Width; }
        // Negative widths become 0 here; NGUI's setter clamps to the widget's minimum width
        // instead.
        set { if (m_Width != value) { m_Width = value < 0 ? 0 : value; MarkAsChanged(); } }
    }

    public int height
    {
        get { return m_Height; }
        set { if (m_Height != value) { m_Height = value < 0 ? 0 : value; MarkAsChanged(); } }
    }

    public int depth
    {
        get { return m_Depth; }
        set { m_Depth = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(width, height); }
    }

    public virtual Texture mainTexture
    {
        get { return m_MainTexture; }
        set { m_MainTexture = value; MarkAsChanged(); }
    }

    internal float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    // Snaps the widget to whole pixels.
    public virtual void MakePixelPerfect()
    {
        // Here z and the scale are left as they are; NGUI's version also rounds z and resets the
        // scale to unit size.
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
        MarkAsChanged();
    }

    public virtual void MarkAsChanged()
    {
        changeCount++;
    }

    // The widget's rectangle (centred on its transform) in relativeTo's space.
    public Bounds CalculateBounds(Transform relativeTo)
    {
        Vector3 min, max;
        Corners(relativeTo, out min, out max);
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        b.max = max;
        b.min = min;
        return b;
    }

    internal void Corners(Transform relativeTo, out Vector3 min, out Vector3 max)
    {
        min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        float hw = width * 0.5f, hh = height * 0.5f;
        for (int i = 0; i < 4; i++)
        {
            Vector3 world = transform.TransformPoint(new Vector3((i & 1) == 0 ? -hw : hw, (i & 2) == 0 ? -hh : hh, 0f));
            Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(world) : world;
            min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
            max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
        }
    }
}
