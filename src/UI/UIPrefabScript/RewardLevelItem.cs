/*
 * Level-gift item. Start registers for SC_REQUEST_LV_GIFT and sends query 20201 with the account
 * ID. OnReciveLevelGift parses gold and rmb from the JSON reply and fills the labels. It
 * re-enables the claim button once the master's level reaches the gift level, at once for the
 * first reply and after a 1.5 s animation otherwise. A click sends 20203 and keeps the button
 * disabled until a reply arrives.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class RewardLevelItem : MonoBehaviour 
{
	
	public GameObject mBtnGet;
	public UIButton mBtnGetUI;
	public UILabel mRmb;
	public UILabel mGold;
	public UILabel mLevelDesc;
	public GameObject m_animaterController;

	public UILabel mRmbMove;
	public UILabel mGoldMove;
	
	void OnBtnGet(GameObject obj)
	{
		SceneManager.Instance().ShowWaitingUI(true);
		mBtnGetUI.isEnabled = false;
		
		SocketMessage.SendBegin("login", 20203);
		SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
		SocketMessage.SendEnd();
		
		// Claiming during guide step 18_3 moves the guide on to its close step.
		if(GuideManager.Instance().m_CurrentStep == "18_3_GrowPriseGet")
		{
			GuideManager.Instance().m_CurrentStep = "19_2_GrowPriseClose";	
		}
	}

	/// <summary>
	/// True from Start until the first reply, so that initial query only shows data and skips the
	/// claim animation.
	/// </summary>
	bool m_isFristRecive = false;

	public void OnReciveLevelGift(string jsonstr, byte level)
	{
		SceneManager.Instance().ShowWaitingUI(false);
		// An empty reply means there is no gift to show: the labels get "--" and the button stays
		// disabled.
		if(jsonstr != string.Empty)
		{
			Debug.Log("jsonstr = " + jsonstr);
			IDictionary giftData = Json.Deserialize(jsonstr) as IDictionary;
			
			// MiniJSON returns JSON integers as long, hence the direct casts.
			long gold = (long)giftData["gold"];
			long rmb = (long)giftData["rmb"];
			
			// String 207 receives the gift level for both of its placeholders.
			string mInfo = string.Format(StringManager.Instance().Get(207), level, level);

			SetMoneyDiamond(gold.ToString(), rmb.ToString(), mInfo);
			mBtnGetUI.isEnabled = false;
			mBtnGetUI.UpdateColor(false, true);

			if(m_isFristRecive)
			{
				m_isFristRecive = false;
				byte currentLevel = CharacterManager.Instance().GetMaster().GetLevel();
				// For example, master level 10 with gift level 15 leaves the button disabled.
				if(currentLevel >= level)
				{
					mBtnGetUI.isEnabled = true;
				}
			}
			else
			{
				StartCoroutine(PlayAnimation(level));
			}
		}
		else
		{
			string mInfo = string.Format(StringManager.Instance().Get(208));
			SetMoneyDiamond("--", "--", mInfo);
			mBtnGetUI.isEnabled = false;
			mBtnGetUI.UpdateColor(false, true);
		}
	}

	private void SetMoneyDiamond(string money, string diamond, string info)
	{
		// The moving copies and the static labels always get the same text.
		mGoldMove.text = money;
		mRmbMove.text = diamond;
		mGold.text = money;
		mRmb.text = diamond;
		mLevelDesc.text = info;
	}

	private IEnumerator PlayAnimation(byte level)
	{
		m_animaterController.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		m_animaterController.SetActive(false);
		byte currentLevel = CharacterManager.Instance().GetMaster().GetLevel();
		if(currentLevel >= level)
		{
			mBtnGetUI.isEnabled = true;
		}
	}

	// Use this for initialization
	void Awake()
	{
		UIEventListener.Get(mBtnGet).onClick  +=  OnBtnGet; 
		m_animaterController.SetActive(false);
	}
	
	// Use this for initialization
	void Start () 
	{
		CommunicationMgr mCommMgr = CommunicationMgr.Instance();
		SocketClient client = mCommMgr.GetSocketClient("login");
		if(client != null && client.IsConnected())
		{
			// Registration happens only while the login client is connected, but the query below
			// is sent either way.
			mCommMgr.RegisterMessageObject(PROTOCOL.SC_REQUEST_LV_GIFT, this);
		}

		SocketMessage.SendBegin("login",20201);
		SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
		SocketMessage.SendEnd();

		m_isFristRecive = true;
	}
}
