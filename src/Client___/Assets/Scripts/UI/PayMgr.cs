/*
 * Keeps a single payment manager that owns a PayObject carrying a PayModel, holds the recharge
 * list it is given, and opens the recharge screens. Instance() creates the manager and the
 * PayObject, so it comes first. InitPaySDK then waits one frame, starts the platform SDK for the
 * listed platform ids and sets the ready flag. OpenPayUI chooses a message box or the PayUI prefab
 * by platform id, and the box's OK leads back into PayModel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PayMgr : MonoBehaviour {

	private static PayMgr s_Instance = null;
	private GameObject mPayObject = null;
	public PayModel mPayModel = null;

	private List<PayInfo> mPayInfoList = new List<PayInfo>(); 
	
	#region 初始化
	/// <summary>
	/// Set true at the end of InitData for every platform id, so it means InitData has finished,
	/// not that an SDK was started.
	/// </summary>
	private bool m_bIsPrepared = false; //是否已经全部准备好了
	public static PayMgr Instance()
	{
		if (s_Instance == null)
		{
			// The PayObject is created, given a PayModel, stored here and kept across scene loads
			// only when no object named PayObject is found.
			s_Instance = KernelManager.Instance().AddKernel<PayMgr>();
			GameObject obj = GameObject.Find("PayObject");
			if (obj == null)
			{
				obj = new GameObject("PayObject");
				obj.AddComponent<PayModel>();
				s_Instance.mPayObject = obj;
				s_Instance.mPayModel = obj.GetComponent<PayModel>();
				DontDestroyOnLoad(obj);
			}
		}
		
		return s_Instance;
	}

	//是否全部准备好了
	public bool GetIsInitialized()
	{
		return m_bIsPrepared;
	}
	
	#endregion
	
	public void InitPaySDK()
	{
		StartCoroutine(InitData());
	}

	public IEnumerator InitData()
	{
		yield return 0;
		if ((BaseCfgMgr.Instance().mPlatfromId == "102")
		||(BaseCfgMgr.Instance().mPlatfromId == "108")
		||(BaseCfgMgr.Instance().mPlatfromId == "116")
		||(BaseCfgMgr.Instance().mPlatfromId == "110")
		||(BaseCfgMgr.Instance().mPlatfromId == "168"))
		{
			mPayModel.InitSDK();
		}

		m_bIsPrepared = true;
	}
	//更新人物的的充值信息
	public void UpdateMasterPayInfo(List<PayInfo> data)
	{
		// Keeps the caller's list reference; PayUIModel later refuses any list without exactly
		// five entries.
		mPayInfoList = data;
	}

	public List<PayInfo> GetPayInfo()
	{
		return mPayInfoList;
	}

	// 打开充值界面
	public void OpenPayUI()
	{
		Debug.Log ("-----OpenPayUI-----");
		// Platform "108" gets the message box, whose OK calls PayModel.AskFor553PayID; every other
		// id gets the in-game PayUI.
		if (BaseCfgMgr.Instance().mPlatfromId == "108")
		{
			CreatePayMessageUI();
			return;
		}

		CreareGamePayUI();
	}

	//打开钻石兑换界面
	public void OpenGoldExchangeUI()
	{
		Debug.Log ("-----Open GoldExchangeUI-----");

		GameObject t_pGameSceneObj = Utility.CreateGameObjectFromPrefab ("UI/Prefabs/ConvertGold");
	}
	//打开游戏内部充值界面 
	private void CreareGamePayUI()
	{
		GameObject uiObj = Utility.CreateGameObjectFromPrefab ("UI/Prefabs/PayUI");
		if (uiObj == null) {
			
			Debug.LogError (string.Format ("Create PayUI fail"));
			return;
		}
		
		uiObj.name = "PayUI";
		
		PayUIModel uiModel = uiObj.GetComponent<PayUIModel> ();
		if (uiModel != null) {
			uiModel.OnInitUI(); //初始化界面
		}
	}
	public void CreatePayMessageUI()
	{
		GameObject uiObj = Utility.CreateGameObjectFromPrefab ("UI/Prefabs/MessageBoxUI2");
		
		if (uiObj != null) {
			
			MessageBoxUI uiModel = uiObj.GetComponent<MessageBoxUI> ();
			
			if (uiModel != null) {
				string strDesc = StringManager.Instance().Get(107);
				uiModel.SetMessageBox (strDesc);
				uiModel.OnOkPressed += OnMessageOK;
			}
		}
		
	}
	private void OnMessageOK()
	{
		mPayModel.AskFor553PayID();
	}
}
