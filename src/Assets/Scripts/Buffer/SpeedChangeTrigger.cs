/*
 * Effect tagged BUF_TOOL_SPEED_TRIGGER that stores an unsigned-looking magnitude and signs it on
 * read according to m_AddFlag.
 */
using UnityEngine;

public class SpeedChangeTrigger : Buffer
{
    public bool m_AddFlag
    {
        get;
        set;
    }
    int m_SpeedChange;

    public int GetSpeedChange()
    {
        // Example: after SetSpeedChange(20), this returns 20 when m_AddFlag is true and -20 when
        // it is false, and false is the bool default.
        if (m_AddFlag)
        {
            return m_SpeedChange;
        }
        else
        {
            return -m_SpeedChange;
        }
    }

    public void SetSpeedChange(int speedChange)
    {
        m_SpeedChange = speedChange;
    }

    public override BufferType GetBufferType()
    {
        return BufferType.BUF_TOOL_SPEED_TRIGGER;
    }
}
