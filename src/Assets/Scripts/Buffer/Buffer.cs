/*
 * Base record for a timed effect: stores a duration, an image ID and an affect ID, and reports
 * BUF_NORMO unless a subclass overrides GetBufferType.
 */
using UnityEngine;

public class Buffer
{
    float m_Duration;

    public int nBuffImgID
    {
        get;
        set;
    }
    public int nAffectID
    {
        get;
        set;
    }

    public virtual BufferType GetBufferType()
    {
        return BufferType.BUF_NORMO;
    }

    public float GetTime()
    {
        return m_Duration;
    }
    public void SetTime(float nTime)
    {
        m_Duration = nTime;
    }
}
