// Replacement for FingerGestures' DistanceUnit (outside plug-in), written from the game's calls.
public enum DistanceUnit
{
    Pixels,
    Centimeters,
}
