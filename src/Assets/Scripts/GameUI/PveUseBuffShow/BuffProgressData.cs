/*
 * Plain holders for buff display state: a timed bar's values and icon, a reusable buff object with
 * an in-use flag, and a buff type mapped to an index.
 */
using UnityEngine;

public class BuffProgressData
{
    public float fMaxValue = 0.0f;
    public float fCurValue = 0.0f;
    public float fOnceTime = 0.0f;
    public int nImgID = 0;
}

public class BuffProgressISUsing
{
    public GameObject mBuffObj = null;
    public bool bUsing = false;
}

public class BuffUseIndeex
{
    public BufferType mBuffType;
    public int nIndex = 0;
}
