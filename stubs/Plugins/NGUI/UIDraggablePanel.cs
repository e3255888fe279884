// Replacement for NGUI's UIDraggablePanel (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIDraggablePanel : MonoBehaviour
{
    internal float viewHeight = 400f;
    Vector3 m_Home;
    bool m_HomeKnown;

    void Awake()
    {
        m_Home = transform.localPosition;
        m_HomeKnown = true;
    }

    // Whether the content is taller than the panel's view.
    public bool shouldMoveVertically
    {
        get
        {
            bool any = false;
            float top = 0f, bottom = 0f;
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                Vector3 lo, hi;
                w.Corners(transform, out lo, out hi);
                top = any ? System.Math.Max(top, hi.y) : hi.y;
                bottom = any ? System.Math.Min(bottom, lo.y) : lo.y;
                any = true;
            }
            return any && top - bottom > viewHeight;
        }
    }

    // Scrolls back to the start.
    public void ResetPosition()
    {
        if (!m_HomeKnown)
            Awake();
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null)
            spring.enabled = false;
        transform.localPosition = m_Home;
    }
}
