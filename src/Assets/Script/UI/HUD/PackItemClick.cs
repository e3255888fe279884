/*
 * Drives one equipment cell in the pack list. SetItemData fills the icon, the upgrade label, the
 * in-use tag and the expired marker from an EquipMent. A click on a usable item sends request
 * 20009 or 20011, chosen by the in-use flag, when the item's sex fits the master's. A click on a
 * disabled item opens a message box, and its OK button leads to a shop purchase confirmation for
 * the same item.
 */
using UnityEngine;

public class PackItemClick : MonoBehaviour {
    public UISprite mICon;
    public GameObject mTag;
    public GameObject mExpired;
    public UILabel mUpLevel;

    uint m_nTemplateID;
    EItemType m_EType;
    byte m_bSex;
    byte m_Level;
    byte m_bIsUse;
    EquipMent mEQdata = null;
    public void SetItemData(EquipMent data,uint nTemplateID, int nImageID, EItemType EType, byte bSex, byte bLevel, byte bIsUse)
    {
        mEQdata = data;
        // mEQdata is stored before this check, so on an early return the click handlers still see
        // the new data while the display keeps its old state.
        if (null == mICon || null == mTag || null == mExpired || null == mUpLevel || null == mEQdata)
        {
            return;
        }

        // The stored ID comes from the equipment, not from the nTemplateID parameter. It is what
        // GetOnlyID returns and what click requests send.
        m_nTemplateID = mEQdata.GetOnlyID();
        m_bSex = mEQdata.GetSex();
        m_Level = mEQdata.GetNeedLevel();
        m_bIsUse = bIsUse;
        m_EType = EType;
        
        mTag.SetActive(false);
        mExpired.SetActive(false);
        //upgrade
        string szUp = StringManager.Instance().Get(234);
        // String 234 is used as a format string, with the upgrade level as its first argument.
        mUpLevel.text = string.Format(szUp, mEQdata.GetUpLevel());

        string iconName = ItemTemplateMgr.Instance().GetIconImageName( m_nTemplateID );
        string path = "UI/Textures/Icon128/";

        // If no atlas can be built from the texture path, the sprite keeps whatever it showed
        // before.
        UIAtlas altas = Utility.CreateUIAtlasFromTextures(path+iconName);
        if (null != altas)
        {
            mICon.atlas = altas;
            mICon.spriteName = iconName;
            mICon.MakePixelPerfect();
        }
        
        // A disabled item shows only the expired marker; its tag stays hidden from the reset
        // above.
        if (mEQdata.GetISDisabled() == 0)
        {
            if (bIsUse == 1)
            {
                mTag.SetActive(true);
            }
            else
            {
                mTag.SetActive(false);
            }
            
        }
        else
        {
            mExpired.SetActive(true);
        }
    }

    public void SetIsUsing(byte bUse)
    {   
        if (mEQdata == null)
        {
            return;
        }
        // Disabled items ignore use updates, so their tag remains hidden.
        if (mEQdata.GetISDisabled() == 1 )  
        {
            return;
        }
        m_bIsUse = bUse;
        
        if (null != mTag)
        {
            if ( m_bIsUse == 1 )
            {
                mTag.SetActive(true);
            }
            else
            {
                mTag.SetActive(false);
            }
        }
    }
    public uint GetOnlyID()
    {
        return m_nTemplateID;
    }
    public EItemType GetTypeEquip()
    {
        return m_EType;
    }
    void OnClick()
    {
        if (mEQdata == null)
        {
            return;
        }
        if (mEQdata.GetISDisabled() == 1 )  
        {
            
            GameObject obj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
            if (null != obj)
            {
                MessageBoxUI pMsgBoxUI = obj.GetComponent<MessageBoxUI>();
                if (null != pMsgBoxUI)
                {
                    string szText = StringManager.Instance().Get(235);
                    pMsgBoxUI.SetMessageBox(szText);
                    pMsgBoxUI.OnOkPressed += new MessageBoxUI.ButtonEvent(OnOKPressed);
                }
            }
            return;
        }
        Master pMaster = CharacterManager.Instance().GetMaster();
        if (null == pMaster)
        {
            return;
        }
        CharacterData pData = pMaster.GetMasterInfo();
        byte bSex = pMaster.GetSex();
        // A sex of 0 fits either master sex; on any other mismatch the click does nothing.
        if (m_bSex == bSex || m_bSex == 0)
        {
            if (m_bIsUse == 0)
            {
                SocketMessage.SendBegin("login", 20009);
                SocketMessage.SendUint(pData.nAccountID);
                SocketMessage.SendUint(m_nTemplateID);
                SocketMessage.SendEnd();
            }
            else
            {
                SocketMessage.SendBegin("login", 20011);
                SocketMessage.SendUint(pData.nAccountID);
                SocketMessage.SendUint(m_nTemplateID);
                SocketMessage.SendEnd();
            }

        }
    }
    void OnOKPressed()
    {
        Master pMaster = CharacterManager.Instance().GetMaster();
        if (null == pMaster || null == mEQdata)
        {
            return;
        }

        // The shop's model sex is set to the master's before the goods are added and the confirm
        // window is opened.
        ShopManager.Instance().SetCurModelSex(pMaster.GetSex());
        ShopManager.Instance().AddGoods(mEQdata.GetOnlyID());
        
        GameObject go = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Shop/MallComfirmBuy");
        if (null == go)
        {
            return;
        }
        MallComfirmBuyModel model = go.GetComponent<MallComfirmBuyModel>();
        if (null == model)
        {
            return;
        }
        model.InitExpired();
    }
    /// <summary>
    /// The argument is only logged; both markers are hidden whatever its value.
    /// </summary>
    public void UpdateEquipmentIsDisable(byte bISDisabled)
    {
        Debug.Log(string.Format("-----Disable[{0}] cur[{1}]", mEQdata.GetISDisabled(), bISDisabled));
        mExpired.SetActive(false);
        mTag.SetActive(false);
    }
}
