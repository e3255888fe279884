using UnityEngine;

/// <summary>
/// Carries only the base duration and IDs. Its reported type is its only difference.
/// </summary>
public class TimeStop : Buffer
{
    public override BufferType GetBufferType()
    {
        return BufferType.BUF_TIMESTOP;
    }
}
