/*
 * Effect tagged BUF_CROSS_SPEEDUP that carries one integer speedup value, stored and returned
 * unchanged.
 */
using UnityEngine;

public class CrossSpeedup : Buffer
{
    int m_CrossSpeedup;

    public int GetCrossSpeedup()
    {
        return m_CrossSpeedup;
    }

    public void SetCrossSpeedup(int speedup)
    {
        m_CrossSpeedup = speedup;
    }

    public override BufferType GetBufferType()
    {
        return BufferType.BUF_CROSS_SPEEDUP;
    }
}
