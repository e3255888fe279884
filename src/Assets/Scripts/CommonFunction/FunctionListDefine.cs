/*
 * Bit flags for feature switches, with only bit 0 defined.
 */
using System;

[Flags]
public enum FunctionList
{
    FUNC_DEFENSE_GEARBOX = 1 << 0,
}
