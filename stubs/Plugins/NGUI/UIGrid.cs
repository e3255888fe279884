// Replacement for NGUI's UIGrid (outside plug-in), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;

    internal float cellWidth = 200f;
    internal bool horizontal;
    internal int maxPerLine;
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

    void Update()
    {
        if (m_Reposition)
            Reposition();
    }

    // Lays the active children out in cells, sorted by name: one column (or row), or lines of maxPerLine.
    public void Reposition()
    {
        m_Reposition = false;
        // Children are always sorted by name here; NGUI's grid sorts them only when its sorting
        // option asks for it.
        List<Transform> items = NGUISort.ActiveChildrenByName(transform);
        for (int i = 0; i < items.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            int x = horizontal ? along : across;
            int y = horizontal ? across : along;
            Vector3 p = items[i].localPosition;
            items[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, p.z);
        }
    }
}

static class NGUISort
{
    internal static List<Transform> ActiveChildrenByName(Transform parent)
    {
        List<Transform> items = new List<Transform>();
        foreach (Transform child in parent)
            if (child.gameObject.activeSelf)
                items.Add(child);
        items.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return items;
    }
}
