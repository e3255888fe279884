// Replacement for FingerGestures' GestureRecognizerTS<T> and TapRecognizer (outside plug-in), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public abstract class GestureRecognizerTS<T> : MonoBehaviour where T : Gesture
{
    public delegate void GestureEventHandler(T gesture);

    public event GestureEventHandler OnGesture;

    static readonly List<GestureRecognizerTS<T>> s_Live = new List<GestureRecognizerTS<T>>();

    void OnEnable()
    {
        if (!s_Live.Contains(this))
            s_Live.Add(this);
    }

    void OnDisable()
    {
        s_Live.Remove(this);
    }

    // Hands the gesture to every live recognizer of its kind.
    internal static void RaiseAll(T gesture)
    {
        s_Live.RemoveAll(r => r == null);
        foreach (GestureRecognizerTS<T> r in s_Live.ToArray())
        {
            GestureEventHandler handler = r.OnGesture;
            if (handler != null)
                handler(gesture);
        }
    }

    // The objects that carry a live recognizer of this kind (a recognizer's message goes to its own object).
    internal static List<GameObject> LiveObjects()
    {
        s_Live.RemoveAll(r => r == null);
        List<GameObject> list = new List<GameObject>();
        foreach (GestureRecognizerTS<T> r in s_Live)
            if (!list.Contains(r.gameObject))
                list.Add(r.gameObject);
        return list;
    }
}

[Plugin]
public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
}
