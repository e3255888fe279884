/*
 * Read-only configuration for one item type, loaded from the item template XML. ItemTemplateMgr
 * fills an ItemXmlData per record, calls InitData to copy every field across, and stores the
 * result keyed by OnlyID; other code reads it only through the getters. InitData copies values
 * rather than keeping the ItemXmlData, so the manager can reuse one ItemXmlData object for every
 * record.
 */
using UnityEngine;


public class ItemTemplate
{
    /// <summary>
    /// Equals the dictionary key in ItemTemplateMgr, because both are taken from cfg_TemplateID.
    /// </summary>
    uint m_OnlyID;        // 唯一id
    string m_ItemName;   // 名称
    byte m_needLevel;     // 使用需求等级
    int m_AddGold;   // 金币加成
    int m_AddExp;    // 经验加成
    int m_AddSpeed;  // 速度加成
    int m_AddCombo;  // Combo加成
    int m_AddSoul;  // Soul加成
    byte m_sex;           // 性别
    EItemType m_enumType; // 物品类型
    /// <summary>
    /// Loaded from cfg_Duration.
    /// </summary>
    int m_TimeSeconds;  // 使用时间
    /// <summary>
    /// Loaded from cfg_LimitNumber. EquipMent's per-player remaining count comes separately from
    /// the server.
    /// </summary>
    int m_UseTime;      // 使用次数
    int m_buyGold;      // 购买价格Gold
    int m_buyDiamond;   // 购买价格钻石
    int m_imageID;      // 图片ID
    int m_modelID;      // 显示模型ID
    byte m_quality;      // 物品品质
    /// <summary>
    /// Read by ItemTemplateMgr.GetItemSmallType and GetWeaponTypeByTemplateID. It is left out of
    /// the constructor, so it is 0 until InitData runs, which is also the value the manager returns
    /// for unknown IDs.
    /// </summary>
    byte m_smallType;  // 小类
    int m_UserCP;       // 购买要求的CP

    /// <summary>
    /// Not set in the constructor, so it holds the enum's default value until InitData runs.
    /// </summary>
    ItemScopeType m_ItemScopeType;      // 物品影响范围
    string m_ItemModelName;             // 物品模型文件名字
    int m_UseItemEffectID;              // 物品使用后的特效
    int m_AttackEffectType;             // VIP卡 攻击特效类型
    /// <summary>
    /// Gives every field a defined starting value so a template not yet filled by InitData returns
    /// 0 or empty strings, with empty names rather than null ones.
    /// </summary>
    public ItemTemplate()
    {
        m_OnlyID = 0;
        m_ItemName = string.Empty;
        m_needLevel = 0;
        m_AddGold = 0;
        m_AddExp = 0;
        m_AddSpeed = 0;
        m_AddCombo = 0;
        m_AddSoul = 0;
        m_sex = 0;
        m_enumType = default(EItemType);
        m_TimeSeconds = 0;
        m_UseTime = 0;
        m_buyGold = 0;
        m_buyDiamond = 0;
        m_imageID = 0;
        m_modelID = 0;
        m_quality = 0;
        m_UserCP = 0;
        m_ItemModelName = string.Empty;
        m_UseItemEffectID = 0;
        m_AttackEffectType = 0;
    }

    //无参属性获取接口
    public uint GetOnlyID()
    {
        return m_OnlyID;
    }
    public string GetItemName()
    {
        return m_ItemName;
    }
    public byte GetNeedLv()
    {
        return m_needLevel;
    }
    public int GetAddGold()
    {
        return m_AddGold;
    }
    public int GetAddExp()
    {
        return m_AddExp;
    }
    public int GetAddSpeed()
    {
        return m_AddSpeed;
    }
    public int GetAddCombo()
    {
        return m_AddCombo;
    }
    public int GetAddSoul()
    {
        return m_AddSoul;
    }
    public byte GetSex()
    {
        return m_sex;
    }
    public EItemType GetItemType()
    {
        return m_enumType;
    }
    public int GetTimeSeconds()
    {
        return m_TimeSeconds;
    }
    public int GetUseTime()
    {
        return m_UseTime;
    }
    public int GetBuyGold()
    {
        return m_buyGold;
    }
    public int GetBuyDiamond()
    {
        return m_buyDiamond;
    }
    public int GetImageID()
    {
        return m_imageID;
    }
    public int GetModelID()
    {
        return m_modelID;
    }
    public byte GetQuality()
    {
        return m_quality;
    }
    public byte GetSmallType()
    {
        return m_smallType;
    }
    public int GetUserCP()
    {
        return m_UserCP;
    }
    public ItemScopeType GetItemScopeType()
    {
        return m_ItemScopeType;
    }
    public string GetItemModelName()
    {
        return m_ItemModelName;
    }
    public int GetItemEffectID()
    {
        return m_UseItemEffectID;
    }
    public int GetAttackEffectType()
    {
        return m_AttackEffectType;
    }

    //填充ItemTemplate属性列表
    public void InitData(ItemXmlData data)
    {
        // Copies each ItemXmlData field one for one. A field added to both classes must also be
        // copied here, or it keeps its constructor value for every template.
        m_OnlyID = data.m_OnlyID;
        m_ItemName = data.m_ItemName;
        m_needLevel = data.m_needLevel;
        m_AddGold = data.m_AddGold;
        m_AddExp = data.m_AddExp;
        m_AddSpeed = data.m_AddSpeed;
        m_AddCombo = data.m_AddCombo;
        m_AddSoul = data.m_AddSoul;
        m_sex = data.m_sex;
        m_enumType = data.m_enumType;
        m_TimeSeconds = data.m_TimeSeconds;
        m_UseTime = data.m_UseTime;
        m_buyGold = data.m_buyGold;
        m_buyDiamond = data.m_buyDiamond;
        m_imageID = data.m_imageID;
        m_modelID = data.m_modelID;
        m_quality = data.m_quality;
        m_smallType = data.m_smallType;
        m_UserCP = data.m_UserCP;
        m_ItemScopeType = data.m_ItemScopeType;
        m_ItemModelName = data.m_ItemModelName;
        m_UseItemEffectID = data.m_UseItemEffectID;
        m_AttackEffectType = data.m_AttackEffectType;
    }
}
