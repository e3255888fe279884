// Replacement for FingerGestures' FingerGestures class (outside plug-in), written from the game's calls.
using System;
using UnityEngine;

public static class FingerGestures
{
    [Flags]
    public enum SwipeDirection
    {
        None = 0,
        Right = 1,
        Left = 2,
        Up = 4,
        Down = 8,
    }

    internal const float ScreenDpi = 160f;

    // Every recognized gesture, from any recognizer.
    public static event Gesture.EventHandler OnGestureEvent;

    public static float Convert(float distance, DistanceUnit fromUnit, DistanceUnit toUnit)
    {
        return FromInches(ToInches(distance, fromUnit), toUnit);
    }

    static float ToInches(float d, DistanceUnit unit)
    {
        return unit == DistanceUnit.Centimeters ? d / 2.54f : d / ScreenDpi;
    }

    static float FromInches(float inches, DistanceUnit unit)
    {
        return unit == DistanceUnit.Centimeters ? inches * 2.54f : inches * ScreenDpi;
    }

    internal static void Fire(Gesture gesture)
    {
        Gesture.EventHandler handler = OnGestureEvent;
        if (handler != null)
            handler(gesture);
    }
}
