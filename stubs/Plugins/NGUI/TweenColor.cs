// Replacement for NGUI's TweenColor (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class TweenColor : UITweener
{
    internal Color from = Color.white;
    internal Color to = Color.white;

    internal override void Capture()
    {
        UIWidget w = WidgetOf(gameObject);
        from = to = w != null ? w.color : Color.white;
    }

    internal override void Apply(float factor)
    {
        UIWidget w = WidgetOf(gameObject);
        if (w != null)
            w.color = new Color(Mathf.Lerp(from.r, to.r, factor), Mathf.Lerp(from.g, to.g, factor), Mathf.Lerp(from.b, to.b, factor), Mathf.Lerp(from.a, to.a, factor));
    }
}
