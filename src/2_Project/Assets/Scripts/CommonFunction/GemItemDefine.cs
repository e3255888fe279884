/*
 * Gem item kinds, where Normal is zero and the default value.
 */
using UnityEngine;

public enum GemItemType
{
    Normal = 0,

    Gem1,

    Gem2,
}
