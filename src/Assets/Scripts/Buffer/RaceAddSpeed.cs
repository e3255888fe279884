/*
 * Effect tagged BUF_RACE_SUPPER_SPEED that stores one integer speed change and returns it exactly
 * as it was set.
 */
using UnityEngine;

public class RaceAddSpeed : Buffer
{
    int m_iSpeedChange;

    public int GetSpeedChange()
    {
        return m_iSpeedChange;
    }

    public void SetSpeedChange(int iSpeedChange)
    {
        m_iSpeedChange = iSpeedChange;
    }

    public override BufferType GetBufferType()
    {
        return BufferType.BUF_RACE_SUPPER_SPEED;
    }
}
