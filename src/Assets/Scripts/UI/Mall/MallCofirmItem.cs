/*
 * Shows one cart entry in the mall confirm list: the item's icon, name and price, a struck-through
 * old price with a discount tag when the entry is discounted, and a selection background. InitData
 * must run first because it stores the ShopItem that ChanagePrice and OnClick read later. SetPrice
 * is shared by both entry points. A click toggles the selection and adds or removes the item in
 * the ShopManager cart.
 */
using UnityEngine;

public class MallCofirmItem : MonoBehaviour {
	public UISprite mHeadIcon;
	public UILabel mHeadName;
	//金币
	public GameObject mGold;
	//钻石
	public GameObject mRmb;
	//原价
	public UILabel mPriceDelete;
	//折扣价格
	public UILabel mPriceText1;
	public UILabel mPriceText2;
	public GameObject mDiscountBack;
	public UILabel mDiscountText;
	
	public GameObject mBackGround2;
	public GameObject mBackGround3;
	
	/// <summary>
	/// Set by InitData; ChanagePrice and OnClick dereference it without checking for null.
	/// </summary>
	private ShopItem mShopData;
	private bool bIsRebate;
	private bool bSaveImage;
	
	#region 生命周期相关函数
	//初始化数据
	public void InitData(ShopItem data,bool bSave,ShopItemType timeType)
	{
		mShopData = data;
		bSaveImage = bSave;
		if (mShopData == null)
		{
			Debug.LogError("InitData fail, mShopData is null");
			// An entry without data removes its own GameObject instead of showing an empty row.
			DestroyImmediate(gameObject, true);
			return;
		}
		
		ItemTemplate TData = ItemTemplateMgr.Instance().GetItemData(mShopData.mItemID);
		if (TData == null)
		{
			// With no template, the price, icon and name are left as the prefab had them.
			return;
		}
		SetPrice(timeType, TData);
		//icon
		string strIconImageName = ItemTemplateMgr.Instance().GetIconImageName(mShopData.mItemID);
		string strPath = "UI/Textures/Icon128/";
		UIAtlas atlas = Utility.CreateUIAtlasFromTextures(strPath + strIconImageName);
		if (atlas != null)
		{
			mHeadIcon.atlas = atlas;
			mHeadIcon.spriteName = strIconImageName;
		}
		mHeadIcon.MakePixelPerfect();
		
		//name
		mHeadName.text = TData.GetItemName();
		
		//背景选中
		if (bSaveImage)
		{
			mBackGround2.SetActive(false);
			mBackGround3.SetActive(false);
		}
		else
		{
			mBackGround2.SetActive(false);
			mBackGround3.SetActive(true);
		}
	}
	//切换时间段更改价格
	public void ChanagePrice(ShopItemType type)
	{
		ItemTemplate TData = ItemTemplateMgr.Instance().GetItemData(mShopData.mItemID);
		if (TData == null)
		{
			return;
		}
		SetPrice(type,TData);
	}
	private void SetPrice(ShopItemType type,ItemTemplate TData)
	{
		int nRebate = ShopManager.Instance().GetShopItemTypeRebate(type);
		//数据库原价格
		int nBuyPrice = 0;
		mRmb.SetActive(false);
		mGold.SetActive(false);
		
		// For SHOP_ITEM_7, whole dresses are priced in diamonds and everything else in gold. Every
		// other type uses the diamond price and lets UpdateShopOffRebeat overwrite nOffRebeat by
		// ref.
		EItemType nItemType = TData.GetItemType();
		//折扣比例
		int nOffRebeat = mShopData.mRebeat;
		
		//金币都是原价
		if (type == ShopItemType.SHOP_ITEM_7)
		{
			if (nItemType == EItemType.IT_WHOLEDRESS)
			{
				nBuyPrice = TData.GetBuyDiamond();
				mRmb.SetActive(true);
			}
			else
			{
				nBuyPrice = TData.GetBuyGold();
				mGold.SetActive(true);
			}
		}
		else
		{
			nBuyPrice = TData.GetBuyDiamond();	//配表的原价
			mRmb.SetActive(true);
			
			ShopManager.Instance().UpdateShopOffRebeat(TData.GetOnlyID(), ref nOffRebeat);
		}
		
		int nDisPrice = 10;
		int nOldPrice = 10;
		
		nDisPrice = ShopManager.Instance().GetPrice(nBuyPrice, nRebate,nOffRebeat);
		// The type rebate is scaled by 10000. For example, a buy price of 500 with rebate 8000
		// gives 500 * 0.8 = 400.
		nOldPrice = (int)(nBuyPrice * (nRebate * 1.0f / 10000.0f));
		
		//有折扣
		if (nOffRebeat == 10000)
		{
			bIsRebate = false;
		}
		else
		{
			bIsRebate = true;
		}
		
		if (bIsRebate)
		{
			mPriceText2.gameObject.SetActive(true);
			mPriceText2.text = nDisPrice.ToString();
			mPriceText1.text = nOldPrice.ToString();
			
			// The tag value divides by 1000. For example, 8000 gives 8, which is formatted into
			// string 26.
			float num = nOffRebeat * 1.0f / 1000.0f;
			string str = StringManager.Instance().Get(26);
			mDiscountText.text = string.Format(str, num);
			mDiscountText.gameObject.SetActive(true);
			mDiscountBack.SetActive(true);
			
			// The strike-through width follows the old-price text length. For "400", 3 characters
			// give fCol 1.5, so its x scale is 1.5 times the label's x scale.
			int nNumber = mPriceText1.text.Length;	//长度
			float fCol = nNumber * 1.0f / 2.0f;
			
			Vector3 scale = mPriceText1.transform.localScale;
			Vector3 pricedeletescale = mPriceDelete.transform.localScale;
			mPriceDelete.transform.localScale = new Vector3(scale.x * fCol, pricedeletescale.y, pricedeletescale.z);
			mPriceDelete.gameObject.SetActive(true);
		}
		else
		{
			mDiscountBack.SetActive(false);
			mDiscountText.gameObject.SetActive(false);
			mPriceDelete.gameObject.SetActive(false);
			mPriceText2.gameObject.SetActive(false);
			mPriceText1.text = nOldPrice.ToString();
		}
	}
	#endregion
	
	#region UI回调函数
	private void OnClick()
	{
		if (bSaveImage)
		{
			return;
		}
		//做标记并且把值存在字典里
		if (mBackGround2.activeSelf)
		{
			mBackGround2.SetActive(false);
			mBackGround3.SetActive(true);
			ShopManager.Instance().AddGoods(mShopData.mItemID);
		}
		else
		{
			mBackGround2.SetActive(true);
			mBackGround3.SetActive(false);
			ShopManager.Instance().DelGoods(mShopData.mItemID);
		}
	}
	#endregion
}
