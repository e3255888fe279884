/*
 * Holds the client's chat state in memory: private conversations and their unread counters keyed
 * by the other player's name, public channel histories keyed by channel byte, system messages,
 * ask-for records and a queue of ask/give notices. Awake loads the forbidden word list, which
 * MsgFilter masks and HasForbiddenWord detects. Only messages from other players raise a
 * conversation's unread count, and the chat window can switch that counting off and zero it. A
 * system message is stored both in m_SystemMsg and as an entry in the system channel list; the two
 * are linked by the message id held in mAccountID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class ChatManager : MonoBehaviour
{
	static ChatManager s_Instance = null;

	/// <summary>
	/// Once a channel list holds this many entries, AddPublicChatData drops the oldest before
	/// appending. AddSystemMsgByPrivataData appends to the system channel without this check.
	/// </summary>
	const int s_nMaxPublicChat = 50;                 // 公共频道保留条数

	public float fDialogueCDTime = -10.0f;           // 上次公共频道发言时间

	List<string> m_ForbiddenWords = new List<string>();                                                   // 屏蔽字
	Dictionary<string, List<PrivateChatdata>> m_PrivateChatData = new Dictionary<string, List<PrivateChatdata>>();   // 私聊(按玩家名)
	Dictionary<string, ChatCount> m_PrivateChatCount = new Dictionary<string, ChatCount>();              // 未读条数(按玩家名)
	Dictionary<byte, List<PrivateChatdata>> m_PublicChatData = new Dictionary<byte, List<PrivateChatdata>>();        // 公共频道(含系统)
	Dictionary<uint, SystemMsg> m_SystemMsg = new Dictionary<uint, SystemMsg>();                         // 系统消息
	Dictionary<uint, AskforData> m_AskforData = new Dictionary<uint, AskforData>();                      // 索取信息
	List<AskOrGiveMessage> m_AskOrGiveList = new List<AskOrGiveMessage>();                               // 索取/赠送通知

	public static ChatManager Instance()
	{
		if (s_Instance == null)
			s_Instance = KernelManager.Instance().AddKernel<ChatManager>();
		return s_Instance;
	}

	void Awake()
	{
		// Loading is synchronous. A missing file or malformed XML throws here and leaves the word
		// list empty.
		string strTextAll = File.ReadAllText(Utility.GetFilePath("ForbiddenWords.xml"));

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(strTextAll);
		XmlNodeList nodel = xmlDoc.SelectSingleNode("RECORDS").ChildNodes;
		foreach (XmlElement xl1 in nodel)
		{
			m_ForbiddenWords.Add(xl1.SelectSingleNode("cfg_Word").InnerText);
		}
	}

	#region 屏蔽字
	public void MsgFilter(ref string strMsg)
	{
		for (int i = 0; i < m_ForbiddenWords.Count; i++)
		{
			string strWord = m_ForbiddenWords[i];
			// OrdinalIgnoreCase lets "abc" match "ABC" in the message.
			int nIndex = strMsg.IndexOf(strWord, StringComparison.OrdinalIgnoreCase);
			while (nIndex >= 0)
			{
				// Example: with the word "bad" and the message "a BAD bad", the match at 2 becomes
				// "a *** bad". The search resumes at 5, masks the match at 6 and gives "a ***
				// ***". The mask has the same length as the word, so the later indices stay valid.
				strMsg = strMsg.Substring(0, nIndex) + new string('*', strWord.Length) + strMsg.Substring(nIndex + strWord.Length);
				nIndex = strMsg.IndexOf(strWord, nIndex + strWord.Length, StringComparison.OrdinalIgnoreCase);
			}
		}
	}

	/// <summary>
	/// Returns at the first listed word found anywhere in the message, using the same
	/// case-insensitive match as MsgFilter.
	/// </summary>
	public bool HasForbiddenWord(string strMsg)
	{
		for (int i = 0; i < m_ForbiddenWords.Count; i++)
		{
			if (strMsg.IndexOf(m_ForbiddenWords[i], StringComparison.OrdinalIgnoreCase) >= 0)
				return true;
		}
		return false;
	}
	#endregion

	#region 私聊
	List<PrivateChatdata> GetOrCreatePrivateChat(string strName)
	{
		// Creates the list on first use, so callers of this helper never get null.
		if (!m_PrivateChatData.ContainsKey(strName))
			m_PrivateChatData.Add(strName, new List<PrivateChatdata>());
		return m_PrivateChatData[strName];
	}

	ChatCount GetOrCreateChatCount(string strName)
	{
		if (!m_PrivateChatCount.ContainsKey(strName))
		{
			ChatCount count = new ChatCount();
			// A new counter starts enabled, so a conversation that is not open counts its unread
			// messages.
			count.bIsCount = true;
			m_PrivateChatCount.Add(strName, count);
		}
		return m_PrivateChatCount[strName];
	}

	void AddNewChatCount(string strName)
	{
		ChatCount count = GetOrCreateChatCount(strName);
		// While counting is switched off for this name, new messages are stored but not counted.
		if (count.bIsCount)
			count.mCount++;
	}

	// 打开聊天窗口时关闭计数(清零), 关闭时打开
	public void SetPrivateChatCountSwitchByPlayerName(string strName, bool bCount)
	{
		ChatCount count = GetOrCreateChatCount(strName);
		count.bIsCount = bCount;
		if (!bCount)
			count.mCount = 0;
	}

	public uint GetAllPlayerNewPrivateChatDataCount()
	{
		uint nCount = 0;
		// The sum includes the system entry that AddSystemMsgByPrivataData counts under the string
		// 56 name.
		foreach (ChatCount count in m_PrivateChatCount.Values)
		{
			nCount += count.mCount;
		}
		return nCount;
	}

	// 收到私聊: 自己发的记在对方(strShowName)名下
	public void AddPrivateChatData(uint nAccountID, byte bySex, string strName, string strShowName, string strMsg, uint nTime)
	{
		PrivateChatdata data = new PrivateChatdata();
		data.mAccountID = nAccountID;
		data.mSex = bySex;
		data.mStrName = strName;
		data.mStrChatData = strMsg;
		data.mTime = nTime;

		// bMaster is true when the local player sent the message. Only messages from other players
		// raise the unread count for the key.
		bool bMaster = nAccountID == CharacterManager.Instance().GetMaster().GetAccountID();
		string strKey = bMaster ? strShowName : strName;
		GetOrCreatePrivateChat(strKey).Add(data);
		if (!bMaster)
			AddNewChatCount(strKey);
	}

	// 索取/赠送消息: 自己发起的记在对方名下, 别人发来的记在发送者名下; 同一索取只更新结果
	public void AddAskOrSendPrivateChatData(PrivateChatdata data, bool bMaster, string strOtherName)
	{
		string strKey = bMaster ? strOtherName : data.mStrName;
		List<PrivateChatdata> list = GetOrCreatePrivateChat(strKey);
		// If an ask-for entry with the same nAskForID is already in this conversation, only its
		// bAgree is updated and the method returns. No duplicate line or unread count is added.
		if (data.bAskfor)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].bAskfor && list[i].nAskForID == data.nAskForID)
				{
					list[i].bAgree = data.bAgree;
					return;
				}
			}
		}
		list.Add(data);
		if (!bMaster)
			AddNewChatCount(strKey);
	}

	public List<PrivateChatdata> GetPrivateChatData(string strName)
	{
		// Returns null rather than an empty list for a name with no history, so callers must check
		// for null.
		if (m_PrivateChatData.ContainsKey(strName))
			return m_PrivateChatData[strName];
		return null;
	}

	public void DeletePrivateChatByName(string strName)
	{
		// Removes both the history and the counter, so the next message recreates them with
		// counting enabled.
		m_PrivateChatData.Remove(strName);
		m_PrivateChatCount.Remove(strName);
	}
	#endregion

	#region 索取
	public void AddAskforData(uint nAskforID, AskforData data)
	{
		// Indexer assignment replaces an existing record with the same id instead of throwing.
		m_AskforData[nAskforID] = data;
	}

	public AskforData GetAskforDataByID(uint nAskforID)
	{
		if (m_AskforData.ContainsKey(nAskforID))
			return m_AskforData[nAskforID];
		return null;
	}

	public void DeleteShopAskfor(string strSenderName, string strOtherName, uint nAskforID)
	{
		m_AskforData.Remove(nAskforID);
		// The ask-for entry may be filed under either party's name depending on who sent it, so
		// both conversations are searched.
		string[] names = new string[] { strSenderName, strOtherName };
		for (int n = 0; n < names.Length; n++)
		{
			List<PrivateChatdata> list = GetPrivateChatData(names[n]);
			if (list != null)
				list.RemoveAll(data => data.bAskfor && data.nAskForID == nAskforID);
		}
	}

	public void AddAskOrGiveMss(AskOrGiveMessage msg)
	{
		m_AskOrGiveList.Add(msg);
	}

	// 取出下一条索取/赠送通知
	public AskOrGiveMessage GetAskOrGive()
	{
		// Works first in, first out: it returns and removes the oldest notice, or returns null
		// when the queue is empty.
		if (m_AskOrGiveList.Count == 0)
			return null;
		AskOrGiveMessage msg = m_AskOrGiveList[0];
		m_AskOrGiveList.RemoveAt(0);
		return msg;
	}
	#endregion

	#region 公共频道
	List<PrivateChatdata> GetOrCreatePublicChat(byte byChannel)
	{
		if (!m_PublicChatData.ContainsKey(byChannel))
			m_PublicChatData.Add(byChannel, new List<PrivateChatdata>());
		return m_PublicChatData[byChannel];
	}

	public void AddPublicChatData(uint nAccountID, byte bySex, string strName, string strMsg, byte byChannel)
	{
		PrivateChatdata data = new PrivateChatdata();
		data.mAccountID = nAccountID;
		data.mSex = bySex;
		data.mStrName = strName;
		data.mStrChatData = strMsg;

		List<PrivateChatdata> list = GetOrCreatePublicChat(byChannel);
		if (list.Count >= s_nMaxPublicChat)
			list.RemoveAt(0);
		list.Add(data);
	}

	public List<PrivateChatdata> GetPublicChatDataList(byte byChannel)
	{
		// A channel that has never been seen gets an empty list, so the result is never null.
		return GetOrCreatePublicChat(byChannel);
	}

	public void DeletePublicChannelChatHistory(ChatChannel channel)
	{
		// Clears the list in place, so any caller still holding it from GetPublicChatDataList sees
		// it empty.
		GetOrCreatePublicChat((byte)channel).Clear();
	}
	#endregion

	#region 系统消息
	// 系统频道的消息, 未读计在系统名下
	public void AddSystemMsgByPrivataData(PrivateChatdata data)
	{
		GetOrCreatePublicChat((byte)ChatChannel.CHAT_CHANNEL_SYSTEM).Add(data);
		// The unread system count is kept under string 56, the same text SocialChatModel shows as
		// the system channel name.
		AddNewChatCount(StringManager.Instance().Get(56));
	}

	public void AddSystemMsg(uint nMsgID, SystemMsg msg)
	{
		m_SystemMsg[nMsgID] = msg;
	}

	public uint GetSystemMaxMsgID()
	{
		// Returns 0 when no system message is stored.
		uint nMaxID = 0;
		foreach (uint nID in m_SystemMsg.Keys)
		{
			if (nID > nMaxID)
				nMaxID = nID;
		}
		return nMaxID;
	}

	public void DeleteSystemMsgByHistory(uint nMsgID)
	{
		m_SystemMsg.Remove(nMsgID);
		// System entries in the channel list are flagged with bSysMasg and carry the message id in
		// mAccountID; that is how they match the m_SystemMsg keys.
		GetOrCreatePublicChat((byte)ChatChannel.CHAT_CHANNEL_SYSTEM).RemoveAll(data => data.bSysMasg && data.mAccountID == nMsgID);
	}

	public void ModifyOneSysMessage(uint nMsgID, uint nTime, string strMsg)
	{
		if (m_SystemMsg.ContainsKey(nMsgID))
		{
			m_SystemMsg[nMsgID].nBeginTime = nTime;
			m_SystemMsg[nMsgID].strSysMsg = strMsg;
		}
		// The channel entries are updated even when the id is not in m_SystemMsg.
		List<PrivateChatdata> list = GetOrCreatePublicChat((byte)ChatChannel.CHAT_CHANNEL_SYSTEM);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].bSysMasg && list[i].mAccountID == nMsgID)
			{
				list[i].mTime = nTime;
				list[i].mStrChatData = strMsg;
			}
		}
	}
	#endregion

	public void DestoryAllData()
	{
		// Leaves m_ForbiddenWords as it is; that list is loaded only in Awake.
		m_PrivateChatData.Clear();
		m_PrivateChatCount.Clear();
		m_PublicChatData.Clear();
		m_SystemMsg.Clear();
		m_AskforData.Clear();
		m_AskOrGiveList.Clear();
	}
}
