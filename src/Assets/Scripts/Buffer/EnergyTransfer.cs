/*
 * Effect with no data of its own, tagged BUF_ENERGY_TRANSFER.
 */
using UnityEngine;

public class EnergyTransfer : Buffer
{
    public override BufferType GetBufferType()
    {
        return BufferType.BUF_ENERGY_TRANSFER;
    }
}
