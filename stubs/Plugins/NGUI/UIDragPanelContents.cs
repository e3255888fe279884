// Replacement for NGUI's UIDragPanelContents (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}
