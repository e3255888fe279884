/*
 * Camera movement modes, with None as the zero default.
 */
using UnityEngine;

public enum CameraMoveType
    {
        None = 0,
        EnterHole,
        EnterBridge,
        Exit
    };
