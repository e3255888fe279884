/*
 * Base record for an inventory item: identity, name, level requirement, icon and model IDs,
 * quality, sex and type, each with a plain setter and getter. The constructor zeroes every field.
 * Subclasses fill the fields by overriding CreateWithTemplate; the base version does nothing, so a
 * plain Item stays zeroed until its setters are called.
 */
using UnityEngine;


// 道具
public class Item
{
    /// <summary>
    /// For equipment this holds the template ID, because EquipMent.CreateWithTemplate passes the
    /// template ID to SetOnlyID.
    /// </summary>
    uint m_OnlyID;        // 唯一id
    string m_Name;       // 名称
    byte m_NeedLv;       // 需求等级
    int m_ImageID;      // ICON资源的ID
    int m_ModeID;       // 道具的模型ID
    byte m_Quality;      // 物品品质
    byte m_Sex;         // 性别
    EItemType m_Type;   // 物品类型(服饰、道具、货币)

    public Item()
    {
        m_OnlyID = 0;
        m_Name = string.Empty;
        m_NeedLv = 0;
        m_ImageID = 0;
        m_ModeID = 0;
        m_Quality = 0;
        m_Sex = 0;
        m_Type = default(EItemType);
    }

    //填充属性
    public void SetOnlyID(uint uID)
    {
        m_OnlyID = uID;
    }
    public void SetName(string strName)
    {
        m_Name = strName;
    }
    public void SetNeedLevel(byte nLv)
    {
        m_NeedLv = nLv;
    }
    public void SetImageID(int imagID)
    {
        m_ImageID = imagID;
    }
    public void SetModelID(int modeID)
    {
        m_ModeID = modeID;
    }
    public void SetSex(byte bySex)
    {
        m_Sex = bySex;
    }
    public void SetQuality(byte byQuality)
    {
        m_Quality = byQuality;
    }

    public void SetType(EItemType iType)
    {
        m_Type = iType;
    }


    //获取属性值
    public uint GetOnlyID()
    {
        return m_OnlyID;
    }
    public string GetName()
    {
        return m_Name;
    }
    public byte GetNeedLevel()
    {
        return m_NeedLv;
    }
    public int GetImageID()
    {
        return m_ImageID;
    }
    public int GetModelID()
    {
        return m_ModeID;
    }
    public byte GetSex()
    {
        return m_Sex;
    }
    public byte GetQuality()
    {
        return m_Quality;
    }
    public EItemType GetTypeItem()
    {
        return m_Type;
    }
    // 获取ItemTemplate的配置
    public ItemTemplate GetItemTpData()
    {
        // Looks the template up by OnlyID, so it finds the right template only when OnlyID equals
        // a template ID, as it does for EquipMent. For an unknown ID the manager logs an error and
        // this returns null.
        ItemTemplate itemTp = ItemTemplateMgr.Instance().GetItemData(GetOnlyID());
        return itemTp;
    }
    

    public virtual void CreateWithTemplate(uint nTemplateID)
    {
        
    }
}
