// Replacement for NGUI's UISprite (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UISprite : UIWidget
{
    /// <summary>
    /// Only two types here; NGUI's also has Tiled and Filled.
    /// </summary>
    public enum Type
    {
        Simple,
        Sliced,
    }

    UIAtlas m_Atlas;
    string m_SpriteName = string.Empty;
    Type m_Type;
    float m_FillAmount = 1f;

    public UIAtlas atlas
    {
        get { return m_Atlas; }
        set { m_Atlas = value; MarkAsChanged(); }
    }

    public string spriteName
    {
        get { return m_SpriteName; }
        set { m_SpriteName = value ?? string.Empty; MarkAsChanged(); }
    }

    public Type type
    {
        get { return m_Type; }
        set { m_Type = value; MarkAsChanged(); }
    }

    public float fillAmount
    {
        get { return m_FillAmount; }
        set { m_FillAmount = Mathf.Clamp01(value); MarkAsChanged(); }
    }
}
