// Replacement for NGUI's UISpriteAnimation (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UISpriteAnimation : MonoBehaviour
{
    internal int framesPerSecond = 30;
    internal int frameCount;
    internal int frame;
    float m_Time;
    bool m_Playing = true;

    // Starts the animation again from its first frame.
    public void Reset()
    {
        frame = 0;
        m_Time = 0f;
        m_Playing = true;
    }

    void Update()
    {
        if (!m_Playing || frameCount <= 0 || framesPerSecond <= 0)
            return;
        m_Time += Time.deltaTime;
        float step = 1f / framesPerSecond;
        while (m_Time >= step)
        {
            m_Time -= step;
            frame = (frame + 1) % frameCount;
        }
    }
}
