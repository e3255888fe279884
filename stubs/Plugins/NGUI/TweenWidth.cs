// Replacement for NGUI's TweenWidth (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class TweenWidth : UITweener
{
    internal int from = 100;
    internal int to = 100;

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth tw = Prepare<TweenWidth>(widget.gameObject, duration);
        tw.to = width;
        tw.Launch();
        return tw;
    }

    internal override void Capture()
    {
        UIWidget w = WidgetOf(gameObject);
        if (w != null)
            from = to = w.width;
    }

    internal override void Apply(float factor)
    {
        UIWidget w = WidgetOf(gameObject);
        if (w != null)
            w.width = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}
