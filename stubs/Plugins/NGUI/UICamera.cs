// Replacement for NGUI's UICamera (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UICamera : MonoBehaviour
{
    // Gets a copy of every click (see PluginConsole).
    public static GameObject genericEventHandler;
}
