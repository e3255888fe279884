/*
 * Event argument types: one carries a destination for a range start, the other a position for a
 * range stop.
 */
using System;
using UnityEngine;

public class StartRangeEventArgs : EventArgs
{

    public StartRangeEventArgs()
    {

    }

    public Vector3 Destination
    {
        set;
        get;
    }

}

public class StopRangeEventArgs : EventArgs
{

    public StopRangeEventArgs()
    {

    }

    public Vector3 Position
    {
        set;
        get;
    }

}
