// Replacement for NGUI's UIAtlas (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIAtlas : MonoBehaviour
{
}
