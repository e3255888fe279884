/*
 * Keeps the client-side state for inviting friends into the player's room and for invitations
 * received from others, and passes server results to UI scripts through events. For outgoing
 * invites, AskCanInvitedFriend sends a request and shows a waiting prefab.
 * UpdateFriendRoomDataList then receives the reply and opens the RoomFriendList UI, which removes
 * that prefab. Pending invitees sit in a name-keyed wait list that AddOneFriendToCDList fills and
 * the success, refuse and delete methods empty. Each of those changes re-sends the free-slot count
 * from GetCanInvitedNum. Incoming invites are stored per inviter account in a second dictionary;
 * UpdateBeInvitedData fills it, and RefuseInvited or AgreeInvited remove an entry after replying
 * to the server.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 好友进房间玩
/// </summary>
public class RoomForFriendMgr : MonoBehaviour {

	/// <summary>
	/// Cached instance. Instance() fills it on first use through KernelManager and returns the same
	/// object after that.
	/// </summary>
	private static RoomForFriendMgr s_Instance = null;
	
	/// <summary>
	/// Waiting prefab created by AskCanInvitedFriend. It is destroyed only when the friend list UI
	/// is newly built.
	/// </summary>
	public GameObject mWaitUI = null;
	
	/// <summary>
	/// Each UpdateFriendRoomDataList call replaces this whole dictionary rather than merging into
	/// it.
	/// </summary>
	private Dictionary<string, FriendRoomData> mFriendRoomDataList = new Dictionary<string, FriendRoomData>();		// 来自服务器的可邀请好友列表
	/// <summary>
	/// Stays assigned after the list UI destroys itself. A destroyed Unity object compares equal to
	/// null, so OpenAskFriendEnjoyGameUI can then build a fresh one.
	/// </summary>
	private GameObject mAskFriendUI = null;				// 打开【允许好友进房玩】界面
	//--------------------------------------------------------------------------------
	public delegate void WaitCDStartEvent(string strName, int nCDTime);
	public event WaitCDStartEvent UpdateCDStartEvent;	// 倒计时开始
	
	/// <summary>
	/// Raised with true from UpdateSuccessInvitedFriend and with false from
	/// InvitedFailForFriendRefuse.
	/// </summary>
	public delegate void WaitCDEndEvent(string strName, bool bInvitedSuccess);
	public event WaitCDEndEvent UpdateCDEndEvent;		// 倒计时结束
	
	public delegate void InvitedSuccessOrFail(string strName, bool bSuccess);
	/// <summary>
	/// Raised with true on success, and with false when the friend refuses or is in a game.
	/// </summary>
	public event InvitedSuccessOrFail InvitedSuccessOrFailEvent;
	
	public delegate void NoticeInvitedResult(string strName, bool bSuccess);
	public event NoticeInvitedResult NoticeInvitedResultEvent;		// 后续，包括不在进入邀请列表了
	
	public delegate void UpdateCanInvitedCount(int nCount);
	public event UpdateCanInvitedCount UpdateCanInvitedCountEvent;	// 在FriendList界面的更新次数刷新的，跟被邀请成功次数无关
	//--------------------------------------------------------------------------------
	//ui
	private GameObject RequestAskUI = null;
	//--------------------------------------------------------------------------------
	// 主代码中等待被邀请好友 倒计时信息(主走这边逻辑，只有这边需要倒计时，其它地方不需要参与，只是通知)
	private Dictionary<string, int> mBeAskFriendCDTimeList = new Dictionary<string, int>();		// key:好友名；int:倒计时	
	// 主动邀请(当有被邀请的人取消但是还没有时间差时，可继续邀请，这段人数由DictFriendWaittingStartGame来计算)
	private Dictionary<uint, BeInvitedData> mBeInviteList = new Dictionary<uint, BeInvitedData>();//被挑战家
	
	public static RoomForFriendMgr Instance()
	{
		if(s_Instance == null)
		{
			s_Instance = KernelManager.Instance().AddKernel<RoomForFriendMgr>();
		}
		return s_Instance;
	}
	//------------------------------------------主动邀请-----------------------------------
	public void NoticeInvitedResultForFriendListUI(string strName, bool bSuccess)
	{
		// Only forwards the result; the wait list and the slot count are not touched.
		// RoomFriendList subscribes so it can mark the matching row.
		if (NoticeInvitedResultEvent != null)
		{
			NoticeInvitedResultEvent(strName, bSuccess);
		}
	}

	/// <summary>
	/// 请求与自己关系好友列表成功
	/// </summary>
	/// <param name="data"></param>
	public void UpdateFriendRoomDataList(Dictionary<string, FriendRoomData> data)
	{
		// The passed dictionary becomes the stored list. The UI opens only while the current scene
		// is a RoomScene; in any other scene the data is just kept.
		mFriendRoomDataList = data;
		
		//打开UI：允许您的好友进房玩
		RoomScene scene = SceneManager.Instance().GetCurScene() as RoomScene;
		if (scene != null)
		{
			OpenAskFriendEnjoyGameUI(mFriendRoomDataList);
		}
	}

	/// <summary>
	/// 打开UI：允许好友进入房间 玩玩
	/// </summary>
	public void OpenAskFriendEnjoyGameUI(Dictionary<string, FriendRoomData> datalist)
	{
		// Builds the list only when none exists, so a call while the window is open does nothing
		// and its datalist is ignored. The waiting prefab is also destroyed only on this creation
		// path.
		if(mAskFriendUI == null)
		{
			mAskFriendUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Room/RoomFriendList");
			RoomFriendList script = mAskFriendUI.GetComponent<RoomFriendList>();
			if(script != null)
			{
				script.InitData(datalist);
			}
			DestroyImmediate(mWaitUI, true);
		}
	}

	/// <summary>
	/// 倒计时 状态
	/// </summary>
	/// <param name="strName"></param>
	public void AddOneFriendToCDList(string strName)
	{
		// Each invited name gets the value 10. Adding a name that is already waiting resets its
		// value instead of adding a second entry, so the free-slot count drops only for a new
		// name.
		int nCD = 10;
		if (mBeAskFriendCDTimeList.ContainsKey(strName))
		{
			mBeAskFriendCDTimeList[strName] = nCD;
		}
		else
		{
			mBeAskFriendCDTimeList.Add(strName, nCD);
		}
		
		if(UpdateCDStartEvent != null)
		{
			UpdateCDStartEvent(strName, 10);
		}
		
		// The count is recomputed after the add. Example: with 1 player in the room and this first
		// waiting friend, the count is 3 - 1 - 1 = 1.
		if (UpdateCanInvitedCountEvent != null)
		{
			int nCount = GetCanInvitedNum();
			UpdateCanInvitedCountEvent(nCount);
		}
	}
	/// <summary>
	/// 结束状态
	/// </summary>
	/// <param name="strName"></param>
	public void DeleteOneFrinedFromCDList(string strName)
	{
		// Removing a name that is not present changes nothing, but the count event still fires.
		if(mBeAskFriendCDTimeList.ContainsKey(strName))
		{
			mBeAskFriendCDTimeList.Remove(strName);
		}
		
		if (UpdateCanInvitedCountEvent != null)
		{
			int nCount = GetCanInvitedNum();
			UpdateCanInvitedCountEvent(nCount);
		}
	}

	/// <summary>
	/// BeInviteList界面更新 成功状态
	/// </summary>
	/// <param name="strName"></param>
	public void UpdateSuccessInvitedFriend(string strName)
	{
		// Listeners hear of the success before the name leaves the wait list. The count broadcast
		// afterwards already excludes that name.
		if (UpdateCDEndEvent != null)
		{
			UpdateCDEndEvent(strName, true);
		}
		if (InvitedSuccessOrFailEvent != null)
		{
			Debug.Log (string.Format("-----Invited Success [{0}]", strName));
			InvitedSuccessOrFailEvent(strName, true);
		}
		if (mBeAskFriendCDTimeList.ContainsKey(strName))
		{
			mBeAskFriendCDTimeList.Remove(strName);
		}
		
		if (UpdateCanInvitedCountEvent != null)
		{
			int nCount = GetCanInvitedNum();
			UpdateCanInvitedCountEvent(nCount);
		}
	}
	/// <summary>
	/// BeInviteList界面更新 失败状态
	/// </summary>
	/// <param name="strName"></param>
	public void InvitedFailForFriendGaming(string strName)
	{
		// Only notifies listeners. The name stays in the wait list, so its slot is still counted
		// as taken.
		Debug.Log (string.Format("-----InvitedFail Gaming[{0}]", strName));
		if (InvitedSuccessOrFailEvent != null)
		{
			InvitedSuccessOrFailEvent(strName, false);
		}
	}
	public void InvitedFailForFriendRefuse(string strName)
	{
		Debug.Log (string.Format("-----InvitedFail Refuse [{0}]", strName));
		// The end and fail events fire only if the name is still waiting. The removal and count
		// broadcast below run either way.
		if (mBeAskFriendCDTimeList.ContainsKey(strName))
		{
			if (UpdateCDEndEvent != null)
			{
				Debug.Log (string.Format("InvitedFailForFriendRefuse End [{0}] CD" , strName));
				UpdateCDEndEvent(strName, false);
			}
			if (InvitedSuccessOrFailEvent != null)
			{
				Debug.Log ("====--InvitedFailForFriendRefuse---");
				InvitedSuccessOrFailEvent(strName, false);
			}
		}
		
		DeleteOneFrinedFromCDList(strName);
	}
	//--------------------------------------局外 被其它人邀请--------------------------------------
	/// <summary>
	/// 被邀请者 增加邀请好友列表的数据（主页面MasterScene）(另一个没有弹出的人)
	/// </summary>
	/// <param name="nAccid"></param>
	/// <param name="data"></param>
	public void UpdateBeInvitedData(uint nAccid, BeInvitedData data)
	{
		// Entries are keyed by the inviter's account id, so a repeat invite from the same inviter
		// replaces the earlier data.
		Debug.Log (string.Format ("---B-SC-1-Name[{0}] Room[{1}]", data.strName, data.nRoomID));
		
		if(mBeInviteList.ContainsKey(nAccid))
		{
			mBeInviteList[nAccid] = data;
		}
		else
		{
			mBeInviteList.Add(nAccid, data);
		}
		
		// The popup appears only in the HallScene; in other scenes the invite is only stored. The
		// first invite builds the InviteList prefab with InitData, and later invites push data
		// into the existing one with UpdateData.
		HallScene scene = SceneManager.Instance().GetCurScene() as HallScene;
		if (scene != null)
		{
			if(RequestAskUI == null)
			{
				RequestAskUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Room/InviteList");
				if(RequestAskUI != null)
				{
					InvitedMessage script = RequestAskUI.GetComponent<InvitedMessage>();
					if(script != null)
					{
						script.InitData(data);
					}
				}
			}
			else
			{
				InvitedMessage script = RequestAskUI.GetComponent<InvitedMessage>();
				if(script != null)
				{
					script.UpdateData(data);
				}
			}
		}
	}
	//-----------------------------------------------------操作-------------------------------
	/// <summary>
	/// 当主人剔除挑战玩家 ----------- 服务器奇怪  但是能用
	/// </summary>
	/// <param name="nKickPlayerID"></param>
	public void KickPlayer(uint nKickPlayerID)
	{
		// Fields are sent in this order: own account id, the kicked player's account id, then the
		// room the master is in.
		SocketMessage.SendBegin("login", 20152);
		SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
		SocketMessage.SendUint(nKickPlayerID);														// 执行CD时间人的Accid
		SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetMasterCurRoomID());		// 主人所在房间的ID
		SocketMessage.SendEnd();
		Debug.Log (string.Format("-----CS_KICKOUT_PLAYER KickPlayer[{0}] room[{1}]", nKickPlayerID, CharacterManager.Instance().GetMaster().GetMasterCurRoomID()));
	}
	/// <summary>
	/// 请求 可邀请好友 列表
	/// </summary>
	public void AskCanInvitedFriend()
	{
		//AccID
		SocketMessage.SendBegin("login", 20145);
		SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
		SocketMessage.SendEnd();
		// The waiting prefab stays up until OpenAskFriendEnjoyGameUI destroys it.
		mWaitUI = Utility.CreateGameObjectFromPrefab ("UI/Prefabs/Waiting");
		Debug.Log (string.Format("-----CS_FRIENDS_SEARCH AskCanInvitedFriend[{0}]", CharacterManager.Instance().GetMaster().GetAccountID()));
	}
	/// <summary>
	/// 主场景 邀请好友
	/// </summary>
	/// <param name="strName"></param>
	public void InvitedFriendEnjoyGame(string strName)
	{
		// Sends own account id and then the friend's name. The wait list is not changed here.
		SocketMessage.SendBegin("login", 20147);
		SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
		SocketMessage.SendString(strName);
		SocketMessage.SendEnd();
		Debug.Log (string.Format("---A-1---CS_FRIENDS_INVITE InvitedFriendEnjoyGame[{0}] Invited[{1}]", CharacterManager.Instance().GetMaster().GetAccountID(), strName));
	}
	//--------------------------------------------------------------------------------------------
	/// <summary>
	/// 是否可邀请玩家进入玩
	/// </summary>
	/// <returns></returns>
	public int GetCanInvitedNum()
	{
		int nNum = 0;
		// Free invite slots are 3 minus the players already in the room minus the friends still
		// waiting. Example: 1 player and 1 waiting friend give 1. The value is not clamped, so it
		// drops below zero when those two together exceed 3.
		nNum = 3 - CharacterManager.Instance().GetPlayers().Count - mBeAskFriendCDTimeList.Count;
		return nNum;
	}
	/// <summary>
	/// 是否可 邀请好友玩[count>0]
	/// </summary>
	/// <returns></returns>
	public bool GetCanContinueInvitedFriend()
	{
		bool bCntCCEFG = false;
		// Uses the same formula as GetCanInvitedNum; only a result above zero allows another
		// invite.
		int nCanInvitedCnt = 3 - CharacterManager.Instance().GetPlayers().Count - mBeAskFriendCDTimeList.Count;		// 判断主人 房间位置足够 + 考虑正在等待的好友列表
		if (nCanInvitedCnt > 0)		// 还可邀请玩家数
		{
			bCntCCEFG = true;
		}
		return bCntCCEFG;
	}

	/// <summary>
	/// 拒绝被邀请--------------
	/// </summary>
	public void RefuseInvited(uint nInviterID, uint nRoom)
	{
		// Sends own name, the inviter's account id and the room id, then drops the stored invite.
		SocketMessage.SendBegin("login", 20150);
		SocketMessage.SendString(CharacterManager.Instance().GetMaster().GetName());
		SocketMessage.SendUint(nInviterID);
		SocketMessage.SendUint(nRoom);														// invitedRoomID
		SocketMessage.SendEnd();
		Debug.Log (string.Format("--B-22-CS_FRIENDS_INVITE_REFUSAL Name[{0}] Accid[{1}] Room[{2}]", CharacterManager.Instance().GetMaster().GetName(), nInviterID, nRoom));
		DeleteOneInvitedMessage(nInviterID);
	}
	/// <summary>
	/// 接受邀请 -----------
	/// </summary>
	/// <param name="nInviterID"></param>
	public void AgreeInvited(uint nInviterID, uint nRoom)
	{
		// Acceptance is sent as an enter-room request carrying own account id and the room id. The
		// stored invite is dropped after sending.
		SocketMessage.SendBegin("login", 20032);
		SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
		SocketMessage.SendUint(nRoom);
		SocketMessage.SendEnd();
		Debug.Log (string.Format("--B-21-CS_ENTER_ROOM_ID Self Accid[{0}] Room[{1}]", CharacterManager.Instance().GetMaster().GetAccountID(), nRoom));
		DeleteOneInvitedMessage(nInviterID);
	}
	//------------------------------delete----------------
	/// <summary>----------------
	/// 删除 对方邀请列表
	/// </summary>
	private void DeleteOneInvitedMessage(uint nInviterID)
	{
		if (mBeInviteList.ContainsKey(nInviterID))
		{
			mBeInviteList.Remove(nInviterID);
		}
	}
	public void DeleteAllInvited()
	{
		// Keys are copied first because RefuseInvited removes entries from mBeInviteList, and
		// changing a dictionary while a foreach walks it throws. Each stored invite is refused
		// with its own room id.
		List<uint> ls = new List<uint>();
		foreach (KeyValuePair<uint, BeInvitedData> info in mBeInviteList)
		{
			ls.Add(info.Key);
		}
		for (int i = 0; i < ls.Count; i++)
		{
			RefuseInvited(ls[i], mBeInviteList[ls[i]].nRoomID);
		}
	}
	//--------------------------------------------------------------------------------------------
	public bool GetCanInvited(string strName)
	{
		// A name can be invited only while it is absent from the wait list.
		if(mBeAskFriendCDTimeList.ContainsKey(strName))
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	/// <summary>
	/// 清除所有邀请好友倒计时的玩家名字
	/// </summary>
	public void ClearAllWaitCDList()
	{
		// Empties the wait list without raising the count event, so listeners keep their last
		// count until the next change.
		mBeAskFriendCDTimeList.Clear();
	}
}
