// Replacement for NGUI's UIButtonMessage (outside plug-in), written from what the game's prefabs wire: a tap sends the message named functionName to the target.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
