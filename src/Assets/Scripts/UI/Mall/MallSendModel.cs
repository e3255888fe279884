/*
 * A friend picker that sends the shopping cart as an ask-for or a gift. InitData sets the mode and
 * title, wires the buttons and lists the friends, online first, and the list is rebuilt whenever
 * the master's FriendChangeEvent fires. Clicking a row selects that friend. Send checks that a
 * gift fits the friend's gender, submits the cart through ShopManager at the price for the chosen
 * time type, then clears the cart and closes both this window and the confirm window. OnDestroy
 * unsubscribes the handler.
 */
using System.Collections.Generic;
using UnityEngine;

public class MallSendModel : MonoBehaviour
{
	public GameObject mBtnClose;
	public GameObject mBtnSend;
	//索取标题
	public GameObject mAskTitle;
	//赠送标题
	public GameObject mGiveTitle;
	//没有好友
	public GameObject mEmptyText;
	public UIDraggablePanel mFriendDraggablePanel;
	public UIGrid mFriendGrid;

	private ShopItemOP mShopOP;
	private MallComfirmBuyModel mComfirmModel;
	private ShopItemType mShopItemType;
	private Master mTMaster;
	private List<Friend> mFriendList = new List<Friend>();
	private Friend mSelectFriend = null;

	private string s_strFriendItemPreafab = "UI/Prefabs/Shop/MallSendFriendItem";
	private string s_strGoldOrRmbLackPreafab = "UI/Prefabs/Shop/GoldOrRmbLack";

	//op: 索取或赠送, 购物车里的东西按timeType的价格
	public void InitData(ShopItemOP op, MallComfirmBuyModel comfirmModel, ShopItemType timeType)
	{
		mShopOP = op;
		mComfirmModel = comfirmModel;
		mShopItemType = timeType;
		mTMaster = CharacterManager.Instance().GetMaster();
		if (mTMaster == null || mBtnClose == null || mBtnSend == null || mAskTitle == null || mGiveTitle == null ||
			mEmptyText == null || mFriendGrid == null)
		{
			Debug.LogError("MallSendModel InitData fail, obj is empty");
			return;
		}
		mAskTitle.SetActive(mShopOP == ShopItemOP.SHOP_OP_ASKFOR);
		mGiveTitle.SetActive(mShopOP == ShopItemOP.SHOP_OP_GIVEAS);

		UIEventListener.Get(mBtnClose).onClick = OnBtnCloseClick;
		UIEventListener.Get(mBtnSend).onClick = OnBtnSendClick;

		//好友列表请求后返回时刷新
		mTMaster.FriendChangeEvent -= ShowFriendList;
		mTMaster.FriendChangeEvent += ShowFriendList;
		ShowFriendList();
	}

	//在线的在前
	private void ShowFriendList()
	{
		// Loops backwards because DestroyImmediate takes children out of the grid during the loop.
		for (int i = mFriendGrid.transform.childCount - 1; i >= 0; i--)
		{
			DestroyImmediate(mFriendGrid.transform.GetChild(i).gameObject, true);
		}
		mFriendList.Clear();
		// A refresh drops the selection, since row indices may now point at different friends.
		mSelectFriend = null;

		List<Friend> offline = new List<Friend>();
		foreach (KeyValuePair<string, Friend> friend in mTMaster.GetFriendList())
		{
			if (friend.Value.bIsOnline == 1)
			{
				mFriendList.Add(friend.Value);
			}
			else
			{
				offline.Add(friend.Value);
			}
		}
		mFriendList.Sort((a, b) => string.CompareOrdinal(a.strName, b.strName));
		offline.Sort((a, b) => string.CompareOrdinal(a.strName, b.strName));
		mFriendList.AddRange(offline);

		mEmptyText.SetActive(mFriendList.Count == 0);

		for (int i = 0; i < mFriendList.Count; i++)
		{
			GameObject item = Utility.CreateGameObjectFromPrefab(s_strFriendItemPreafab);
			if (item == null)
			{
				continue;
			}
			item.name = i.ToString();
			item.transform.parent = mFriendGrid.transform;
			item.transform.localPosition = new Vector3(0, 0, -1);
			item.transform.localScale = new Vector3(1, 1, 1);

			UIDragPanelContents content = item.GetComponent<UIDragPanelContents>();
			if (content != null)
			{
				content.draggablePanel = mFriendDraggablePanel;
			}
			item.transform.FindChild("Name").GetComponent<UILabel>().text = mFriendList[i].strName;
			item.transform.FindChild("Head").GetComponent<UISprite>().spriteName = mFriendList[i].nSex == 1 ? "SJ-nantoux" : "SJ-nvtouxiang";
			// Every row starts unselected; OnFriendItemClick turns on Select for the clicked row
			// only.
			item.transform.FindChild("Select").gameObject.SetActive(false);
			UIEventListener.Get(item).onClick = OnFriendItemClick;
		}
		mFriendGrid.repositionNow = true;
	}

	//选中一个好友
	private void OnFriendItemClick(GameObject obj)
	{
		int nIndex = int.Parse(obj.name);
		if (nIndex < 0 || nIndex >= mFriendList.Count)
		{
			return;
		}
		mSelectFriend = mFriendList[nIndex];
		for (int i = 0; i < mFriendGrid.transform.childCount; i++)
		{
			Transform item = mFriendGrid.transform.GetChild(i);
			// Rows are compared as objects, so the grid's child order does not have to match the
			// list order.
			item.FindChild("Select").gameObject.SetActive(item.gameObject == obj);
		}
	}

	private void OnBtnSendClick(GameObject obj)
	{
		if (mSelectFriend == null)
		{
			return;
		}
		//赠送时判断对方的性别能否穿购物车里的装
		if (mShopOP == ShopItemOP.SHOP_OP_GIVEAS && !ShopManager.Instance().CanSendOther(mSelectFriend.nSex))
		{
			GameObject messageBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
			if (messageBox != null)
			{
				MessageBoxUI mbox = messageBox.GetComponent<MessageBoxUI>();
				if (mbox != null)
				{
					mbox.SetMessageBox(StringManager.Instance().Get(57));
				}
			}
			return;
		}

		// Only the cart values are sent, not the keys. An empty cart returns without sending or
		// closing anything.
		Dictionary<uint, uint> cart = ShopManager.Instance().GetCurCartList(false);
		if (cart.Count == 0)
		{
			return;
		}
		List<uint> shopList = new List<uint>();
		foreach (KeyValuePair<uint, uint> kvp in cart)
		{
			shopList.Add(kvp.Value);
		}
		int nRmb = 0;
		int nGold = 0;
		// Fills both currency totals for mShopItemType through the ref arguments.
		ShopManager.Instance().GetCurShopingCartPrice(mShopItemType, false, ref nRmb, ref nGold);
		ShopManager.Instance().CS_SHOP_SHOPPING(mTMaster.GetAccountID(), mSelectFriend.strName, (byte)mShopItemType, (byte)mShopOP, shopList, (uint)nGold, (uint)nRmb);

		//索取已发出的提示
		if (mShopOP == ShopItemOP.SHOP_OP_ASKFOR)
		{
			GameObject askObj = Utility.CreateGameObjectFromPrefab(s_strGoldOrRmbLackPreafab);
			if (askObj != null)
			{
				GoldOrRmbLack askUI = askObj.GetComponent<GoldOrRmbLack>();
				if (askUI != null)
				{
					askUI.SetAskOff(mSelectFriend, this, mShopItemType);
				}
			}
		}

		// The cart is cleared and both windows are destroyed right after the request is sent,
		// without waiting for a reply.
		ShopManager.Instance().ClearCurShoppingCart();
		if (mComfirmModel != null)
		{
			DestroyImmediate(mComfirmModel.gameObject, true);
		}
		DestroyImmediate(gameObject, true);
		Utility.ClearMemory();
	}

	private void OnBtnCloseClick(GameObject obj)
	{
		DestroyImmediate(gameObject, true);
		Utility.ClearMemory();
	}

	void OnDestroy()
	{
		// Unsubscribes so the master no longer calls ShowFriendList on a destroyed window.
		if (mTMaster != null)
		{
			mTMaster.FriendChangeEvent -= ShowFriendList;
		}
	}
}
