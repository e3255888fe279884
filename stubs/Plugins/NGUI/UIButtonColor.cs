// Replacement for NGUI's UIButtonColor (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIButtonColor : MonoBehaviour
{
    static readonly Color s_Disabled = new Color(0.5f, 0.5f, 0.5f, 1f);
    internal bool shownEnabled = true;

    // Tints the button's widget as enabled (white) or disabled (grey).
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        shownEnabled = shouldBeEnabled;
        UIWidget w = GetComponent<UIWidget>();
        if (w != null)
        {
            Color c = shouldBeEnabled ? Color.white : s_Disabled;
            c.a = w.color.a;
            w.color = c;
        }
    }
}
