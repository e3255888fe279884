// Replacement for FingerGestures' Gesture and its kinds (outside plug-in), written from the game's calls.
using UnityEngine;

public class Gesture
{
    public delegate void EventHandler(Gesture gesture);

    public GameObject Selection { get; set; }

    public Vector2 Position { get; set; }

    public float ElapsedTime { get; internal set; }
}

public class TapGesture : Gesture
{
}

public class SwipeGesture : Gesture
{
    public FingerGestures.SwipeDirection Direction { get; set; }
}

public class DragGesture : Gesture
{
    public Vector2 DeltaMove { get; set; }
}

public class LongPressGesture : Gesture
{
}
