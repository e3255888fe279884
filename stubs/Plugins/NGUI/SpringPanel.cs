// Replacement for NGUI's SpringPanel (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class SpringPanel : MonoBehaviour
{
    Vector3 m_Target;
    float m_Strength = 10f;

    // Moves the panel's local position to pos, quickly at first and then slowing down.
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
            sp = go.AddComponent<SpringPanel>();
        sp.m_Target = pos;
        sp.m_Strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 now = transform.localPosition;
        Vector3 next = Vector3.Lerp(now, m_Target, Mathf.Clamp01(m_Strength * Time.deltaTime));
        if ((next - m_Target).magnitude < 0.5f)
        {
            transform.localPosition = m_Target;
            enabled = false;
        }
        else
            transform.localPosition = next;
    }
}
