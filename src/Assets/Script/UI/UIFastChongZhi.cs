/*
 * Shows a popup that offers one quick upgrade or purchase and sends the matching request when OK
 * is pressed. Start picks the kind of offer, and SetYindao asks FastShopping for a random target
 * in the master's game mode and stores it. The matching Init method then fills the shared icon,
 * name, description, title and cost widgets. OnYindaoPay later reads the stored kind and target to
 * send a request or open a confirmation box. Results come back through master and skill manager
 * events, which are subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Popup component; all widget fields are scene references, and only one offer kind is shown for
/// the popup's whole life.
/// </summary>
public class RoomFCMG : MonoBehaviour 
{
 
	/// <summary>
	/// Supplies the random offer kind and, for that kind, the random target shown.
	/// </summary>
	public FastShopping mFastShop;
    public GameObject mBtnClose;

	/// <summary>
	/// Root of the offer panel; it is hidden when the buy or equipment target cannot be resolved.
	/// </summary>
	public GameObject mYinDao;

	public UILabel mDesc;
	public UISprite mIcon;

	public GameObject mBtnOK;
	/// <summary>
	/// Disabled while a request is pending or when no further level exists; the failure handlers
	/// and UpEQSuccessDesc re-enable it.
	/// </summary>
	public UIButton	mUIBtn;

	/// <summary>
	/// mRmb/mGold show a single currency cost, while mRmb1/mGold1 are the pair shown together when
	/// a cost needs both currencies.
	/// </summary>
	public GameObject mRmb;
	public UILabel mRmbTx;

	public GameObject mRmb1;
	public UILabel mRmbTx1;
	
	public GameObject mGold;
	public UILabel mGoldTx;
	
	public GameObject mGold1;
	public UILabel mGoldTx1;

	public UILabel mUPLvDesc;
    public UILabel mTitle;
    public UILabel mName;
	public UILabel mName2;

	public GameObject mSuccess;
	public UILabel mSuccessLB;

	/// <summary>
	/// Replayed by both success coroutines to animate the mSuccess banner.
	/// </summary>
	public TweenPosition mTweenPos;
	public TweenAlpha mTweenAL;

    /// <summary>
    /// Offer kind chosen in Start; FCMGTYPE_MAX means nothing is offered.
    /// </summary>
    private FCMGTYPE mCurYinDaoType;
    
    private ShopItem mShopItem;
    
    private EquipMent nUpLvEquipment;
	private EquipmentUpgradeMgr mEQUpMgr;
	/// <summary>
	/// Target level sent with the equipment upgrade request.
	/// </summary>
	private byte mUpLv;
    /// <summary>
    /// 0 when the upgrade goes straight to the master's allowed maximum, 1 when it spans a range up
    /// to the next multiple of ten.
    /// </summary>
    private byte bUpgradeType;
    
    private SkillConfig mUpSkill;
    private SkillManager mSkillMgr;
    
    private SkillConfig mUpFuWen;
    
    /// <summary>
    /// Item id of the DiKang target, passed unchanged to GemItem.CS_MYSTICSTONE1.
    /// </summary>
    private uint nDikangEquipment;
    
    private POINT_BUFF mBuyBuff;
    private Master mTMaster;
    private GameMode mCurMode;

    /// <summary>
    /// Dispatches on the offer kind, fetching a random target for mCurMode into the field
    /// OnYindaoPay reads, then filling the widgets; an unknown kind fills nothing.
    /// </summary>
    public void SetYindao(FCMGTYPE type)
	{
        ((GameObject)(mName2.gameObject)).SetActive(false);

        switch(type)
        {
            case FCMGTYPE.FCMGTYPE_BUY:
           
            {
                mShopItem = mFastShop.RandomFCMGTYPE_BUY(mCurMode);
                InitYidaoBuyEquipment(mShopItem);
                
            }
            break;
            case FCMGTYPE.FCMGTYPE_UPLV:
            
            {
			    nUpLvEquipment = mFastShop.RandomFCMGTYPE_UPLV(mCurMode);

                InitYidaoUpLvEquipment(nUpLvEquipment);    
            }
            
            break;
            case FCMGTYPE.FCMGTYPE_UPSKILL:
                
            {
                
                mUpSkill = mFastShop.RandomFCMGTYPE_UPSKILL(mCurMode);
                InitYinDaoUpSkill(mUpSkill);    
                
            }
            
            break;
            
            case FCMGTYPE.FCMGTYPE_UPFUWEN:
                 
            {
                mUpFuWen = mFastShop.RandomFCMGTYPE_UPFUWEN(mCurMode);

                InitYinDaoUpFuWen(mUpFuWen);    
                    
            }
            
            break;
            case FCMGTYPE.FCMGTYPE_DIKANG:
                
            {
                
                nDikangEquipment = mFastShop.RandomFCMGTYPE_DIKANG(mCurMode);
                
                InitYinDaoDiKang(nDikangEquipment);    
                    
            }
            
            break;
            
            default:
            break;
        }
     
	}
    
    /// <summary>
    /// Fills the widgets for buying a shop item; a null item or unknown template hides the whole
    /// panel and returns.
    /// </summary>
    private void InitYidaoBuyEquipment(ShopItem data)
    {
         
		if(null == data)
		{
			mYinDao.SetActive(false);
			Debug.LogError(string.Format("-----Buy Equipment data is null---1-"));
			return ;	
        }
        
        mRmb.SetActive(true);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);
        
        mUPLvDesc.text = string.Empty;
        mName.text = string.Empty;
        
        ItemTemplate template = ItemTemplateMgr.Instance().GetItemData(data.mItemID);
        if(null == template)
        {
        	mYinDao.SetActive(false);
            Debug.LogError(string.Format("-----Buy Equipment data is null---2-"));
			return ;	
        }
        
        mUPLvDesc.text = StringManager.Instance().Get(267);
        mName.text = template.GetItemName();
        
        string icon = ItemTemplateMgr.Instance().GetIconImageName(data.mItemID);
        int shopDiscount = ShopManager.Instance().GetShopItemTypeRebate(ShopItemType.SHOP_ITEM_FOREVER);
        int rmb = template.GetBuyDiamond();
        // The displayed price combines the template's diamond price, the shop-wide discount for
        // permanent items and this item's own rebate.
        int nNowRmb = ShopManager.Instance().GetPrice(rmb, shopDiscount, data.mRebeat);
        mRmbTx.text = nNowRmb.ToString();

		UIAtlas atlas = Utility.CreateUIAtlasFromTextures("UI/Textures/Icon128/" + icon);
		if(null != atlas)
		{
			mIcon.atlas = atlas;
			mIcon.spriteName = icon;
		}
        
        mDesc.text = string.Empty;
        // Only wings and weapons get a description; every other item type keeps it empty.
        switch( data.mItemType )
		{
            
            case EItemType.IT_WHOLEDRESS:
            
            break;
            
            case EItemType.IT_CLOTH:
    
            break;	
            
            case EItemType.IT_TROUSERS:
            
            break;
            
            case EItemType.IT_HAIR:
            
            break;
            
            case EItemType.IT_FACE:
            
            break;
            
            case EItemType.IT_WING:
            
            mDesc.text = StringManager.Instance().Get(251);
            break;
            
            case EItemType.IT_WEAPON:
            
            mDesc.text = StringManager.Instance().Get(245);
            break;
            
            default:
            break;
        }
        
        mTitle.text = StringManager.Instance().Get(261);
        
    }

	/// <summary>
	/// A result of 0 shows string 27 and sends OK to gold exchange; any other value shows string 28
	/// and sends OK to the pay screen.
	/// </summary>
	private void OnFastShoppingFail(byte bResult)
	{
		if(0 == bResult)
		{
			 GameObject objBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
            if (null != objBox)
            {
                MessageBoxUI messageBoxComponent = objBox.GetComponent<MessageBoxUI>();
                if (null != messageBoxComponent)
                {
                    messageBoxComponent.SetMessageBox(StringManager.Instance().Get(27));
                    messageBoxComponent.OnOkPressed += new MessageBoxUI.ButtonEvent(OpenGoldUI);
                }
            }
		}
		else
		{
			GameObject objBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
            if (null != objBox)
            {
				MessageBoxUI messageBoxComponent = objBox.GetComponent<MessageBoxUI>();
				if (null != messageBoxComponent)
					{
						messageBoxComponent.SetMessageBox(StringManager.Instance().Get(28));
						messageBoxComponent.OnOkPressed += new MessageBoxUI.ButtonEvent(OpenRmbUI);
					}
			}
		}
		
		// Re-enabled so the player can try again after the failed purchase.
		mUIBtn.isEnabled = true;
	}
	
	private void OpenRmbUI()
	{
		PayMgr.Instance().OpenPayUI();
	}
	
	private void OpenGoldUI()
	{
		PayMgr.Instance().OpenGoldExchangeUI();
	}
 
    /// <summary>
    /// Fills the widgets for upgrading an equipment piece and computes mUpLv and bUpgradeType for
    /// the later request.
    /// </summary>
    private void InitYidaoUpLvEquipment(EquipMent data)
    {
        
        mRmb.SetActive(false);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);
        
        mUPLvDesc.text = string.Empty;
        mDesc.text = string.Empty;
        mName.text = string.Empty;

		// Cost widgets and texts are cleared before this check, so a null target leaves them blank
		// when the panel is hidden.
		if(null == data)
		{
			mYinDao.SetActive(false);
			Debug.LogError(string.Format("-----InitYidaoUpLvEquipment fail ----"));
			return ;	
		}
        ItemTemplate itemTemp = ItemTemplateMgr.Instance().GetItemData(data.GetOnlyID());
        if(null != itemTemp)
        {
            mName.text = itemTemp.GetItemName();
        }
        
        string icon = ItemTemplateMgr.Instance().GetIconImageName(data.GetOnlyID());
        
        
		UIAtlas atlas = Utility.CreateUIAtlasFromTextures("UI/Textures/Icon128/" + icon);
		if(null != atlas)
		{
			mIcon.atlas = atlas;
			mIcon.spriteName = icon;
			mIcon.MakePixelPerfect();
		}
        
        switch( data.GetTypeItem() )
        {
			
            case EItemType.IT_WHOLEDRESS:
            
            break;
            
            case EItemType.IT_CLOTH:
    
            break; 
            
            case EItemType.IT_TROUSERS:
            
            break;
            
            case EItemType.IT_HAIR:
            
            break;
            
            case EItemType.IT_FACE:
            
            break;
            
            case EItemType.IT_WING:
            
            mDesc.text = StringManager.Instance().Get(253);
            break;
            
            case EItemType.IT_WEAPON:

            mDesc.text = StringManager.Instance().Get(254);
            break;
            
            default:
            
            break;
		}

        byte maxLevel = mTMaster.GetEquipmentUpgradeMaxLevel(data.GetItemTpData().GetItemType());
		byte nNowLevel = data.GetUpLevel();
		byte nMustLessLevel = 0;
		byte nFinalLevel = EquipmentUpgradeMgr.Instance().GetEquipmentMaxUpLv();
		EquipmentUpgradeCfg upcfg = null;
		string uplvdesc = StringManager.Instance().Get(266);
		// nNowLevel becomes the first level still to be reached; for a piece at level 12 it is 13.
		nNowLevel++;
		// If the master may raise this item type to at least the next level, the offer goes
		// straight to maxLevel with a single config lookup.
		if(maxLevel >= nNowLevel)
		{
			mUpLv = maxLevel;
            upcfg = mEQUpMgr.GetEquipmentUpgradeCfg((int)data.GetTypeItem(), mUpLv);
            bUpgradeType = (byte)0;
		}
		else
		{
            
			// Otherwise the target is the next multiple of ten above nNowLevel: 13/10 = 1, plus
			// one gives 2, so the target is 20 and the config spans 13..20; 20 itself gives 30.
			int nlevel = nNowLevel/10;
			
			nlevel ++;
			byte bNextLevel = (byte)(nlevel * 10);

			mUPLvDesc.text = string.Format(uplvdesc,bNextLevel);
			upcfg = mEQUpMgr.GetEquipmentUpgradeCfg((int)data.GetTypeItem(), nNowLevel, bNextLevel);
			bUpgradeType = (byte)1;
            
			mUpLv = bNextLevel;
		}
		
		// This overwrites the text set in the range branch, so both branches display mUpLv.
		mUPLvDesc.text = string.Format(uplvdesc,mUpLv);
		
		
		if(null != upcfg)
		{
            // Both costs positive shows the paired widgets, gold alone shows the gold widget, and
            // anything else shows the rmb widget even if its cost is zero; a missing config shows
            // no cost.
            if(upcfg.mGold>0 && upcfg.mRmb > 0)
            {
                mRmb1.SetActive(true);
                mGold1.SetActive(true);
                
                mRmbTx1.text = upcfg.mRmb.ToString();
                mGoldTx1.text = upcfg.mGold.ToString();
            }else if(upcfg.mGold > 0)
            {
                mGold.SetActive(true);
                mGoldTx.text = upcfg.mGold.ToString();
            }else
            {
                mRmb.SetActive(true);
                mRmbTx.text = upcfg.mRmb.ToString();
            }
		}

        mTitle.text = StringManager.Instance().Get(262);
    }
 
	/// <summary>
	/// Ignored unless this popup holds an equipment upgrade target; only the level argument is
	/// used.
	/// </summary>
	private void EquipmentUpgradeSuccessEvent(uint nEquipmentID, byte level)
	{
        if(nUpLvEquipment == null)
        {
            return;
        }
        
		mSuccessLB.text = StringManager.Instance().Get(269);
		StartCoroutine(DelayShowSuccessTipsUplv(level));
	}
	
	/// <summary>
	/// Restarts the banner tweens from their start, holds for 1.5 seconds, hides the banner, then
	/// refreshes the offer for the next step.
	/// </summary>
	IEnumerator DelayShowSuccessTipsUplv(byte level)
    {
   		mSuccess.SetActive(true);
		mTweenPos.Reset();
		mTweenAL.Reset();
		mTweenPos.Play();
		mTweenAL.Play();
		yield return new WaitForSeconds(1.5f);
		mSuccess.SetActive(false);
		UpEQSuccessDesc(level);
        
    }
    
    /// <summary>
    /// Re-prices the equipment offer after a successful upgrade; it reads the level again from
    /// nUpLvEquipment.
    /// </summary>
    void UpEQSuccessDesc(byte level)
    {
        byte maxLevel = mTMaster.GetEquipmentUpgradeMaxLevel(nUpLvEquipment.GetItemTpData().GetItemType());
		byte nNowLevel = nUpLvEquipment.GetUpLevel();
		byte nMustLessLevel = 0;
		byte nFinalLevel = EquipmentUpgradeMgr.Instance().GetEquipmentMaxUpLv();
		
		// Reaching the global maximum upgrade level disables OK and leaves the old widgets as they
		// were.
		if(level == nFinalLevel)
		{
		    mUIBtn.isEnabled = false;
		    return;
		}
		
        mRmb.SetActive(false);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);
        
		string uplvdesc = StringManager.Instance().Get(266);
        
		EquipmentUpgradeCfg upcfg = null;
        
        // After a success the offer always uses the range form: at level 20, nlevel becomes 3 and
        // nNowLevel 21, so the config spans 21..30 and mUpLv is 30.
        int nlevel = nNowLevel/10;
			
		nlevel ++;
        nNowLevel ++;
        
        byte bNextLevel = (byte)(nlevel * 10);
        
        upcfg = mEQUpMgr.GetEquipmentUpgradeCfg((int)nUpLvEquipment.GetTypeItem(), nNowLevel, bNextLevel);
        bUpgradeType = (byte)1;
        
        mUpLv = bNextLevel;
        
     	mUPLvDesc.text = string.Format(uplvdesc,mUpLv);
		
		
		if(null != upcfg)
		{
            if(upcfg.mGold>0 && upcfg.mRmb > 0)
            {
                mRmb1.SetActive(true);
                mGold1.SetActive(true);
                
                mRmbTx1.text = upcfg.mRmb.ToString();
                mGoldTx1.text = upcfg.mGold.ToString();
            }else if(upcfg.mGold > 0)
            {
                mGold.SetActive(true);
                mGoldTx.text = upcfg.mGold.ToString();
            }else
            {
                mRmb.SetActive(true);
                mRmbTx.text = upcfg.mRmb.ToString();
            }
		}
        
        mUIBtn.isEnabled = true;
    }

	/// <summary>
	/// The mapping is the reverse of OnFastShoppingFail: 0 shows string 28 with the pay screen, and
	/// any other value shows string 27 with gold exchange.
	/// </summary>
	private void OnEquipmentUpgradeFail(byte bResult)
	{
		if(bResult == 0)
		{
			 GameObject objBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
            if (null != objBox)
            {
                MessageBoxUI messageBoxComponent = objBox.GetComponent<MessageBoxUI>();
                if (null != messageBoxComponent)
                {
                    messageBoxComponent.SetMessageBox(StringManager.Instance().Get(28));
                    messageBoxComponent.OnOkPressed += new MessageBoxUI.ButtonEvent(OpenRmbUI);
                }
            }
		}
		else
		{
			GameObject objBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
            if (null != objBox)
            {
                MessageBoxUI messageBoxComponent = objBox.GetComponent<MessageBoxUI>();
                if (null != messageBoxComponent)
                {
                    messageBoxComponent.SetMessageBox(StringManager.Instance().Get(27));
                    messageBoxComponent.OnOkPressed += new MessageBoxUI.ButtonEvent(OpenGoldUI);
                }
            }
		}
		
		mUIBtn.isEnabled = true;
	}
	
	/// <summary>
	/// The result byte is not inspected; any dress event shows the string-268 success banner.
	/// </summary>
	void OnMasterDressEvent(byte result)
	{
		mSuccessLB.text = StringManager.Instance().Get(268);
        StartCoroutine("DelayShowSuccessTipsBuy");
	}

	/// <summary>
	/// Started by name, so StopCoroutine with the same string could stop it; it only shows and
	/// hides the banner without refreshing the offer.
	/// </summary>
	IEnumerator DelayShowSuccessTipsBuy()
    {
   		mSuccess.SetActive(true);
		mTweenPos.Reset();
		mTweenAL.Reset();
		mTweenPos.Play();
		mTweenAL.Play();
		yield return new WaitForSeconds(1.5f);
		mSuccess.SetActive(false);
        
    }

    /// <summary>
    /// Fills the widgets for a skill upgrade; a next skill id of 0 means no next level, so OK is
    /// disabled and the widgets keep their earlier content.
    /// </summary>
    private void InitYinDaoUpSkill(SkillConfig data)
    {
	    if(0 == data.cfg_NextSkillID)
	    {
		    mUIBtn.isEnabled = false;
		    return;
	    }
        
        //------------Cost

	    mRmb.SetActive(false);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);

	    // Unlike the equipment path, when both costs are zero no cost widget is shown.
	    if(data.cfg_NeedRMB>0&&data.cfg_NeedGold>0)
        {
            mRmb1.SetActive(true);
            mGold1.SetActive(true);
            
            mRmbTx1.text = string.Format("{0}",data.cfg_NeedRMB);
            mGoldTx1.text = string.Format("{0}",data.cfg_NeedGold);
        }else if(data.cfg_NeedRMB>0)
        {
            mRmb.SetActive(true);
            mRmbTx.text = string.Format("{0}",data.cfg_NeedRMB);
        }else if(data.cfg_NeedGold>0)
        {
            mGold.SetActive(true);
            mGoldTx.text = string.Format("{0}",data.cfg_NeedGold);
        }
        // ----------Cost
	    mUPLvDesc.text = string.Empty;
        mDesc.text = string.Empty;
        mName.text = string.Empty;
        
        // The level shown is the one the upgrade would reach, one above the config's level.
        mUPLvDesc.text = string.Format("LV.{0}",data.cfg_Level+1);
        string Icon = string.Format("skill_{0}",data.cfg_Type);
		UIAtlas atlas = Utility.CreateUIAtlasFromTextures("UI/Textures/Icon128/" + Icon);
		if(null != atlas)
		{
			mIcon.atlas = atlas;
			mIcon.spriteName = Icon;
		}
        mName.text = data.cfg_Name;

        mTitle.text = StringManager.Instance().Get(263);
        mDesc.text = StringManager.Instance().Get(255);
    }
    
    /// <summary>
    /// Types below 100 are treated as skills and all others as the FuWen kind, and the matching
    /// widgets are redrawn from the new config.
    /// </summary>
    private void OnSkillChange(SkillConfig cfg)
    {
        if(cfg.cfg_Type < 100)
        {
            mUpSkill = cfg;
            InitYinDaoUpSkill(cfg);  
        }else
        {
            mUpFuWen = cfg;
            InitYinDaoUpFuWen(cfg);  
        }
    }
    
	/// <summary>
	/// Same cost and level logic as InitYinDaoUpSkill, but with FuWen title, description and icon
	/// strings.
	/// </summary>
	private void InitYinDaoUpFuWen(SkillConfig data)
	{
		if(0 == data.cfg_NextSkillID)
		{
			mUIBtn.isEnabled = false;
			return;
		}
        
        //------------Cost
        
		mRmb.SetActive(false);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);

	    if(data.cfg_NeedRMB>0&&data.cfg_NeedGold>0)
        {
            mRmb1.SetActive(true);
            mGold1.SetActive(true);
            
            mRmbTx1.text = string.Format("{0}",data.cfg_NeedRMB);
            mGoldTx1.text = string.Format("{0}",data.cfg_NeedGold);
        }else if(data.cfg_NeedRMB>0)
        {
            mRmb.SetActive(true);
            mRmbTx.text = string.Format("{0}",data.cfg_NeedRMB);
        }else if(data.cfg_NeedGold>0)
        {
            mGold.SetActive(true);
            mGoldTx.text = string.Format("{0}",data.cfg_NeedGold);
        }
        // ----------Cost
        mUPLvDesc.text = string.Empty;
        mDesc.text = string.Empty;
        mName.text = string.Empty;
        
        mUPLvDesc.text = string.Format("LV.{0}",data.cfg_Level+1);
        
		string Icon = string.Empty;
        
        // Only types 100 to 103 have a fixed sprite name here.
        switch(data.cfg_Type)
        {
            case 100:
            {
                Icon = "FW-lingdong";
            }
            break;
            case 101:
            {
                 Icon = "FW-tanlan";
            }
            break;
            case 102:
            {
                Icon = "FW-zhizhe";
            }
            break;
            case 103:
            {
                Icon = "FW-jiaohua";
            }
            break;
            default:
            break;
        }
        
        mName.text = data.cfg_Name;
        
        UIAtlas atlas = Utility.CreateUIAtlasFromTextures("UI/Textures/Icon128/" + Icon);
		if(null != atlas)
		{
			mIcon.atlas = atlas;
			mIcon.spriteName = Icon;
		}
		
		mDesc.text = StringManager.Instance().Get(256);

        mTitle.text = StringManager.Instance().Get(264);
    }
    
	/// <summary>
	/// Fills the widgets for the DiKang item; no cost widget is shown and mName2 is turned on.
	/// </summary>
	private void InitYinDaoDiKang(uint nEqID)
	{
		mRmb.SetActive(false);
		mRmb1.SetActive(false);
		mGold.SetActive(false);
		mGold1.SetActive(false);
        ((GameObject)(mName2.gameObject)).SetActive(true);
        
        mUPLvDesc.text = string.Empty;
        mName.text = string.Empty;
        
        ItemTemplate itemTemp = ItemTemplateMgr.Instance().GetItemData(nEqID);
        // An unknown item logs and returns with the panel still visible and the name cleared,
        // unlike the buy path, which hides the panel.
        if(null == itemTemp)
        {
            Debug.LogError("buffer null ID[" + nEqID + "]");
            return ;
        }
        mName.text = itemTemp.GetItemName();
        
        string strIcon = "item_" + itemTemp.GetImageID();
        string strIconPath = "UI/Textures/Icon128/";
        UIAtlas atlas = Utility.CreateUIAtlasFromTextures(strIconPath + strIcon);
        if(null != atlas)
        {
            mIcon.atlas = atlas;
            mIcon.spriteName = strIcon;
        }

        mDesc.text = StringManager.Instance().Get((257));

        mTitle.text = StringManager.Instance().Get(265);
    }
	
	/// <summary>
	/// Opens the skill message box prefab and passes it the config; that box, not this class,
	/// handles the confirmation.
	/// </summary>
	void OpenSkillMessageBox(SkillConfig config, SkillMessageType type)
	{
        GameObject objBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Skill/MessageBoxSkillUI");
        if (null != objBox)
        {
			SkillUIMessageBox messageBoxComponent = objBox.GetComponent<SkillUIMessageBox>();
            if(null != messageBoxComponent)
            {
				messageBoxComponent.OnInitSkillData(config, type);
            }
        }
	}
	
	/// <summary>
	/// Same prefab as OpenSkillMessageBox, but initialised with both the current and the next FuWen
	/// config.
	/// </summary>
	void OpenFuwenMessageBox(SkillConfig config, SkillConfig configNext, SkillMessageType type)
	{
        GameObject objBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Skill/MessageBoxSkillUI");
        if (null != objBox)
        {
			SkillUIMessageBox messageBoxComponent = objBox.GetComponent<SkillUIMessageBox>();
            if(null != messageBoxComponent)
            {
				messageBoxComponent.OnInitFuwenData(config, configNext, type);
            }
        }
	}
	
	
    /// <summary>
    /// OK handler: it acts on the kind chosen in Start, using the target and upgrade values stored
    /// by the Init methods.
    /// </summary>
    void OnYindaoPay(GameObject obj)
	{
        switch(mCurYinDaoType)
        {
            case FCMGTYPE.FCMGTYPE_BUY:
                if(mShopItem != null)
                {
                    // The request goes out only if a shop item was found, but OK is disabled
                    // either way.
                    ShopManager.Instance().CS_SIMPLE_BUY(mTMaster.GetAccountID(),mShopItem.mItemID,2);
                }
                mUIBtn.isEnabled = false;
                break;
			
			case FCMGTYPE.FCMGTYPE_UPLV:
                // Sends the target level and mode computed by InitYidaoUpLvEquipment or
                // UpEQSuccessDesc; the result arrives through the master's success or failure
                // event.
                mEQUpMgr.CS_ITEM_UPGRADE(mTMaster.GetAccountID(), nUpLvEquipment.GetOnlyID(), mUpLv, bUpgradeType);
                mUIBtn.isEnabled = false;
            break;
            
			case FCMGTYPE.FCMGTYPE_UPSKILL:
                
                // The skill kinds send no request from here and leave OK enabled, because the
                // opened box handles the confirmation.
                OpenSkillMessageBox(mUpSkill, SkillMessageType.UpdateTip);
                
            break;
            
			case FCMGTYPE.FCMGTYPE_UPFUWEN:
            {
                Dictionary<ushort, SkillConfig> dict = SkillManager.Instance().Get();
                
                // The next FuWen config is looked up in the skill manager's table; if it is
                // missing, pressing OK does nothing.
                if(dict.ContainsKey(mUpFuWen.cfg_NextSkillID))
                {
                    OpenFuwenMessageBox(mUpFuWen, dict[mUpFuWen.cfg_NextSkillID], SkillMessageType.UpdateFuwenTip);
                }
            }
            
            break;
			
			case FCMGTYPE.FCMGTYPE_DIKANG:
				// The success banner with string 275 is started right after the request, without
				// waiting for a reply.
				GemItem.CS_MYSTICSTONE1(mTMaster.GetAccountID(), nDikangEquipment);
                mUIBtn.isEnabled = false;
                
				mSuccessLB.text = StringManager.Instance().Get(275);
				StartCoroutine("DelayShowSuccessTipsBuy");
                break;
                
            default:
            break;
        }
    }

    /// <summary>
    /// Destroys the popup at once with asset destruction allowed, which triggers OnDestroy's
    /// unsubscribing, then asks Utility to clear memory.
    /// </summary>
    void OnBtnClose(GameObject obj)
    {
        DestroyImmediate(gameObject, true);

        Utility.ClearMemory();
    }
    
	/// <summary>
	/// SetYindao runs before the null check on mTMaster, and the equipment path dereferences
	/// mTMaster, so a master must exist when the popup starts.
	/// </summary>
	void Start ()
    {
        mTMaster = CharacterManager.Instance().GetMaster();
        mEQUpMgr = EquipmentUpgradeMgr.Instance();
		mSkillMgr = SkillManager.Instance();
		
		mCurMode = (GameMode)mTMaster.nGameMode;
		
        // The offer kind is always drawn for GAME_MODE_ITEM_MULTI, while the target inside
        // SetYindao uses the master's own mode.
        mCurYinDaoType = mFastShop.RandomFCMGTYPEByGameModel(GameMode.GAME_MODE_ITEM_MULTI);

		if(FCMGTYPE.FCMGTYPE_MAX != mCurYinDaoType)
		{
			mYinDao.SetActive(true);
			SetYindao(mCurYinDaoType);
		}
		else
		{
			// With nothing to offer, the popup destroys itself before subscribing to anything;
			// OnDestroy's removals of unsubscribed handlers then change nothing.
			mYinDao.SetActive(false);
			DestroyImmediate(gameObject, true);
			return;
		}
		
        if(null!=mTMaster)
        {
            mTMaster.EquipmentUpgradeSuccessEvent += EquipmentUpgradeSuccessEvent;
            mTMaster.OnMasterDressEvent += OnMasterDressEvent;
            mTMaster.OnEquipmentUpgradeFail += OnEquipmentUpgradeFail;
            mTMaster.OnFastShoppingFail += OnFastShoppingFail;
        }
        
        if(null != mSkillMgr)
        {
            mSkillMgr.OnSkillChange += OnSkillChange;
        } 
        
        UIEventListener.Get(mBtnClose).onClick += OnBtnClose;
        UIEventListener.Get(mBtnOK).onClick += OnYindaoPay;
        

        // The success banner starts hidden and appears only while a success coroutine runs.
        mSuccess.SetActive(false);

        
    }

	void Update ()
	{
	
	}
    
    /// <summary>
    /// Removes every handler added in Start so the master and skill manager stop calling this
    /// destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if(null!=mTMaster)
        {
            mTMaster.EquipmentUpgradeSuccessEvent -= EquipmentUpgradeSuccessEvent;
            mTMaster.OnMasterDressEvent -= OnMasterDressEvent;
			mTMaster.OnEquipmentUpgradeFail -= OnEquipmentUpgradeFail;
			mTMaster.OnFastShoppingFail -= OnFastShoppingFail;
           
        }
        
        if(null != mSkillMgr)
        {
            mSkillMgr.OnSkillChange -= OnSkillChange;
        } 
        
    }
}
