/// <summary>
/// Declares a generic callback that takes one value of type T and returns nothing.
/// </summary>
public delegate void RoadDataEvent<T>(T v);
