// Replacement for FingerGestures' finger event detectors (outside plug-in), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public abstract class FingerEventDetector<T> : MonoBehaviour where T : FingerEvent
{
    public delegate void FingerEventHandler(T eventData);

    static readonly List<FingerEventDetector<T>> s_Live = new List<FingerEventDetector<T>>();

    void OnEnable()
    {
        if (!s_Live.Contains(this))
            s_Live.Add(this);
    }

    void OnDisable()
    {
        s_Live.Remove(this);
    }

    internal abstract void Raise(T e);

    // Hands the event to every live detector of its kind.
    internal static void RaiseAll(T e)
    {
        s_Live.RemoveAll(d => d == null);
        foreach (FingerEventDetector<T> d in s_Live.ToArray())
            d.Raise(e);
    }
}

[Plugin]
public class FingerDownDetector : FingerEventDetector<FingerDownEvent>
{
    public event FingerEventHandler OnFingerDown;

    internal override void Raise(FingerDownEvent e)
    {
        if (OnFingerDown != null)
            OnFingerDown(e);
    }
}

[Plugin]
public class FingerUpDetector : FingerEventDetector<FingerUpEvent>
{
    public event FingerEventHandler OnFingerUp;

    internal override void Raise(FingerUpEvent e)
    {
        if (OnFingerUp != null)
            OnFingerUp(e);
    }
}

[Plugin]
public class FingerMotionDetector : FingerEventDetector<FingerMotionEvent>
{
    public event FingerEventHandler OnFingerMove;

    internal override void Raise(FingerMotionEvent e)
    {
        if (OnFingerMove != null)
            OnFingerMove(e);
    }
}
