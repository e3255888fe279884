// Replacement for NGUI's UIButton (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIButton : UIButtonColor
{
    // A disabled button's collider is off, so it takes no clicks.
    public bool isEnabled
    {
        get { return NGUITools.ColliderEnabled(this); }
        set
        {
            NGUITools.SetColliderEnabled(gameObject, value);
            UpdateColor(value, true);
        }
    }
}
