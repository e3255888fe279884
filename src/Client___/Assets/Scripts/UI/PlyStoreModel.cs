/*
 * Defines one recharge offer and the recharge screen that shows five of them and starts a
 * purchase. PayMgr creates the screen and calls OnInitUI, which takes PayMgr's list, fills the
 * five buttons and subscribes to the master's RMB changes. Start then registers the screen for
 * SC_PAY_ORDERID on the login socket. A click records the item type and sends CS_PAY_ORDERID.
 * SetPayOrderID takes the returned order id, passes it with a JSON role description to
 * PayModel.OnXiaoMiShopping and closes the wait popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One offer: its RMB price, the diamonds it grants, bonus diamonds (0 hides the bonus widgets),
/// and the item name sent to the server.
/// </summary>
public class PayInfo {
	public float fRMBPrice;
	public uint nDiamond;
	public uint nResend;
	public string itemAppName;
	public string itemName;
}
public class PayUIModel : MonoBehaviour {

	public GameObject mBtnClose;
	public GameObject mBtnPay0;
	public GameObject mBtnPay1;
	public GameObject mBtnPay2;
	public GameObject mBtnPay3;
	public GameObject mBtnPay4;
	public UILabel mRmbText;

	/// <summary>
	/// The same list object PayMgr holds, indexed by the EIapItemType value of the clicked button.
	/// </summary>
	private List<PayInfo> mPayInfoList;
	private PayModel mPayModel;
	private string mPlatfromId;
	private uint mAccountID;
	/// <summary>
	/// Written on each click and read again when the order id arrives, to pick the item name and
	/// the price.
	/// </summary>
	private EIapItemType mCurEIapType;
	private GameObject mNoticeUI;

	private string appParam1;
	private Master mTMaster;
	
	/// <summary>
	/// 初始化UI 被PayMgr 调用
	/// </summary>
	public void OnInitUI()
	{
		mPayInfoList = PayMgr.Instance().GetPayInfo();
		// The screen has exactly five buttons, so any other count destroys it at once and skips
		// all setup, including reading the account id.
		if(mPayInfoList.Count != 5)
		{
			Debug.LogError("mPayInfoList is err");
			DestroyImmediate(gameObject,true);
			return;
		}
		OnInitUIObj();
		mAccountID = CharacterManager.Instance().GetMaster().GetAccountID();
	}

	//创建各个组件
	private void OnInitUIObj()
	{
		// All seven inspector references are required; if one is missing, the screen stays open
		// with no handlers and no prices.
		if (null == mBtnClose || null == mBtnPay0 || null == mBtnPay1 || null == mBtnPay2 || null == mBtnPay3 || null == mBtnPay4 || mRmbText == null)
		{	
			Debug.Log(string.Format("OnInitUIObj fail,Obj is null"));
			return;
		}

		mTMaster = CharacterManager.Instance ().GetMaster ();

		if (mTMaster != null)
		{
			mTMaster.OnRmbChange += OnChangeRmb;
		}
		
		mRmbText.text = mTMaster.GetMasterRmb().ToString();
		//注册按钮消息
		UIEventListener.Get(mBtnClose).onClick += OnBtnClose;
		UIEventListener.Get(mBtnPay0).onClick += OnBtnPay0;
		UIEventListener.Get(mBtnPay1).onClick += OnBtnPay1;
		UIEventListener.Get(mBtnPay2).onClick += OnBtnPay2;
		UIEventListener.Get(mBtnPay3).onClick += OnBtnPay3;
		UIEventListener.Get(mBtnPay4).onClick += OnBtnPay4;

		SetItemShow (mBtnPay0, mPayInfoList [0]);
		SetItemShow (mBtnPay1, mPayInfoList [1]);
		SetItemShow (mBtnPay2, mPayInfoList [2]);
		SetItemShow (mBtnPay3, mPayInfoList [3]);
		SetItemShow (mBtnPay4, mPayInfoList [4]);
		
		GameObject PayObject = GameObject.Find ("PayObject");
		if (PayObject == null)
		{
			Debug.LogError ("Dont't find PayObject");
			return;
		}
		
		// Only looked up here, after the buttons are filled; SetPayOrderID needs it to start the
		// payment.
		mPayModel = PayObject.GetComponent<PayModel>();
		
		if (mPayModel == null)
		{
			Debug.LogError ("Dont't find mPayModel");
			return;
		}

		Debug.Log (string.Format ("=====LSID[{0}] GSID[{1}]",BaseCfgMgr.Instance().mLSID,BaseCfgMgr.Instance().mGSID));
	}
	
	private IEnumerator OpenOtherUI()
	{
		// A zero-second wait still moves the destroy to a later frame, after the click handler has
		// returned.
		yield return new WaitForSeconds(0f);

		DestroyImmediate (gameObject, true);
		Utility.ClearMemory ();
	}

	private void OnBtnClose(GameObject obj)
	{
		StartCoroutine(OpenOtherUI());
	}
	private void OnBtnPays(EIapItemType type)
	{
		Debug.Log(string.Format("<<<<<<<<<<<<<<<<<OnBtnPays"));
		
		mCurEIapType = type;
		
		Debug.Log ("<><><><><><><><><><><><><><><>AskPayOrderID is going to run");
		AskPayOrderID ();

	}
	private void OnBtnPay0(GameObject obj)
	{
		OnBtnPays (EIapItemType.IAP_1);
	}
	private void OnBtnPay1(GameObject obj)
	{
		OnBtnPays (EIapItemType.IAP_2);
	}
	private void OnBtnPay2(GameObject obj)
	{
		OnBtnPays (EIapItemType.IAP_3);
	}
	private void OnBtnPay3(GameObject obj)
	{
		OnBtnPays (EIapItemType.IAP_4);
	}
	private void OnBtnPay4(GameObject obj)
	{
		OnBtnPays (EIapItemType.IAP_5);
	}
	
	//发送 CS PayOrderID
	private void AskPayOrderID()
	{
		Debug.Log("PROTOCOL.CS_PAY_ORDERID is going to send");

		SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_PAY_ORDERID);

		SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
		SocketMessage.SendString(BaseCfgMgr.Instance().mPlatfromId);
		// (byte)mCurEIapType is used directly as the list index, so the five buttons' EIapItemType
		// values must be positions 0 to 4 of the list.
		SocketMessage.SendString(mPayInfoList [(byte)mCurEIapType].itemAppName);
		SocketMessage.SendUint(1);
		
		SocketMessage.SendEnd();

		// Kept in mNoticeUI so SetPayOrderID can remove it once the order id arrives.
		mNoticeUI = Utility.CreateGameObjectFromPrefab ("UI/Prefabs/PayWaitUI");
	}

	/// <summary>
	/// 接收到Sc PayOrderID 返回设定的订单id信息,表示请求成功了.
	/// </summary>
	/// <param name="orderID">Order I.</param>
	public void SetPayOrderID(string orderID)
	{
		Debug.Log ("SetPayOrderID is run");

		Debug.Log(string.Format("=====OrderID[{0}]",orderID));


		// Saves the latest order id in PlayerPrefs, overwriting any earlier id under the same key.
		PlayerPrefs.SetString ("XIAOMI_ORDERID" , orderID);


		Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();
		
		dict.Add("lsid",BaseCfgMgr.Instance().mLSID);
		dict.Add("gsid",BaseCfgMgr.Instance().mGSID);
		dict.Add("roleid",mAccountID);
		dict.Add("os","android");

		// MiniJSON gives an object such as {"lsid":…,"gsid":…,"roleid":…,"os":"android"}, which is
		// passed as the role info string.
		string jsonStr =  MiniJSON.Json.Serialize(dict);
		Debug.Log("jsonStr >>>>>>>>>>>> " + jsonStr);

		// Casting the float price to int drops the fraction: 6.00 becomes 6 and 30.5 would become
		// 30.
		mPayModel.OnXiaoMiShopping(orderID, jsonStr, (int)(mPayInfoList[(byte)mCurEIapType].fRMBPrice));//类型转换　Int
				
		DestroyImmediate(mNoticeUI);
	}

	
	/// <summary>
	/// Apps the send other message event.
	/// </summary>
	/// <param name="param1">Param1.</param>
	private void AppSendOtherMessageEvent(string param1)
	{
	}

	private void SendAppStorePayEvent( string receipt )
	{
	}

	/// <summary>
	/// Apps the send pay success
	/// </summary>
	/// <param name="payReceipt">Pay receipt.</param>
	/// <param name="nAccID">N user Id.</param>
	/// <param name="platformID">Platform I.</param>
	/// <param name="payOrderID">Pay order I.</param>
	/// <param name="LSID">L Sid.</param>
	/// <param name="GSID">G Sid.</param>
	/// <param name="strBillNO">Str bill N.</param>
	public static void AppSendPaySuccess(string payReceipt,uint nAccID,string platformID,string payOrderID,short LSID,short GSID,string strBillNO)
	{
	}



	private void OnPPPayResultEvent(int paramResult)
	{
	}
	
	private void OnPPLogOffCallBackEvent()
	{

		Debug.Log(string.Format("***11**OnPPLogOffCallBackEvent Send CS_CANCELLATION [{0}]" , CharacterManager.Instance().GetMaster().GetAccountID()));
		// Sends CS_CANCELLATION with the account id on the login socket, then clears all game data
		// through MessageBoxUIShowMgr.
		SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_CANCELLATION);
		SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
		SocketMessage.SendEnd();
		Debug.Log(string.Format("***22**OnPPLogOffCallBackEvent Send CS_CANCELLATION [{0}]" , CharacterManager.Instance().GetMaster().GetAccountID()));
		MessageBoxUIShowMgr.Instance().DestroyAllGameData();
	}
	

	private void ShowMessageBox()
	{
	}
	
	private void OnPPStoreBuy( )
	{
		// Uses whichever item type the last button click stored.
		AskPayOrderID ();
	}


	//设置界面显示
	private void SetItemShow(GameObject itemObj, PayInfo data)
	{
		if (itemObj == null || data == null) 
		{
			return;
		}
		
		UILabel labelRMB = null;
		UILabel labelDiamond = null;
		UILabel labelResend = null;
		GameObject obResend = null;
		
		if (itemObj.transform.FindChild ("RMBText") != null) 
		{
			labelRMB = itemObj.transform.FindChild("RMBText").GetComponent<UILabel>();	
		}
		
		if (itemObj.transform.FindChild("DiamondText") != null) 
		{
			labelDiamond = itemObj.transform.FindChild("DiamondText").GetComponent<UILabel>();
		}
		
		if (itemObj.transform.FindChild("DiamondFreeText") != null) 
		{
			labelResend = itemObj.transform.FindChild("DiamondFreeText").GetComponent<UILabel>();	
		}

		if (itemObj.transform.FindChild ("Resend") != null) 
		{
			obResend = itemObj.transform.FindChild("Resend").gameObject;
		}
		
		// All four children must exist under the button; otherwise the button keeps its prefab
		// text.
		if (labelRMB == null || labelDiamond == null || labelResend == null || obResend == null) 
		{
			
			Debug.LogError(string.Format("ItemObj has null Obj"));
			return;
		}

		// A zero bonus hides both the bonus marker and its label; otherwise the label shows the
		// count, e.g. 10 shows "10".
		if (data.nResend == 0)
		{
			obResend.SetActive(false);
			labelResend.gameObject.SetActive(false);
		}
		else
		{
			labelResend.text = data.nResend.ToString();
			obResend.SetActive(true);
			labelResend.gameObject.SetActive(true);
		}

		//需要有格式
		string str = string.Format("￥{0:0.00}",data.fRMBPrice);
		labelRMB.text =	str;

		labelDiamond.text = data.nDiamond.ToString ();
	}

	// Use this for initialization
	void Start () {

		SocketClient tSocketClient = CommunicationMgr.Instance().GetSocketClient("login");
		// Without a connected login socket, the screen is not registered for SC_PAY_ORDERID.
		if (tSocketClient != null &&  tSocketClient.IsConnected())
		{
			CommunicationMgr.Instance ().RegisterMessageObject (PROTOCOL.SC_PAY_ORDERID, this);
		}
		else
		{
			Debug.Log("PayUImodel no Socket connection!");
		}

	}

	void OnDisable()
	{
		if (mTMaster != null)
		{
			// Undoes the subscription made in OnInitUIObj, so RMB changes no longer reach a
			// disabled screen.
			mTMaster.OnRmbChange -= OnChangeRmb;
		}
	}

	void OnChangeRmb(uint nVale)
	{
		if (mRmbText != null)
		{
			mRmbText.text = nVale.ToString();
		}
	}
}
