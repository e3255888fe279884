/*
 * Effect with no data of its own, tagged BUF_ROLLBACK.
 */
using UnityEngine;

public class RollBack : Buffer 
{
    public override BufferType GetBufferType()
    {
        return BufferType.BUF_ROLLBACK;
    }
}
