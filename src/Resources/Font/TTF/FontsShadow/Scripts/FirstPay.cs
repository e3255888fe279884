/*
 * Fills a first-recharge reward panel and makes its action button either a claim or a pay
 * shortcut. Start calls InitData, which takes the Master from CharacterManager, checks the wired
 * references, pairs the Master's first-award list one-to-one with three award slots and fills each
 * through InitAward, which gets icon, name and text from GetAwardIcon, GetAwardName and
 * GetAwardDesc by switching on the award type. The button's look follows the Master's recharge
 * total and bFirstRechargeGive, which OnBtnGetClick and OnRmbRechargeChangeEvent read again. The
 * handler on the Master's OnRmbRechargeChange is added last in InitData and removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FirstPay : MonoBehaviour 
{
    public GameObject mBtnClose = null;
    public GameObject mBtnGet = null;
    public UIButton mUIBtnGet = null;
    public UISprite mGetIcon = null;
    /// <summary>
    /// Shown while the Master has no recharge, and hidden once a recharge is seen while the
    /// first-recharge gift is not yet given.
    /// </summary>
    public GameObject mLijiChong = null;
    /// <summary>
    /// The three award slots, filled in this order from the award list; each slot needs children
    /// named Name, Attribute, Icon and TimeTag for InitAward to fill it.
    /// </summary>
    public GameObject AwardItem1 = null;
    public GameObject AwardItem2 = null;
    public GameObject AwardItem3 = null;

    /// <summary>
    /// Set by InitData and used both for the recharge state and as the source of the
    /// OnRmbRechargeChange event; OnDestroy checks it for null because the Master lookup can fail.
    /// </summary>
    private Master mTMaster = null;
    /// <summary>
    /// Slot order matters: entry i of the award list is drawn into mIconList[i].
    /// </summary>
    private List<GameObject> mIconList = new List<GameObject>();

    public void InitData()
    {
        // Fetched before the checks so that a missing Master takes the same failure path as a
        // missing widget.
        mTMaster = CharacterManager.Instance().GetMaster();
        if (null == mBtnClose
            || null == mBtnGet
            || null == mUIBtnGet
            || null == mGetIcon
            || null == AwardItem1
            || null == AwardItem2
            || null == AwardItem3
            || null == mTMaster)
        {
            Debug.LogError(string.Format("FirstPay InitData fail,obj is null"));
            // On a missing piece the panel removes itself before any handler is attached;
            // OnDestroy then removes an event handler that was never added, which C# treats as
            // doing nothing.
            GameObject.Destroy(this.gameObject);
            Utility.ClearMemory();
            return;
        }

        mIconList.Add(AwardItem1);
        mIconList.Add(AwardItem2);
        mIconList.Add(AwardItem3);

        UIEventListener.Get(mBtnClose).onClick += OnBtnCloseClick;
        UIEventListener.Get(mBtnGet).onClick += OnBtnGetClick;


        List<FirstAward> list = mTMaster.GetFirstAwardList();
        // The list must hold exactly as many entries as there are slots, three; with two or four
        // entries the whole panel is destroyed rather than filled in part.
        if (list.Count != mIconList.Count)
        {
            Debug.LogError(string.Format("-----FirstPay InitData fail,awarddata err"));            
            GameObject.Destroy(this.gameObject);
            Utility.ClearMemory();
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            InitAward(list[i], mIconList[i]);
        }

        //充值领取
        if (mTMaster.GetRMBRecharge() > 0)
        {            
            // Recharged and not yet given switches to the claim look; recharged but already given
            // changes nothing here, so the prefab's sprite and mLijiChong state stay; no recharge
            // at all shows the pay look.
            if (mTMaster.bFirstRechargeGive == 0)
            {                
                mGetIcon.spriteName = "lqujiangli";
                mLijiChong.SetActive(false);
            }
        }
        else
        {            
            mGetIcon.spriteName = "JS-annniu";
            mLijiChong.SetActive(true);
        }

        // Added only after every check has passed, so OnRmbRechargeChangeEvent can move the panel
        // to the claim look while it is open.
        mTMaster.OnRmbRechargeChange += OnRmbRechargeChangeEvent;
    }

    /// <summary>
    /// Looks up four named children of the slot; if the award, the slot or any of those components
    /// is missing it logs and leaves that slot as the prefab drew it, without stopping the other
    /// slots.
    /// </summary>
    void InitAward(FirstAward award,GameObject awardIcon)
    {
        if (null == award
            || null == awardIcon)
        {
            Debug.LogError(string.Format("InitAward fail,award or awardIcon null"));
            return;
        }

        UILabel lblName = null;
        UILabel lblDesc = null;
        UISprite imgAwardIcon = null;
        UISprite imgTag = null;

        //Find
        Transform tf = awardIcon.transform.FindChild("Name");
        if(null != tf)
        {
            lblName = tf.GetComponent<UILabel>();
        }
        tf = awardIcon.transform.FindChild("Attribute");
        if(null != tf)
        {
            lblDesc = tf.GetComponent<UILabel>();
        }
        tf = awardIcon.transform.FindChild("Icon");
        if(null != tf)
        {
            imgAwardIcon = tf.GetComponent<UISprite>();
        }
        tf = awardIcon.transform.FindChild("TimeTag");
        if(null != tf)
        {
            imgTag = tf.GetComponent<UISprite>();
        }

        if(null == lblName
            || null == lblDesc
            || null == imgAwardIcon
            || null == imgTag)
        {
            Debug.LogError(string.Format("InitAward fail,obj is null"));
            return;
        }
        // The time tag starts hidden and is shown only for item awards whose cooldown comes to
        // exactly 7 or 30 whole days.
        imgTag.gameObject.SetActive(false);

        //Set
        string strIconImgName = GetAwardIcon(award);
        string iconfile = "UI/Textures/Icon128/";
        // The atlas is built from the path UI/Textures/Icon128/ plus the icon name, and the sprite
        // is then looked up by that same name; if no atlas comes back the slot keeps its prefab
        // icon.
        UIAtlas iconatlas = Utility.CreateUIAtlasFromTextures(iconfile + strIconImgName);
        if (null != iconatlas)
        {
            imgAwardIcon.atlas = iconatlas;
            imgAwardIcon.spriteName = strIconImgName;
        }
        lblDesc.text = GetAwardDesc(award);
        lblName.text = GetAwardName(award);
                
        switch ((FIRSTAWARD)award.mAwardType)
        {
            case FIRSTAWARD.RECHAGE_REWARD_GOLD:
            case FIRSTAWARD.RECHAGE_REWARD_EXP:
            case FIRSTAWARD.RECHAGE_REWARD_RMB:
            case FIRSTAWARD.RECHAGE_REWARD_MYSTICTONE:
            case FIRSTAWARD.CARD_REWARD_CARDDOUBLEGOLD:
            case FIRSTAWARD.CARD_REWARD_CARDDOUBLEEXP:
                imgTag.gameObject.SetActive(false);
                break;
            case FIRSTAWARD.RECHAGE_REWARD_ITEM:
                // mAwardCD is in seconds and integer division yields whole days: 604800 gives 7
                // and 2592000 gives 30; 691199, just under eight days, also gives 7, and any other
                // count such as 10 leaves the tag hidden.
                uint nTimeDay = award.mAwardCD / (3600 * 24);

                if (nTimeDay == 7)
                {
                    imgTag.gameObject.SetActive(true);
                    imgTag.spriteName = "JL-xianshi";
                }
                else if (nTimeDay == 30)
                {
                    imgTag.gameObject.SetActive(true);
                    imgTag.spriteName = "";
                }

                break;
        }
    }

    /// <summary>
    /// Non-item types return the description stored on the award; item types build one line per
    /// positive bonus from the item template; a missing template or an unlisted type yields an
    /// empty string.
    /// </summary>
    string GetAwardDesc(FirstAward award)
    {
        string strDesc = string.Empty;
        if (null == award)
            return string.Empty;

        switch ((FIRSTAWARD)award.mAwardType)
        {
            case FIRSTAWARD.RECHAGE_REWARD_GOLD:
            case FIRSTAWARD.RECHAGE_REWARD_EXP:
            case FIRSTAWARD.RECHAGE_REWARD_RMB:
            case FIRSTAWARD.RECHAGE_REWARD_MYSTICTONE:
            case FIRSTAWARD.CARD_REWARD_CARDDOUBLEGOLD:
            case FIRSTAWARD.CARD_REWARD_CARDDOUBLEEXP:
                strDesc = award.mAwardDesc;
                break;
            case FIRSTAWARD.RECHAGE_REWARD_ITEM:
                ItemTemplate itemData = ItemTemplateMgr.Instance().GetItemData(award.mAwardID);
                if (null != itemData)
                {
                    int nGold = itemData.GetAddGold();
                    int nExp = itemData.GetAddExp();
                    int nSpeed = itemData.GetAddSpeed();
                    int nCombo = itemData.GetAddCombo();
                    int nSoul = itemData.GetAddSoul();

                    // Localized templates, one per bonus in the same order as the bonus values
                    // above; each is formatted with the scaled value as {0}.
                    string strText1 = StringManager.Instance().Get((ulong)39);
                    string strText2 = StringManager.Instance().Get((ulong)40);
                    string strText3 = StringManager.Instance().Get((ulong)41);
                    string strText4 = StringManager.Instance().Get((ulong)42);
                    string strText5 = StringManager.Instance().Get((ulong)43);


                    string strDesc1 = string.Empty;
                    if (nGold > 0)
                    {
                        // Bonuses are stored in hundredths and shown with one decimal: 250 becomes
                        // 2.5 and prints as 2.5, 1234 becomes 12.34 and prints as 12.3.
                        float fValue = nGold * 1.0f / 100.0f;
                        string strValue = string.Format("{0:0.0}", fValue);
                        strDesc1 = strDesc1 + string.Format(strText1, strValue) + ":";
                    }

                    if (nExp > 0)
                    {
                        float fValue = nExp * 1.0f / 100.0f;
                        string strValue = string.Format("{0:0.0}", fValue);
                        strDesc1 = strDesc1 + string.Format(strText2, strValue) + ":";
                    }

                    if (nSpeed > 0)
                    {
                        float fValue = nSpeed * 1.0f / 100.0f;
                        string strValue = string.Format("{0:0.0}", fValue);
                        strDesc1 = strDesc1 + string.Format(strText3, strValue) + ":";
                    }

                    if (nCombo > 0)
                    {
                        float fValue = nCombo * 1.0f / 100.0f;
                        string strValue = string.Format("{0:0.0}", fValue);
                        strDesc1 = strDesc1 + string.Format(strText4, strValue) + ":";
                    }

                    if (nSoul > 0)
                    {
                        float fValue = nSoul * 1.0f / 100.0f;
                        string strValue = string.Format("{0:0.0}", fValue);
                        strDesc1 = strDesc1 + string.Format(strText5, strValue) + ":";
                    }

                    // Every bonus piece ends in ':', so splitting on ':' and appending a newline
                    // to each piece puts one bonus per line; the trailing ':' leaves an empty last
                    // piece, so gold A and exp B join as A\nB\n\n, and no positive bonus at all
                    // gives a single \n.
                    string[] astrDesc = strDesc1.Split(':');
                    for (int i = 0; i < astrDesc.Length; i++)
                    {
                        strDesc = strDesc + astrDesc[i] + "\n";
                    }
                }

                break;
        }

        return strDesc;
    }

    /// <summary>
    /// GOLD, EXP, RMB and MYSTICTONE types format a localized template with mAwardID as {0}; card
    /// and item types take the item template's name for mAwardID; a missing template or an unlisted
    /// type returns an empty string.
    /// </summary>
    string GetAwardName(FirstAward award)
    {
        string strName = string.Empty;
        if (null == award)
            return strName;

        switch ((FIRSTAWARD)award.mAwardType)
        {
            case FIRSTAWARD.RECHAGE_REWARD_GOLD:
                strName = StringManager.Instance().Get((ulong)193);
                strName = string.Format(strName, award.mAwardID);
                break;
            case FIRSTAWARD.RECHAGE_REWARD_EXP:
                strName = StringManager.Instance().Get((ulong)194);
                strName = string.Format(strName, award.mAwardID);
                break;
            case FIRSTAWARD.RECHAGE_REWARD_RMB:
                strName = StringManager.Instance().Get((ulong)195);
                strName = string.Format(strName, award.mAwardID);
                break;
            case FIRSTAWARD.RECHAGE_REWARD_MYSTICTONE:
                strName = StringManager.Instance().Get((ulong)196);
                strName = string.Format(strName, award.mAwardID);
                break;
            case FIRSTAWARD.CARD_REWARD_CARDDOUBLEGOLD:
            case FIRSTAWARD.CARD_REWARD_CARDDOUBLEEXP:
            case FIRSTAWARD.RECHAGE_REWARD_ITEM:
                {
                    ItemTemplate itemData = ItemTemplateMgr.Instance().GetItemData(award.mAwardID);
                    if (null != itemData)
                    {
                        strName = itemData.GetItemName();
                    }
                }
                break;
        }

        return strName;
    }

    /// <summary>
    /// Non-item types map to fixed sprite names and only item awards ask ItemTemplateMgr; an
    /// unlisted type gives an empty name, which InitAward still passes to the atlas loader.
    /// </summary>
    string GetAwardIcon(FirstAward award)
    {
        string strIconImgName = string.Empty;
        if (null == award)
            return string.Empty;

        switch ((FIRSTAWARD)award.mAwardType)
        {
            case FIRSTAWARD.RECHAGE_REWARD_GOLD:
                strIconImgName = "jbi";
                break;
            case FIRSTAWARD.RECHAGE_REWARD_EXP:
                strIconImgName = "jyantubiao";
                break;
            case FIRSTAWARD.RECHAGE_REWARD_RMB:
                strIconImgName = "zhuanshi";
                break;
            case FIRSTAWARD.RECHAGE_REWARD_MYSTICTONE:
                strIconImgName = "shenmishi";
                break;
            case FIRSTAWARD.CARD_REWARD_CARDDOUBLEGOLD:
                strIconImgName = "jinbika";
                break;
            case FIRSTAWARD.CARD_REWARD_CARDDOUBLEEXP:
                strIconImgName = "jinyanka";
                break;
            case FIRSTAWARD.RECHAGE_REWARD_ITEM:
                strIconImgName = ItemTemplateMgr.Instance().GetIconImageName(award.mAwardID);
                break;
        }

        return strIconImgName;
    }
    
    /// <summary>
    /// Destroying the panel triggers OnDestroy, which drops the Master event handler.
    /// </summary>
    void OnBtnCloseClick(GameObject obj)
    {
        GameObject.Destroy(this.gameObject);
        Utility.ClearMemory();
    }

    /// <summary>
    /// Follows the same two Master values as InitData: recharged and not yet given sends the claim
    /// and closes the panel, recharged and already given does nothing, and no recharge opens the
    /// pay UI.
    /// </summary>
    void OnBtnGetClick(GameObject obj)
    {
        if (null == mTMaster)
        {
            return;
        }
        
        if (mTMaster.GetRMBRecharge() > 0)
        {            
            if (mTMaster.bFirstRechargeGive == 0)
            {               
                // The request is written as begin, account ID, end; the panel closes right after
                // sending, without waiting for a reply.
                SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_FRIST_RECHAGE_REWARD_REQUEST);
                SocketMessage.SendUint(mTMaster.GetAccountID());
                SocketMessage.SendEnd();

                GameObject.Destroy(this.gameObject);
                Utility.ClearMemory();
                Debug.Log(string.Format("-----CS_FRIST_RECHAGE_REWARD_REQUEST[{0}]", mTMaster.GetAccountID()));
            }            
        }
        else
        {            
            PayMgr.Instance().OpenPayUI();
        }
    }


    /// <summary>
    /// Receives the new recharge total from the Master; it only ever moves the panel to the claim
    /// look, so a value of 0 or an already given gift leaves the panel unchanged.
    /// </summary>
    void OnRmbRechargeChangeEvent(uint nValue)
    {
        if (null == mTMaster || null == mGetIcon)
        {            
            return;
        }

        if (nValue > 0)
        {            
            if (mTMaster.bFirstRechargeGive == 0)
            {                
                mGetIcon.spriteName = "lqujiangli";
                mLijiChong.SetActive(false);
            }            

        }        
    }

	// Use this for initialization
	void Start () 
    {
        // InitData runs once, on the first frame this component is enabled.
        InitData();        
	}

    /// <summary>
    /// Removes the handler so the Master no longer calls into this destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        if (null != mTMaster)
        {
            mTMaster.OnRmbRechargeChange -= OnRmbRechargeChangeEvent;
        }
    }
}
