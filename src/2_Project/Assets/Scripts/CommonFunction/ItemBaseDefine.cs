/*
 * Item kinds, effect scopes and the per-item configuration record. EItemType has consumables
 * numbered 1 to 10 and equipment starting at 10001. IT_MAX is 10011, one past the last kind, and 0
 * and 11 through 10000 are unnamed.
 */
using UnityEngine;

public enum EItemType
{
    IT_ITEM_ROLLBACK = 1,
    IT_ITEM_CRASH,
    IT_ITEM_SLOW,
    IT_ITEM_FROZEN,
    IT_ITEM_ZHEZHAO,
    IT_ITEM_MAGNET,
    IT_ITEM_MOTO,
    IT_ITEM_PVEGUN,
    IT_ITEM_RACE_SUPPER_SPEED,
    IT_ITEM_SPEED_CHANGE_TRIGER,
    IT_CLOTH = 10001,
    IT_TROUSERS,
    IT_HAIR,
    IT_FACE,
    IT_WING,
    IT_TAIL,
    IT_WEAPON,
    IT_SPRITE,
    IT_WHOLEDRESS,
    IT_CARD_GOLD_EXP,
    IT_MAX,
};

public enum ItemScopeType
{
    ITEM_SCOPE_MINE = 0,
    ITEM_SCOPE_FRONT,
    ITEM_SCOPE_BACK,
    ITEM_SCOPE_SCREEN,
    ITEM_ALL,
};

/// <summary>
/// A default record has null strings and zero numbers. Its m_enumType is 0, which names no
/// EItemType member. Byte fields such as m_needLevel, m_sex and m_quality can hold only 0 to 255.
/// </summary>
public struct ItemXmlData
{
    public uint             m_OnlyID;
    public string           m_ItemName;
    public byte             m_needLevel;
    public int              m_AddGold;
    public int              m_AddExp;
    public int              m_AddSpeed;
    public int              m_AddCombo;
    public int              m_AddSoul;
    public byte             m_sex;
    public EItemType        m_enumType;
    public int              m_TimeSeconds;   //buff 时间
    public int              m_UseTime;       //使用时间
    public int              m_buyGold;
    public int              m_buyDiamond;
    public int              m_imageID;       //道具颜色0003
    public int              m_modelID;       //模型ID
    public int              m_SpecialID;     //道具的特殊字段
    public byte             m_quality;
    public byte             m_smallType;
    public int              m_UserCP;        //道具战力
    public ItemScopeType    m_ItemScopeType;  //道具作用域
    public string           m_ItemModelName;
    public int              m_UseItemEffectID;//使用特效ID
    public int              m_AttackEffectType;  //装备的kill敌人特效类型
}
