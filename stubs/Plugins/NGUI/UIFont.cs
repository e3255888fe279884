// Replacement for NGUI's UIFont (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIFont : MonoBehaviour
{
}
