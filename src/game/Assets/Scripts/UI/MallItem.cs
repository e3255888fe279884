/*
 * Shows one shop entry, with its icon, name, price in gold or diamonds, discount labels and a
 * trying-on mark. Callers use InitData for 7-day prices or InitOffData for permanent discounted
 * prices; both go through OnInit and SetPrice. Clicks toggle the outfit or add the item to the
 * cart through ShopManager and the owning MallUIModel.
 */
using UnityEngine;

public class MallItem : MonoBehaviour
{
    public UISprite mIcon;
    public UILabel mName;
    //金币
    public GameObject mGold;
    //钻石
    public GameObject mRmb;
    //现价
    public UILabel mPrice;
    //原价
    public UILabel mOldPrice;
    public GameObject mDiscountBack;
    public UILabel mDiscountText;
    //试穿中
    public GameObject mUsing;
    //加入购物车
    public GameObject mBtnAddCart;

    /// <summary>
    /// SetIsUsing writes mUsing back into this ShopItem as well as updating the mark.
    /// </summary>
    public ShopItem mData;
    private MallUIModel mMallUI;

    //初始化商品
    public void InitData(ShopItem data, MallUIModel mallUI)
    {
        // The two public initialisers differ only in the ShopItemType passed, which selects the
        // rebate and the currency rule.
        OnInit(data, mallUI, ShopItemType.SHOP_ITEM_7);
    }

    //初始化打折商品(永久价格)
    public void InitOffData(ShopItem data, MallUIModel mallUI)
    {
        OnInit(data, mallUI, ShopItemType.SHOP_ITEM_FOREVER);
    }

    public void SetIsUsing(bool bUsing)
    {
        if (mData != null)
        {
            mData.mUsing = bUsing;
        }
        // The mark is updated even when mData is null.
        mUsing.SetActive(bUsing);
    }

    private void OnInit(ShopItem data, MallUIModel mallUI, ShopItemType timeType)
    {
        mData = data;
        mMallUI = mallUI;
        // A null argument destroys this entry at once.
        if (mData == null || mMallUI == null)
        {
            Debug.LogError("MallItem InitData fail, data or mallUI is null");
            DestroyImmediate(gameObject, true);
            return;
        }

        ItemTemplate TData = ItemTemplateMgr.Instance().GetItemData(mData.mItemID);
        // A missing template returns before the icon, price and cart handler are set, so the entry
        // keeps its prefab contents.
        if (TData == null)
        {
            return;
        }

        //icon
        string strIconImageName = ItemTemplateMgr.Instance().GetIconImageName(mData.mItemID);
        // If no atlas is built, the sprite keeps its old atlas, but MakePixelPerfect still runs.
        UIAtlas atlas = Utility.CreateUIAtlasFromTextures("UI/Textures/Icon128/" + strIconImageName);
        if (atlas != null)
        {
            mIcon.atlas = atlas;
            mIcon.spriteName = strIconImageName;
        }
        mIcon.MakePixelPerfect();

        //name
        mName.text = TData.GetItemName();

        SetPrice(timeType, TData);
        SetIsUsing(mData.mUsing);

        UIEventListener.Get(mBtnAddCart).onClick = OnAddCartClick;
    }

    //价格: 7天全身装和卡片用钻石,其余用金币; 永久都用钻石(算上打折)
    private void SetPrice(ShopItemType type, ItemTemplate TData)
    {
        // Rebates use 10000 as full price, as the /10000 and the != 10000 test below show.
        int nRebate = ShopManager.Instance().GetShopItemTypeRebate(type);
        int nOffRebeat = mData.mRebeat;
        int nBuyPrice = 0;
        mRmb.SetActive(false);
        mGold.SetActive(false);

        EItemType nItemType = TData.GetItemType();
        if (type == ShopItemType.SHOP_ITEM_FOREVER)
        {
            nBuyPrice = TData.GetBuyDiamond();
            mRmb.SetActive(true);
            // Only permanent items let ShopManager replace the item's discount through ref.
            ShopManager.Instance().UpdateShopOffRebeat(mData.mItemID, ref nOffRebeat);
        }
        else if (nItemType == EItemType.IT_WHOLEDRESS || nItemType == EItemType.IT_CARD_GOLD_EXP)
        {
            nBuyPrice = TData.GetBuyDiamond();
            mRmb.SetActive(true);
        }
        else
        {
            nBuyPrice = TData.GetBuyGold();
            mGold.SetActive(true);
        }

        int nDisPrice = ShopManager.Instance().GetPrice(nBuyPrice, nRebate, nOffRebeat);
        // Example: a price of 500 with a rebate of 8000 gives an old price of 400.
        int nOldPrice = (int)(nBuyPrice * (nRebate * 1.0f / 10000.0f));
        mPrice.text = nDisPrice.ToString();

        //有折扣
        if (nOffRebeat != 10000)
        {
            // Example: an nOffRebeat of 8000 is passed to string 26 as 8.
            mOldPrice.text = nOldPrice.ToString();
            mOldPrice.gameObject.SetActive(true);
            mDiscountText.text = string.Format(StringManager.Instance().Get(26), nOffRebeat * 1.0f / 1000.0f);
            mDiscountText.gameObject.SetActive(true);
            mDiscountBack.SetActive(true);
        }
        else
        {
            mOldPrice.gameObject.SetActive(false);
            mDiscountText.gameObject.SetActive(false);
            mDiscountBack.SetActive(false);
        }
    }

    //点击试穿,再点脱下
    private void OnClick()
    {
        if (mData == null || mMallUI == null)
        {
            return;
        }
        // Clicking an outfit that is being worn takes it off; clicking any other outfit puts it
        // on.
        if (mData.mUsing)
        {
            mMallUI.OnPlayerTakeoff(mData.mItemID);
        }
        else
        {
            mMallUI.OnPlayerSwapDress(mData.mItemID);
        }
        // MallUIModel is notified after either change.
        mMallUI.OnMallItemClick();
    }

    //加入购物车,图标飞向购物车
    private void OnAddCartClick(GameObject obj)
    {
        if (mData == null || mMallUI == null)
        {
            return;
        }
        // When ShopManager refuses the item, nothing is added and no icon flies.
        if (!ShopManager.Instance().CanAddItemToCart(mData.mItemID))
        {
            return;
        }
        ShopManager.Instance().AddGoods(mData.mItemID);

        // The icon clone and its world position go to MallUIModel, and MallItem keeps no reference
        // to the clone.
        GameObject flyIcon = (GameObject)Instantiate(mIcon.gameObject);
        mMallUI.OnAddItemToCart(mData.mItemID, flyIcon, mIcon.transform.position);
    }
}
