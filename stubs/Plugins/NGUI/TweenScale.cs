// Replacement for NGUI's TweenScale (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class TweenScale : UITweener
{
    internal Vector3 from = Vector3.one;
    internal Vector3 to = Vector3.one;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tw = Prepare<TweenScale>(go, duration);
        tw.to = scale;
        tw.Launch();
        return tw;
    }

    internal override void Capture()
    {
        from = to = transform.localScale;
    }

    internal override void Apply(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}
