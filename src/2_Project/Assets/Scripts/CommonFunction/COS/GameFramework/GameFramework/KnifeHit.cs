/*
 * Delegate signature for passing a hit count plus 2D and 3D positions.
 */
using UnityEngine;

public delegate void KnifHitEvent(int hits, Vector2 pos, Vector2 direction, Vector3 knifePos);
