/*
 * A confirm dialog for buying mystic stones. OnInit fills the three tip labels from the string
 * table and config, with a total price of count times unit price. OK checks the master's gold
 * against that total and either sends a buy request or opens a "not enough gold" box whose OK
 * opens the gold exchange UI. Both OK and cancel then destroy the dialog, and the toggle stores a
 * notification flag in PlayerPrefs.
 */
using UnityEngine;

public class GemUIMessageBox : MonoBehaviour {
	
	public GameObject mOK;
	public GameObject mNO;
	public UILabel mTip;
	public UILabel mTip2;
	public UILabel mTip3;
	public UIToggle mCheck;
	//暂存购买数量
	private ushort	mNum;
	
	private string s_strUIMessagePrefabs1 = "UI/Prefabs/MessageBoxUI1";
	
	void Awake()
	{
		UIEventListener.Get(mOK).onClick += OnOkButton;
		UIEventListener.Get(mNO).onClick += OnNoButton;
		EventDelegate.Add(mCheck.onChange, OnActivate);
	}

	//点击确定时
	void OnOkButton(GameObject obj)
	{
		int num =  ItemTemplateMgr.Instance().cfg_MysticStoneBuyCount;

		// The configured count is cast to ushort to match the wire field.
		OkAddGem((ushort)num);
		
		// Destroy takes effect only at the end of the frame, so deactivating first hides the
		// dialog at once.
		gameObject.SetActive (false);
		Destroy(gameObject);
	}

	//点击取消按钮时
	void OnNoButton(GameObject obj)
	{
		gameObject.SetActive (false);
		Destroy(gameObject);
	}

	//点击确定购买宝石的函数
	public void OkAddGem(ushort num)
	{
		Master tempMaster = CharacterManager.Instance().GetMaster();
		if (tempMaster == null)
		{
			Debug.LogError("master null");
			return;
		}
		
		uint gold = tempMaster.GetMasterGold();

		int price = ItemTemplateMgr.Instance().cfg_MysticStoneMoney;
		//当银币足够时
		if (gold >= num*price)
		{
			CS_BUY_MYSTICSTONE(tempMaster.GetAccountID(), num);
		}
		else
		{
			//提示没钱了
			openGoldNotEnoughMessageBox();
		}
	}

	//初始化提示信息里的文字信息
	public void OnInit()
	{
		mTip.text = StringManager.Instance().Get(21);
		
		string format = StringManager.Instance().Get(23);
		int price =  ItemTemplateMgr.Instance().cfg_MysticStoneMoney;//银币
		int num =  ItemTemplateMgr.Instance().cfg_MysticStoneBuyCount;//次数
		// Argument {0} is the total cost and {1} is the count, for example 500 and 5.
		mTip2.text = string.Format(format, num* price, num);
		
		mTip3.text = StringManager.Instance().Get(22);
	}


    #region 协议
	/// <summary>
	/// 消息传送BuyMysticStone
	/// </summary>
	/// <param name="accountId">Account identifier.</param>
	/// <param name="num">Number.</param>
	private void CS_BUY_MYSTICSTONE(uint accountId, ushort num)
	{
		SocketMessage.SendBegin("login", 20084u);
		SocketMessage.SendUint (accountId);
		// The count goes out as a 16-bit field after the uint account ID.
		SocketMessage.SendShort ((short)num);
		SocketMessage.SendEnd ();
	}

	#endregion 消息传送


	/// <summary>
	/// //"今天不再提示"按钮控制器
	/// </summary>
	void OnActivate()
	{
		if(!mCheck)
		{
			Debug.LogError("mCheck null");
			return;
		}
		
		// A checked toggle stores GemNotify = 0, and an unchecked one stores 1. Every change
		// overwrites the stored value.
		if (mCheck.value)
		{
			PlayerPrefs.SetInt("GemNotify", 0);
		}

		if (!mCheck.value)
		{
			PlayerPrefs.SetInt("GemNotify", 1);
		}
	}

	//提示银币不够的面板
	private void openGoldNotEnoughMessageBox()
	{
		GameObject skillSelectMsgBox = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs1);
		if(skillSelectMsgBox != null)
		{
			MessageBoxUI msgBoxScript = skillSelectMsgBox.GetComponent<MessageBoxUI>();
			if(msgBoxScript != null)
			{
				string text = StringManager.Instance().Get(27);
				
				msgBoxScript.SetMessageBox(text);
				// The handler stays on the new box. This dialog destroys itself right after
				// OkAddGem, but the box still opens the exchange UI because the handler makes no
				// use of dialog state.
				msgBoxScript.OnOkPressed += OnGoldNotEnoughMessageOk;
			}
		}
	}

	//打开银币兑换界面
	void OnGoldNotEnoughMessageOk()
	{
		PayMgr.Instance().OpenGoldExchangeUI();
	}

}
