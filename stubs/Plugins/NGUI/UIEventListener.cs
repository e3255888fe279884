// Replacement for NGUI's UIEventListener (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// Only onClick here; NGUI's listener also has onPress, onHover and more.
    /// </summary>
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    void OnClick()
    {
        if (onClick != null)
            onClick(gameObject);
    }
}
