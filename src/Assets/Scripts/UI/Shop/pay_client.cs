/*
 * Plain data holders for shop entries: a serializable per-type config, a shop item record, and a
 * card item that adds a card type byte.
 */
using System;

/// <summary>
/// Marking the class Serializable lets serializers save and load its fields.
/// </summary>
[Serializable]
public class ShopItemTimeTypeCfg
{
    public ShopItemType mType;
    public int mTime = 0;
    public int mRebeat = 0;
}

public class ShopItem
{
    public uint mItemID = 0;
    public uint mShowType = 0;
    public int mRebeat = 0;
    public int mImageID = 0;
    public byte mSex = 0;
    public bool mUsing = false;    
    public EItemType mItemType = EItemType.IT_MAX;
}

public class CardItem : ShopItem
{
    public byte mCardType = 0;
}
