/*
 * Drives one row of the invite list: the friend's head, name and level, plus one of three states.
 * The state depends on RoomForFriendMgr's wait list and the friend's room id. Clicking the invite
 * button asks the manager for a free slot, sends the invite and switches the row to the waiting
 * label. RoomFriendList later finds the row through GetFriendName and calls UpdateInvitedResult.
 */
using UnityEngine;

public class RoomFriendItem : MonoBehaviour {
	
	public GameObject mInvited;
	public UISprite mHeadIcon;
	public UILabel mULName;
	public UILabel mULLevel;
	public UILabel mInvitedText;
	public UILabel mInGame;
	
	private FriendRoomData mData = null;
	
	public void InitData(FriendRoomData data) 
	{
		mData = data;
		// If any reference is missing, the row is left unset and no click handler is added.
		if(mData == null || mInvited == null || mHeadIcon == null || mULName == null || mULLevel == null || mInvitedText == null || mInGame == null)
		{
			Debug.LogError(string.Format("InitData obj is null"));
			return;
		}
		UIEventListener.Get(mInvited).onClick += OnInvitedClick;
		mInvitedText.gameObject.SetActive(false);
		mInGame.gameObject.SetActive(false);
		
		bool bSucess = RoomForFriendMgr.Instance().GetCanInvited(data.strName);
		// A friend in the wait list shows text 169. Otherwise a room id above zero shows text 170,
		// and only the remaining case keeps the invite button.
		if (bSucess)
		{
			if(mData.nRoomID > 0)
			{
				mInGame.gameObject.SetActive(true);
				mInGame.text = StringManager.Instance().Get(170);
				mInvited.SetActive(false);
			}
			else
			{
				mInGame.gameObject.SetActive(false);
				mInvited.SetActive(true);
			}
		}
		else
		{
			mInGame.gameObject.SetActive(true);
			mInGame.text = StringManager.Instance().Get(169);
			mInvited.SetActive(false);
		}
		
		// Only a bSex of 1 picks the first head sprite; any other value picks the second.
		if(mData.bSex == 1)
		{
			mHeadIcon.spriteName = "SJ-nantoux";
		}
		else
		{
			mHeadIcon.spriteName = "SJ-nvtouxiang";
		}
		mULName.text = mData.strName;
		mULLevel.text = mData.bLevel.ToString();
	}

	private void OnInvitedClick(GameObject obj)
	{
		// With no free slot the click does nothing and the button stays visible.
		bool bSucess = RoomForFriendMgr.Instance().GetCanContinueInvitedFriend();
		if (bSucess)
		{
			RoomForFriendMgr.Instance().InvitedFriendEnjoyGame(mData.strName);			// 邀请玩家

			mInGame.gameObject.SetActive(true);
			mInGame.text = StringManager.Instance().Get(169);
			mInvited.SetActive(false);
		}
	}
	/// <summary>
	/// 得到名字
	/// </summary>
	/// <returns></returns>
	public string GetFriendName()
	{
		// Returns an empty string until InitData has run.
		string strName = string.Empty;
		if (mData != null)
		{
			strName = mData.strName;
		}
		
		return strName;
	}
	/// <summary>
	/// 更新 比赛状态
	/// </summary>
	/// <param name="bSuccess"></param>
	public void UpdateInvitedResult(bool bSuccess)
	{
		if (bSuccess)
		{
			mInGame.text = StringManager.Instance().Get(190);
		}
		else
		{
			mInGame.text = StringManager.Instance().Get(191);
		}
		mInGame.gameObject.SetActive(true);
		mInvited.SetActive(false);
	}
}
