// Replacement for NGUI's TweenPosition (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tw = Prepare<TweenPosition>(go, duration);
        tw.to = pos;
        tw.Launch();
        return tw;
    }

    internal override void Capture()
    {
        from = to = transform.localPosition;
    }

    internal override void Apply(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
