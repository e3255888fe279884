// Replacement for NGUI's UIImageButton (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIImageButton : MonoBehaviour
{
    // A disabled button's collider is off, so it takes no clicks.
    public bool isEnabled
    {
        get { return NGUITools.ColliderEnabled(this); }
        set { NGUITools.SetColliderEnabled(gameObject, value); }
    }
}
