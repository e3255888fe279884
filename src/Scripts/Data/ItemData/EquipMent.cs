/*
 * Equipment item that is built from a loaded ItemTemplate and then filled with per-player state
 * from the server. CreateWithTemplate copies the template's display fields into the Item base and
 * keeps the template ID. GetDetailModelID later uses that ID to ask ItemTemplateMgr for the small
 * type. SetItemNetData then writes the upgrade level, expiry, worn flag, buy time and remaining
 * count, and the static CS_ITEM_EXPIRE sends an expiry notice on the login socket.
 */
using UnityEngine;

/// 装备
public class EquipMent : Item
{
    /// <summary>
    /// Template ID given to CreateWithTemplate. It stays 0 until then, and GetDetailModelID then
    /// asks the manager for ID 0.
    /// </summary>
    private uint m_TemplteID;
    byte m_UpLevel;       // 升级等级
    int m_ExpiryTime;     // 过期时间(-1永久)
    int m_ISDisabled;     // 是否失效
    byte m_IsUsing;       // 是否穿戴
    uint m_BuyTime;       // 购买时间
    int m_LimitNumber;    // 剩余次数

  
    public EquipMent()
    {
         m_TemplteID = 0;
    }

    /// <summary>
    /// GetItemData returns null for an ID that is not loaded, so nTemplateID must already exist in
    /// the template table; ItemWithFile checks this before calling. The template ID is also stored
    /// as the OnlyID, which is what lets Item.GetItemTpData find this template again.
    /// </summary>
    public override void CreateWithTemplate(uint nTemplateID)
    {
        m_TemplteID = nTemplateID;

        ItemTemplate itemTp = ItemTemplateMgr.Instance().GetItemData(nTemplateID);
        SetOnlyID(nTemplateID);
        SetName(itemTp.GetItemName());
        SetNeedLevel(itemTp.GetNeedLv());
        SetImageID(itemTp.GetImageID());
        SetModelID(itemTp.GetModelID());
        SetQuality(itemTp.GetQuality());
        SetSex(itemTp.GetSex());
        SetType(itemTp.GetItemType());
    }
    /// 根据id获取要显示的具体模型
    public byte GetDetailModelID()
    {
        return ItemTemplateMgr.Instance().GetItemSmallType(m_TemplteID);
    }

    // 填充服务器发来的背包信息
    public void SetItemNetData(ItemNetData data)
    {
        m_BuyTime = data.nBuyTime;
        m_ExpiryTime = data.nExpiryTime;
        m_IsUsing = data.nIsUsing;
        m_LimitNumber = data.nLimitNumber;
        m_UpLevel = data.nUpLevel;
    }

    public void SetUpLevel(byte nLv)
    {
        m_UpLevel = nLv;
    }
    public void SetExpiryTime(int nTime)
    {
        m_ExpiryTime = nTime;
    }
    public void SetISDisabled(int nDisabled)
    {
        m_ISDisabled = nDisabled;
    }
    public void SetUsing(byte nUsing)
    {
        m_IsUsing = nUsing;
    }
    public void SetBuyTime(uint nTime)
    {
        m_BuyTime = nTime;
    }
    public void SetLimitNumber(int nNumber)
    {
        m_LimitNumber = nNumber;
    }

    public byte GetUpLevel()
    {
        return m_UpLevel;
    }
    public int GetExpiryTime()
    {
        return m_ExpiryTime;
    }
    public int GetISDisabled()
    {
        return m_ISDisabled;
    }
    public byte GetIsUsing()
    {
        return m_IsUsing;
    }
    public uint GetBuyTime()
    {
        return m_BuyTime;
    }
    public int GetLimitNumber()
    {
        return m_LimitNumber;
    }

    // 通知服务器道具过期
    public static void CS_ITEM_EXPIRE(uint nAccountID, uint nOnlyID)
    {
        // The protocol ID is written first, then the account ID and the only ID, and SendEnd
        // closes the message; swapping the two SendUint calls changes the message layout.
        SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_ITEM_EXPIRE);
        SocketMessage.SendUint(nAccountID);
        SocketMessage.SendUint(nOnlyID);
        SocketMessage.SendEnd();
    }
}
