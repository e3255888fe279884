/*
 * Drives the end-of-round result screen for GameMode.GAME_MODE_SPEED_ONE and the purchase or
 * upgrade offer shown beside it. OnInitGameResult is the entry point. OnInitUI looks up every
 * widget under s_strRes and stops if any is missing. SetPlayerScore then fills the score, gold and
 * level labels and starts the rolling-digit coroutine, and mFCMG picks an FCMGTYPE that SetYindao
 * turns into a filled Yindao panel. SetYindao also subscribes to Master and SkillManager events:
 * the Yindao button sends a request, and those events show a success tip, refresh the offer, or
 * open a message box and re-enable the button. OnDestroy removes the subscriptions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameStatisticsSingleUI : MonoBehaviour
{
    /// <summary>
    /// Chooses which offer type, and which item, equipment or skill, the Yindao panel shows. When
    /// it is null, OnInitGameResult skips the offer and the panel stays hidden.
    /// </summary>
    public FastShopping mFCMG;

    private UILabel m_Score = null;
    private UILabel m_GoldGetNum = null;
    private UILabel m_GoldExtra = null;
    private UILabel m_BestScore = null;
    private UILabel m_LevelAddtion = null;
    private GameObject m_BestScoreMark = null;
    private GameObject m_Exit = null;
    private GameObject m_PlayAgain = null;
    private GameObject m_WechatShare = null;
    private GameObject mCard = null;
    private UIButton m_ExitBtn = null;
    private UIButton m_PlayAgainBtn = null;
    private GameObject m_GuideTip = null;

    /// <summary>
    /// Path prefix under this object's transform for every widget OnInitUI looks up; the score
    /// labels and the Yindao panel all sit beneath it.
    /// </summary>
    string s_strRes = "Camera/Anchor/AwardPanel/";
    /// <summary>
    /// Prefab used for most message boxes here; openMessageBoxGold uses the one in
    /// s_strUIMessagePrefabs1 instead.
    /// </summary>
    string s_strUIMessagePrefabs = "UI/Prefabs/MessageBoxUI2";
    string s_strUIMessagePrefabs1 = "UI/Prefabs/MessageBoxUI1";

    /// <summary>
    /// Per-digit state for DelayShowScore, both sized to the decimal digit count of the score.
    /// nMinScore holds each digit's running counter, starting at 0, and nMaxScore holds the digit
    /// it must land on.
    /// </summary>
    private int[] nMinScore;
    private int[] nMaxScore;

    /// <summary>
    /// Yindao panel widgets, filled by OnInitUI. mRmb and mGold show a single price, and mRmb1 and
    /// mGold1 show the pair used when a cost needs both currencies. Each Init method that builds an
    /// offer sets all four before showing the right ones.
    /// </summary>
    GameObject mYinDao = null;
    UILabel mDesc= null;
    UISprite mIcon = null;
    GameObject mBtnOK = null;
    UIButton mUIBtn = null;
    GameObject mRmb = null;
    UILabel mRmbTx = null;

    GameObject mRmb1 = null;
    UILabel mRmbTx1 = null;
    GameObject mGold = null;
    UILabel mGoldTx = null;
    GameObject mGold1 = null;
    UILabel mGoldTx1 = null;

    /// <summary>
    /// mSuccess, mSuccessLB and both tweens come from one Success object; the success coroutines
    /// replay the tweens for each tip.
    /// </summary>
    UILabel mUPLvDesc = null;
    UILabel mName = null;
    GameObject mSuccess = null;
    UILabel mSuccessLB = null;
    TweenPosition mTweenPos = null;
    TweenAlpha mTweenAL = null;
    /// <summary>
    /// Offer type picked in OnInitGameResult; OnYindaoPay switches on it to decide which request
    /// the Yindao button sends.
    /// </summary>
    FCMGTYPE mCurYinDaoType;

    ShopItem mShopItem = null;
    EquipMent nUpLvEquipment = null;
    EquipmentUpgradeMgr mEQUpMgr = null;
    /// <summary>
    /// Target level and mode sent with CS_ITEM_UPGRADE. bUpgradeType is 0 when upgrading straight
    /// to the master's level cap for the item type, and 1 when upgrading across a range that ends
    /// on a multiple of ten.
    /// </summary>
    byte mUpLv;
    byte bUpgradeType;
    SkillConfig mUpSkill;
    SkillManager mSkillMgr;
    SkillConfig mUpFuWen;
    uint nDikangEquipment;
    POINT_BUFF mBuyBuff;
    /// <summary>
    /// Set in SetYindao and stays null when no offer was chosen, which OnDestroy checks before
    /// unsubscribing.
    /// </summary>
    Master mTMaster = null;

    /// <summary>
    /// Needs OnInitUI to have run first, because the Init methods write to the panel widgets. Only
    /// the field matching the chosen type is filled, so nUpLvEquipment stays null unless the type
    /// is FCMGTYPE_UPLV; EquipmentUpgradeSuccessEvent relies on that to ignore upgrades made for
    /// other offers.
    /// </summary>
    public void SetYindao(FCMGTYPE type)
    {
        mTMaster = CharacterManager.Instance().GetMaster();
        mTMaster.OnEquipmentUpgradeFail += OnEquipmentUpgradeFail;
        mTMaster.OnFastShoppingFail += OnFastShoppingFail;
        mTMaster.EquipmentUpgradeSuccessEvent += EquipmentUpgradeSuccessEvent;
        mTMaster.OnMasterDressEvent += OnMasterDressEvent;

        mEQUpMgr = EquipmentUpgradeMgr.Instance();
        mSkillMgr = SkillManager.Instance();
        mSkillMgr.OnSkillChange += OnSkillChange;

        switch (type)
        {
            case FCMGTYPE.FCMGTYPE_BUY:
                mShopItem = mFCMG.RandomFCMGTYPE_BUY(GameMode.GAME_MODE_SPEED_ONE);
                InitYidaoBuyEquipment(mShopItem);
                break;
            case FCMGTYPE.FCMGTYPE_UPLV:
                nUpLvEquipment = mFCMG.RandomFCMGTYPE_UPLV(GameMode.GAME_MODE_SPEED_ONE);
                InitYidaoUpLvEquipment(nUpLvEquipment);
                break;
            case FCMGTYPE.FCMGTYPE_UPSKILL:
                mUpSkill = mFCMG.RandomFCMGTYPE_UPSKILL(GameMode.GAME_MODE_SPEED_ONE);
                InitYinDaoUpSkill(mUpSkill);
                break;
            case FCMGTYPE.FCMGTYPE_UPFUWEN:
                mUpFuWen = mFCMG.RandomFCMGTYPE_UPFUWEN(GameMode.GAME_MODE_SPEED_ONE);
                InitYinDaoUpFuWen(mUpFuWen);
                break;
            // No offer is built for this type: the panel is hidden and OnYindaoPay does nothing
            // for it.
            case FCMGTYPE.FCMGTYPE_DIKANG:
                mYinDao.SetActive(false);
                break;
        }

    }

    /// <summary>
    /// Fills the panel for buying one shop item. A null item or a missing template hides the whole
    /// panel. The price comes from ShopManager.GetPrice, using the template's diamond price, the
    /// rebate for SHOP_ITEM_FOREVER and the item's own mRebeat, and only the single RMB widget is
    /// used.
    /// </summary>
    void InitYidaoBuyEquipment(ShopItem data)
    {   
        if (data == null)
        {
            mYinDao.SetActive(false);
            Debug.LogError(string.Format("-----Buy Equipment data is null---1-"));
            return;
        }
        mRmb.SetActive(true);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);
        mUPLvDesc.text = string.Empty;

        ItemTemplate tp = ItemTemplateMgr.Instance().GetItemData(data.mItemID);
        if (tp == null)
        {
            mYinDao.SetActive(false);
            Debug.LogError(string.Format("-----Buy Equipment data is null---2-"));
            return;
        }
        mName.text = string.Empty;
        mName.text = tp.GetItemName();
        mUPLvDesc.text = StringManager.Instance().Get(267);
        string imgname = ItemTemplateMgr.Instance().GetIconImageName(data.mItemID);

        int nDiscount = ShopManager.Instance().GetShopItemTypeRebate(ShopItemType.SHOP_ITEM_FOREVER);

        int nPrice = tp.GetBuyDiamond();
        int nreal = ShopManager.Instance().GetPrice(nPrice, nDiscount, data.mRebeat);
        mRmbTx.text = nreal.ToString();

        // The atlas is built from the texture named like the icon; if that fails, mIcon keeps
        // whatever sprite it showed before.
        UIAtlas ui = Utility.CreateUIAtlasFromTextures("UI/Textures/Icon128/" + imgname);
        if (ui != null)
        {
            mIcon.atlas = ui;
            mIcon.spriteName = imgname;
        }
        mDesc.text = string.Empty;
        // Trousers, hair and any type not listed leave the description empty.
        switch (data.mItemType)
        {
            case EItemType.IT_WHOLEDRESS:
                mDesc.text = StringManager.Instance().Get(243);
                break;
            case EItemType.IT_CLOTH:
                mDesc.text = StringManager.Instance().Get(243);
                break;
            case EItemType.IT_TROUSERS:
                break;
            case EItemType.IT_HAIR:
                break;
            case EItemType.IT_FACE:
                mDesc.text = StringManager.Instance().Get(244);
                break;
            case EItemType.IT_WING:
                mDesc.text = StringManager.Instance().Get(251);
                break;
            case EItemType.IT_WEAPON:
                mDesc.text = StringManager.Instance().Get(245);
                break;
        }
    }

    /// <summary>
    /// Handles a failed buy request. A result of 0 shows text 27, whose OK opens the gold exchange
    /// screen. Any other result shows text 28, whose OK opens the pay screen.
    /// OnEquipmentUpgradeFail maps the two results the other way round.
    /// </summary>
    private void OnFastShoppingFail(byte bResult)
    {
        if (bResult == 0)
        {
            GameObject pMsgbox = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs);
            if (pMsgbox != null)
            {
                MessageBoxUI msgbox = pMsgbox.GetComponent<MessageBoxUI>();
                if (msgbox != null)
                {
                    msgbox.SetMessageBox(StringManager.Instance().Get(27));
                    msgbox.OnOkPressed += OpenGoldUI;
                }
            }
        }
        else
        {
            GameObject pMsgbox = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs);
            if (pMsgbox != null)
            {
                MessageBoxUI msgbox = pMsgbox.GetComponent<MessageBoxUI>();
                if (msgbox != null)
                {
                    msgbox.SetMessageBox(StringManager.Instance().Get(28));
                    msgbox.OnOkPressed += OpenRmbUI;
                }
            }
        }

        // Re-enables the Yindao button that OnYindaoPay disabled, even when no message box could
        // be created.
        mUIBtn.isEnabled = true;
    }

    void OpenRmbUI()
    {
        PayMgr.Instance().OpenPayUI();
    }

    void OpenGoldUI()
    {
        PayMgr.Instance().OpenGoldExchangeUI();
    }

    /// <summary>
    /// Fills the panel for upgrading one equipped item: it picks a target level, looks up the cost
    /// for it and shows that cost in gold, RMB or both. Unlike the buy path, a missing template
    /// only leaves the name empty.
    /// </summary>
    void InitYidaoUpLvEquipment(EquipMent data)
    {
        mRmb.SetActive(false);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);
        mUPLvDesc.text = string.Empty;
        mDesc.text = string.Empty;
        if (data == null)
        {
            mYinDao.SetActive(false);
            Debug.LogError(string.Format("-----InitYidaoUpLvEquipment fail ----"));
            return;
        }
        mName.text = string.Empty;
        ItemTemplate tp = ItemTemplateMgr.Instance().GetItemData(data.GetOnlyID());
        if (tp != null)
        {
            mName.text = tp.GetItemName();
        }

        string imgname = ItemTemplateMgr.Instance().GetIconImageName(data.GetOnlyID());

        UIAtlas ui = Utility.CreateUIAtlasFromTextures("UI/Textures/Icon128/" + imgname);
        if (ui != null)
        {
            mIcon.atlas = ui;
            mIcon.spriteName = imgname;
            mIcon.MakePixelPerfect();
        }

        switch (data.GetTypeItem())
        {
            case EItemType.IT_WHOLEDRESS:
                break;
            case EItemType.IT_CLOTH:
                mDesc.text = StringManager.Instance().Get(246);
                break;
            case EItemType.IT_TROUSERS:
                break;
            case EItemType.IT_HAIR:
                break;
            case EItemType.IT_FACE:
                mDesc.text = StringManager.Instance().Get(247);
                break;
            case EItemType.IT_WING:
                break;
            case EItemType.IT_WEAPON:
                mDesc.text = StringManager.Instance().Get(248);
                break;
        }

        // nlv is the highest level the master may currently upgrade this item type to. nLv starts
        // as the item's present level and is raised by one below to give the next level.
        byte nlv = mTMaster.GetEquipmentUpgradeMaxLevel(data.GetItemTpData().GetItemType());
        byte nLv = data.GetUpLevel();
        byte nhighLv = 0;

        byte nMaxLv = EquipmentUpgradeMgr.Instance().GetEquipmentMaxUpLv();

        EquipmentUpgradeCfg cfg = null;
        string strSuccessLevel = StringManager.Instance().Get(266);
        nLv++;
        // If the next level is within the cap, the target is the cap itself, in mode 0. Example:
        // level 3 with a cap of 8 gives nLv 4, so mUpLv is 8 and the cost is read for level 8.
        if (nLv <= nlv)
        {
            mUpLv = nlv;
            cfg = mEQUpMgr.GetEquipmentUpgradeCfg((int)data.GetTypeItem(), mUpLv);
            bUpgradeType = 0;
        }
        else
        {
            // Otherwise the target is the next multiple of ten strictly above nLv, and the cost is
            // asked for the range nLv to Num in mode 1. Example: level 14 gives nLv 15, num 2 and
            // Num 20. Level 9 gives nLv 10, num 2 and Num 20, since an exact multiple of ten moves
            // on to the following one.
            int num = nLv / 10;
            num ++;
            byte Num = (byte)(num * 10);
            cfg = mEQUpMgr.GetEquipmentUpgradeCfg((int)data.GetTypeItem(), nLv, Num);
            bUpgradeType = 1;

            mUpLv = Num;
        }

        mUPLvDesc.text = string.Format(strSuccessLevel, mUpLv);
        // When both costs are present the paired widgets are used, and with gold only the single
        // gold widget. In every other case the single RMB widget is used, even when the RMB cost
        // is 0. A null cfg leaves all four hidden.
        if (cfg != null)
        {
            if (cfg.mGold > 0 && cfg.mRmb > 0)
            {
                mRmb1.SetActive(true);
                mGold1.SetActive(true);
                mRmbTx1.text = cfg.mRmb.ToString();
                mGoldTx1.text = cfg.mGold.ToString();
            }
            else if (cfg.mGold > 0)
            {
                mGold.SetActive(true);
                mGoldTx.text = cfg.mGold.ToString();
            }
            else
            {
                mRmb.SetActive(true);
                mRmbTx.text = cfg.mRmb.ToString();
            }
        }
    }

    /// <summary>
    /// Reacts only when the current offer is an equipment upgrade; for other offers nUpLvEquipment
    /// is null and the event is ignored. The panel is refreshed after the success tip finishes, not
    /// immediately.
    /// </summary>
    void EquipmentUpgradeSuccessEvent(uint nEquipmentID, byte level)
    {
        if (nUpLvEquipment == null)
        {
            return;
        }
        mSuccessLB.text = StringManager.Instance().Get(269);
        StartCoroutine(DelayShowSuccessTipsUplv(level));
    }

    /// <summary>
    /// Shows the success tip and replays its position and alpha tweens from the start. It waits 1.5
    /// seconds of scaled time, hides the tip, then rebuilds the upgrade offer for the reported
    /// level.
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
    /// Rebuilds the upgrade offer after a success. Reaching the global maximum level disables the
    /// button and leaves the old price shown. Otherwise it always uses range mode 1, and the
    /// multiple of ten is taken from the level read before adding one. Example: level 20 gives num
    /// 3, nLv 21 and Num 30; level 19 gives Num 20 with nLv 20.
    /// </summary>
    void UpEQSuccessDesc(byte level)
    {
        byte nlv = mTMaster.GetEquipmentUpgradeMaxLevel(nUpLvEquipment.GetItemTpData().GetItemType());
        byte nLv = nUpLvEquipment.GetUpLevel();
        byte nhighLv = 0;

        byte nMaxLv = EquipmentUpgradeMgr.Instance().GetEquipmentMaxUpLv();
        if (level == nMaxLv)
        {
            mUIBtn.isEnabled = false;
            return;
        }
        mRmb.SetActive(false);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);

        string strSuccessLevel = StringManager.Instance().Get(266);
        EquipmentUpgradeCfg cfg = null;
        {
            int num = nLv / 10;
            num++;
            nLv ++;
            byte Num = (byte)(num * 10);
            cfg = mEQUpMgr.GetEquipmentUpgradeCfg((int)nUpLvEquipment.GetTypeItem(), nLv, Num);
            bUpgradeType = 1;
            mUpLv = Num;
        }

        mUPLvDesc.text = string.Format(strSuccessLevel, mUpLv);
        if (cfg != null)
        {
            if (cfg.mGold > 0 && cfg.mRmb > 0)
            {
                mRmb1.SetActive(true);
                mGold1.SetActive(true);
                mRmbTx1.text = cfg.mRmb.ToString();
                mGoldTx1.text = cfg.mGold.ToString();
            }
            else if (cfg.mGold > 0)
            {
                mGold.SetActive(true);
                mGoldTx.text = cfg.mGold.ToString();
            }
            else
            {
                mRmb.SetActive(true);
                mRmbTx.text = cfg.mRmb.ToString();
            }
        }

        // Re-enables the button that OnYindaoPay disabled for the upgrade request.
        mUIBtn.isEnabled = true;
    }

    /// <summary>
    /// Handles a failed upgrade request. Result 0 shows text 28, with OK opening the pay screen;
    /// other results show text 27, with OK opening the gold exchange screen. The Yindao button is
    /// re-enabled in both cases so the player can retry.
    /// </summary>
    void OnEquipmentUpgradeFail(byte bResult)
    {
        if (bResult == 0)
        {
            GameObject pMsgbox = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs);
            if (pMsgbox != null)
            {
                MessageBoxUI msgbox = pMsgbox.GetComponent<MessageBoxUI>();
                if (msgbox != null)
                {
                    msgbox.SetMessageBox(StringManager.Instance().Get(28));
                    msgbox.OnOkPressed += OpenRmbUI;
                }
            }
        }
        else
        {
            GameObject pMsgbox = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs);
            if (pMsgbox != null)
            {
                MessageBoxUI msgbox = pMsgbox.GetComponent<MessageBoxUI>();
                if (msgbox != null)
                {
                    msgbox.SetMessageBox(StringManager.Instance().Get(27));
                    msgbox.OnOkPressed += OpenGoldUI;
                }
            }
        }

        mUIBtn.isEnabled = true;
    }

    /// <summary>
    /// Shows the success tip with text 268 for any dress event, whatever bResult is and whichever
    /// offer is current. Nothing here re-enables the Yindao button, so after a buy request it stays
    /// disabled.
    /// </summary>
    void OnMasterDressEvent(byte bResult)
    {
        mSuccessLB.text = StringManager.Instance().Get(268);
        StartCoroutine("DelayShowSuccessTipsBuy");
    }

    /// <summary>
    /// Same tip animation as DelayShowSuccessTipsUplv, but without refreshing the offer afterwards.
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
    /// Fills the panel for the next level of a skill. A config with no next skill (cfg_NextSkillID
    /// 0) only disables the button and leaves the panel's previous contents. Unlike the equipment
    /// path, a skill that costs neither currency shows no price widget at all.
    /// </summary>
    void InitYinDaoUpSkill(SkillConfig data)
    {
        if (data.cfg_NextSkillID == 0)
        {
            mUIBtn.isEnabled = false;
            return;
        }
        mRmb.SetActive(false);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);
        mUPLvDesc.text = string.Empty;
        mDesc.text = StringManager.Instance().Get(249);
        mName.text = data.cfg_Name;

        if (data.cfg_NeedRMB > 0 && data.cfg_NeedGold > 0)
        {
            mRmb1.SetActive(true);
            mGold1.SetActive(true);
            mRmbTx1.text = string.Format("{0}", data.cfg_NeedRMB);
            mGoldTx1.text = string.Format("{0}", data.cfg_NeedGold);
        }
        else if (data.cfg_NeedRMB > 0)
        {
            mRmb.SetActive(true);
            mRmbTx.text = string.Format("{0}", data.cfg_NeedRMB);
        }
        else if (data.cfg_NeedGold > 0)
        {
            mGold.SetActive(true);
            mGoldTx.text = string.Format("{0}", data.cfg_NeedGold);
        }


        // The label shows the level the upgrade leads to; for example, cfg_Level 4 shows LV.5.
        mUPLvDesc.text = string.Format("LV.{0}", (data.cfg_Level + (ushort)1));

        // Skill icons are looked up by type; for example, cfg_Type 3 gives the sprite name
        // skill_3.
        string imgname = string.Format("skill_{0}", data.cfg_Type);

        UIAtlas ui = Utility.CreateUIAtlasFromTextures("UI/Textures/Icon128/" + imgname);

        if (ui != null)
        {
            mIcon.atlas = ui;
            mIcon.spriteName = imgname;
        }
    }

    /// <summary>
    /// Types below 100 are treated as skills and 100 and above as FuWen, matching the icon cases in
    /// InitYinDaoUpFuWen. The panel is redrawn whatever offer type is current.
    /// </summary>
    void OnSkillChange(SkillConfig cfg)
    {
        if (cfg.cfg_Type < 100)
        {
            mUpSkill = cfg;
            InitYinDaoUpSkill(cfg);
        }
        else
        {
            mUpFuWen = cfg;
            InitYinDaoUpFuWen(cfg);
        }
    }

    /// <summary>
    /// Same layout and price rules as InitYinDaoUpSkill, with the FuWen description text. The icon
    /// comes from a fixed name for each cfg_Type from 100 to 103, and any other type gets no
    /// specific sprite name.
    /// </summary>
    void InitYinDaoUpFuWen(SkillConfig data)
    {
        if (data.cfg_NextSkillID == 0)
        {
            mUIBtn.isEnabled = false;
            return;
        }
        mRmb.SetActive(false);
        mRmb1.SetActive(false);
        mGold.SetActive(false);
        mGold1.SetActive(false);
        mUPLvDesc.text = string.Empty;
        mDesc.text = StringManager.Instance().Get(250);
        mName.text = data.cfg_Name;

        if (data.cfg_NeedRMB > 0 && data.cfg_NeedGold > 0)
        {
            mRmb1.SetActive(true);
            mGold1.SetActive(true);
            mRmbTx1.text = string.Format("{0}", data.cfg_NeedRMB);
            mGoldTx1.text = string.Format("{0}", data.cfg_NeedGold);
        }
        else if (data.cfg_NeedRMB > 0)
        {
            mRmb.SetActive(true);
            mRmbTx.text = string.Format("{0}", data.cfg_NeedRMB);
        }
        else if (data.cfg_NeedGold > 0)
        {
            mGold.SetActive(true);
            mGoldTx.text = string.Format("{0}", data.cfg_NeedGold);
        }
        mUPLvDesc.text = string.Format("LV.{0}", (data.cfg_Level + (ushort)1));

        string imgname = string.Empty;
        switch (data.cfg_Type)
        {
            case 100:
                imgname = "FW-lingdong";
                break;
            case 101:
                imgname = "FW-tanlan";
                break;
            case 102:
                imgname = "FW-zhizhe";
                break;
            case 103:
                imgname = "FW-jiaohua";
                break;
        }
        UIAtlas ui = Utility.CreateUIAtlasFromTextures("UI/Textures/Icon128/" + imgname);

        if (ui != null)
        {
            mIcon.atlas = ui;
            mIcon.spriteName = imgname;
        }
    }

  


    /// <summary>
    /// Entry point once a round ends. The offer is set up only when OnInitUI found every widget.
    /// When the guide tip is showing, the offer panel is still built and its event handlers
    /// registered, but the panel is then hidden.
    /// </summary>
    public void OnInitGameResult(uint nCard, uint nScore, uint nGold, uint nExp, uint nBestScore)
    {
        AudioMgr.Instance().StopAllEffectMusic();
        uint dwID = CharacterManager.Instance().GetMaster().GetAccountID();
        if (OnInitUI())
        {
            SetPlayerScore(nCard, nScore, nGold, nExp, nBestScore);

            if (mFCMG != null)
            {
                // FCMGTYPE_MAX means no offer applies this time.
                mCurYinDaoType = mFCMG.RandomFCMGTYPEByGameModel(GameMode.GAME_MODE_SPEED_ONE);

                if (mCurYinDaoType != FCMGTYPE.FCMGTYPE_MAX)
                {
                    mYinDao.SetActive(true);
                    
                    SetYindao(mCurYinDaoType);
                }
                else
                {
                    mYinDao.SetActive(false);
                }
                if (m_GuideTip.activeSelf)
                {
                    mYinDao.SetActive(false);
                }
                Debug.Log(string.Format("-----[{0}]-----", mCurYinDaoType));
            }
        }
    }

    /// <summary>
    /// Fills the result labels and starts the score animation. The gold label depends on the card
    /// check below: with a card, the round's gold is multiplied by the summed card bonus.
    /// </summary>
    void SetPlayerScore(uint nCard, uint nScore, uint nGold, uint nExp, uint nBestScore)
    {
        Debug.Log(string.Format("----Result-----Score[{0}] Gold[{1}] Exp[{2}] BestScore[{3}]", nScore, nGold, nExp, nBestScore));
        // Splits the score into decimal digits for DelayShowScore; for example, 305 gives
        // nMaxScore [3,0,5] and nMinScore [0,0,0].
        int nSize = nScore.ToString().Length;
        nMinScore = new int[nSize];
        nMaxScore = new int[nSize];
        for (int i = 0; i < nMinScore.Length; i++)
        {
            nMinScore[i] = 0;
        }
        string strScore = nScore.ToString();
        char[] charScore = strScore.ToCharArray();
        for (int i = 0; i < nMaxScore.Length; i++)
        {
            nMaxScore[i] = Int32.Parse(charScore[i].ToString());
        }
        // The exact score is written first, but DelayShowScore's first step runs inside
        // StartCoroutine and replaces it with zeros.
        m_Score.text = nScore.ToString();
        m_BestScore.text = nBestScore.ToString();
        m_BestScoreMark.SetActive(nBestScore == nScore);
        string szLevelAddtion = StringManager.Instance().Get(76);
        byte nLevel = CharacterManager.Instance().GetMaster().GetLevel();
        // The level bonus tier is the level divided by 5, rounded up: level 7 gives 2, level 10
        // gives 2 and level 11 gives 3.
        double dlevel = (Math.Ceiling(nLevel * 1.0d / 5));
        int nlevel = System.Convert.ToInt32(dlevel);
        szLevelAddtion = string.Format(szLevelAddtion, nlevel);
        m_LevelAddtion.text = szLevelAddtion;

        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_GAMEOVER);
        AudioMgr.Instance().StopBackGroundMusic();

        StartCoroutine(DelayShowScore());

        //=====新增分享奖励刮刮卡的数值信息=========
        if (nCard > 0)
        {
            // Only a result of 1 from Utility.GetHasCard shows the card widget; any other value
            // hides it and shows the plain gold total.
            int ha = Utility.GetHasCard(1, nCard);
            if (ha == 1)
            {
                mCard.SetActive(true);
                UILabel tempCrad = mCard.transform.FindChild("CardDesc").GetComponent<UILabel>();
                // If the card label is missing, the card is hidden and the method returns early,
                // which also skips the extra speed gold label set at the end.
                if (tempCrad == null)
                {
                    mCard.SetActive(false);
                    return;
                }
                string strCradDesc = StringManager.Instance().Get(136);
                int nNum = 0;
                List<EquipMent> card = CharacterManager.Instance().GetMaster().GetEquipCards();
                for (int i = 0; i < card.Count; i++)
                {
                    ItemTemplate tempIt = card[i].GetItemTpData();
                    if (tempIt == null)
                    {
                        continue;
                    }
                    // Each card adds its GetAddGold value divided by 10000 using integer division;
                    // cards of 20000 and 15000 give 2 + 1 = 3. The round's gold is then shown
                    // multiplied by that sum, so 50 gold shows +150, and a sum of 0 shows +0.
                    int tln = tempIt.GetAddGold(); nNum += (tln / 10000);
                }
                strCradDesc = string.Format(strCradDesc, nNum);
                // The gold label is left unchanged when the master's controller is not a
                // MasterGameController.
                MasterGameController tGC = CharacterManager.Instance().GetMaster().GetController() as MasterGameController;
                if (tGC)
                {
                    m_GoldGetNum.text = "+" + (tGC.nTotalGold * nNum).ToString();
                }
                tempCrad.text = strCradDesc;
            }
            else
            {
                mCard.SetActive(false);
                MasterGameController tGC = CharacterManager.Instance().GetMaster().GetController() as MasterGameController;
                if (tGC)
                {
                    m_GoldGetNum.text = "+" + tGC.nTotalGold.ToString();
                }
            }
        }
        else
        {
            MasterGameController tGC = CharacterManager.Instance().GetMaster().GetController() as MasterGameController;
            if (tGC)
            {
                m_GoldGetNum.text = "+" + tGC.nTotalGold.ToString();
            }
        }

        // Speed-mode bonus gold from the master; the extra label is shown only when it is
        // positive.
        int nSpeedone = (int)CharacterManager.Instance().GetMaster().nSpeedOneGold;
        if (nSpeedone > 0)
        {
            string strRes = StringManager.Instance().Get(236);
            m_GoldExtra.gameObject.SetActive(true);
            m_GoldExtra.text = string.Format(strRes, nSpeedone);
        }
        else
        {
            m_GoldExtra.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Animates m_Score as a rolling counter, one step per frame. Digits settle from right to left:
    /// the current digit's counter climbs from 0 to its target plus 10, so it spins one full turn
    /// before stopping on its value. Each step also advances every digit to its right. Frames show
    /// only counter % 10 for each digit.
    /// </summary>
    IEnumerator DelayShowScore()
    {
        string strScore = string.Empty;
        int nSize = nMaxScore.Length;
        int nIndex = 1;
        bool bTag = false;
        int nOnce = 0;

        while (true)
        {
            strScore = string.Empty;
            if (bTag)
            {
                if (nOnce == 0)
                {
                    for (int i = 0; i < nSize; i++)
                    {
                        strScore += nMaxScore[i].ToString();
                    }
                    m_Score.text = strScore;
                }
                else
                {
                    yield break;
                }
                nOnce++;
            }
            else if (nIndex <= nSize)
            {
                for (int i = 0; i < nSize; i++)
                {
                    strScore += ((nMinScore[i] % 10).ToString());

                }
                m_Score.text = strScore;
            }
            // Yielding a value that is not a yield instruction waits one frame.
            yield return 1;
            // After the leftmost digit finishes, the next pass sets bTag. The pass after that
            // writes the exact digits, and the one after that ends the coroutine.
            if (nIndex > nSize)
            {
                bTag = true;
                continue;
            }
            // Example for 305: the 5 counts from 0 to 15. Then the 0 counts from 0 to 10 while the
            // 5's counter goes from 15 to 25. Then the 3 counts from 0 to 13 while both counters
            // to its right each rise by 13.
            if (nMinScore[nSize - nIndex] < nMaxScore[nSize - nIndex] + 10)
            {
                nMinScore[nSize - nIndex]++;
                if (nIndex > 1)
                {
                    // Trailing digits keep spinning while the digit to their left counts, which is
                    // why the final frame rebuilds the text from nMaxScore instead of the
                    // counters.
                    for (int i = (nSize - nIndex) + 1; i < nSize; i++)
                    {
                        nMinScore[i] ++;
                    }
                }
            }
            else
            {
                nIndex++;
            }

        }
    }

    /// <summary>
    /// Sorts the list in place by ascending m_bRank, using a bubble sort of Count - 1 passes over
    /// adjacent pairs. Only strictly greater ranks are swapped, so entries with equal ranks keep
    /// their order; lists of 0 or 1 entries are left as they are.
    /// </summary>
    private void MaoPaoSort(ref List<ResultData> listdata)
    {
        if (listdata.Count >= 2)
        {
            for (int i = 1; i < listdata.Count; i++)
            {
                for (int j = 0; j < listdata.Count - 1; j++)
                {
                    if (listdata[j].m_bRank > listdata[j + 1].m_bRank)
                    {
                        ResultData temp = listdata[j];
                        listdata[j] = listdata[j + 1];
                        listdata[j + 1] = temp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up every widget this screen uses and returns false, logging an error, if any is
    /// missing; in that case OnInitGameResult does nothing more. On success it hides the card, the
    /// offer panel and the success tip, then registers the click handlers.
    /// </summary>
    private bool OnInitUI()
    {
        if (gameObject.transform.FindChild(s_strRes + "ScoreText"))
            m_Score = gameObject.transform.FindChild(s_strRes + "ScoreText").GetComponent<UILabel>();

        if (gameObject.transform.FindChild(s_strRes + "HistoryScoreText"))
            m_BestScore = gameObject.transform.FindChild(s_strRes + "HistoryScoreText").GetComponent<UILabel>();

        if (gameObject.transform.FindChild(s_strRes + "HistroyHighScoreMark"))
            m_BestScoreMark = gameObject.transform.FindChild(s_strRes + "HistroyHighScoreMark").gameObject;

        if (gameObject.transform.FindChild(s_strRes + "GoldGetText"))
            m_GoldGetNum = gameObject.transform.FindChild(s_strRes + "GoldGetText").GetComponent<UILabel>();

        if (gameObject.transform.FindChild(s_strRes + "Extra"))
            m_GoldExtra = gameObject.transform.FindChild(s_strRes + "Extra").GetComponent<UILabel>();

        if (gameObject.transform.FindChild(s_strRes + "Quit"))
            m_Exit = gameObject.transform.FindChild(s_strRes + "Quit").gameObject;
        if (m_Exit != null)
        {
            m_ExitBtn = m_Exit.GetComponent<UIButton>();
            // The guide tip is found as a child of the Quit button rather than directly under
            // s_strRes.
            m_GuideTip = m_Exit.transform.FindChild("GuideTip").gameObject;
        }

        if (gameObject.transform.FindChild(s_strRes + "PlayAgain"))
            m_PlayAgain = gameObject.transform.FindChild(s_strRes + "PlayAgain").gameObject;
        if (m_PlayAgain != null)
        {
            m_PlayAgainBtn = m_PlayAgain.GetComponent<UIButton>();
        }
        if (gameObject.transform.FindChild(s_strRes + "WechatShare"))
            m_WechatShare = gameObject.transform.FindChild(s_strRes + "WechatShare").gameObject;
        if (gameObject.transform.FindChild(s_strRes + "LevelAddition") != null)
        {
            m_LevelAddtion = gameObject.transform.FindChild(s_strRes + "LevelAddition").GetComponent<UILabel>();
        }

        if (gameObject.transform.FindChild(s_strRes + "Card") != null)
        {
            mCard = gameObject.transform.FindChild(s_strRes + "Card").gameObject;
        }

        Transform transfrom = null;
        transfrom = base.transform.FindChild(s_strRes + "Yindao");
        if (transfrom != null) { mYinDao = transfrom.gameObject; }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Desc");
        if (transfrom != null) { mDesc = transfrom.GetComponent<UILabel>(); }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Icon");
        if (transfrom != null) { mIcon = transfrom.GetComponent<UISprite>(); }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button");
        if (transfrom != null)
        {
            mBtnOK = transfrom.gameObject;
            mUIBtn = transfrom.GetComponent<UIButton>();
        }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button/RMB");
        if (transfrom != null) { mRmb = transfrom.gameObject; }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button/RMB/RMBText");
        if (transfrom != null) { mRmbTx = transfrom.GetComponent<UILabel>(); }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button/RMB1");
        if (transfrom != null) { mRmb1 = transfrom.gameObject; }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button/RMB1/RMBText");
        if (transfrom != null) { mRmbTx1 = transfrom.GetComponent<UILabel>(); }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button/Gold");
        if (transfrom != null) { mGold = transfrom.gameObject; }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button/Gold/GoldText");
        if (transfrom != null) { mGoldTx = transfrom.GetComponent<UILabel>(); }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button/Gold1");
        if (transfrom != null) { mGold1 = transfrom.gameObject; }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button/Gold1/GoldText");
        if (transfrom != null) { mGoldTx1 = transfrom.GetComponent<UILabel>(); }


        transfrom = base.transform.FindChild(s_strRes + "Yindao/Button/Text");
        if (transfrom != null) { mUPLvDesc = transfrom.GetComponent<UILabel>(); }

        transfrom = base.transform.FindChild(s_strRes + "Yindao/Name");
        if (transfrom != null) { mName = transfrom.GetComponent<UILabel>(); }

        // The success tip's label and both tweens must sit on the same Success object, since all
        // four fields are read from it.
        transfrom = base.transform.FindChild(s_strRes + "Yindao/Success");
        if (transfrom != null)
        {
            mSuccess = transfrom.gameObject;
            mSuccessLB = transfrom.GetComponent<UILabel>();
            mTweenPos = transfrom.GetComponent<TweenPosition>();
            mTweenAL = transfrom.GetComponent<TweenAlpha>();
        }

        if (null == m_BestScore ||
    null == m_BestScoreMark ||
    m_LevelAddtion == null ||
    mCard == null ||
    null == m_Score ||
    null == m_GoldGetNum ||
    null == m_GoldExtra ||
    null == m_GuideTip ||
    null == m_Exit ||
    null == m_PlayAgain ||
    null == m_ExitBtn ||
    null == m_PlayAgainBtn ||
    null == m_WechatShare ||
    null == mYinDao ||
    null == mDesc ||
    null == mIcon ||
    null == mBtnOK ||
    null == mUIBtn ||
    null == mRmb ||
    null == mRmbTx ||
    null == mRmb1 ||
    null == mRmbTx1 ||
    null == mGold ||
    null == mGoldTx ||
    null == mGold1 ||
    null == mGoldTx1 ||
    null == mUPLvDesc ||
    null == mName ||
    null == mSuccess ||
    null == mSuccessLB ||
    null == mTweenPos ||
    null == mTweenAL)
        {
            Debug.LogError("Element is empty");
            return false;
        }

        mCard.SetActive(false);
        mYinDao.SetActive(false);
        mSuccess.SetActive(false);

        UIEventListener.Get(m_Exit).onClick += OnExitClick;
        UIEventListener.Get(m_PlayAgain).onClick += OnPlayAgainClick;
        UIEventListener.Get(m_WechatShare).onClick += OnWechatShareClick;
        UIEventListener.Get(mBtnOK).onClick += OnYindaoPay;
        // During guide step 10_2_OnePModeShow the tip on the Quit button is shown and Play Again
        // is hidden, leaving Quit as the way on. OnInitGameResult also hides the offer panel in
        // that case.
        if (GuideManager.Instance().m_CurrentStep == "10_2_OnePModeShow")
        {
            m_GuideTip.SetActive(true);
            m_PlayAgain.SetActive(false);
        }

        return true;
    }

    /// <summary>
    /// Disables Quit to block repeated presses, stops the master's final action and sends the
    /// room-quit message; this screen is not destroyed here. In guide step 10_2_OnePModeShow, or at
    /// master level 2, it also sends message 20109 with the account ID and moves the guide on to
    /// step 19_1_DailyGift.
    /// </summary>
    void OnExitClick(GameObject obj)
    {
        m_ExitBtn.isEnabled = false;

        AudioMgr.Instance().StopAllEffectMusic();
        StopAction();
        CS_QUIT_ROOM();

        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            return;
        }
        int nLv = master.GetLevel();
        if (GuideManager.Instance().m_CurrentStep == "10_2_OnePModeShow" || nLv == 2)
        {
            SocketMessage.SendBegin("login", 20109);
            SocketMessage.SendUint(master.GetAccountID());
            SocketMessage.SendEnd();
            GuideManager.Instance().m_CurrentStep = "19_1_DailyGift";
        }
    }

    /// <summary>
    /// Sends message 20004 with the account and room IDs only when the master has a room ID above
    /// 0.
    /// </summary>
    private void CS_QUIT_ROOM()
    {
        Master Master = CharacterManager.Instance().GetMaster();
        if (Master == null)
        {
            return;
        }
        uint roomid = Master.GetMasterCurRoomID();
        if (roomid > 0)
        {
            SocketMessage.SendBegin("login", 20004);
            SocketMessage.SendUint(Master.GetAccountID());
            SocketMessage.SendUint(Master.GetMasterCurRoomID());
            SocketMessage.SendEnd();
        }
    }

    void OnWechatShareClick(GameObject obj)
    {
    }

    /// <summary>
    /// Play Again needs power. With nPower above 0, it sends message 20042 for the current room
    /// when there is one and destroys this screen one second later, even without a room. With no
    /// power, it re-enables the button and offers to buy energy. If the master is missing, the
    /// button stays disabled.
    /// </summary>
    void OnPlayAgainClick(GameObject obj)
    {
        m_PlayAgainBtn.isEnabled = false;

        AudioMgr.Instance().StopAllEffectMusic();
        Master pMaster = CharacterManager.Instance().GetMaster();

        if (pMaster)
        {
            if (pMaster.nPower > 0)
            {
                uint room_id = pMaster.GetMasterCurRoomID();
                if (room_id > 0)
                {
                    SocketMessage.SendBegin("login", 20042);
                    SocketMessage.SendUint(pMaster.GetAccountID());
                    SocketMessage.SendUint(room_id);
                    SocketMessage.SendEnd();
                }
                StartCoroutine(CloseUILater());
            }
            else
            {
                m_PlayAgainBtn.isEnabled = true;
                openMessageBox();
            }
        }
    }

    /// <summary>
    /// Sends the request for the current offer. Buy and equipment upgrade requests disable the
    /// button until a fail event re-enables it, or for upgrades until UpEQSuccessDesc refreshes the
    /// offer. Skill and FuWen offers open a confirmation box instead and leave the button enabled.
    /// </summary>
    void OnYindaoPay(GameObject obj)
    {
        switch (mCurYinDaoType)
        {
            case FCMGTYPE.FCMGTYPE_BUY:
                if (mShopItem != null)
                {
                    ShopManager.Instance().CS_SIMPLE_BUY(mTMaster.GetAccountID(), mShopItem.mItemID, 2);
                }
                mUIBtn.isEnabled = false;
                break;
            case FCMGTYPE.FCMGTYPE_UPLV:
                // Uses the mUpLv and bUpgradeType computed when the offer was last built.
                mEQUpMgr.CS_ITEM_UPGRADE(mTMaster.GetAccountID(), nUpLvEquipment.GetOnlyID(), mUpLv, bUpgradeType);
                mUIBtn.isEnabled = false;
                break;
            case FCMGTYPE.FCMGTYPE_UPSKILL:

                OpenSkillMessageBox(mUpSkill, SkillMessageType.UpdateTip);
                break;
            case FCMGTYPE.FCMGTYPE_UPFUWEN:
                Dictionary<ushort, SkillConfig> data = SkillManager.Instance().Get();
                // If SkillManager has no config for the next FuWen level, the press does nothing.
                if (data.ContainsKey(mUpFuWen.cfg_NextSkillID))
                {
                    OpenFuwenMessageBox(mUpFuWen, data[mUpFuWen.cfg_NextSkillID], SkillMessageType.UpdateFuwenTip);
                }
                break;
            case FCMGTYPE.FCMGTYPE_DIKANG:
                break;
        }
    }

    /// <summary>
    /// Creates the skill message box prefab and hands it the skill config; nothing happens if the
    /// prefab or its SkillUIMessageBox component is missing.
    /// </summary>
    private void OpenSkillMessageBox(SkillConfig config, SkillMessageType type)
    {
        GameObject pMsgbox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Skill/MessageBoxSkillUI");
        if (pMsgbox != null)
        {
            SkillUIMessageBox skillMsg = pMsgbox.GetComponent<SkillUIMessageBox>();
            if (skillMsg != null)
            {
                skillMsg.OnInitSkillData(config, type);
            }
        }
    }


    /// <summary>
    /// Like OpenSkillMessageBox, but passes both the current and the next FuWen config so the box
    /// can show the step between them.
    /// </summary>
    private void OpenFuwenMessageBox(SkillConfig config, SkillConfig configNext, SkillMessageType type)
    {
        GameObject pMsgbox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Skill/MessageBoxSkillUI");
        if (pMsgbox != null)
        {
            SkillUIMessageBox skillMsg = pMsgbox.GetComponent<SkillUIMessageBox>();
            if (skillMsg != null)
            {
                skillMsg.OnInitFuwenData(config, configNext, type);
            }
        }
    }

    /// <summary>
    /// Keeps the result screen up for one second after Play Again before destroying it.
    /// </summary>
    IEnumerator CloseUILater()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    /// <summary>
    /// Offers to buy energy at cfg_EnergyPrice, formatted into text 72. OK tries the purchase, and
    /// No stops the master's action and leaves the room.
    /// </summary>
    private void openMessageBox()
    {
        GameObject pMsgbox
= Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs);
        if (pMsgbox != null)
        {
            MessageBoxUI msgbox = pMsgbox.GetComponent<MessageBoxUI>();
            if (msgbox != null)
            {
                string strName = string.Format(StringManager.Instance().Get(72), ItemTemplateMgr.Instance().cfg_EnergyPrice);
                msgbox.SetMessageBox(strName);
                msgbox.OnOkPressed += OnMessageOk;
                msgbox.OnNoPressed += OnMessageNo;
            }
        }
    }

    /// <summary>
    /// Checks the master's gold against the energy price before sending message 20112. If the price
    /// is higher, a second box offers the gold exchange screen instead and nothing is sent.
    /// </summary>
    void OnMessageOk()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master == null)
        {
            Debug.LogError("master null");
            return;
        }
        long price = ItemTemplateMgr.Instance().cfg_EnergyPrice;
        if (price > master.GetMasterGold())
        {
            openMessageBoxGold();
            return;
        }
        uint pId = master.GetAccountID();
        SocketMessage.SendBegin("login", 20112);
        SocketMessage.SendUint(pId);
        SocketMessage.SendEnd();
    }

    /// <summary>
    /// Declining energy stops the master's final action and leaves the room, but keeps this screen
    /// open with the Play Again button enabled.
    /// </summary>
    void OnMessageNo()
    {
        StopAction();
        CS_QUIT_ROOM();
    }

    /// <summary>
    /// Uses the MessageBoxUI1 prefab and attaches only an OK handler.
    /// </summary>
    private void openMessageBoxGold()
    {
        GameObject pMsgbox
            = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs1);
        if (pMsgbox != null)
        {
            MessageBoxUI msgbox = pMsgbox.GetComponent<MessageBoxUI>();
            if (msgbox != null)
            {
                string szText = StringManager.Instance().Get(115);
                msgbox.SetMessageBox(szText);
                msgbox.OnOkPressed += OnMessageOkGold;
            }
        }
    }

    void OnMessageOkGold()
    {
        PayMgr.Instance().OpenGoldExchangeUI();
    }

    /// <summary>
    /// StopAction still runs after DestroyImmediate, since destroying the object does not end the
    /// method already in progress.
    /// </summary>
    void CloseUI()
    {
        DestroyImmediate(gameObject);
        StopAction();
    }

    /// <summary>
    /// Stops the master's final action through its CharGameController and does nothing when the
    /// master or that component is missing; Quit and declining energy both rely on it.
    /// </summary>
    void StopAction()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            CharGameController master_character = master.gameObject.GetComponent<CharGameController>();
            if (master_character != null)
            {
                master_character.StopFinalAction();
            }
        }

    }

    /// <summary>
    /// Removes the handlers added in SetYindao. mTMaster and mSkillMgr stay null when no offer was
    /// set up, so the checks skip that case.
    /// </summary>
    void OnDestroy()
    {
        if (mTMaster != null)
        {
            mTMaster.EquipmentUpgradeSuccessEvent -= EquipmentUpgradeSuccessEvent;
            mTMaster.OnMasterDressEvent -= OnMasterDressEvent;
            mTMaster.OnEquipmentUpgradeFail -= OnEquipmentUpgradeFail;
            mTMaster.OnFastShoppingFail -= OnFastShoppingFail;
        }
        if (mSkillMgr != null)
        {
            mSkillMgr.OnSkillChange -= OnSkillChange;
        }
    }
}
