// Replacement for NGUI's UIInput (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UIInput : MonoBehaviour
{
    public UILabel label;

    string m_Value = string.Empty;
    bool m_Selected;

    // The text typed so far; the label shows it.
    public string value
    {
        get { return m_Value; }
        set
        {
            m_Value = value ?? string.Empty;
            FindLabel();
            if (label != null)
                label.text = m_Value;
        }
    }

    public bool isSelected
    {
        get { return m_Selected; }
        set { m_Selected = value; }
    }

    void Awake()
    {
        FindLabel();
    }

    // The input's label: the one wired, else the first in its children, else a new child "Label".
    void FindLabel()
    {
        if (label != null)
            return;
        label = GetComponentInChildren<UILabel>();
        if (label != null)
            return;
        GameObject child = new GameObject("Label");
        child.transform.parent = transform;
        child.transform.localPosition = Vector3.zero;
        label = child.AddComponent<UILabel>();
        label.text = m_Value;
    }
}
