/*
 * Per-player character data: born position, level, and the equipped item ID for each costume slot,
 * which Master sets to 0 when that slot is taken off.
 */
using UnityEngine;

public class PlayerData : CharacterData {
    public byte byBornPos;         //酒馆位置id
    public byte nLevel;            //等级
    public float fx;                //用于测试
    public float fy;
    public float fz;
    public uint mClothID;//上装
    public uint mFaceID;
    public uint mHairID;
    public uint mTrousersID;//下装
    public uint mTailID;
    public uint mWeaponID;
    public uint mWingID;//翅膀
    public uint mSuitID;//套装
    public uint mSpriteID;//魔灵
}
