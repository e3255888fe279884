using UnityEngine;

/// 装备
public class EquipMent : Item
{
    private uint m_TemplteID;

  
    public EquipMent()
    {
         m_TemplteID = 0;
    }

    public override void CreateWithTemplate(uint nTemplateID)
    {
        m_TemplteID = nTemplateID;
    }
    /// 根据id获取要显示的具体模型
    public byte GetDetailModelID()
    {
        return ItemTemplateMgr.Instance().GetItemSmallType(m_TemplteID);
    }
}
