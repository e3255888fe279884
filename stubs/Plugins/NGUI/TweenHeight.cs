// Replacement for NGUI's TweenHeight (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class TweenHeight : UITweener
{
    internal int from = 100;
    internal int to = 100;

    public static TweenHeight Begin(UIWidget widget, float duration, int height)
    {
        TweenHeight tw = Prepare<TweenHeight>(widget.gameObject, duration);
        tw.to = height;
        tw.Launch();
        return tw;
    }

    internal override void Capture()
    {
        UIWidget w = WidgetOf(gameObject);
        if (w != null)
            from = to = w.height;
    }

    internal override void Apply(float factor)
    {
        UIWidget w = WidgetOf(gameObject);
        if (w != null)
            w.height = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
    }
}
