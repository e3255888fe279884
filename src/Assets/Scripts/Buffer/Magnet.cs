/*
 * Effect with no data of its own, tagged BUF_MAGNET.
 */
using UnityEngine;

public class Magnet : Buffer 
{
    public override BufferType GetBufferType()
    {
        return BufferType.BUF_MAGNET;
    }
}
