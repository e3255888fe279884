// Replacement for NGUI's UITable (outside plug-in), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UITable : MonoBehaviour
{
    internal float padding = 2f;
    bool m_Reposition;

    public bool repositionNow
    {
        get { return m_Reposition; }
        set { m_Reposition = value; }
    }

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (m_Reposition)
            Reposition();
    }

    // Stacks the active children top-down, sorted by name, each as tall as its widgets.
    void Reposition()
    {
        m_Reposition = false;
        float y = 0f;
        foreach (Transform item in NGUISort.ActiveChildrenByName(transform))
        {
            float top = 0f, bottom = 0f;
            bool any = false;
            foreach (UIWidget w in item.gameObject.GetComponentsInChildren<UIWidget>())
            {
                Vector3 lo, hi;
                w.Corners(item, out lo, out hi);
                top = any ? System.Math.Max(top, hi.y) : hi.y;
                bottom = any ? System.Math.Min(bottom, lo.y) : lo.y;
                any = true;
            }
            Vector3 p = item.localPosition;
            item.localPosition = new Vector3(p.x, y - top, p.z);
            y -= (top - bottom) + padding;
        }
    }
}
