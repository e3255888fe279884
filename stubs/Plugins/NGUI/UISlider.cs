// Replacement for NGUI's UISlider (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UISlider : MonoBehaviour
{
    float m_Value = 1f;

    public float value
    {
        get { return m_Value; }
        set { m_Value = Mathf.Clamp01(value); }
    }
}
