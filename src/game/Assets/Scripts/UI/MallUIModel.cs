/*
 * Runs the in-game mall screen. OnInit hides the map object and the master character, creates a
 * background and mall camera from prefabs, wires the buttons and category toggles, and subscribes
 * to ShopManager's cart-change and off-shelf events. Category and sex toggles rebuild the main
 * grid through ShowShopItemByShowTypeAndSex and InitShopItem, which sort the items and spawn
 * ShopItem1 prefabs whose MallItem gets a reference to this model. The public OnPlayerSwapDress,
 * OnPlayerTakeoff and OnAddItemToCart dress a preview Player created under account ID 10000 and
 * keep ShopManager's dressed and cart state in step with the grid entries. OnCloseClick restores
 * the scene and destroys this object, after which OnDestroy removes the preview player and
 * unsubscribes from ShopManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MallUIModel : MonoBehaviour
{
    /// <summary>
    /// Chooses which ShopManager list fills the main grid; every value except ST_CARD is fetched
    /// per sex, while ST_CARD uses the card list.
    /// </summary>
    private enum ShowType
    {
        ST_SUIT,
        ST_UP,
        ST_DOWN,
        ST_HEAD,
        ST_ORNAMENT,
        ST_WEAPON,
        ST_CARD,
    };

    /// <summary>
    /// Prefab for each grid entry in both the main and off-shelf grids; the main grid finds old
    /// entries for removal by the "ShopItem1" tag, not through the grid's children.
    /// </summary>
    private string s_strShopItem1Preafab = "UI/Prefabs/Shop/ShopItem1";
    /// <summary>
    /// Confirm-buy dialog opened by both the add-to-cart button and the cart button; the two calls
    /// differ only in the last InitData flag and in mBSaveSelfImage.
    /// </summary>
    private string s_strMallComfirmBuyUIPreafab = "UI/Prefabs/Shop/MallComfirmBuy";

    public GameObject mClose;
    public UIToggle mChkSuit;
    public UIToggle mChkUpper;
    public UIToggle mChkLower;
    public UIToggle mChkHead;
    public UIToggle mChkOrnament;
    public UIToggle mChkWeapon;
    public UIToggle mChkCard;

    /// <summary>
    /// Checked means sex 1 and unchecked means sex 2, both in InitUIObj and in OnActivateCheckSex.
    /// </summary>
    public UIToggle mChkSex;



    public GameObject mBtnPay;
    public GameObject mBtnRestore;
    public GameObject mBtnAdd2Cart;
    public GameObject mBtnCart;

    public GameObject mCartBack;
    public UILabel mCartNum;
    public GameObject mEmptyText;

    public UILabel mAttributeText1;
    public UILabel mItemNameText;


    public GameObject mShopBack;

    //购物车动画
    public TweenScale mCartTweenScale;
    public TweenScale mCartNumTweenScale;

    /// <summary>
    /// 默认拖动面板
    /// </summary>
    public UIDraggablePanel mMallDraggablePanel;
    /// <summary>
    /// 第一个面板的网格
    /// </summary>
    public UIGrid mMallGrid;

    /// <summary>
    /// 引导显示文字
    /// </summary>
    public GameObject m_GuideTip;

    /// <summary>
    /// 引导显示文字2
    /// </summary>
    public GameObject m_GuideTip2;

    /// <summary>
    /// 引导显示文字3
    /// </summary>
    public GameObject m_GuideTip3;

    /// <summary>
    /// 引导显示文字4
    /// </summary>
    public GameObject m_GuideTip4;

    //下架商品
    public GameObject mOffPanel;
    public UIDraggablePanel mOffDraggablePanel;
    public UIGrid mOffGrid;
    public GameObject mOffTitle;
    /// <summary>
    /// Countdown labels for the off-shelf period, refreshed once a minute by
    /// DelayShowForeverShopTime.
    /// </summary>
    public UILabel mDay;
    public UILabel mHour;
    public UILabel mMinute;

    /// <summary>
    /// Preview model shown in the mall; replaced on each sex change or restore, and always removed
    /// through account ID 10000 rather than through this reference.
    /// </summary>
    private Player mCurPlayer = null;
    private bool mIsMaster = false;
    /// <summary>
    /// Sex used for filtering the lists and building the preview model; only 1 or 2 once the sex
    /// toggle has run.
    /// </summary>
    private byte mCurSex = 1;


    //start
    private GameObject mMapObject;
    /// <summary>
    /// Camera and background created in OnInit and destroyed in OnCloseClick.
    /// </summary>
    private GameObject mobjMainCamera;
    private GameObject mobjBackground;
    private Master mTMaster;
    //end

    private int nIndex = 0;


    private OpenMallUIType mOpenMallUIType;

    /// <summary>
    /// Last chosen category; reused when the sex toggle changes so the same tab is rebuilt for the
    /// new sex.
    /// </summary>
    private MallUIModel.ShowType mCurShowType = ShowType.ST_SUIT;
    private ShopManager mShopMgr = null;

    /// <summary>
    /// Server-time value at which the off-shelf period ends, copied from ShopManager when the
    /// off-shelf event reports a time.
    /// </summary>
    private uint nOffTime = 0;

    private TimeManager mTimeMgr;
    private CharacterManager mCharacterMgr;


    //------------------------------------------------------------------
    // 公共方法
    //------------------------------------------------------------------
    public void OnInit(GameObject MapObject, OpenMallUIType openType)
    {
        // Must be called once right after the mall object is created, before any toggle or button
        // can fire.
        mTimeMgr = TimeManager.Instance();
        mOpenMallUIType = openType;

        mMapObject = MapObject;
        mobjBackground = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PackBackGround");
        mobjMainCamera = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Shop/MallMainCamera");
        // If any of the three objects is missing it returns before hiding the map and before
        // InitUIObj, so no handlers or subscriptions are set up.
        if (mMapObject == null || mobjMainCamera == null || mobjBackground == null)
        {
            Debug.LogError(string.Format("OnInit fail, mHallUI is empty"));
            return;
        }
        mMapObject.SetActive(false);

        InitUIObj();
    }


    //------------------------------------------------------------------
    // 私有方法
    //------------------------------------------------------------------
    private void InitUIObj()
    {
        // The real master is hidden while the mall is open; OnCloseClick shows it again.
        mTMaster = CharacterManager.Instance().GetMaster();
        if (mTMaster != null)
        {
            mTMaster.gameObject.SetActive(false);
        }
        mCurSex = mTMaster.GetSex();

        // Every serialized reference is checked before any handler is attached, so a missing one
        // leaves the screen with no click handlers and no ShopManager subscriptions.
        if (mClose == null || mChkSuit == null || mChkUpper == null || mChkLower == null || mChkHead == null ||
            m_GuideTip == null || m_GuideTip2 == null || m_GuideTip3 == null || m_GuideTip4 == null ||
            mChkOrnament == null || mChkWeapon == null || mChkCard == null || mChkSex == null ||
            mBtnPay == null || mBtnRestore == null || mBtnAdd2Cart == null || mBtnCart == null ||
            mCartNum == null || mCartBack == null || mEmptyText == null)
        {
            Debug.LogError(string.Format("InitUIObj fial,element is empty"));
            return;
        }
        UIEventListener.Get(mClose).onClick += OnCloseClick;
        UIEventListener.Get(mBtnPay).onClick += OnBtnPayClick;
        UIEventListener.Get(mBtnRestore).onClick += OnBtnRestoreClick;
        UIEventListener.Get(mBtnAdd2Cart).onClick += OnBtnAdd2CartClick;
        UIEventListener.Get(mBtnCart).onClick += OnBtnCart;

        EventDelegate.Add(mChkSuit.onChange, OnActivateSuit);
        EventDelegate.Add(mChkUpper.onChange, OnActivateUpper);
        EventDelegate.Add(mChkLower.onChange, OnActivateLowear);
        EventDelegate.Add(mChkHead.onChange, OnActivateHead);

        EventDelegate.Add(mChkOrnament.onChange, OnActivateOrnament);
        EventDelegate.Add(mChkWeapon.onChange, OnActivateWeapon);
        EventDelegate.Add(mChkCard.onChange, OnActivateCard);

        EventDelegate.Add(mChkSex.onChange, OnActivateCheckSex);

        // The sex handler is already attached, so a change of value here runs OnActivateCheckSex
        // as a user click would, building the preview model for that sex.
        if (mCurSex == 1)
        {
            mChkSex.value = true;
        }
        else
        {
            mChkSex.value = false;
        }
        mChkSex.gameObject.SetActive(true);

        // Shows the current cart count once before subscribing, so the badge is right even if the
        // cart never changes while open.
        OnChangeShopCartNum();

        mCharacterMgr = CharacterManager.Instance();
        mShopMgr = ShopManager.Instance();
        // Both subscriptions go through the stored mShopMgr so OnDestroy can remove the same
        // delegates.
        mShopMgr.OnCurCartChange += OnChangeShopCartNum;
        mShopMgr.ShopItemOffEvent += ShopItemOffEvent;
    }

    public void OnMallItemClick()
    {
        // Moves the guide from the window-selection step to the save step when a grid item is
        // clicked during that step.
        if (GuideManager.Instance().m_CurrentStep == "14_4_ShopSelectWin")
        {
            GuideManager.Instance().m_CurrentStep = "14_5_SaveXingXiang";
        }
    }

    private void OnActivateSuit()
    {
        // onChange also fires when a toggle turns off; returning on false keeps a deselected tab
        // from rebuilding the grid.
        if (mChkSuit.value == false)
        {
            return;
        }
        mCurShowType = ShowType.ST_SUIT;
        ShowShopItemByShowTypeAndSex(mCurShowType, mCurSex);
    }

    private void OnActivateUpper()
    {
        if (mChkUpper.value == false)
        {
            return;
        }
        mCurShowType = ShowType.ST_UP;
        ShowShopItemByShowTypeAndSex(mCurShowType, mCurSex);
    }

    private void OnActivateLowear()
    {
        if (mChkLower.value == false)
        {
            return;
        }

        mCurShowType = ShowType.ST_DOWN;
        ShowShopItemByShowTypeAndSex(mCurShowType, mCurSex);
    }

    private void OnActivateHead()
    {
        if (mChkHead.value == false)
        {
            return;
        }

        mCurShowType = ShowType.ST_HEAD;
        ShowShopItemByShowTypeAndSex(mCurShowType, mCurSex);
    }

    private void OnActivateOrnament()
    {
        if (mChkOrnament.value == false)
        {
            return;
        }

        mCurShowType = ShowType.ST_ORNAMENT;
        ShowShopItemByShowTypeAndSex(mCurShowType, mCurSex);
        Debug.Log("OnActivateOrnament " + mChkOrnament.value);
        // The guide only advances from the shop-tab step when both guide tip objects are assigned.
        if (GuideManager.Instance().m_CurrentStep == "14_3_ShopTab" && m_GuideTip != null && m_GuideTip2 != null)
        {
            GuideManager.Instance().m_CurrentStep = "14_4_ShopSelectWin";
        }
    }

    private void OnActivateWeapon()
    {
        if (mChkWeapon.value == false)
        {
            return;
        }

        mCurShowType = ShowType.ST_WEAPON;
        ShowShopItemByShowTypeAndSex(mCurShowType, mCurSex);
    }

    private void OnActivateCard()
    {
        if (mChkCard.value == false)
        {
            return;
        }

        mCurShowType = ShowType.ST_CARD;

        // Cards skip the sex filter and go straight to the CardItem overload of InitShopItem.
        List<CardItem> mShopItemList = ShopManager.Instance().GetShopKapian();
        InitShopItem(mShopItemList);
    }

    private void OnActivateCheckSex()
    {
        if (mChkSex.value)
        {
            mCurSex = 1;
        }
        else
        {
            mCurSex = 2;
        }
        // Choosing the master's own sex copies the master's outfit into the preview and enables
        // add-to-cart; the other sex gets an undressed model with add-to-cart hidden.
        if (mCurSex == CharacterManager.Instance().GetMaster().GetSex())
        {
            CreatePlayerModel(true);
        }
        else
        {
            CreatePlayerModel(false);
        }
        // Dressed state is reset and the new sex passed to ShopManager before the lists are
        // rebuilt, so rebuilt entries start undressed.
        ShopManager.Instance().UpAllShopReset();
        ShopManager.Instance().SetCurModelSex(mCurSex);
        // If the off-shelf panel is showing, that list is rebuilt for the new sex instead of the
        // current category.
        if (mOffPanel.activeSelf)
        {
            InitOffShop(mCurSex);
        }
        else
        {
            ShowShopItemByShowTypeAndSex(mCurShowType, mCurSex);
        }

        // Passing true clears the item name and attribute labels; the ID is ignored in that case.
        ShowDressMessage(0, true);
    }

    private void OnBtnPayClick(GameObject obj)
    {
        PayMgr.Instance().OpenPayUI();
    }

    private void OnBtnRestoreClick(GameObject obj)
    {
        // Restore rebuilds the preview exactly as a sex change does, then clears the using mark on
        // every visible grid entry.
        if (mCurSex == CharacterManager.Instance().GetMaster().GetSex())
        {
            CreatePlayerModel(true);
        }
        else
        {
            CreatePlayerModel(false);
        }
        ShopManager.Instance().UpAllShopReset();
        ShopManager.Instance().SetCurModelSex(mCurSex);

        GameObject[] objs = GameObject.FindGameObjectsWithTag("ShopItem1");
        for (int i = 0; i < objs.Length; ++i)
        {
            MallItem item = objs[i].GetComponent<MallItem>();
            if (item != null)
            {
                item.SetIsUsing(false);
            }
        }
        ShowDressMessage(0, true);
    }

    private void OnBtnAdd2CartClick(GameObject obj)
    {
        // Advances the guide to the confirm step even when the cart turns out empty below.
        if (GuideManager.Instance().m_CurrentStep == "14_5_SaveXingXiang")
        {
            GuideManager.Instance().m_CurrentStep = "14_6_ConfirmBuy";
        }

        //判断是不是有商品在购物车
        int skk = ShopManager.Instance().GetCurShoppingCartShopCount(true);
        // GetCurShoppingCartShopCount is asked with true here and false in OnBtnCart; a count of
        // zero or less opens nothing.
        if (skk <= 0)
            return;


        GameObject newObj = Utility.CreateGameObjectFromPrefab(s_strMallComfirmBuyUIPreafab);
        if (newObj == null)
            return;

        MallComfirmBuyModel model = newObj.GetComponent<MallComfirmBuyModel>();
        if (model == null)
            return;

        // The last argument true marks this as the save-outfit path; ShopManager.mBSaveSelfImage
        // is set to match right after.
        model.InitData(mCurPlayer, mCurSex, this, true);

        ShopManager.Instance().mBSaveSelfImage = true;
    }
    IEnumerator DelayShow(int delayTime)
    {
        // Shows the empty-cart text for delayTime whole seconds, then hides it.
        mEmptyText.SetActive(true);
        yield return new WaitForSeconds(delayTime);
        mEmptyText.SetActive(false);
    }

    private void OnBtnCart(GameObject obj)
    {
        //判断是不是有商品在购物车
        int ski = ShopManager.Instance().GetCurShoppingCartShopCount(false);
        if (ski <= 0)
        {
            // An empty cart shows the empty text for 3 seconds instead of opening the dialog.
            StartCoroutine(DelayShow(3));
            return;
        }


        GameObject newObj = Utility.CreateGameObjectFromPrefab(s_strMallComfirmBuyUIPreafab);
        if (newObj == null)
            return;

        MallComfirmBuyModel model = newObj.GetComponent<MallComfirmBuyModel>();
        if (model == null)
            return;

        // Same dialog as the add-to-cart path, opened with false and with mBSaveSelfImage cleared.
        model.InitData(mCurPlayer, mCurSex, this, false);
        ShopManager.Instance().mBSaveSelfImage = false;
    }

    private void OnCloseClick(GameObject obj)
    {
        // Undoes OnInit: shows the master again, destroys camera and background, and shows the map
        // object.
        Master mMaster = CharacterManager.Instance().GetMaster();
        if (mMaster != null)
        {
            mMaster.gameObject.SetActive(true);
        }
        // Camera and background are destroyed only when both exist.
        if (null != mobjBackground && null != mobjMainCamera)
        {
            GameObject.DestroyImmediate(mobjMainCamera);
            GameObject.DestroyImmediate(mobjBackground);
        }

        if (null != mMapObject)
        {
            mMapObject.SetActive(true);
        }
        // Clears all dressed state so the next opening starts from a reset shop.
        ShopManager.Instance().UpAllShopReset();

        // Returns to where the mall was opened from: the hall UI and task UI, or the pack UI;
        // other open types return to neither.
        if (mOpenMallUIType == OpenMallUIType.OPEN_HALL)
        {
            HallScene curScene = SceneManager.Instance().GetCurScene() as HallScene;
            if (null != curScene)
            {
                curScene.ShowHallUI(true);
                curScene.ShowTaskUI(true);
            }
        }
        else if (mOpenMallUIType == OpenMallUIType.OPEN_PACK)
        {
            HallScene curScene = SceneManager.Instance().GetCurScene() as HallScene;
            if (null != curScene)
            {
                curScene.OpenPackUI();
            }
        }
        // Destroying this object runs OnDestroy, which removes the preview player and the
        // ShopManager subscriptions.
        GameObject.DestroyImmediate(this.gameObject, true);

        Utility.ClearMemory();
    }

    private void CreatePlayerModel(bool bMaster)
    {
        // Builds a CharacterData for the preview, replaces the old preview, swaps its controller
        // for MasterMallController and places it in the hall scene.
        mIsMaster = bMaster;
        CharacterData playerInfo = new CharacterData();
        if (bMaster)
        {
            CharacterData time1 = CharacterManager.Instance().GetMaster().GetCharacterData();

            Debug.Log("Master Dress" + time1);
            // Account ID 10000 is the key later passed to DestroyOtherPlayer, so every preview
            // must use this same value.
            playerInfo.nAccountID = 10000;
            playerInfo.strName = "model";
            playerInfo.nClothID = time1.nClothID;
            playerInfo.nFaceID = time1.nFaceID;
            playerInfo.nHairID = time1.nHairID;
            playerInfo.nSpriteID = time1.nSpriteID;
            playerInfo.nSuitID = time1.nSuitID;
            playerInfo.nTailID = time1.nTailID;
            playerInfo.nTrousersID = time1.nTrousersID;
            playerInfo.nWeaponID = time1.nWeaponID;
            playerInfo.nWingID = time1.nWingID;
            playerInfo.eSex = time1.eSex;

            Debug.Log(string.Format("playerInfo info ClothID[{0}]  TrousersID[{1}]  HairID[{2}]  FaceID[{3}]  WingID[{4}]  TailID[{5}]  WeaponID[{6}]  SpriteID[{7}] SuitID[{8}]",
                 playerInfo.nClothID, playerInfo.nTrousersID, playerInfo.nHairID, playerInfo.nFaceID, playerInfo.nWingID, playerInfo.nTailID, playerInfo.nWeaponID, playerInfo.nSpriteID, playerInfo.nSuitID));
            mBtnAdd2Cart.SetActive(true);
        }
        else
        {
            playerInfo.nAccountID = 10000;
            // All part IDs are zero, giving an undressed model of the selected sex.
            playerInfo.nClothID = 0;
            playerInfo.nFaceID = 0;
            playerInfo.nHairID = 0;
            playerInfo.nSpriteID = 0;
            playerInfo.nSuitID = 0;
            playerInfo.nTailID = 0;
            playerInfo.nTrousersID = 0;
            playerInfo.nWeaponID = 0;
            playerInfo.nWingID = 0;
            playerInfo.strName = "model";
            playerInfo.eSex = (SEX)mCurSex;
            mBtnAdd2Cart.SetActive(false);
        }

        // The old preview is removed before the new one is created, so only one character with
        // account ID 10000 exists at a time.
        if (mCurPlayer != null)
        {
            CharacterManager.Instance().DestroyOtherPlayer(10000);
        }
        mCurPlayer = FakeMaster(playerInfo);
        mCurPlayer.SetPlayerLayer("Hero0");
        // The normal CharController is removed immediately and MasterMallController added in its
        // place on the preview.
        CharController lCharCtrl = mCurPlayer.gameObject.GetComponent<CharController>();
        if (lCharCtrl != null)
            GameObject.DestroyImmediate(lCharCtrl);

        mCurPlayer.gameObject.AddComponent<MasterMallController>();

        HallScene curScene = SceneManager.Instance().GetCurScene() as HallScene;
        // Outside a HallScene the model is created but not placed.
        if (curScene == null)
            return;
        curScene.SetPlayerBorn3InMallUI(mCurPlayer);
    }

    private Player FakeMaster(CharacterData playerdata)
    {
        // The "as Player" cast yields null if CreateCharacter returns some other Character type.
        Player player = (CharacterManager.Instance().CreateCharacter(false, playerdata) as Player);
        return player;
    }


    //商品相关
    private void ShowShopItemByShowTypeAndSex(ShowType showtype, byte mSex)
    {
        // ST_CARD returns early through the card overload; every other value fills this list and
        // falls through to InitShopItem.
        List<ShopItem> mShopItemList = new List<ShopItem>();
        switch (showtype)
        {
            case ShowType.ST_SUIT:
                mShopItemList = ShopManager.Instance().GetShopWHOLEDRESS(mSex);
                break;
            case ShowType.ST_UP:
                mShopItemList = ShopManager.Instance().GetShopTOPS(mSex);
                break;
            case ShowType.ST_DOWN:
                mShopItemList = ShopManager.Instance().GetShopBOTTOMS(mSex);
                break;
            case ShowType.ST_HEAD:
                mShopItemList = ShopManager.Instance().GetShopHEADS(mSex);
                break;
            case ShowType.ST_ORNAMENT:
                mShopItemList = ShopManager.Instance().GetShopBEDECKS(mSex);
                break;
            case ShowType.ST_WEAPON:
                mShopItemList = ShopManager.Instance().GetShopWEAPONS(mSex);
                break;
            case ShowType.ST_CARD:
                List<CardItem> mShopItemList2 = ShopManager.Instance().GetShopKapian();
                InitShopItem(mShopItemList2);
                return;
        }
        InitShopItem(mShopItemList);
    }

    /// <summary>
    /// Rebuilds the main grid in four groups: items with a diamond price above zero, then unpriced
    /// items with mShowType 1, then unpriced with mShowType 2, then the remaining unpriced items,
    /// each group sorted by descending mItemID. For example IDs 5 and 9 priced, 3 unpriced type 1,
    /// 7 unpriced type 2 and 8 unpriced type 0 give the order 9, 5, 3, 7, 8.
    /// </summary>
    private void InitShopItem(List<ShopItem> datalist)
    {
        if (mMallDraggablePanel == null || mMallGrid == null)
        {
            Debug.LogError(string.Format("InitShopItem fail,mMallDraggablePanel or mMallGrid is null"));
            return;
        }
        mMallGrid.gameObject.SetActive(true);
        // The main grid and off-shelf panel are shown one at a time; building this grid hides the
        // off-shelf panel and title.
        ShowShopOffMessage(false);

        // The background follows the input count, which still includes items later dropped for
        // having no template.
        if (datalist.Count == 0)
        {
            mShopBack.SetActive(false);
        }
        else
        {
            mShopBack.SetActive(true);
        }

        List<ShopItem> saleList = new List<ShopItem>();
        List<ShopItem> nosaleList = new List<ShopItem>();
        for (int i = 0; i < datalist.Count; ++i)
        {
            ItemTemplate template = ItemTemplateMgr.Instance().GetItemData(datalist[i].mItemID);
            // Items with no template are left out of every group and never shown.
            if (template == null)
            {
                continue;
            }
            if (template.GetBuyDiamond() > 0)
            {
                saleList.Add(datalist[i]);
            }
            else
            {
                nosaleList.Add(datalist[i]);
            }
        }

        List<ShopItem> nosaleICONList = new List<ShopItem>();
        List<ShopItem> nosaleNoICONList = new List<ShopItem>();
        for (int i = 0; i < nosaleList.Count; ++i)
        {
            if (nosaleList[i].mShowType == 1)
            {
                nosaleICONList.Add(nosaleList[i]);
            }
            else
            {
                nosaleNoICONList.Add(nosaleList[i]);
            }
        }

        List<ShopItem> saleICONList = new List<ShopItem>();
        List<ShopItem> saleNoICONList = new List<ShopItem>();
        // Only unpriced items not of mShowType 1 reach this split.
        for (int i = 0; i < nosaleNoICONList.Count; ++i)
        {
            if (nosaleNoICONList[i].mShowType == 2)
            {
                saleICONList.Add(nosaleNoICONList[i]);
            }
            else
            {
                saleNoICONList.Add(nosaleNoICONList[i]);
            }
        }

        ShopItemSort(ref saleList);
        ShopItemSort(ref nosaleICONList);
        ShopItemSort(ref saleICONList);
        ShopItemSort(ref saleNoICONList);

        List<ShopItem> newlist = new List<ShopItem>();

        for (int i = 0; i < saleList.Count; ++i)
        {
            newlist.Add(saleList[i]);
        }
        for (int i = 0; i < nosaleICONList.Count; ++i)
        {
            newlist.Add(nosaleICONList[i]);
        }
        for (int i = 0; i < saleICONList.Count; ++i)
        {
            newlist.Add(saleICONList[i]);
        }
        for (int i = 0; i < saleNoICONList.Count; ++i)
        {
            newlist.Add(saleNoICONList[i]);
        }

        // Removes all existing entries by tag before spawning, so the grid never mixes old and new
        // lists.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ShopItem1");
        for (int i = 0; i < objs.Length; ++i)
        {
            if (objs[i] != null)
            {
                GameObject.DestroyImmediate(objs[i], true);
            }
        }
        mMallGrid.repositionNow = true;
        mMallGrid.Reposition();

        for (int i = 0; i < newlist.Count; i++)
        {
            GameObject newObj = Utility.CreateGameObjectFromPrefab(s_strShopItem1Preafab);
            if (newObj == null)
                continue;

            // Each entry is named after its index in the final sorted list.
            newObj.name = i.ToString();
            newObj.transform.parent = mMallGrid.transform;
            UIDragPanelContents content = newObj.GetComponent<UIDragPanelContents>();
            // An entry without UIDragPanelContents is parented but not bound to data, and keeps
            // its prefab position and scale.
            if (content != null)
            {
                content.draggablePanel = mMallDraggablePanel;

                MallItem item = newObj.GetComponent<MallItem>();
                if (item != null)
                {
                    item.InitData(newlist[i], this);
                }
                newObj.transform.localPosition = new Vector3(0, 0, -1);
                newObj.transform.localScale = new Vector3(1, 1, 1);
            }
            // The grid is repositioned after each added entry, then the panel scroll is reset once
            // at the end.
            mMallGrid.Reposition();
        }

        mMallDraggablePanel.ResetPosition();
    }

    /// <summary>
    /// Same grouping, sorting and spawning as the ShopItem overload; each CardItem is cast to
    /// ShopItem so the same sort and MallItem.InitData path is reused.
    /// </summary>
    private void InitShopItem(List<CardItem> datalist)
    {
        if (mMallDraggablePanel == null || mMallGrid == null)
        {
            Debug.LogError(string.Format("InitShopItem fail,mMallDraggablePanel or mMallGrid is null"));
            return;
        }
        mMallGrid.gameObject.SetActive(true);
        ShowShopOffMessage(false);

        if (datalist.Count == 0)
        {
            mShopBack.SetActive(false);
        }
        else
        {
            mShopBack.SetActive(true);
        }

        List<ShopItem> saleList = new List<ShopItem>();
        List<ShopItem> nosaleList = new List<ShopItem>();
        for (int i = 0; i < datalist.Count; ++i)
        {
            ItemTemplate template = ItemTemplateMgr.Instance().GetItemData(datalist[i].mItemID);
            if (template != null)
            {
                if (template.GetBuyDiamond() > 0)
                {
                    saleList.Add((ShopItem)datalist[i]);
                }
                else
                {
                    nosaleList.Add((ShopItem)datalist[i]);
                }
            }
        }

        List<ShopItem> nosaleICONList = new List<ShopItem>();
        List<ShopItem> nosaleNoICONList = new List<ShopItem>();
        for (int i = 0; i < nosaleList.Count; ++i)
        {
            if (nosaleList[i].mShowType == 1)
            {
                nosaleICONList.Add(nosaleList[i]);
            }
            else
            {
                nosaleNoICONList.Add(nosaleList[i]);
            }
        }

        List<ShopItem> saleICONList = new List<ShopItem>();
        List<ShopItem> saleNoICONList = new List<ShopItem>();
        for (int i = 0; i < nosaleNoICONList.Count; ++i)
        {
            if (nosaleNoICONList[i].mShowType == 2)
            {
                saleICONList.Add(nosaleNoICONList[i]);
            }
            else
            {
                saleNoICONList.Add(nosaleNoICONList[i]);
            }
        }

        ShopItemSort(ref saleList);
        ShopItemSort(ref nosaleICONList);
        ShopItemSort(ref saleICONList);
        ShopItemSort(ref saleNoICONList);

        List<ShopItem> newlist = new List<ShopItem>();

        for (int i = 0; i < saleList.Count; ++i)
        {
            newlist.Add(saleList[i]);
        }
        for (int i = 0; i < nosaleICONList.Count; ++i)
        {
            newlist.Add(nosaleICONList[i]);
        }
        for (int i = 0; i < saleICONList.Count; ++i)
        {
            newlist.Add(saleICONList[i]);
        }
        for (int i = 0; i < saleNoICONList.Count; ++i)
        {
            newlist.Add(saleNoICONList[i]);
        }

        GameObject[] objs = GameObject.FindGameObjectsWithTag("ShopItem1");
        for (int i = 0; i < objs.Length; ++i)
        {
            if (objs[i] != null)
            {
                GameObject.DestroyImmediate(objs[i], true);
            }
        }
        mMallGrid.repositionNow = true;
        mMallGrid.Reposition();

        for (int i = 0; i < newlist.Count; i++)
        {
            GameObject newObj = Utility.CreateGameObjectFromPrefab(s_strShopItem1Preafab);
            if (newObj == null)
                continue;

            newObj.name = i.ToString();
            newObj.transform.parent = mMallGrid.transform;
            UIDragPanelContents content = newObj.GetComponent<UIDragPanelContents>();
            if (content != null)
            {
                content.draggablePanel = mMallDraggablePanel;

                MallItem item = newObj.GetComponent<MallItem>();
                if (item != null)
                {
                    item.InitData(newlist[i], this);
                }
                newObj.transform.localPosition = new Vector3(0, 0, -1);
                newObj.transform.localScale = new Vector3(1, 1, 1);
            }
            mMallGrid.Reposition();
        }

        mMallDraggablePanel.ResetPosition();
    }

    /// <summary>
    /// Bubble sort into descending mItemID over Count-1 passes; equal IDs are never swapped. For
    /// [3, 9, 5] the first pass swaps to [9, 3, 5] then [9, 5, 3], and the second pass changes
    /// nothing.
    /// </summary>
    private void ShopItemSort(ref List<ShopItem> data)
    {
        // Lists of zero or one item are already sorted.
        if (data.Count < 2)
        {
            return;
        }

        for (int i = 1; i < data.Count; ++i)
        {
            for (int j = 0; j < data.Count - 1; ++j)
            {
                if (data[j].mItemID < data[j + 1].mItemID)
                {
                    ShopItem temp = data[j];
                    data[j] = data[j + 1];
                    data[j + 1] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Puts an item on the preview and records it in ShopManager, then updates the grid: the entry
    /// with this ID is marked as used and any other entry of the same item type is taken off.
    /// </summary>
    public void OnPlayerSwapDress(uint nDressID)
    {
        CharacterElement fashionType = ItemTemplateMgr.Instance().GetItemFashionType(nDressID);
        uint nModelID = ItemTemplateMgr.Instance().GetItemModelID(nDressID);
        byte nSmallType = ItemTemplateMgr.Instance().GetItemSmallType(nDressID);
        EItemType baoxiang = ItemTemplateMgr.Instance().GetEquipTypeByOnlyID(nDressID);
        // The item's small type is passed as a WeaponType whatever the fashion type is.
        mCurPlayer.Dress(fashionType, nModelID, (WeaponType)nSmallType);
        ShopManager.Instance().AddOneWellBuyShop(nDressID);
        ShopManager.Instance().UpOneShopDress(nDressID);

        GameObject[] objs = GameObject.FindGameObjectsWithTag("ShopItem1");
        for (int i = 0; i < objs.Length; ++i)
        {
            MallItem item = objs[i].GetComponent<MallItem>();
            if (item != null)
            {
                if (item.mData.mItemID == nDressID)
                {
                    item.SetIsUsing(true);
                }
                else if (item.mData.mItemType == baoxiang)
                {
                    item.SetIsUsing(false);
                    ShopManager.Instance().UpOneShopTakeOff(item.mData.mItemID);
                }
            }
        }
        // Shows the name and attributes of the item just put on.
        ShowDressMessage(nDressID, false);

        // Plays one of the three change-cloth effects on the preview.
        ShowChangeCloth(mCurPlayer);
    }

    /// <summary>
    /// Takes an item off the preview by dressing its slot with model ID 0 and removing it from
    /// ShopManager's list.
    /// </summary>
    public void OnPlayerTakeoff(uint nDressID)
    {
        CharacterElement fashionType = ItemTemplateMgr.Instance().GetItemFashionType(nDressID);
        uint nModelID = ItemTemplateMgr.Instance().GetItemModelID(nDressID);
        byte nSmallType = ItemTemplateMgr.Instance().GetItemSmallType(nDressID);
        mCurPlayer.Dress(fashionType, 0, (WeaponType)nSmallType);
        ShopManager.Instance().DelOneWellBuyShop(nDressID);

        GameObject[] objs = GameObject.FindGameObjectsWithTag("ShopItem1");
        for (int i = 0; i < objs.Length; ++i)
        {
            MallItem item = objs[i].GetComponent<MallItem>();
            // Only the first grid entry with this ID is cleared; the loop stops there.
            if (item != null && item.mData.mItemID == nDressID)
            {
                item.SetIsUsing(false);
                ShopManager.Instance().UpOneShopTakeOff(nDressID);
                break;
            }
        }
    }

    /// <summary>
    /// With bClear, or for an ID with no template, both labels are emptied.
    /// </summary>
    private void ShowDressMessage(uint nDressID, bool bClear)
    {
        if (bClear)
        {
            mAttributeText1.text = string.Empty;
            mItemNameText.text = string.Empty;
            return;
        }

        ItemTemplate Dressitem = ItemTemplateMgr.Instance().GetItemData(nDressID);
        if (Dressitem == null)
        {
            mAttributeText1.text = string.Empty;
            mItemNameText.text = string.Empty;
            return;
        }
        mItemNameText.text = Dressitem.GetItemName();
        // Attribute lines come from EquipmentUpgradeMgr with level 0; a combat-power line built
        // from string 102 is added only when the item's CP is above zero.
        List<string> listDesc = EquipmentUpgradeMgr.Instance().GetEquipMentAttributeDesc(Dressitem.GetItemType(), 0, nDressID);
        int iUserCp = Dressitem.GetUserCP();
        string desc4 = StringManager.Instance().Get(102);
        if (iUserCp > 0)
        {
            listDesc.Add(string.Format(desc4, iUserCp));
        }
        string desc = string.Empty;
        for (int i = 0; i < listDesc.Count; ++i)
        {
            // Each line, including the last, ends with a newline.
            desc += listDesc[i] + "\n";
        }
        mAttributeText1.text = desc;
    }
    /// <summary>
    /// Moves the given object under the cart button's parent while keeping its local scale, places
    /// it at the world point TPoint, and starts it flying toward the cart.
    /// </summary>
    public void OnAddItemToCart(uint nItemID, GameObject obj, Vector3 TPoint)
    {
        Vector3 localScale = obj.transform.localScale;
        obj.transform.parent = mBtnCart.transform.parent;
        obj.transform.localScale = localScale;
        obj.transform.position = TPoint;

        Vector3 MToPoint = obj.transform.localPosition;
        // Local z is forced to -20 after the world position is set.
        MToPoint.z = -20;
        obj.transform.localPosition = MToPoint;

        Vector3 endPoint = mBtnCart.transform.localPosition;
        // The flight ends 60 units left of the cart button on the same local y and z.
        Vector3 MEndPoint = new Vector3(endPoint.x - 60, endPoint.y, endPoint.z);
        StartCoroutine(TweenPositionObj(obj, MEndPoint));
    }
    /// <summary>
    /// Tweens for 0.5 seconds, hides the object after about 0.4 seconds and destroys it 0.1 seconds
    /// after that.
    /// </summary>
    private IEnumerator TweenPositionObj(GameObject obj, Vector3 endPosition)
    {
        TweenPosition.Begin(obj, 0.5f, endPosition);
        yield return new WaitForSeconds(0);
        yield return new WaitForSeconds(0.4f);
        Vector3 TPosition = obj.transform.localPosition;
        TPosition.z = -20;
        obj.transform.localPosition = TPosition;
        obj.SetActive(false);

        yield return new WaitForSeconds(0.1f);
        GameObject.Destroy(obj);
    }

    private void ShowChangeCloth(Character player)
    {
        if (player == null)
        { return; }

        // Each call increments the shared counter, so successive calls cycle through the three
        // effects.
        ++nIndex;
        StartCoroutine(DelayShowChangeDress(player, nIndex));
    }

    private IEnumerator DelayShowChangeDress(Character player, int nIndex)
    {
        // nIndex modulo 3 picks the effect: the first call has nIndex 1 and plays effect 2, then
        // effect 3, then effect 1, and so on.
        int n = nIndex % 3;
        if (n == 0)
        {
            player.SetCharacterChangeCloth1(true);
            // Yielding a plain value waits one frame, so each effect flag is on for a single
            // frame.
            yield return 1;
            player.SetCharacterChangeCloth1(false);
        }
        else if (n == 1)
        {
            player.SetCharacterChangeCloth2(true);
            yield return 1;
            player.SetCharacterChangeCloth2(false);
        }
        else
        {
            player.SetCharacterChangeCloth3(true);
            yield return 1;
            player.SetCharacterChangeCloth3(false);
        }
    }

    /// <summary>
    /// Sets the cart badge from ShopManager's count (with false); a positive count shows the number
    /// and its background, zero or less hides both.
    /// </summary>
    private void OnChangeShopCartNum()
    {
        int g = ShopManager.Instance().GetCurShoppingCartShopCount(false);
        if (mCartNum == null)
            return;

        if (g > 0)
        {
            mCartNum.text = g.ToString();
            if (!mCartBack.activeSelf)
            {
                mCartBack.SetActive(true);
            }
        }
        else
        {
            mCartNum.text = string.Empty;
            if (mCartBack.activeSelf)
            {
                mCartBack.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Registers for the shop-refresh message only when the login socket is connected; otherwise
    /// only a log line is written.
    /// </summary>
    void Start()
    {
        CommunicationMgr cm = CommunicationMgr.Instance();
        SocketClient scLogin = cm.GetSocketClient("login");
        if (scLogin != null && scLogin.IsConnected())
        {
            cm.RegisterMessageObject(PROTOCOL.SC_SHOP_REFRESH, this);
        }
        else
        {
            Debug.Log("MallUIModel no Socket connection!");
        }
    }

    /// <summary>
    /// Shows a message box with string 205 and closes the mall through OnShopRefreshOK when OK is
    /// pressed.
    /// </summary>
    public void SC_SHOP_REFRESH()
    {
        GameObject newObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
        if (newObj != null)
        {
            MessageBoxUI boxUI = newObj.GetComponent<MessageBoxUI>();
            if (boxUI != null)
            {
                string txt = StringManager.Instance().Get(205);
                boxUI.SetMessageBox(txt);
                // Removing before adding keeps the OK handler from being attached twice to the
                // same box.
                boxUI.OnOkPressed -= OnShopRefreshOK;
                boxUI.OnOkPressed += OnShopRefreshOK;
            }
        }
    }

    /// <summary>
    /// Runs on every destruction, including OnCloseClick's; the same unsubscription is safe to
    /// repeat because mShopMgr stays set.
    /// </summary>
    private void OnDestroy()
    {
        // The preview is removed through its account ID only when it and the stored
        // CharacterManager both exist.
        if (mCurPlayer != null && mCharacterMgr != null)
        {
            mCharacterMgr.DestroyOtherPlayer(10000);
        }
        if (mShopMgr != null)
        {
            mShopMgr.OnCurCartChange -= OnChangeShopCartNum;
            mShopMgr.ShopItemOffEvent -= ShopItemOffEvent;
        }
    }

    /// <summary>
    /// Closes the mall first, then shows the waiting UI and sends request 20189 carrying the
    /// master's account ID to the login socket.
    /// </summary>
    private void OnShopRefreshOK()
    {
        OnCloseClick(null);
        SceneManager.Instance().ShowWaitingUI(true);

        //重新拉取商城数据
        SocketMessage.SendBegin("login", 20189);
        // mTMaster is still set here because OnCloseClick does not clear it.
        SocketMessage.SendUint(mTMaster.GetAccountID());
        SocketMessage.SendEnd();
    }

    private void ShopItemOffEvent(byte bOff)
    {
        //未收到下架时间
        if (bOff == 0)
        {
            return;
        }

        // The end time is copied before either coroutine starts, since the countdown reads
        // nOffTime.
        nOffTime = ShopManager.Instance().nOffTimeEnd;
        // Both coroutines are started by name.
        StartCoroutine("DelayShowOffShop");
        StartCoroutine("DelayShowForeverShopTime");
    }

    IEnumerator DelayShowOffShop()
    {
        // Yields one frame, then builds the off-shelf grid for the current sex.
        yield return 5;
        InitOffShop(mCurSex);
    }

    /// <summary>
    /// Hides the main grid, shows the off-shelf panel, clears the off grid's children and fills it
    /// from ShopManager's off list for the given sex.
    /// </summary>
    private void InitOffShop(byte bSex)
    {
        if (mMallGrid == null || null == mOffPanel || null == mOffDraggablePanel || null == mOffGrid)
        {
            return;
        }
        mMallGrid.gameObject.SetActive(false);
        ShowShopOffMessage(true);

        // Children are collected first and destroyed afterwards, because destroying while reading
        // by index would shift the remaining indices.
        List<Transform> listTrans = new List<Transform>();
        for (int i = 0; i < mOffGrid.transform.childCount; ++i)
        {
            listTrans.Add(mOffGrid.transform.GetChild(i));
        }
        for (int i = 0; i < listTrans.Count; ++i)
        {
            GameObject.DestroyImmediate(listTrans[i].gameObject, true);
        }
        mMallGrid.repositionNow = true;

        List<ShopItem> mShopItemList = ShopManager.Instance().GetShopOffListBySex(bSex);
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            GameObject newObj = Utility.CreateGameObjectFromPrefab(s_strShopItem1Preafab);
            if (newObj == null)
                continue;

            newObj.name = i.ToString();
            newObj.transform.parent = mOffGrid.transform;
            // Off-shelf entries are bound with InitOffData rather than InitData and are spawned
            // whether or not they have UIDragPanelContents.
            MallItem item = newObj.GetComponent<MallItem>();
            if (item != null)
            {
                item.InitOffData(mShopItemList[i], this);
            }
            newObj.transform.localPosition = new Vector3(0, 0, -1);
            newObj.transform.localScale = new Vector3(1, 1, 1);
            mOffGrid.Reposition();
        }
        mOffDraggablePanel.ResetPosition();
    }

    private void ShowShopOffMessage(bool bShow)
    {
        if (null == mOffPanel || null == mOffTitle)
        {
            return;
        }
        mOffPanel.SetActive(bShow);
        mOffTitle.SetActive(bShow);
    }

    /// <summary>
    /// Updates the off-shelf countdown every 60 seconds as two-digit days, hours and minutes; for
    /// example 90061 seconds left shows 01, 01 and 01.
    /// </summary>
    IEnumerator DelayShowForeverShopTime()
    {
        // With any label missing the countdown never runs.
        if (null == mDay || null == mHour || null == mMinute)
        {
            yield break;
        }
        while (true)
        {
            // While the time manager is missing the loop only waits another minute.
            if (mTimeMgr != null)
            {
                uint nCurrentTime = mTimeMgr.GetServerTime();
                // Comparing before subtracting keeps the unsigned difference from wrapping when
                // the end time has passed.
                if (nOffTime >= nCurrentTime)
                {
                    int nTime = (int)(nOffTime - nCurrentTime);
                    TimeSpan ts = TimeSpan.FromSeconds(nTime);

                    mDay.text = string.Format("{0:D2}", ts.Days);
                    mHour.text = string.Format("{0:D2}", ts.Hours);
                    mMinute.text = string.Format("{0:D2}", ts.Minutes);
                }
                else
                {
                    // Once the end time has passed the labels show "0" and the coroutine ends.
                    mDay.text = "0";
                    mHour.text = "0";
                    mMinute.text = "0";
                    yield break;
                }
            }
            yield return new WaitForSeconds(60);
        }
    }
}
