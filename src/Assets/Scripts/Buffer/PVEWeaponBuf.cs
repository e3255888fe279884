/*
 * Effect with no data of its own, tagged BUF_PVEWEAPON.
 */
using UnityEngine;

public class PVEWeaponBuf : Buffer
{
    public override BufferType GetBufferType()
    {
        return BufferType.BUF_PVEWEAPON;
    }
}
