/*
 * Effect tagged BUF_CHARM that also stores a speed-down amount, which is set and read back
 * unchanged.
 */
using UnityEngine;

public class Charm : Buffer 
{
    int m_SpeedDown;
    public void SetSpeedDown(int nSpeedDown)
    {
        m_SpeedDown = nSpeedDown;
    }

    public int GetSpeedDown()
    {
        return m_SpeedDown;
    }

    public override BufferType GetBufferType()
    {
        return BufferType.BUF_CHARM;
    }
}
