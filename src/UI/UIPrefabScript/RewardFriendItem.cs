/*
 * Friend online-award entry. A click sends an award-info request for the master's account through
 * FriendMgr. The reply event opens the FriendAwardUI prefab, passes it the received list, then
 * destroys mMainUI. The handler is subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardFriendItem : MonoBehaviour 
{
	public GameObject mMainUI;
	public GameObject mBtnGO;
	public UILabel mTimetext;
	
	
	FriendMgr mFriendMgr;
	void OnBtnGO(GameObject obj)
	{
		Master master = CharacterManager.Instance().GetMaster();
		if(master == null)
			return;
		
		mFriendMgr.CS_FRIEND_ONLINE_AWARD_INFO(master.GetAccountID());	
	}
	
	
	void SCFriendOnlineAwardInfoEvent(List<FriendOnlineAward> data)
	{
		GameObject mainUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/FriendAwardUI");
		if(mainUI != null)
		{
			FriendOnlineAwardModel model = mainUI.GetComponent<FriendOnlineAwardModel>();
			if(model != null)
			{
				model.InitData(data);
			}
		}
		DestroyImmediate (mMainUI,true);	
		Utility.ClearMemory();
		
	}
	
	// Use this for initialization
	void Awake () 
	{
		mFriendMgr = FriendMgr.Instance();
		mFriendMgr.SCFriendOnlineAwardInfoEvent += SCFriendOnlineAwardInfoEvent;
		UIEventListener.Get(mBtnGO).onClick +=  OnBtnGO;
		
	}
	
	// Use this for initialization
	void Start ()
	{
		// Shows the remaining receive count as maximum minus received, so a maximum of 5 with 2
		// received shows "3".
		mTimetext.text = string.Format("{0}", mFriendMgr.GetMaxReceiveNum()-mFriendMgr.GetReceiveNum());
	}
	
	void OnDestroy()
	{
		if(mFriendMgr != null)
		{
			mFriendMgr.SCFriendOnlineAwardInfoEvent -= SCFriendOnlineAwardInfoEvent;
		}
	}
}
