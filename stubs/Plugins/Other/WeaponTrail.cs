// Replacement for the WeaponTrail effect script (outside plug-in), written from the game's calls: a trail renderer, nothing to draw here.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class WeaponTrail : MonoBehaviour
{
}
