// Replacement for NGUI's TweenAlpha (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class TweenAlpha : UITweener
{
    internal float from = 1f;
    internal float to = 1f;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tw = Prepare<TweenAlpha>(go, duration);
        tw.to = alpha;
        tw.Launch();
        return tw;
    }

    float Value
    {
        get
        {
            UIWidget w = WidgetOf(gameObject);
            if (w != null)
                return w.alpha;
            UIPanel[] panels = GetComponents<UIPanel>();
            return panels.Length > 0 ? panels[0].alpha : 1f;
        }
        set
        {
            UIWidget w = WidgetOf(gameObject);
            if (w != null)
                w.alpha = value;
            foreach (UIPanel p in GetComponents<UIPanel>())
                p.alpha = value;
        }
    }

    internal override void Capture()
    {
        from = to = Value;
    }

    internal override void Apply(float factor)
    {
        Value = Mathf.Lerp(from, to, factor);
    }
}
