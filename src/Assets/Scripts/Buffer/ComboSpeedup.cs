/*
 * Effect tagged BUF_COMBO_SPEEDUP that carries a byte-sized speedup value, so stored values range
 * from 0 to 255.
 */
using UnityEngine;

public class ComboSpeedup : Buffer
{
    byte m_ComboSpeedup;

    public byte GetComboSpeedup()
    {
        return m_ComboSpeedup;
    }

    public void SetComboSpeedup( byte speedup)
    {
        m_ComboSpeedup = speedup;
    }

    public override BufferType GetBufferType()
    {
        return BufferType.BUF_COMBO_SPEEDUP;
    }
}
