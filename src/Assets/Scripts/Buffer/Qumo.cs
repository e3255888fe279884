/*
 * Effect with no data of its own, tagged BUF_QUMO.
 */
using UnityEngine;

public class Qumo : Buffer
{
    public override BufferType GetBufferType()
    {
        return BufferType.BUF_QUMO;
    }
}
