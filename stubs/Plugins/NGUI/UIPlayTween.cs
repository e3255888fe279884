// Replacement for NGUI's UIPlayTween (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIPlayTween : MonoBehaviour
{
    internal GameObject tweenTarget;

    // Plays the tweens of the target (this object when none is set) and its children, forward or back.
    public void Play(bool forward)
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        foreach (UITweener tw in target.GetComponentsInChildren<UITweener>(true))
            tw.Play(forward);
    }
}
