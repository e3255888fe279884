/*
 * Builds and maintains the invite list window that RoomForFriendMgr opens. InitData creates one
 * RoomFriendItem row per friend, shows the free-slot count, and subscribes to the manager's count
 * and result events. While the window exists, the master's room touch input is disabled.
 * OnDestroy, reached through the close button, restores touch input and removes the subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 【允许你的好友进入房间玩玩】列表
/// </summary>
public class RoomFriendList : MonoBehaviour {

	public GameObject mBtnClose;
	public UILabel mNum;
	public Transform mGridTF;
	public UIGrid mGrid;
	
	private int nObjIndex = 0;
	
	private MasterRoomController mMasterRoomCon = null;
	private RoomForFriendMgr mRoomForFriendMgr = null;
	
	public void InitData(Dictionary<string, FriendRoomData> datalist) 
	{
		// If references are missing, the window is destroyed at once, before any event is
		// subscribed or touch is disabled.
		if(mBtnClose == null || mNum == null || mGridTF == null || mGrid == null)
		{
			Debug.LogError(string.Format("obj is null"));
			DestroyImmediate(gameObject, true);
			return;
		}
		nObjIndex = 0;
		int nCount = RoomForFriendMgr.Instance().GetCanInvitedNum();
		UpdateCanInvitedCount(nCount);
		UIEventListener.Get(mBtnClose).onClick += OnBtnClose;
		
		mMasterRoomCon = CharacterManager.Instance().GetMaster().GetComponent<MasterRoomController>();
		if(mMasterRoomCon != null)
		{
			mMasterRoomCon.IsAnswerTouch = false;
		}
		
		// Removing the handler first keeps it from being attached twice if InitData runs again on
		// this window.
		RoomForFriendMgr.Instance().UpdateCanInvitedCountEvent -= UpdateCanInvitedCount;
		RoomForFriendMgr.Instance().UpdateCanInvitedCountEvent += UpdateCanInvitedCount;
		
		UpdateFriendList(datalist);
		
		// Cached so OnDestroy can unsubscribe. It stays null when InitData returned early, and in
		// that case nothing was subscribed.
		mRoomForFriendMgr = RoomForFriendMgr.Instance();
		mRoomForFriendMgr.NoticeInvitedResultEvent += UpdateInvitedSuccessOrFailMessgae;
	}
	/// <summary>
	/// 更新可邀请好友数量
	/// </summary>
	/// <param name="nCount"></param>
	private void UpdateCanInvitedCount(int nCount)
	{
		if(mNum != null)
		{
			mNum.text = nCount.ToString();
		}
	}
	//---------------------广播的比赛状态-------------------
	private void UpdateInvitedSuccessOrFailMessgae(string strName, bool bSuccess)
	{
		Debug.Log (string.Format("-----Friend[{0}] Result[{1}]", strName, bSuccess));
		// Only the first row whose name matches is updated.
		if(mGridTF == null){return;}									// 是空的情况下会退出的
		
		for(int i = 0; i < mGridTF.childCount; i ++)
		{
			Transform trf = mGridTF.GetChild(i);
			RoomFriendItem item = trf.GetComponent<RoomFriendItem>();
			if(item != null)
			{
				string friendname = item.GetFriendName();
				if (friendname == strName)
				{
					item.UpdateInvitedResult(bSuccess);
					break;
				}
			}
		}
	}
	
	private void OnBtnClose(GameObject obj)
	{
		DestroyImmediate(gameObject, true);
		Utility.ClearMemory();
	}
	/// <summary>
	/// 邀请的好友列表
	/// </summary>
	public void UpdateFriendList(Dictionary<string, FriendRoomData> datalist)
	{
		if(mGridTF == null || mGrid == null)
		{
			Debug.LogError(string.Format("mMyGridObj or mGrid is null"));
			return;
		}
		
		// Children are destroyed from the last index down. DestroyImmediate detaches each child at
		// once, which would shift the indices under a forward loop.
		for(int i = mGridTF.childCount - 1; i >= 0; i --)
        {
            Transform trf = mGridTF.GetChild(i);
			DestroyImmediate(trf.gameObject, true);
			mGrid.repositionNow = true;
        }
		
		foreach(KeyValuePair<string, FriendRoomData> kp in datalist)
		{
			GameObject obj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Room/InvitedItem");
			if(obj == null)
			{
				continue;
			}
			// Rows are named by a counter that InitData resets but this method does not, so a
			// refill keeps counting upward.
			obj.name = nObjIndex.ToString();
			obj.transform.parent = mGridTF;
			// Local position and scale are reset after reparenting, and the grid reposition flag
			// then lays the rows out.
			obj.transform.localPosition = new Vector3(0, 0, 0);
			obj.transform.localScale = new Vector3(1, 1, 1);
			
			RoomFriendItem script = obj.GetComponent<RoomFriendItem>();
			if(script != null)
			{
				script.InitData(kp.Value);
			}
			nObjIndex++;
			mGrid.repositionNow = true;
		}
	}
	
	void OnDestroy()
	{
		if(mMasterRoomCon != null)
		{
			// Turns the master's touch input back on, undoing the change made in InitData.
			mMasterRoomCon.IsAnswerTouch = true;
		}
		if(mRoomForFriendMgr != null)
		{
			mRoomForFriendMgr.UpdateCanInvitedCountEvent -= UpdateCanInvitedCount;
			mRoomForFriendMgr.NoticeInvitedResultEvent -= UpdateInvitedSuccessOrFailMessgae;
		}
	}
}
