/*
 * Links the game to platform SDKs: some methods ask the Android activity to initialise, log in or
 * pay, and callback methods turn SDK replies into C# events. The Android path goes through Unity's
 * UnityPlayer class, fetches currentActivity and calls a Java method by name (InitSDK, OnLogin,
 * OnPay). PayMgr puts this component on the PayObject, and PayUIModel calls OnXiaoMiShopping once
 * it has an order id. The Taobao callbacks parse their string argument and raise
 * TBLoginSuccessEvent or TBLogoutNotice when something has subscribed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class PayModel : MonoBehaviour {

	public delegate void AppStorePaySuccessEvent(string receipt);
	public event AppStorePaySuccessEvent SendAppStorePayEvent;

	public delegate void AppSendOtherMessage(string param1);
	public event AppSendOtherMessage AppSendOtherMessageEvent;

	public delegate void PPStoreLoginSuccessEvent(string paramNoti);
	public event PPStoreLoginSuccessEvent OnPPStoreLoginSuccessEveent;
	
	public delegate void PPPayResultCallBack(int paramResult);
	public event PPPayResultCallBack OnPPPayResultCallBackEvent;

	public delegate void PPlogOffCallBackEvent();//暂时没用 
	public event PPlogOffCallBackEvent OnPPLogOffCallBack;

	public delegate void Login553CallBack(string paramNoti);
	public event Login553CallBack OnLogin553CallEvent;

	public delegate void XiaomiLoginSuccess(string paramNoti);
	public event XiaomiLoginSuccess OnXiamMiLoginSuccessEvent;

	public delegate void UCAndroidLoginSuccess(int code,string msg,string sid);
	public event UCAndroidLoginSuccess OnUCAndroidLoginSuccessEvent;

	public delegate void _360LoginResult(string paramNoti);
	public event _360LoginResult On_360LoginResultEvent;

	//淘宝充值
	public delegate void TBLoginSuccess(string result, string session, string userid);
	public event TBLoginSuccess TBLoginSuccessEvent;
	public delegate void TBLogoutEvent();
	public event TBLogoutEvent TBLogoutNotice;
	
	/// <summary>
	/// Set by TBLoginResult from the UserID field of the login JSON, and only when
	/// TBLoginSuccessEvent has a subscriber.
	/// </summary>
	public string strTBUserID {get; set;}
	public string mUser553CurrentID;
	public string mOrder553ID;
	private string m_UCAndroidPayNotifyUrl = "http://uc.platform.example/ucweb/qmpppay";
	
	public void OnBuyStoreShop(int type,int number)
	{
	}
	public void SendAppPaySuc(string receipt)
	{
	}
	public void SendAppMessageValue(string param1)
	{
	}
	public void CanSendAppStorePaySuccess()
	{
	}
	public void DeleteAppstorePaySuccessBillNO(string strBillNO)
	{
	}
	/// <summary>
	/// Only the Xiaomi path is started here, so PayMgr's platform-id check decides whether the Java
	/// InitSDK method runs at all.
	/// </summary>
	public void InitSDK()
	{
		InitXiaomiSDK();
	}
	public void InitAppStoreSDK()
	{
	}
	public void ReleaseSDK()
	{
	}

	public void OnPPStoreShoppingMall(int paramPrice , string paramBillNo,string paramBillTile,string paramRoleID,int paramZoneID)
	{
	}
	public void ShowPPLoginView()
	{

	}
	public void ShowCenterView()
	{
		
	}
	public string GetPPCurrentUserID()
	{
	
		// Always returns the string "0".
		return 0.ToString();
	}
	public void Show553LoginView()
	{
		
	}
	
	private void Send553LoginSuccessEvent(string paramNoti)
	{
	}
	
	private void Send553PayResult(string paramNoti)
	{
	}
	
	public void OnGetWWSChannel ()
	{

	}

	public void AskFor553PayID()
	{
	}
	
	public void Show553PayView(string orderID)
	{
		// Keeps the order id in mOrder553ID and logs it.
		mOrder553ID = orderID;
		Debug.Log(string.Format("Show553PayView orderID[{0}]",mOrder553ID));
	}
	
	public void InitXiaomiSDK()
	{
		// UnityPlayer.currentActivity is the running Android activity, and Call invokes its Java
		// method InitSDK with no arguments; these AndroidJava calls need an Android player.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("InitSDK");
	}
	//发送消息到 小米 SDK 显示小米登录
	public void ShowXiaoMiLogin()
	{
		Debug.Log(string.Format("ShowXiaoMiLogin-----------------3"));

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		Debug.Log(string.Format("ShowXiaoMiLogin-----------------4"));

		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

		Debug.Log(string.Format("ShowXiaoMiLogin-----------------5"));

		// Asks the activity's Java OnLogin method to start the login flow; the debug lines around
		// it only trace progress.
		jo.Call("OnLogin");
		Debug.Log("ShowXiaoMiLogin-----------------6");
	}

	/// <summary>
	/// 打开小米登录界面成功
	/// </summary>
	/// <param name="paramNoti">Param noti.</param>
	public void SendXiaoMiLoginSuccessEvent(string paramNoti)
	{
		Debug.Log(string.Format("SendXiaoMiLoginSuccessEvent paramNoti[{0}]",paramNoti));
		// Subscribers get the notification string unchanged; with none attached the call only
		// logs.
		if (OnXiamMiLoginSuccessEvent != null)
		{
			OnXiamMiLoginSuccessEvent(paramNoti);
		}
	}
	//发送消息到 小米 SDK 显示小米支付
	public void OnXiaoMiShopping(string paramPayID, string paramRoleInfo, int paramMibiPrice)
	{
		Debug.Log(string.Format("ShowXiaoMiPay--PayID[{0}]--RoleInfo[{1}]--Mibi[{2}]",
	    paramPayID,paramRoleInfo,paramMibiPrice));

        Debug.Log(string.Format("ShowXiaoMiPay-----------------2"));
        Debug.Log(string.Format("ShowXiaoMiPay-----------------3"));

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        Debug.Log(string.Format("ShowXiaoMiPay-----------------4"));
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        Debug.Log(string.Format("ShowXiaoMiPay-----------------5"));
		// All three arguments reach Java as strings, so the integer price is turned into text,
		// e.g. 6 becomes "6". The caller has already cut the RMB price down to an int.
		jo.Call("OnPay",paramPayID, paramRoleInfo, paramMibiPrice.ToString());
	    Debug.Log("ShowXiaoMiLogin-----------------6");
	}

	//UCAndroid
	public void InitUCAndroidSDK()
	{
		Debug.Log("InitUCAndroidSDK");
	}
	public void ShowUCAndroidLogin()
	{
		Debug.Log("PayModel ShowUCAndroidLogin");
	}
	
	/// <summary>
	/// UC Android登录界面成功
	/// </summary>
	/// <param name="code">Code.</param>
	/// <param name="msg">Msg.</param>
	/// <param name="sid">Sid.</param>
	public void SendUCAndroidLoginSuccessEvent(int code, string msg , string sid)
	{
		Debug.Log(string.Format("SendUCAndroidLoginSuccessEvent paramNoti[{0}]",sid));
	}
	
	
	public void OnUCAndroidShopping(string roleId, string roleName, string customInfo, float amount)
	{
		Debug.Log("ShowUCAndroidPay-----------------2");

		string level = CharacterManager.Instance().GetMaster().GetLevel().ToString();
	}
	public void ShowUCFloatButton(bool isShow)
	{
	}
	public void OnExitUCDoClear()
	{
	}
	
	public void Show360AndroidLogin()
	{
		Debug.Log("PayModel Show360AndroidLogin");
	}

	/// <summary>
	/// 360 SDK登陆授权
	/// </summary>
	/// <param name="authorizationCode">Authorization code.</param>
	public void On360SDKLoginResult(string authorizationCode)
	{
		Debug.Log(string.Format("SendUCAndroidLoginSuccessEvent authorizationCode[{0}]",authorizationCode));
	}

	/// <param name="json">Json.</param>
	public void OnAddInfoToSDK(string json )
	{
		Debug.Log(string.Format("OnAddInfoToSDK json = [{0}]" , json));
	}
	public void OnChangeAccount()
	{
		Debug.Log("OnChangeAccount is run");
	}

	public void On360AndroidShopping(string exInfo, string money, string itemName,string itemID)
	{
		Debug.Log(string.Format("On360AndroidShopping--exInfo[{0}]--money[{1}]--itemName[{2}]--itemID[{3}]",exInfo,money,itemName,itemID));
	}
	public void On360PayResult(string resultCode)
	{
		Debug.Log(string.Format("On360PayResult--resultCode[{0}]",resultCode));
    }

	public void RequestNewToken()
	{
	}
	public void OnReciveNewToken(string json)
	{
	}
	
	public void CallAntiAddiction()
	{
	}
	
	public void AntiAddictionReCall(string code)
	{
	}
	
	public void CallRealNameRegister()
	{
	}
	
	public void RealNameRegisterReCall()
	{
	}
	
	//淘宝SDK
	public void InitTBSDK()
	{
	}
	public void ShowTBLogin()
	{
	}
	
	public void TBLoginOut()
	{
	}
	
	public void TBSwitchAccount()
	{
	}
	
	public void TBISLogined()
	{
	}
	
	public void TBSetDebug()
	{
	}
	
	public void TBSessionID()
	{
	}
	
	public void TBUserID()
	{
	}
	
	public void TBUserName()
	{
	}
	
	public void TBCheckUpdate()
	{
	}
	
	public void TBPayRMB(int amount, string order, string payDes)
	{
	}
	
	public void TBExchange(string order, string payDes)
	{
	}
	
	public void TBCheckOrder(string order)
	{
	}
	
	public void TBUserCenter()
	{
	}
	
	public void TBGameRecommend()
	{
	}
	
	public void TBEnterBBS()
	{
	}
	
	//淘宝回调
	public void TBLoginResult(string param)
	{
		Debug.Log(string.Format("----1-----TBLoginResult--[{0}]-",param));
		
		if(TBLoginSuccessEvent != null)
		{
			// Expects a JSON object with LoginResult, SessionID and UserID keys. Parsing and the
			// strTBUserID update are skipped entirely when no one is listening.
			IDictionary dict = (IDictionary)MiniJSON.Json.Deserialize(param);
			
			string LoginResult = Convert.ToString(dict["LoginResult"]);
			string SessionID = Convert.ToString(dict["SessionID"]);
			string UserID = Convert.ToString(dict["UserID"]);
			
			strTBUserID = UserID;
			Debug.Log(string.Format("---Re[{0}] Sess[{1}] UID[{2}]",LoginResult,SessionID,UserID));
			
			// Subscribers get the three fields as strings in the order result, session, user id.
			TBLoginSuccessEvent(LoginResult,SessionID,UserID);
		}
	}

	public void TBDidLogout(string param)
	{
		Debug.Log(string.Format("---TBDidLogout--[{0}]-",param));
		
		if(TBLogoutNotice != null)
		{
			// The param string is only logged; subscribers receive no arguments.
			TBLogoutNotice();
		}
	}
	public void TBLeavedPlatform(string param)
	{
		Debug.Log(string.Format("---TBLeavedPlatform--[{0}]-",param));
		
		// Uses the second colon-separated field as an integer, e.g. "leave:2" yields 2. Input with
		// no colon throws IndexOutOfRangeException, and a non-numeric field throws FormatException
		// from Convert.ToInt32.
		string[] words = param.Split(':');  
		int LeavedResult = Convert.ToInt32(words[1]);
		// Only the local-login-failure case does anything, and that is a log line; values that
		// match no case fall through silently.
		switch (LeavedResult)
		{
			case (int)TBGameAPIUnity.TBLeavedPlatformType.TBLeavedPlatformTypeCancel://取消
				break;
			case (int)TBGameAPIUnity.TBLeavedPlatformType.TBLeavedPlatformTypeLocalLoginFail://本地登录失败
				Debug.Log("-----TBLeavedPlatform ShowTBLogin Again");
				break;
			case (int)TBGameAPIUnity.TBLeavedPlatformType.TBLeavedPlatformTypeTokenInvaild://token失效
				break;
			case (int)TBGameAPIUnity.TBLeavedPlatformType.TBLeavedPlatformTypeForceLogout://提示重复登录，被踢下线
				break;
		}
	}
	private IEnumerator DelayShowTBLoginView()
	{
		// Waits one frame, then calls ShowTBLogin.
		yield return 0;
		ShowTBLogin();
	}
	public void TBInitDidFinish(string param)
	{
		Debug.Log(string.Format("---TBInitDidFinish--[{0}]-",param));
		
	}
	
	public void TBAppVersionUpdateDidFinish(string param)
	{
		Debug.Log(string.Format("---TBAppVersionUpdateDidFinish--[{0}]-",param));
		
	}
	
	public void TBBuyGoodsDidSuccessWithOrder(string param)
	{
		Debug.Log(string.Format("---TBBuyGoodsDidSuccessWithOrder--[{0}]-",param));
	}
	
	public void TBOtherMesg(string param)
	{
		Debug.Log(string.Format("-----TBOtherMesg [{0}]",param));
	}
}
