// Replacement for NGUI's UITexture (outside plug-in), written from the game's calls.
using UnityEngine.StandIn;

[Plugin]
public class UITexture : UIWidget
{
}
