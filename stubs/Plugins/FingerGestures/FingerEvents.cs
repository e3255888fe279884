// Replacement for FingerGestures' finger events (outside plug-in), written from the game's calls.
using UnityEngine;

public class FingerEvent
{
    public virtual Vector2 Position { get; set; }
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}

public enum FingerMotionPhase
{
    Started,
    Updated,
    Ended,
}

public class FingerMotionEvent : FingerEvent
{
    public FingerMotionPhase Phase { get; set; }
}
