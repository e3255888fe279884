// Replacement for NGUI's UITweener (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public abstract class UITweener : MonoBehaviour
{
    internal float duration = 1f;
    internal float delay;
    // The prefab's receiver of the message named callWhenFinished, sent when the tween ends.
    public GameObject eventReceiver;
    public string callWhenFinished;
    float m_Factor;
    float m_Waited;
    bool m_Forward = true;
    bool m_Configured;

    // A tween that no one has set up keeps its object as it is: from and to are its current value.
    void Awake()
    {
        if (!m_Configured)
            Capture();
    }

    public void Play()
    {
        Play(true);
    }

    // Runs the tween from where it is towards its end (forward) or its start; it stops itself there.
    internal void Play(bool forward)
    {
        m_Configured = true;
        m_Forward = forward;
        m_Waited = 0f;
        if ((forward && m_Factor >= 1f) || (!forward && m_Factor <= 0f))
            m_Factor = forward ? 0f : 1f;
        enabled = true;
    }

    // Back to the start: the value is the start value again.
    public void Reset()
    {
        m_Configured = true;
        m_Factor = m_Forward ? 0f : 1f;
        m_Waited = 0f;
        Sample(m_Factor);
    }

    void Update()
    {
        if (m_Waited < delay)
        {
            m_Waited += Time.deltaTime;
            return;
        }
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        m_Factor = Mathf.Clamp01(m_Factor + (m_Forward ? step : -step));
        Sample(m_Factor);
        if ((m_Forward && m_Factor >= 1f) || (!m_Forward && m_Factor <= 0f))
        {
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    internal void Sample(float factor)
    {
        Apply(factor);
    }

    internal abstract void Capture();

    internal abstract void Apply(float factor);

    // The tween of type T on the object, set to go from its current value over duration seconds (at once when 0).
    internal static T Prepare<T>(GameObject go, float duration) where T : UITweener
    {
        T tw = go.GetComponent<T>();
        if (tw == null)
            tw = go.AddComponent<T>();
        tw.Capture();
        tw.m_Configured = true;
        tw.duration = duration;
        tw.delay = 0f;
        tw.m_Factor = 0f;
        tw.m_Waited = 0f;
        tw.m_Forward = true;
        return tw;
    }

    internal void Launch()
    {
        if (duration <= 0f)
        {
            m_Factor = 1f;
            Sample(1f);
            enabled = false;
        }
        else
            enabled = true;
    }

    internal static UIWidget WidgetOf(GameObject go)
    {
        UIWidget[] widgets = go.GetComponents<UIWidget>();
        return widgets.Length > 0 ? widgets[0] : null;
    }
}
