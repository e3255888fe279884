/*
 * Shows one piece of equipment in the upgrade list, with an icon, an upgrade-level label and a
 * selection tag. SetData must run first: it fills the widgets, caches EquipmentUpgradeMgr and
 * subscribes to the manager's selection event. A click asks the manager to make this item the
 * current upgrade target. The manager's event then hides the tag on every other subscribed item.
 * OnDestroy removes the subscription.
 */
using UnityEngine;

public class EquipmentUpgradeItem : MonoBehaviour {

    public GameObject mTag;
    public GameObject mExpired;
    public UISprite mIcon;
    public UILabel mUpLevel;

    private EquipMent mEquipmentData;
    private bool bSelected = false;
    private EquipmentUpgradeMgr mEQUpMgr;

    public void SetData(EquipMent data, bool bSelect)
    {
        mEquipmentData = data;
        bSelected = bSelect;
        mEQUpMgr = EquipmentUpgradeMgr.Instance();
        // If any widget or the data is missing, the method logs and returns before subscribing, so
        // that item never reacts to selection changes.
        if (mTag == null || mExpired == null || mIcon == null || mEquipmentData == null || mUpLevel == null)
        {
            Debug.LogError(string.Format("-----EquipmentUpgradeItem SetData fail, data is null"));
            return;
        }

        mExpired.SetActive(false);
        SetUpgradeLevel(mEquipmentData.GetUpLevel());
        // The atlas is built from a texture under UI/Textures/Icon128/ named after the item's
        // icon; if none can be made, the icon keeps its previous sprite.
        string IconName = ItemTemplateMgr.Instance().GetIconImageName(data.GetOnlyID());
        string IconPath = "UI/Textures/Icon128/";
        UIAtlas uiatlas = Utility.CreateUIAtlasFromTextures(IconPath + IconName);
        if (uiatlas != null)
        {
            mIcon.atlas = uiatlas;
            mIcon.spriteName = IconName;
            mIcon.MakePixelPerfect();
        }

        mTag.SetActive(bSelected);

        mEQUpMgr.OnUpgradeEquipmentSelectEvent += OnUpgradeEquipmentSelectEvent;
    }

    void OnClick()
    {
        if (mEquipmentData == null)
        {
            return;
        }

        bool bSelect = mEQUpMgr.CanSelectedTheEquipment(mEquipmentData.GetOnlyID());
        if (bSelect)
        {
            mEQUpMgr.SetUpgradeEquipment(mEquipmentData.GetOnlyID());
        }
        mTag.SetActive(true);
    }


    void OnUpgradeEquipmentSelectEvent(uint nEquipmentID)
    {
        if (mEquipmentData == null)
        {
            return;
        }

        // The newly selected item keeps its tag; every other item hides its own.
        if (nEquipmentID == mEquipmentData.GetOnlyID())
        {
            return;
        }

        mTag.SetActive(false);
    }


    /// <summary>
    /// Ignores other equipment IDs, so one level change can be sent to all items and only the
    /// matching one updates.
    /// </summary>
    public void UpdageUpgradeLevel(uint nEquipmentID, byte bLevel)
    {
        if (mEquipmentData == null)
        {
            return;
        }

        if (nEquipmentID != mEquipmentData.GetOnlyID())
        {
            return;
        }

        SetUpgradeLevel(bLevel);
    }

    private void SetUpgradeLevel(byte level)
    {
        if (mUpLevel == null)
        {
            return;
        }
        // String 234 is used as a format whose first placeholder receives the level.
        string strLv = StringManager.Instance().Get(234);
        mUpLevel.text = string.Format(strLv, level);
    }

    void OnDestroy()
    {
        if (mEQUpMgr != null)
        { 
            mEQUpMgr.OnUpgradeEquipmentSelectEvent -= OnUpgradeEquipmentSelectEvent;       
        }
    }
    
}
