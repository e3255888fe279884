/*
 * Holds the client's shop catalogue, a boy cart and a girl cart, a try-on list and sale data. It
 * also prices purchases and sends buy requests to the server. Start runs a coroutine that loads
 * three XML tables in order: time-type rebates, shop items, then cards. It sets the prepared flag
 * when it finishes, or earlier if the first or second table comes back empty, so callers should
 * check GetIsInitialized before using the lists. Cart operations act on the cart chosen by the
 * current model sex, and most of them raise OnCurCartChange so views can refresh. Prices combine a
 * time-type rebate with a per-item rebate, both in ten-thousandths, and an active sale entry can
 * replace the per-item rebate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;


public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Created lazily by Instance through KernelManager; every later call returns the same
    /// component.
    /// </summary>
    private static ShopManager s_Instance = null;

    public delegate void OnChanageCurCart();
    /// <summary>
    /// Raised after the cart contents or the model sex change, so listeners can re-read
    /// GetCurCartList and the totals.
    /// </summary>
    public event OnChanageCurCart OnCurCartChange = null;
    /// <summary>
    /// Raised by ShopItemOffResult with 1 when at least one sale item is recorded and 0 otherwise.
    /// </summary>
    public event ShopMgrDataEvent<byte> ShopItemOffEvent = null;

    /// <summary>
    /// One row per time type, holding its duration and its rebate in ten-thousandths;
    /// GetShopItemTypeRebate uses the first row that matches.
    /// </summary>
    private List<ShopItemTimeTypeCfg> mShopItemTimeTypeCfg = new List<ShopItemTimeTypeCfg>();
    /// <summary>
    /// Catalogue loaded by InitShopData. Every lookup by ID scans it in order and stops at the
    /// first match.
    /// </summary>
    private List<ShopItem> mShopItemList = new List<ShopItem>();
    /// <summary>
    /// Cards loaded from the card table; each card copies type, rebate, sex and show type from the
    /// shop row with the same ID when one exists.
    /// </summary>
    private List<CardItem> mShopCardList = new List<CardItem>();

    private bool m_bIsPrepared = false;
    /// <summary>
    /// A value of 1 selects the boy cart; any other value, including the default 0, selects the
    /// girl cart.
    /// </summary>
    private byte mCurModelSex;
    /// <summary>
    /// Carts map each goods ID to itself, so ContainsKey doubles as the duplicate check and
    /// iterating Value gives the IDs.
    /// </summary>
    private Dictionary<uint, uint> mGirlCartList = new Dictionary<uint, uint>();
    private Dictionary<uint, uint> mBoyCartList = new Dictionary<uint, uint>();
    /// <summary>
    /// These lists record the insertion order of the matching cart, so AddGoods can evict the
    /// oldest entry once a cart holds 99. AddGoods, DelGoods and ClearCurShoppingCart keep them in
    /// step with the dictionaries.
    /// </summary>
    private List<uint> mGirlShopList = new List<uint>();
    private List<uint> mBoyShopList = new List<uint>();
    //试穿功能相关数据处理

    private Dictionary<uint, uint> mCurDressList = new Dictionary<uint, uint>();
    /// <summary>
    /// IDs of expired shop outfits, keyed and valued by the same ID; only IDs found in the
    /// catalogue are added.
    /// </summary>
    private Dictionary<uint, uint> mDisableShopList = new Dictionary<uint, uint>();
    public bool mBSaveSelfImage { get; set; }

    public static ShopManager Instance()
    {
        // AddKernel creates the component; later calls skip this branch and return the stored
        // instance.
        if (s_Instance == null)
            s_Instance = KernelManager.Instance().AddKernel<ShopManager>();

        return s_Instance;
    }

    public bool GetIsInitialized()
    {
        return m_bIsPrepared;
    }
    //当前有失效商城的装
    public bool bHaveDisableDress
    {
        get;
        set;
    }
    //当天提示过失效的装
    public bool GetTodayIsShowDisableDress()
    {
        bool bshow = false;
        if (PlayerPrefs.HasKey("TodayShowDressTime"))
        {
            int nTimeSet = PlayerPrefs.GetInt("TodayShowDressTime", 0);
            // TimeSpan.Days turns seconds into whole days counted from zero, so two times on the
            // same day give the same number. For example, 172800 and 200000 seconds both give day
            // 2.
            int nDay = TimeSpan.FromSeconds((float)(nTimeSet * 1.0f)).Days;
            int nCurDay = TimeSpan.FromSeconds((double)(TimeManager.Instance().GetServerTime())).Days;
            Debug.Log(string.Format("-----Day[{0}] Day[{1}]", nDay, nCurDay));
            if (nDay != nCurDay)
            {
                bshow = false;
            }
            else
            {
                bshow = true;
            }
        }
        // The current server time is stored on every call, even after a first call today. A second
        // call on the same day therefore returns true.
        SetTodayShowDisableDressTime(TimeManager.Instance().GetServerTime());
        Debug.Log(string.Format("----Show[{0}]",bshow));
        return bshow;
    }
    //今天已提示
    public void SetTodayShowDisableDressTime(uint nServerTime)
    {
        // PlayerPrefs only stores ints, so the uint server time is cast to int here.
        PlayerPrefs.SetInt("TodayShowDressTime", (int)nServerTime);
    }

    void Start()
    {
        // Loading runs as a coroutine so that WWW fetches can be awaited across frames.
        StartCoroutine(InitShopData());
    }
    //将超商城时间的装删掉
    public void AddDisableShop(uint nEquipID)
    {
        // The lookup logs an error and returns null for IDs not in the catalogue, and those IDs
        // are not recorded.
        ShopItem tShopitem = GetShopDataByShopID(nEquipID);
        if (tShopitem == null)
            return;
        if (!mDisableShopList.ContainsKey(nEquipID))
        {
            mDisableShopList.Add(nEquipID, nEquipID);
        }
    }
    public Dictionary<uint, uint> GetCurDisableShopList()
    {
        return mDisableShopList;
    }
    public void ClearDisableShopList()
    {
        mDisableShopList.Clear();
    }
    public void AddDisableShopToCurShopCart()
    {
        // Each AddGoods call fires OnCurCartChange and is subject to the 99-item cart limit, so
        // expired outfits can push out the oldest cart entries.
        foreach (KeyValuePair<uint, uint> item in mDisableShopList)
        {
            AddGoods(item.Value);
        }
    }

    /// <summary>
    /// Applies both rebates in turn with integer division, where 10000 means no discount. A price
    /// of 500 with rebates 8000 and 9000 goes 500*8000/10000 = 400, then 400*9000/10000 = 360.
    /// Because each step truncates, the result can fall below the exact product.
    /// </summary>
    public int GetPrice(int nAllPrice, int nDayRebeat, int nShopRebeat)
    {
        uint uRebeat = 10000;
        // The product is taken in ulong because a price times a rebate can exceed int range; for
        // example, 500000*10000 is 5,000,000,000.
        ulong nRealPrice = (ulong)nAllPrice * (ulong)nDayRebeat;
        nRealPrice /= uRebeat;
        nRealPrice *= (ulong)nShopRebeat;
        nRealPrice /= uRebeat;
        return (int)nRealPrice;
    }
    /// <summary>
    /// Adds the price of each cart entry to the ref totals without resetting them, so the caller
    /// must pass zeros to get this cart's price alone. Entries missing a template or a shop row are
    /// skipped.
    /// </summary>
    public void GetCurShopingCartPrice(ShopItemType shopType,bool bSave,ref int nRmbPrice,ref int nGoldPrice)
    {
        int nCurShopTypeReaBeat = GetShopItemTypeRebate(shopType);
        int nCurPrice = 0;
        // When bSave is true the try-on list is priced instead of the current sex's cart.
        Dictionary<uint, uint> ShoppingCart = GetCurCartList(bSave);
        if (shopType == ShopItemType.SHOP_ITEM_FOREVER)
        {
            foreach (KeyValuePair<uint, uint> ishop in ShoppingCart)
            {
                ItemTemplate iTPData = ItemTemplateMgr.Instance().GetItemData(ishop.Value);
                ShopItem shopData = GetShopDataByShopID(ishop.Value);
                if (iTPData != null && shopData != null)
                {
                    int nItemRebeat = shopData.mRebeat;
                    // For the forever time type, a sale rebate for this ID replaces the item's
                    // normal rebate.
                    UpdateShopOffRebeat(ishop.Value, ref nItemRebeat);
                    nCurPrice = GetPrice(iTPData.GetBuyDiamond(), nCurShopTypeReaBeat, nItemRebeat);
                    nRmbPrice += nCurPrice;
                }
            }
        }
        else
        {
            foreach (KeyValuePair<uint, uint> ishop in ShoppingCart)
            {
                ItemTemplate iTPData = ItemTemplateMgr.Instance().GetItemData(ishop.Value);
                ShopItem shopData = GetShopDataByShopID(ishop.Value);
                if (iTPData != null && shopData != null)
                {
                    int nItemRebeat = shopData.mRebeat;
                    EItemType type = iTPData.GetItemType();
                    // Whole outfits and the gold-exp card are always priced in diamonds; every
                    // other item type is priced in gold.
                    if (type == EItemType.IT_WHOLEDRESS || type == EItemType.IT_CARD_GOLD_EXP)
                    {                      
                        nCurPrice = GetPrice(iTPData.GetBuyDiamond(), nCurShopTypeReaBeat, nItemRebeat);
                        nRmbPrice += nCurPrice;
                    }
                    else
                    {                       
                        nCurPrice = GetPrice(iTPData.GetBuyGold(), nCurShopTypeReaBeat, nItemRebeat);
                        nGoldPrice += nCurPrice;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Works like GetCurShopingCartPrice, but skips items the player already owns forever and adds
    /// one to nForeverCount for each. Callers can use that count to report items that will not be
    /// bought.
    /// </summary>
    public void GetCurShopingCartPriceNoForever(ShopItemType shopType, bool bSaveImage, ref int nRmbPrice, ref int nGoldPrice, ref int nForeverCount)
    {
        int nCurShopTypeReaBeat = GetShopItemTypeRebate(shopType);
        int nCurPrice = 0;
        Dictionary<uint, uint> ShoppingCart = GetCurCartList(bSaveImage);
        if (shopType == ShopItemType.SHOP_ITEM_FOREVER)
        {
            foreach (KeyValuePair<uint, uint> ishop in ShoppingCart)
            {
                // Ownership is checked before the template lookup, so owned items add nothing to
                // either price total.
                bool BHave = CharacterManager.Instance().GetMaster().WhetherHasTheEqupForever(ishop.Value);
                if (BHave)
                {
                    nForeverCount += 1;
                }
                else
                {
                    ItemTemplate iTPData = ItemTemplateMgr.Instance().GetItemData(ishop.Value);
                    ShopItem shopData = GetShopDataByShopID(ishop.Value);
                    if (iTPData != null && shopData != null)
                    {
                        int nItemRebeat = shopData.mRebeat;
                        UpdateShopOffRebeat(ishop.Value, ref nItemRebeat);
                        nCurPrice = GetPrice(iTPData.GetBuyDiamond(), nCurShopTypeReaBeat, nItemRebeat);
                        nRmbPrice += nCurPrice;
                    }
                }
               
            }
        }
        else
        {
            foreach (KeyValuePair<uint, uint> ishop in ShoppingCart)
            {
                bool BHave = CharacterManager.Instance().GetMaster().WhetherHasTheEqupForever(ishop.Value);
                if (BHave)
                {
                    nForeverCount += 1;
                }
                else
                {
                    ItemTemplate iTPData = ItemTemplateMgr.Instance().GetItemData(ishop.Value);
                    ShopItem shopData = GetShopDataByShopID(ishop.Value);
                    if (iTPData != null && shopData != null)
                    {
                        int nItemRebeat = shopData.mRebeat;
                        EItemType type = iTPData.GetItemType();
                        if (type == EItemType.IT_WHOLEDRESS || type == EItemType.IT_CARD_GOLD_EXP)
                        {                      
                            nCurPrice = GetPrice(iTPData.GetBuyDiamond(), nCurShopTypeReaBeat, nItemRebeat);
                            nRmbPrice += nCurPrice;
                        }
                        else
                        {                        
                            nCurPrice = GetPrice(iTPData.GetBuyGold(), nCurShopTypeReaBeat, nItemRebeat);
                            nGoldPrice += nCurPrice;
                        }
                    }
                }
            }
        }

    }

    //根据商城时间类型获取那个时间类型颗的折扣
    public int GetShopItemTypeRebate(ShopItemType type)
    {
        // If no row is configured for the type, 10000 is returned, which leaves prices unchanged
        // in GetPrice.
        int nShopRebeat = 10000;
        for (int i = 0; i < mShopItemTimeTypeCfg.Count; i++)
        {
            if (mShopItemTimeTypeCfg[i].mType == type)
            {
                nShopRebeat = mShopItemTimeTypeCfg[i].mRebeat;
                break;
            }

        }
        return nShopRebeat;
    }
    //根据时间类型获得时间类型的配置
    public ShopItemTimeTypeCfg GetShopItemRebateCfg(ShopItemType type)
    {
        for (int i = 0; i < mShopItemTimeTypeCfg.Count; i++)
        {
            if (mShopItemTimeTypeCfg[i].mType == type)
            {
                return mShopItemTimeTypeCfg[i];
            }

        }
        // Returns null when the type has no configured row.
        return null;
    }
    //根据shop表的shopid获得数据
    public ShopItem GetShopDataByShopID(uint nShopID)
    {
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemID == nShopID)
                return mShopItemList[i];
        }
        // Logs an error on every miss. This includes card IDs that have no shop row during
        // loading, and IDs passed to AddDisableShop.
        Debug.LogError(string.Format("-----GetShopDataByShopID ID[{0}] fail", nShopID));
        return null;
    }
    public void SetCurModelSex(Byte mSex)
    {
        mCurModelSex = mSex;
        // Changing the sex switches which cart GetCurCartList returns, so listeners are told even
        // though no cart was edited.
        if (OnCurCartChange != null)
        {
            OnCurCartChange();
        }
    }
    public Byte GetCurModelSex()
    {
        return mCurModelSex;
    }
	//判断购物车的衣服异性是否可以赠送
    public bool CanSendOther(Byte bsendSex)
    {
        // Sex 0 marks a unisex item, which never blocks gifting. Any item with a nonzero sex
        // different from bsendSex makes the result false, and an empty cart gives true.
        bool bSend = true;
        Dictionary<uint, uint> CurCart = GetCurCartList(false);
        foreach (KeyValuePair<uint, uint> item in CurCart)
        {
            ItemTemplate data = ItemTemplateMgr.Instance().GetItemData(item.Value);
            if (data != null)
            {
                Byte bitemSex = data.GetSex();
                if (bitemSex != 0 && bitemSex != bsendSex)
                {
                    bSend = false;
                }
            }
        }
        return bSend;
    }
    //单个装生效
    public void UpOneShopDress(uint nShopID)
    {
        // Marks the first catalogue row with this ID as worn.
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemID == nShopID)
            {
                mShopItemList[i].mUsing = true;
                break;
            }
        }
        ItemTemplate CurItem = ItemTemplateMgr.Instance().GetItemData(nShopID);
        if (CurItem == null)
            return;
        EItemType itemType = CurItem.GetItemType();
        // Separate parts and whole outfits cannot be worn together: wearing a part clears the worn
        // flag on every whole outfit, and wearing a whole outfit clears it on every cloth,
        // trousers, hair and face item. Other item types clear nothing.
        switch (itemType)
        {
            case EItemType.IT_CLOTH:
            case EItemType.IT_TROUSERS:
            case EItemType.IT_HAIR:
            case EItemType.IT_FACE:
                {
                    for (int i = 0; i < mShopItemList.Count; i++)
                    {
                        ItemTemplate data = ItemTemplateMgr.Instance().GetItemData(mShopItemList[i].mItemID);
                        if (data != null)
                        {
                            if (data.GetItemType() == EItemType.IT_WHOLEDRESS)
                            {
                                mShopItemList[i].mUsing = false;
                            }
                        }
                    }
                }
                break;
            case EItemType.IT_WHOLEDRESS:
                {
                    for (int i = 0; i < mShopItemList.Count; i++)
                    {
                        ItemTemplate data = ItemTemplateMgr.Instance().GetItemData(mShopItemList[i].mItemID);
                        if (data != null)
                        {
                            EItemType type = data.GetItemType();
                            if (type == EItemType.IT_CLOTH || type == EItemType.IT_TROUSERS || type == EItemType.IT_HAIR || type == EItemType.IT_FACE)
                            {
                                mShopItemList[i].mUsing = false;
                            }
                        }
                    }
                }
                break;
        }
    }
    //单个装失效
    public void UpOneShopTakeOff(uint nShopID)
    {
        // Only clears the worn flag on the first matching row; the try-on list is left as it is.
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemID == nShopID)
            {
                mShopItemList[i].mUsing = false;
                break;
            }
        }
    }
    //服装重置
    public void UpAllShopReset()
    {
        // Clears every worn flag and empties the try-on list, so the next save-image price covers
        // nothing.
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            mShopItemList[i].mUsing = false;
        }
        mCurDressList.Clear();
    }
    //根据性别得到查看购物车
    public Dictionary<uint, uint> GetCurCartList(bool bSaveImage)
    {
        // The try-on list is shared by both sexes; the two carts are chosen by mCurModelSex, where
        // 1 means boy.
        if (bSaveImage)
        {
            return mCurDressList;
        }
        else
        {
            if (mCurModelSex == 1)
            {
                return mBoyCartList;
            }
            else
            {
                return mGirlCartList;
            }
        }
    }
    //判断当前装是否可以added
    public bool CanAddItemToCart(uint nGoodsID)
    {
        // Returns false only when the ID is already in the current sex's cart; there is no check
        // against the 99-item limit here.
        bool bAdd = true;
        if (mCurModelSex ==1)
        {
            if (mBoyCartList.ContainsKey(nGoodsID))
            {
                bAdd = false;
            }
        }
        else
        {
            if (mGirlCartList.ContainsKey(nGoodsID))
            {
                bAdd = false;
            }
        }
        return bAdd;
    }
    //购买goods
    public void AddGoods(uint nGoodsID)
    {
        if (mCurModelSex == 1)
        {
            // When the cart already holds 99 entries, the oldest one (the head of the order list)
            // is removed before the new ID is added. For example, adding a 100th distinct item
            // drops the first one added.
            if (mBoyCartList.Count >= 99 && mBoyShopList.Count > 0)
            {
                mBoyCartList.Remove(mBoyShopList[0]);
                mBoyShopList.RemoveAt(0);
            }
            // Duplicates are ignored, so each ID appears at most once in both the dictionary and
            // the order list.
            if (!mBoyCartList.ContainsKey(nGoodsID))
            {
                mBoyCartList.Add(nGoodsID, nGoodsID);
                mBoyShopList.Add(nGoodsID);
            }
        }
        else
        {
            if (mGirlCartList.Count >= 99 && mGirlShopList.Count > 0)
            {
                mGirlCartList.Remove(mGirlShopList[0]);
                mGirlShopList.RemoveAt(0);
            }
            if (!mGirlCartList.ContainsKey(nGoodsID))
            {
                mGirlCartList.Add(nGoodsID, nGoodsID);
                mGirlShopList.Add(nGoodsID);
            }
        }
        if (OnCurCartChange != null)
        {
            OnCurCartChange();
        }
    }
    //删除
    public void DelGoods(uint nGoodsID)
    {
        // Removes the ID from both the cart and its order list so the next eviction does not pick
        // an ID that is no longer in the cart.
        if (mCurModelSex == 1)
        {
            if (mBoyCartList.ContainsKey(nGoodsID))
            {
                mBoyCartList.Remove(nGoodsID);
            }
            for (int i = 0; i < mBoyShopList.Count; i++)
            {
                if (mBoyShopList[i] == nGoodsID)
                {
                    mBoyShopList.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            if (mGirlCartList.ContainsKey(nGoodsID))
            {
                mGirlCartList.Remove(nGoodsID);
            }
            for (int i = 0; i < mGirlShopList.Count; i++)
            {
                if (mGirlShopList[i] == nGoodsID)
                {
                    mGirlShopList.RemoveAt(i);
                    break;
                }
            }
        }
        if (OnCurCartChange != null)
        {
            OnCurCartChange();
        }
    }
    //获得当前购物车商品个数
    public int GetCurShoppingCartShopCount(bool bSaveSelf)
    {
        // With bSaveSelf set this counts the try-on list; otherwise it counts the current sex's
        // cart.
        int nCount = 0;
        if (bSaveSelf)
        {
            nCount = mCurDressList.Count;
        }
        else
        {
            if (mCurModelSex == 1)
            {
                nCount = mBoyCartList.Count;
            }
            else
            {
                nCount = mGirlCartList.Count;
            }
        }
        return nCount;
    }
    //清空购物车
    public void ClearCurShoppingCart()
    {
        // Only the current sex's cart and its order list are cleared; the other sex's cart is
        // kept.
        if (mCurModelSex == 1)
        {
            mBoyCartList.Clear();
            mBoyShopList.Clear();
        }
        else
        {
            mGirlCartList.Clear();
            mGirlShopList.Clear();
        }
        if (OnCurCartChange != null)
        {
            OnCurCartChange();
        }
    }

    //试穿购物车操作
    //server的通知
    public void AddOneWellBuyShop(uint nShopID)
    {
        // Adds a shop ID to the try-on list, first removing anything that would occupy the same
        // slot. IDs missing from the catalogue are ignored.
        ShopItem tShopData = GetShopDataByShopID(nShopID);
        if (tShopData == null)
        {
            return;
        }
        // Taking off the same item type first means that trying on a second top replaces the
        // first.
        OnTakeoffOneDress(tShopData.mItemType);
        // Mirrors the rule in UpOneShopDress: a part removes any whole outfit, and a whole outfit
        // removes cloth, trousers, hair and face. Other types only replace their own type.
        switch (tShopData.mItemType)
        {
            case EItemType.IT_CLOTH:
            case EItemType.IT_TROUSERS:
            case EItemType.IT_HAIR:
            case EItemType.IT_FACE:
                OnTakeoffOneDress(EItemType.IT_WHOLEDRESS);
                break;
            case EItemType.IT_WHOLEDRESS:
                OnTakeoffOneDress(EItemType.IT_CLOTH);
                OnTakeoffOneDress(EItemType.IT_TROUSERS);
                OnTakeoffOneDress(EItemType.IT_HAIR);
                OnTakeoffOneDress(EItemType.IT_FACE);
                break;
            default:
                {

                }
                break;
        }
        //添加当前试穿
        if (!mCurDressList.ContainsKey(nShopID))
        {
            mCurDressList.Add(nShopID, nShopID);
        }
    }
    private void OnTakeoffOneDress(EItemType type)
    {
        // Removes at most one entry of the given type. The loop must break right after Remove,
        // because continuing to enumerate a Dictionary after modifying it throws
        // InvalidOperationException.
        foreach (KeyValuePair<uint, uint> item in mCurDressList)
        {
            ShopItem tshopitem = GetShopDataByShopID(item.Value);
            if (tshopitem == null)
            {
                continue;
            }
            if (tshopitem.mItemType == type)
            {
                mCurDressList.Remove(item.Key);
                break;
            }
        }

    }

    /// <summary>
    /// 购物车展示
    /// </summary>
    /// <param name="nShopID"></param>
    public void DelOneWellBuyShop(uint nShopID)
    {
        // Removes a single entry from the try-on list without firing OnCurCartChange.
        if (mCurDressList.ContainsKey(nShopID))
        {
            mCurDressList.Remove(nShopID);
        }
    }
    public void AddCurShoppingCart()
    {
        // Copies every try-on entry into the current sex's cart through AddGoods. Each added item
        // fires OnCurCartChange and counts toward the 99-item limit.
        foreach (KeyValuePair<uint,uint> ishop in mCurDressList)
        {
            AddGoods(ishop.Value);
        }
    }
    //初始化商店数据
    public IEnumerator InitShopData()
    {
        // Loading is deferred by one frame before any file is touched.
        yield return 0;

        // Each table is an XML document with a RECORDS root whose child elements are rows and
        // whose cfg_ child nodes hold the fields.
        string ShopCfgPath = Utility.GetFilePath("cfg_shopitemtimetype.xml");
        string sContents = string.Empty;
        // Paths containing "://" are fetched with WWW and awaited, and other paths are read
        // straight from disk.
        if (ShopCfgPath.Contains("://"))
        {
            WWW www = new WWW(ShopCfgPath);
            yield return www;
            sContents = www.text;
        }
        else
        {
            sContents = File.ReadAllText(ShopCfgPath);
        }
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(sContents);

        XmlNodeList nodeList = doc.SelectSingleNode("RECORDS").ChildNodes;

        mShopItemTimeTypeCfg.Clear();
        foreach (XmlElement xl1 in nodeList)
        {
            ShopItemTimeTypeCfg data = new ShopItemTimeTypeCfg();
            data.mType = (ShopItemType)Convert.ToUInt32(xl1.SelectSingleNode("cfg_Type").InnerText);
            data.mTime = Convert.ToInt32(xl1.SelectSingleNode("cfg_Time").InnerText);
            data.mRebeat = Convert.ToInt32(xl1.SelectSingleNode("cfg_rebeat").InnerText);
            mShopItemTimeTypeCfg.Add(data);
        }
        // If no time types are loaded, the prepared flag is still set and the item and card tables
        // are not loaded at all.
        if (mShopItemTimeTypeCfg.Count == 0)
        {
            Debug.LogError(string.Format("LoadShopData fail,mShopItemTimeTypeCfg is empty"));
            m_bIsPrepared = true;
            yield break;
        }

        string ShopRebeatPath = Utility.GetFilePath("cfg_shopitemrebeat.xml");
        string Shoprebeat = string.Empty;
        // The choice between WWW and disk for this table and the card table is made from the
        // time-type path, not from their own paths.
        if (ShopCfgPath.Contains("://"))
        {
            WWW www = new WWW(ShopRebeatPath);
            yield return www;
            Shoprebeat = www.text;
        }
        else
        {
            Shoprebeat = File.ReadAllText(ShopRebeatPath);
        }
        XmlDocument doc1 = new XmlDocument();
        doc1.LoadXml(Shoprebeat);

        XmlNodeList nodeList1 = doc1.SelectSingleNode("RECORDS").ChildNodes;

        mShopItemList.Clear();
        foreach (XmlElement xl1 in nodeList1)
        {
            ShopItem Tdata = new ShopItem();
            Tdata.mItemID = Convert.ToUInt32(xl1.SelectSingleNode("cfg_ItemID").InnerText);
            Tdata.mShowType = Convert.ToUInt32(xl1.SelectSingleNode("cfg_Type").InnerText);
            Tdata.mRebeat = Convert.ToInt32(xl1.SelectSingleNode("cfg_rebeat").InnerText);
            mShopItemList.Add(Tdata);
        }
        // An empty item table also sets the prepared flag and stops before the cards are loaded.
        if (mShopItemList.Count == 0)
        {
            Debug.LogError(string.Format("LoadShopData fail,mShopItemList is empty"));
            m_bIsPrepared = true;
            yield break;
        }
        else
        {
            // Fills in item type, image and sex from the item templates. Rows without a template
            // keep their default values for these fields.
            for (int i = 0; i < mShopItemList.Count; i++)
            {
                ItemTemplate TPData = ItemTemplateMgr.Instance().GetItemData(mShopItemList[i].mItemID);
                if (TPData != null)
                {
                    mShopItemList[i].mItemType = TPData.GetItemType();
                    mShopItemList[i].mImageID = TPData.GetImageID();
                    mShopItemList[i].mSex = TPData.GetSex();
                }
            }
        }

        ///////////读取卡片数据
        string CardPath = Utility.GetFilePath("cfg_card.xml");
        string CardData = string.Empty;
        if (ShopCfgPath.Contains("://"))
        {
            WWW www = new WWW(CardPath);
            yield return www;
            CardData = www.text;
        }
        else
        {
            CardData = File.ReadAllText(CardPath);
        }
        XmlDocument doc2 = new XmlDocument();
        doc2.LoadXml(CardData);

        XmlNodeList nodeList2 = doc2.SelectSingleNode("RECORDS").ChildNodes;

        mShopCardList.Clear();
        foreach (XmlElement xl1 in nodeList2)
        {
            CardItem Tdata = new CardItem();
            Tdata.mItemID = Convert.ToUInt32(xl1.SelectSingleNode("cfg_CardID").InnerText);
            Tdata.mImageID = Convert.ToInt32(xl1.SelectSingleNode("cfg_CardImgID").InnerText);
            Tdata.mCardType = Convert.ToByte(xl1.SelectSingleNode("cfg_CardType").InnerText);
            // Card fields copied from the shop row stay at their defaults when the card ID has no
            // shop row; the card is still added, and the lookup logs an error.
            ShopItem TShop = GetShopDataByShopID(Tdata.mItemID);
            if (TShop != null)
            {
                Tdata.mItemType = TShop.mItemType;
                Tdata.mRebeat = TShop.mRebeat;
                Tdata.mSex = TShop.mSex;
                Tdata.mUsing = false;
                Tdata.mItemType = TShop.mItemType;
                Tdata.mShowType = TShop.mShowType;
            }
            mShopCardList.Add(Tdata);
        }
        if (mShopItemList.Count == 0)
        {
            Debug.LogError(string.Format("LoadShopData fail,mShopItemList is empty"));
            m_bIsPrepared = true;
            yield break;
        }
        else
        {
            for (int i = 0; i < mShopItemList.Count; i++)
            {
                ItemTemplate TPData = ItemTemplateMgr.Instance().GetItemData(mShopItemList[i].mItemID);
                if (TPData != null)
                {
                    mShopItemList[i].mItemType = TPData.GetItemType();
                    mShopItemList[i].mImageID = TPData.GetImageID();
                    mShopItemList[i].mSex = TPData.GetSex();
                }
            }
        }

        // The prepared flag is set only here on full success or on the early exits above, so
        // GetIsInitialized stays false while any file is still loading.
        m_bIsPrepared = true;
    }
    //根据类型获得shop数据
    public List<uint> GetShopUIDList(EItemType eqType, byte sex)
    {
        // Returns IDs of the given type for the requested sex, including unisex items with sex 0.
        // The other GetShop methods below apply the same sex rule but return the rows themselves.
        List<uint> equipList = new List<uint>();
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemType == eqType)
            {
                if (mShopItemList[i].mSex == sex || mShopItemList[i].mSex == 0)
                {
                    equipList.Add(mShopItemList[i].mItemID);
                }
            }
        }
        return equipList;
    }
    //获得某性别的全身装
    public List<ShopItem> GetShopWHOLEDRESS(byte sex)
    {
        List<ShopItem> equipList = new List<ShopItem>();
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemType == EItemType.IT_WHOLEDRESS)
            {
                if (mShopItemList[i].mSex == sex || mShopItemList[i].mSex == 0)
                {
                    equipList.Add(mShopItemList[i]);
                }
            }
        }
        return equipList;
    }
    //获得上衣
    public List<ShopItem> GetShopTOPS(byte sex)
    {
        List<ShopItem> equipList = new List<ShopItem>();
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemType == EItemType.IT_CLOTH)
            {
                if (mShopItemList[i].mSex == sex || mShopItemList[i].mSex == 0)
                {
                    equipList.Add(mShopItemList[i]);
                }
            }
        }
        return equipList;
    }
    //获得下装
    public List<ShopItem> GetShopBOTTOMS(byte sex)
    {
        List<ShopItem> equipList = new List<ShopItem>();
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemType == EItemType.IT_TROUSERS)
            {
                if (mShopItemList[i].mSex == sex || mShopItemList[i].mSex == 0)
                {
                    equipList.Add(mShopItemList[i]);
                }

            }
        }
        return equipList;
    }
    //获得头饰
    public List<ShopItem> GetShopHEADS(byte sex)
    {
        List<ShopItem> equipList = new List<ShopItem>();
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            // Head items cover both hair and face types.
            if (mShopItemList[i].mItemType == EItemType.IT_HAIR || mShopItemList[i].mItemType == EItemType.IT_FACE)
            {
                if (mShopItemList[i].mSex == sex || mShopItemList[i].mSex == 0)
                {
                    equipList.Add(mShopItemList[i]);
                }
            }
        }
        return equipList;
    }
    //获得face
    public List<ShopItem> GetShopFACE(byte sex)
    {
        List<ShopItem> equipList = new List<ShopItem>();
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemType == EItemType.IT_FACE)
            {
                if (mShopItemList[i].mSex == sex || mShopItemList[i].mSex == 0)
                {
                    equipList.Add(mShopItemList[i]);
                }
            }
        }
        return equipList;
    }

    //获得配饰
    public List<ShopItem> GetShopBEDECKS(byte sex)
    {
        List<ShopItem> equipList = new List<ShopItem>();
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            // Accessories here are wings, tails and sprites.
            if (mShopItemList[i].mItemType == EItemType.IT_WING || mShopItemList[i].mItemType == EItemType.IT_TAIL || mShopItemList[i].mItemType == EItemType.IT_SPRITE)
            {
                if (mShopItemList[i].mSex == sex || mShopItemList[i].mSex == 0)
                {
                    equipList.Add(mShopItemList[i]);
                }
            }
        }
        return equipList;
    }
    //获得翅膀
    public List<ShopItem> GetShopWING(byte sex)
    {
        List<ShopItem> equipList = new List<ShopItem>();
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemType == EItemType.IT_WING)
            {
                if (mShopItemList[i].mSex == sex || mShopItemList[i].mSex == 0)
                {
                    equipList.Add(mShopItemList[i]);
                }
            }
        }
        return equipList;
    }
    //获得武器
    public List<ShopItem> GetShopWEAPONS(byte sex)
    {
        List<ShopItem> equipList = new List<ShopItem>();
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemType == EItemType.IT_WEAPON)
            {
                if (mShopItemList[i].mSex == sex || mShopItemList[i].mSex == 0)
                {
                    equipList.Add(mShopItemList[i]);
                }
            }
        }
        return equipList;
    }

    /// <summary>
    /// Returns the stored list itself, so changes made by callers affect the shop's card data.
    /// </summary>
    public List<CardItem> GetShopKapian()
    {
        return mShopCardList;
    }

    //计算一个列表的总价
    public void GetGoldAndRmbPrice(byte mShopTime, List<uint> data, ref int nRmb, ref int nGold)
    {
        // The byte is treated directly as a ShopItemType value.
        ShopItemType mType = (ShopItemType)mShopTime;
        int nShopTimeRebeat = GetShopItemTypeRebate(mType);
        for (int i = 0; i < data.Count; i++)
        {
            ItemTemplate TPData = ItemTemplateMgr.Instance().GetItemData(data[i]);
            ShopItem shopData = GetShopDataByShopID(data[i]);
            if (TPData != null && shopData != null)
            {
                // Both the gold and the diamond price of every item are added, and only the item's
                // normal rebate is applied; sale rebates are not used here. Like the cart methods,
                // this adds to the ref totals without resetting them.
                int nrebeat = shopData.mRebeat;
                int nPriceGold = TPData.GetBuyGold();
                int nPriceRmb = TPData.GetBuyDiamond();
                int nAllGold = GetPrice(nPriceGold, nShopTimeRebeat, nrebeat);
                int nAllRmb = GetPrice(nPriceRmb, nShopTimeRebeat, nrebeat);
                nGold += nAllGold;
                nRmb += nAllRmb;
            }
        }
    }
    /// <summary>
    /// Updates the show type and rebate of the first catalogue row with this ID from server data;
    /// unknown IDs are ignored.
    /// </summary>
    public void UpdateShopItemData(uint nID, byte bType,ushort rebeat)
    {
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemID == nID)
            {
                mShopItemList[i].mShowType = bType;
                mShopItemList[i].mRebeat = rebeat;
                break;
            }
        }
    }
    /////////////////////////////打折物品相关
    //清除折扣的物品
    private Dictionary<uint, ShopItem> mShopOffItem = new Dictionary<uint, ShopItem>();
    /// <summary>
    /// One sale window is shared by all sale items; each UpdateShopItemOff call overwrites it, so
    /// the last call wins.
    /// </summary>
    public uint nOffTimeBegin = 0;
    public uint nOffTimeEnd = 0;
    public void ReSetShopOffData()
    {
        mShopOffItem.Clear();
    }
    /// <summary>
    /// Records a sale rebate for an ID only if it exists in the catalogue. The catalogue row itself
    /// is not changed.
    /// </summary>
    public void UpdateShopItemOff(uint nID, ushort nRebeat, uint start, uint end)
    {
        nOffTimeBegin = start;
        nOffTimeEnd = end;
        for (int i = 0; i < mShopItemList.Count; i++)
        {
            if (mShopItemList[i].mItemID == nID)
            {
                // For an ID already on sale, only its rebate is updated.
                if (mShopOffItem.ContainsKey(nID))
                {
                    mShopOffItem[nID].mRebeat = nRebeat;
                }
                else
                {
                    // A separate ShopItem is built so that the sale rebate does not overwrite the
                    // normal rebate in mShopItemList.
                    ShopItem tShopitem = new ShopItem();
                    tShopitem.mItemID = mShopItemList[i].mItemID;
                    tShopitem.mRebeat = nRebeat;
                    tShopitem.mShowType = mShopItemList[i].mShowType;
                    tShopitem.mItemType = mShopItemList[i].mItemType;
                    tShopitem.mImageID = mShopItemList[i].mImageID;
                    tShopitem.mSex = mShopItemList[i].mSex;
                    mShopOffItem.Add(nID,tShopitem);
                }
                break;
            }
        }
    }
    public void ShopItemOffResult()
    {
        // Sends 1 when any sale item exists and 0 otherwise; nothing is sent if no listener is
        // attached.
        byte bData = 0;
        if (mShopOffItem.Count > 0)
        {
            bData = 1;
        }  
        if(ShopItemOffEvent!=null)
        {
             Debug.Log(string.Format("-----22222------"));
            ShopItemOffEvent(bData);
        }
    }
    //获得商店折扣
    public bool ShopONSale()
    {
        if (mShopOffItem.Count>0)
        {
            return true;
        }
        return false;
    }
    //根据性别获得对应打折物品
    public List<ShopItem> GetShopOffListBySex(byte bSex)
    {
        List<ShopItem> tofflist = new List<ShopItem>();
        foreach (KeyValuePair<uint,ShopItem> item in mShopOffItem)
        {
            if (item.Value.mSex == 0 || item.Value.mSex == bSex)
            {
                tofflist.Add(item.Value);
            }
        }
        return tofflist;
    }
    /// <summary>
    /// Leaves nRebeat unchanged when the ID is not on sale, so callers pass the normal rebate in
    /// and get the effective rebate back.
    /// </summary>
    public void UpdateShopOffRebeat(uint nShopID, ref int nRebeat)
    {
        if (mShopOffItem.ContainsKey(nShopID))
        {
            nRebeat = mShopOffItem[nShopID].mRebeat;
        }
    }
    //判断是否需要打折
    public bool IsOffShop(uint nShopID)
    {
        bool bOff = false;
        if (mShopOffItem.ContainsKey(nShopID))
        {
            bOff = true;
        }
        return bOff;
    }

    /// <summary>
    /// Sends the fields in this order: master ID, the other player's name, time type, buy type,
    /// item count as a short, each item ID, then the gold and diamond totals. The receiver must
    /// read them in the same order.
    /// </summary>
    public void CS_SHOP_SHOPPING(uint nMasterID, string otherName, Byte bTimeType, Byte bBuyType, List<uint> ShopList, uint nBuyGold, uint nBuyRmb)
    {
        SocketMessage.SendBegin("login", 20076u);
        SocketMessage.SendUint(nMasterID);
        SocketMessage.SendString(otherName);
        SocketMessage.SendByte(bTimeType);
        SocketMessage.SendByte(bBuyType);
        int nCount = ShopList.Count;
        // The count is written as a 16-bit short, so lists longer than 32767 would not fit in the
        // field.
        SocketMessage.SendShort((short)nCount);
        for (int i = 0; i < nCount; i++)
        {
            SocketMessage.SendUint(ShopList[i]);
        }
        SocketMessage.SendUint(nBuyGold);
        SocketMessage.SendUint(nBuyRmb);
        SocketMessage.SendEnd();
        Debug.Log(string.Format("-----CS_SHOP_SHOPPING MS[{0}] Other[{1}] TimeType[{2}] BuyType[{3}] Size[{4}] Gold[{5}] Rmb[{6}]",
            nMasterID,otherName,bTimeType,bBuyType,nCount,nBuyGold,nBuyRmb));
    }
    //单件商品购买
    public void CS_SIMPLE_BUY(uint nMasterID, uint nEquip, byte bTimeType)
    {
        // Builds a single-item purchase message from the master ID, the equipment ID and the time
        // type.
        SocketMessage.SendBegin("login", 20268u);
        SocketMessage.SendUint(nMasterID);
        SocketMessage.SendUint(nEquip);
        SocketMessage.SendByte(bTimeType);
        SocketMessage.SendEnd();
        Debug.Log(string.Format("-----CS_SIMPLE_BUY ID[{0}] Type[{1}]",nEquip,bTimeType));

    }
}
