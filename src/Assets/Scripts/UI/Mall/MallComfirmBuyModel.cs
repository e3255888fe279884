/*
 * Runs the mall purchase-confirm window. It lists the current cart as MallCofirmItem rows, keeps
 * running gold and diamond totals, and offers buy, send and ask-for actions. InitData or
 * InitExpired wires the buttons, builds the rows and subscribes to ShopManager.OnCurCartChange so
 * the totals refresh, and OnDestroy undoes that subscription. The duration toggles reprice every
 * row and the totals. CanBuyShop checks the cached totals against the player's funds before the
 * buy or send flow opens a dialog. A confirmed buy ends in OnBuyOK, which sends one shopping
 * request for the whole cart and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
public class MallComfirmBuyModel : MonoBehaviour
{
	public GameObject mBtnClose;
	public UIToggle mChb7Day;
	public UIToggle mChb30Day;
	public UIToggle mChbForever;
	public UIButton mBtnAskfor;
	public UIButton mBtnSend;
	public UIButton mBtnBuy;
	public UILabel mGoldText;
	public UILabel mRmbText;
	public GameObject mTitle;
	public GameObject mTitle1;
	public UIButton mBtnBuy1;
	
	public UIDraggablePanel mComfirmDraggablePanel;
	public UIGrid mComfirmGrid;
	//引导提示 界面不是实时的，所以也需要判断下界面显示时候要引导
	public GameObject m_GuideTip;
	
	/// <summary>
	/// Time of the last accepted click; Update uses it to re-enable clicks.
	/// </summary>
	private float fCurTime;
	
	private Player mCurPlayer;
	private MallUIModel m_mallUIModel;
	private ShopManager mShopMgr;
	/// <summary>
	/// Cached totals filled by OnCurCartChange and UpAllShopPrice; they stay 0 until one of those
	/// runs, and CanBuyShop reads them.
	/// </summary>
	private int mAllShopGold;
	private int mAllShopRMB;
	/// <summary>
	/// Left at the enum's default value until a duration toggle switches it on.
	/// </summary>
	private ShopItemType mCurShopItemType;
	/// <summary>
	/// Selects which cart ShopManager reads (save-image cart or normal cart). OnBtnBuy1Click sets
	/// it to true for the rest of the window's life.
	/// </summary>
	private byte mCurSex;
	//保存时的界面是购物车界面还是 预览图界面
	private bool mBSaveImage;
	
	//MallCofirm路径
	private string s_strShopItem2Preafab = "UI/Prefabs/Shop/ShopItem2";
	private string s_strMallSendUIPreafab = "UI/Prefabs/Shop/MallSendTo";
	private string s_strGoldOrRmbLackPreafab = "UI/Prefabs/Shop/GoldOrRmbLack";
	private string s_strAddFriendUIPrefabs = "UI/Prefabs/SocialChatAndFriends/AddFriendSuccessful";
	//消除如果点击过快出现过个界面问题
	bool bCanClick = true;
	#region 生命周期相关函数
	//初始化对象相关信息
	public void InitData(Player play,byte nCurSex,MallUIModel mallUIModel,bool bSaveImage)
	{
		m_mallUIModel = mallUIModel;
		mCurPlayer = play;
		mCurSex = nCurSex;
		mBSaveImage = bSaveImage;
		if (mCurPlayer == null)
		{
			Debug.LogError(string.Format("InitData obj fail,mCurPlayer is empty"));
			return;
		}
		//移除游动
		CharController ct = mCurPlayer.gameObject.GetComponent<CharController>();
		if (ct != null)
		{
			DestroyImmediate(ct);
		}
		// InitUIObj runs before OnInitShopItem, so the toggle handlers are attached before
		// OnInitShopItem may set the forever toggle.
		InitUIObj();
		
		OnInitShopItem(bSaveImage);
		
		mShopMgr = ShopManager.Instance();
		// Unsubscribed in OnDestroy; without that, the manager would call back into a destroyed
		// window.
		mShopMgr.OnCurCartChange+=OnCurCartChange;
	}
	//初始化过期数据
	public void InitExpired()
	{
		InitUIObj();
		OnInitShopItem(false);
		// For expired items, only buying is allowed: ask-for and send are disabled.
		mBtnAskfor.isEnabled = false;
		mBtnSend.isEnabled = false;
		//各种消息注册 购物车初始化后才能获取里面的数据
		mShopMgr = ShopManager.Instance();
		mShopMgr.OnCurCartChange+=OnCurCartChange;
	}
	private	void	InitUIObj()
	{
		// If any reference is missing, no handler is attached at all, so every button in the
		// window stays inert.
		if (mBtnClose == null ||
		    mChb7Day == null ||
		    mChb30Day == null ||
		    mChbForever == null ||
		    m_GuideTip == null ||
		    mBtnAskfor == null ||
		    mBtnSend == null ||
		    mBtnBuy == null ||
		    mGoldText == null ||
		    mRmbText == null ||
		    mBtnBuy1 == null ||
		    mTitle == null ||
		    mTitle1 == null)
		{
			Debug.LogError(string.Format("InitUI obj fail,obj is empty"));
			return;
		}
		UIEventListener.Get(mBtnClose).onClick+=OnBtnCloseClick;
		UIEventListener.Get(mBtnAskfor.gameObject).onClick+=OnBtnAskforClick;
		UIEventListener.Get(mBtnSend.gameObject).onClick+=OnBtnSendClick;
		UIEventListener.Get(mBtnBuy.gameObject).onClick+=OnBtnBuyClick;
		UIEventListener.Get(mBtnBuy1.gameObject).onClick+=OnBtnBuy1Click;
		// Only the 7-day and forever toggles get handlers; each reacts only when switched on, not
		// when switched off.
		EventDelegate.Add(mChb7Day.onChange, OnStateChange7Day);
		EventDelegate.Add(mChbForever.onChange, OnStateChangeForever);
	}
	
	//购物车价格变化
	private void OnCurCartChange()
	{
		mAllShopGold = 0;
		mAllShopRMB = 0;
		// The totals are reset to 0 before the call because they are passed by ref to be filled.
		ShopManager.Instance().GetCurShopingCartPrice(mCurShopItemType, mBSaveImage, ref mAllShopRMB, ref mAllShopGold);
		
		mGoldText.text = mAllShopGold.ToString();
		mRmbText.text = mAllShopRMB.ToString();
	}
	#endregion
	
	#region UI回调函数
	private void OnStateChange7Day()
	{
		if (mChb7Day.value)
		{
			UpAllShopPrice(ShopItemType.SHOP_ITEM_7);
		}
	}
	private void OnStateChangeForever()
	{
		if (mChbForever.value)
		{
			UpAllShopPrice(ShopItemType.SHOP_ITEM_FOREVER);
		}
	}
	//刷新全部的商品(切换时间段显示价格)
	private void UpAllShopPrice(ShopItemType pricetype)
	{
		mCurShopItemType = pricetype;
		// The lookup covers every active object tagged ShopItem2 in the scene, not only the rows
		// under mComfirmGrid.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("ShopItem2");
		for (int i = 0; i < objs.Length; i++)
		{
			MallCofirmItem sd = objs[i].GetComponent<MallCofirmItem>();
			if (sd == null)
			{
				continue;
			}
			sd.ChanagePrice(pricetype);
		}
		
		mAllShopGold = 0;
		mAllShopRMB = 0;
		ShopManager.Instance().GetCurShopingCartPrice(mCurShopItemType, mBSaveImage, ref mAllShopRMB, ref mAllShopGold);
		mGoldText.text = mAllShopGold.ToString();
		mRmbText.text = mAllShopRMB.ToString();
	}
	private void OnBtnCloseClick(GameObject obj)
	{
		//销毁对象
		DestroyImmediate(gameObject, true);
		// The window is removed immediately, then memory is cleared.
		Utility.ClearMemory();
	}
	
	private void OnBtnAskforClick(GameObject obj)
	{
		if (bCanClick)
		{
			bCanClick = false;
			fCurTime = Time.time;
			//一件商品也没有不能买东西
			int nShopCount = ShopManager.Instance().GetCurShoppingCartShopCount(false);
			if (nShopCount == 0) 
			{
				// An empty cart stops here, with the click lock already set.
				return;
			}
			
			//修改问题单
			//判断对方的性别是否支持购买本套装
			if (!ShopManager.Instance().CanSendOther(CharacterManager.Instance().GetMaster().GetSex()))
			{
				GameObject messageBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
				if(messageBox != null)
				{
					MessageBoxUI mbox = messageBox.GetComponent<MessageBoxUI>();
					if(mbox != null)
					{
						mbox.SetMessageBox(StringManager.Instance().Get(57));
					}
				}
				return;
			}
			
			//请求获取好友列表
			CharacterManager.Instance().GetMaster().ResetFriendList();
			SocketMessage.SendBegin("login", 20048u);
			SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
			SocketMessage.SendEnd();
			
			Debug.Log(string.Format("OnBtnAskforClick == Account[{0}]", CharacterManager.Instance().GetMaster().GetAccountID()));
			
			GameObject obj3 =  Utility.CreateGameObjectFromPrefab(s_strMallSendUIPreafab);
			if (obj3 == null)
			{
				Debug.LogError("mallsendUI create fail, mallsendUI is null");
				return;
			}
			MallSendModel mm = obj3.GetComponent<MallSendModel>();
			if (mm == null)
			{
				Debug.LogError("Get MallSendModel fail, model is null");
				DestroyImmediate(obj3, true);
				return;
			}
			// The send window gets this model and the current duration, so it prices and sends the
			// same selection.
			mm.InitData(ShopItemOP.SHOP_OP_ASKFOR,this,mCurShopItemType);
			Debug.Log(string.Format("OnBtnAskforClick"));
		}
	}
	
	private void OnBtnSendClick(GameObject obj)
	{
		if (bCanClick)
		{
			bCanClick = false;
			fCurTime = Time.time;

			int nShopCount = ShopManager.Instance().GetCurShoppingCartShopCount(false);
			if (nShopCount == 0) 
			{
				return;
			}
			
			// Sending first requires a nonzero recharge total, then enough funds per CanBuyShop.
			if (!ISRmbRecharge())
			{
				return;
			}
			
			if (CanBuyShop())
			{
				//请求获取好友列表
				CharacterManager.Instance().GetMaster().ResetFriendList();
				SocketMessage.SendBegin("login", 20048u);
				SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
				SocketMessage.SendEnd();
				
				Debug.Log(string.Format("OnBtnSendClick == Account[{0}]", CharacterManager.Instance().GetMaster().GetAccountID()));
				
				GameObject obj3 =  Utility.CreateGameObjectFromPrefab(s_strMallSendUIPreafab);
				if (obj3 == null)
				{
					Debug.LogError("mallsendUI create fail, mallsendUI is null");
					return;
				}
				MallSendModel mm = obj3.GetComponent<MallSendModel>();
				if (mm == null)
				{
					Debug.LogError("Get MallSendModel fail, model is null");
					DestroyImmediate(obj3, true);
					return;
				}
				mm.InitData(ShopItemOP.SHOP_OP_GIVEAS,this,mCurShopItemType);
			}
		}
	}
	
	bool	ISRmbRecharge()
	{
		uint	nRecharge = CharacterManager.Instance().GetMaster().GetRMBRecharge();
		if(nRecharge == 0)
		{
			GameObject messageBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Shop/MessageBoxUI3");
			if(messageBox != null)
			{
				MessageBoxUI mbox = messageBox.GetComponent<MessageBoxUI>();
				if(mbox != null)
				{
					mbox.SetMessageBox(StringManager.Instance().Get(237));
					// Removing the handler before adding it keeps it from being attached twice.
					mbox.OnOkPressed -= OnGoPayUI;
					mbox.OnOkPressed += OnGoPayUI;
				}
			}
			return false;
		}
		return true;
	}
	
	void	OnGoPayUI()
	{
		PayMgr.Instance().OpenPayUI();
	}
	
	private void OnBtnBuyClick(GameObject obj)
	{
		if (bCanClick)
		{
			bCanClick = false;
			fCurTime = Time.time;
			
			//一件商品也没有不能买东西
			int nShopCount = ShopManager.Instance().GetCurShoppingCartShopCount(false);
			if (nShopCount == 0) 
			{
				return;
			}
			
			//修改问题单
			//判断下有没有自己性别品牌的商品
			if (!ShopManager.Instance().CanSendOther(CharacterManager.Instance().GetMaster().GetSex()))
			{
				GameObject addobj =  Utility.CreateGameObjectFromPrefab(s_strAddFriendUIPrefabs);
				if(addobj != null)
				{
					AddFriendSuccessful add = addobj.GetComponent<AddFriendSuccessful>();
					if(add != null)
						add.SetBuyShopButSexErr();
				}
				return;
			}
			
			if (CanBuyShop())
			{
				GameObject messageBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
				if(messageBox != null)
				{
					MessageBoxUI mbox = messageBox.GetComponent<MessageBoxUI>();
					if(mbox != null)
					{
						int nAllGold = 0;
						int nAllRmb = 0;
						int nAllRmbSaveVal = 0;
						// The summary comes from GetCurShopingCartPriceNoForever, not the cached
						// totals used by CanBuyShop.
						ShopManager.Instance().GetCurShopingCartPriceNoForever(mCurShopItemType, mBSaveImage, ref nAllRmbSaveVal, ref nAllRmb, ref nAllGold);
						
						string strContent = StringManager.Instance().Get(36);
						string strContentMonney = StringManager.Instance().Get(75);
						string strContentRmb = StringManager.Instance().Get(79);
						string strContentGold = StringManager.Instance().Get(80);
						string strContentTmp = string.Empty;
						string strContentFull = string.Empty;
						// Two formatted parts are joined into template 36, first nAllRmb if
						// positive, then nAllRmbSaveVal if positive. The gold part is appended
						// only when nAllGold is positive. For example, with nAllRmb 0 only the 80
						// part fills the template.
						if (nAllRmb > 0)
						{
							strContentRmb = string.Format(strContentRmb, nAllRmb);
							strContentTmp += strContentRmb;
						}
						if (nAllRmbSaveVal > 0)
						{
							strContentGold = string.Format(strContentGold, nAllRmbSaveVal);
							strContentTmp += strContentGold;
						}
						strContent = string.Format(strContent, strContentTmp);
						
						strContentMonney = string.Format(strContentMonney,nAllGold);
						if (nAllGold > 0)
						{
							strContentFull = strContent + strContentMonney;
						}
						else
						{
							strContentFull = strContent;
						}
						
						mbox.SetMessageBox(strContentFull);
						mbox.OnOkPressed-=OnBuyOK;
						mbox.OnOkPressed+=OnBuyOK;
					}
				}
			}
			Debug.Log(string.Format("OnBtnBuyClick"));
		}
	}
	
	private void OnBuyOK()
	{
		// Advances the guide from the money-confirm step to the next step when the purchase is
		// confirmed.
		if (GuideManager.Instance().m_CurrentStep == "14_7_ConfirmMoney")
		{
			GuideManager.Instance().m_CurrentStep = "15_2_MissionAComplishClose";	
		}
		
		int nAllGold = 0;
		int nAllRmb = 0;
		int nAllRmbSaveVal = 0;
		ShopManager.Instance().GetCurShopingCartPriceNoForever(mCurShopItemType, mBSaveImage, ref nAllRmbSaveVal, ref nAllRmb, ref nAllGold);
		// A cart with no diamond or save-value cost sends nothing and leaves the window open.
		if(nAllRmb == 0 && nAllRmbSaveVal ==0)
		{
			return;
		}
		
		//一次发过去购买
		Dictionary<uint, uint> mUIDDictionary = ShopManager.Instance().GetCurCartList(mBSaveImage);
		short shOpSize = (short)mUIDDictionary.Count;
		List<uint> mShopItemsUI = new List<uint>();
		// Only the dictionary values (the shop IDs) are sent, in the dictionary's enumeration
		// order.
		foreach (KeyValuePair<uint, uint> kvp in mUIDDictionary)
		{
			mShopItemsUI.Add(kvp.Value);
		}
		uint	nAccountID = CharacterManager.Instance().GetMaster().GetAccountID();
		// The duration enum is narrowed to a byte for the request, and both diamond figures are
		// sent as uint.
		ShopManager.Instance().CS_SHOP_SHOPPING(nAccountID,string.Empty,(byte)mCurShopItemType,0,mShopItemsUI, (uint)nAllRmb,(uint)nAllRmbSaveVal);
		
		// The normal cart is cleared after sending; the save-image cart is left as is.
		if (!mBSaveImage)
		{
			//清除购物车
			ShopManager.Instance().ClearCurShoppingCart();
		}
		DestroyImmediate(gameObject, true);
	}
	
	
	private void OnBtnBuy1Click(GameObject obj)
	{
		// The guide step advances on every press, even when the click lock then ignores the press.
		if (GuideManager.Instance().m_CurrentStep == "14_6_ConfirmBuy")
		{
			GuideManager.Instance().m_CurrentStep = "14_7_ConfirmMoney";		
		}
		
		if (bCanClick)
		{
			bCanClick = false;
			fCurTime = Time.time;
			// From here on, all price and cart queries, including OnBuyOK, use the save-image
			// cart.
			mBSaveImage = true;
			
			if (CanBuyShop())
			{
				GameObject messageBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
				if(messageBox != null)
				{
					MessageBoxUI mbox = messageBox.GetComponent<MessageBoxUI>();
					if(mbox != null)
					{
						int nAllGold = 0;
						int nAllRmb = 0;
						int nAllRmbSaveVal = 0;
						ShopManager.Instance().GetCurShopingCartPriceNoForever(mCurShopItemType, mBSaveImage, ref nAllRmbSaveVal, ref nAllRmb, ref nAllGold);
						
						string strContent = StringManager.Instance().Get(36);
						string strContentMonney = StringManager.Instance().Get(75);
						string strContentRmb = StringManager.Instance().Get(79);
						string strContentGold = StringManager.Instance().Get(80);
						string strContentTmp = string.Empty;
						string strContentFull = string.Empty;
						if (nAllRmb > 0)
						{
							strContentRmb = string.Format(strContentRmb, nAllRmb);
							strContentTmp += strContentRmb;
						}
						if (nAllRmbSaveVal > 0)
						{
							strContentGold = string.Format(strContentGold, nAllRmbSaveVal);
							strContentTmp += strContentGold;
						}
						strContent = string.Format(strContent, strContentTmp);
						strContentMonney = string.Format(strContentMonney,nAllGold);
						if (nAllGold > 0)
						{
							strContentFull = strContent + strContentMonney;
						}
						else
						{
							strContentFull = strContent;
						}
						
						mbox.SetMessageBox(strContentFull);
						mbox.OnOkPressed-=OnBuyOK;
						mbox.OnOkPressed+=OnBuyOK;
					}
				}
			}
		}
	}
	
	
	#endregion

	
	//判断物品是否能够购买
	bool CanBuyShop()
	{
		bool bCanBuy = false;
		bool bMoneyOk = false;
		bool bRmbOk = false;
		// A total equal to the player's balance counts as affordable.
		if (mAllShopGold > CharacterManager.Instance().GetMaster().GetMasterGold())
		{
			bMoneyOk = false;
		}
		else
		{
			bMoneyOk = true;
		}
		if (mAllShopRMB > CharacterManager.Instance().GetMaster().GetMasterRmb())
		{
			bRmbOk = false;
		}
		else
		{
			bRmbOk = true;
		}
		//提示充值界面
		if (!bRmbOk)
		{
			GameObject obj =  Utility.CreateGameObjectFromPrefab(s_strGoldOrRmbLackPreafab);
			if(obj!=null)
			{
				GoldOrRmbLack goldGUI = obj.GetComponent<GoldOrRmbLack>();
				if(goldGUI != null)
				{
					goldGUI.SetBtnTag(GoldOrRmbLack.BtnType.BTN_RMB);
				}
			}
			return false;
		}
		//提示修仙界面
		if (!bMoneyOk)
		{
			GameObject obj =  Utility.CreateGameObjectFromPrefab(s_strGoldOrRmbLackPreafab);
			if(obj!=null)
			{
				GoldOrRmbLack goldGUI = obj.GetComponent<GoldOrRmbLack>();
				if(goldGUI != null)
				{
					goldGUI.SetBtnTag(GoldOrRmbLack.BtnType.BTN_GOLD);
				}
			}
			return false;
		}
		
		if (bRmbOk && bMoneyOk)
		{
			bCanBuy = true;
		}
		return bCanBuy;
	}
	//初始化商店信息
	private void OnInitShopItem(bool bSaveImage)
	{
		if (mComfirmDraggablePanel == null || mComfirmGrid == null)
		{
			Debug.LogError(string.Format("OnInitShopItem fail,mComfirmDraggablePanel or mComfirmGrid is null"));
			return;
		}
		
		//获取当前购物车的物品
		Dictionary<uint, uint> mUIDDictionary = ShopManager.Instance().GetCurCartList(bSaveImage);
		// True only if every cart entry passes IsOffShop; an empty cart also leaves it true.
		bool	bHaveTime = true;
		foreach (KeyValuePair<uint, uint> kvp in mUIDDictionary)
		{
			bool bIsOffItem = ShopManager.Instance().IsOffShop(kvp.Value);
			if (!bIsOffItem)
			{
				bHaveTime = false;
				break;
			}
		}
		
		//保存图片 改变按钮位置及信息
		if (bSaveImage)
		{
			mTitle.SetActive(false);
			mTitle1.SetActive(true);
			mBtnBuy1.transform.gameObject.SetActive(true);
			mBtnBuy.gameObject.SetActive(false);
			mBtnSend.gameObject.SetActive(false);
			mBtnAskfor.gameObject.SetActive(false);
		}
		else
		{
			mTitle.SetActive(true);
			mTitle1.SetActive(false);
			mBtnBuy1.transform.gameObject.SetActive(false);
			mBtnBuy.gameObject.SetActive(true);
			mBtnSend.gameObject.SetActive(true);
			mBtnAskfor.gameObject.SetActive(true);
		}
		
		int nItemNum = 0;
		foreach (KeyValuePair<uint, uint> kvp in mUIDDictionary)
		{
			ShopItem data = ShopManager.Instance().GetShopDataByShopID(kvp.Value);
			if ( data == null )
			{
				Debug.LogError(string.Format("Get ShopData fail,ShopID[{0}]",kvp.Value));
				continue;
			}
			
			GameObject temp = Utility.CreateGameObjectFromPrefab(s_strShopItem2Preafab);
			if (temp == null)
			{
				break;
			}
			if (temp != null)
			{
				temp.name = nItemNum.ToString();
				temp.transform.parent = mComfirmGrid.transform;
				
				UIDragPanelContents panel = temp.GetComponent<UIDragPanelContents>();
				if ( panel != null )
				{
					panel.draggablePanel = mComfirmDraggablePanel;
					
					MallCofirmItem item = temp.GetComponent<MallCofirmItem>();
					if ( item != null )
					{
						// Rows start priced as forever when every entry passed IsOffShop,
						// otherwise as 7-day.
						if (bHaveTime)
						{
							item.InitData(data, bSaveImage,ShopItemType.SHOP_ITEM_FOREVER);
						}
						else
						{
							item.InitData(data, bSaveImage,ShopItemType.SHOP_ITEM_7);
						}
					}
					temp.transform.localPosition = new Vector3(0,0,-1);
					temp.transform.localScale = new Vector3(1,1,1);
				}
				mComfirmGrid.Reposition();
				nItemNum ++;
			}
			
		}
		mComfirmGrid.repositionNow = true;
		
		// The forever toggle is switched on here only in the all-IsOffShop case; otherwise no
		// toggle is set by code.
		if (bHaveTime)
		{
			mChbForever.value = true;
		}
	}
	
	void Update()
	{
		// Re-enables clicks once more than one second has passed since the last accepted press.
		if (bCanClick == false &&  Time.time - fCurTime > 1)
		{
			bCanClick = true;
			fCurTime = Time.time;
		}
	}
	
	void OnDestroy()
	{
		if (mShopMgr != null)
		{
			mShopMgr.OnCurCartChange-=OnCurCartChange;
		}
		//把对象变成可动
		if (mCurPlayer != null)
		{
			CharController ct = mCurPlayer.gameObject.GetComponent<CharController>();
			if (ct != null)
			{
				DestroyImmediate(ct);
			}
			
			// Restores player movement with the mall controller, replacing any CharController
			// still attached.
			mCurPlayer.gameObject.AddComponent<MasterMallController>();
		}
	}
}
