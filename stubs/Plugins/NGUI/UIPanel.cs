// Replacement for NGUI's UIPanel (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIPanel : MonoBehaviour
{
    int m_Depth;
    internal float alpha = 1f;

    public int depth
    {
        get { return m_Depth; }
        set { m_Depth = value; }
    }
}
