/*
 * Builds the rows of a chat list: ChatItemLeft and ChatItemRight show a message held in a
 * PrivateChatdata, and ChatItemTime shows a timestamp row. Both message views get their data
 * through SetData. SetData runs the text through ChatManager.MsgFilter, shortens long text, sizes
 * the bubble from the label's printed size, and picks a head sprite from mSex. The request badge
 * is then set through SetAskForAgree. The click handlers and SetAskForAgree read the stored
 * mChatData, so SetData must run first. The plain classes at the end carry chat, request, counter
 * and system-message fields and have no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
/// <summary>
/// Message view whose bubble can open a request dialog and whose head can open the add-friend box,
/// depending on channel and sender.
/// </summary>
public class ChatItemLeft : MonoBehaviour
{	public UISprite mHead;
	public UILabel mName;
	public UISprite mBackground;
	public UISprite mBubble;
	public UILabel mChatText;
	public UISprite mAgree;
	/// <summary>
	/// Both fields are written only by SetData and read later by the click handlers.
	/// </summary>
	PrivateChatdata mChatData;
	ChatChannel mCurChannel;
	string s_strAddBoxPrefabs = "UI/Prefabs/SocialChatAndFriends/AddBox";
    string s_strGoldOrRmbLackPreafab = "UI/Prefabs/Shop/GoldOrRmbLack";
	
	public PrivateChatdata GetChatData()
	{
		return mChatData;
	}
	
	/// <summary>
	/// The fields are stored before the null check, so a null call still replaces the earlier data,
	/// and the click handlers then return early.
	/// </summary>
	public void SetData( PrivateChatdata chatData, ChatChannel chatChannel  )
	{
		
		mChatData = chatData;
		mCurChannel = chatChannel;
		
		if( chatData == null)
		{
			Debug.Log( string.Format("ChatItemLeft SetData  fail, chatData is null"));
			return;
		}
		
		if( mName != null )
		{
			mName.text = mChatData.mStrName;
		}
		
		string strChatData = mChatData.mStrChatData;
		// MsgFilter takes the string by ref, so the length check below sees the filtered text, not
		// the raw mStrChatData.
		ChatManager.Instance().MsgFilter( ref strChatData);
		// Example: 130 filtered characters are shown as the first 95 plus "...." (99 characters),
		// while exactly 100 are shown whole.
		if( strChatData.Length > 100 )
		{
			string strNewChat = strChatData;
			strNewChat = strNewChat.Substring(0, 95);
			strNewChat += "....";
			mChatText.text = strNewChat;
		}
		else 
		{
			mChatText.text = strChatData;
		}
		
		// printedSize is read after the text is set, so it reflects the shortened text; a 200x40
		// print gives a 272x88 bubble and a 124-high background.
		Vector2 TextLocalSize = mChatText.printedSize;
		mBubble.width = (int)TextLocalSize.x + 72;
		mBubble.height = (int)TextLocalSize.y + 48;
		mBackground.height = mBubble.height + 36;
		
		// Only request messages get a bubble collider and click handler; for other messages the
		// badge is hidden.
		if (mChatData.bAskfor)
		{
			NGUITools.AddWidgetCollider(mBubble.gameObject);
			UIEventListener.Get(mBubble.gameObject).onClick += OnAskShopClick;
			SetAskForAgree(mChatData.bAgree);
		}
		else
		{
			mAgree.gameObject.SetActive( false);
		}
		
		NGUITools.AddWidgetCollider( gameObject);
		BoxCollider BubbleBox = gameObject.GetComponent<BoxCollider>();
		BoxCollider HeadBox = mHead.transform.GetComponent<BoxCollider>();
		// Puts the head collider's centre at x and y zero and 1.5 lower in z than the item's own
		// collider.
		if( HeadBox != null && BubbleBox != null )
		{
			HeadBox.center = new Vector3( 0,0,BubbleBox.center.z-1.5f);
		}
		UIEventListener.Get(mHead.gameObject).onClick += OnClickHead;
		
		// Values other than 1 and 2 leave whatever sprite the prefab already had.
		if (mChatData.mSex == 1)
		{
			mHead.spriteName = "SJ-nantoux";
		}
		else if (mChatData.mSex == 2)
		{
			mHead.spriteName = "SJ-nvtouxiang";
		}
	}
	
	/// <summary>
	/// A zero recharge total always ends in the pay prompt; only with a nonzero total does a
	/// pending request (bAgree 0) open GoldOrRmbLack, which gets this item and its data.
	/// </summary>
	void OnAskShopClick(GameObject obj)
	{
		if (mChatData == null)
		{
			return;

		}
		Master master = CharacterManager.Instance().GetMaster();
		if(master == null)
		{
			return;
		}
        uint uRMBRecharge = master.GetRMBRecharge();

		if (uRMBRecharge == 0)
		{
			GameObject goMessageBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Shop/MessageBoxUI3");
			if(goMessageBox != null)
			{
                MessageBoxUI script = goMessageBox.GetComponent<MessageBoxUI>();
				if(script != null)
				{
					script.SetMessageBox(StringManager.Instance().Get(238));
					// Removing before adding keeps the box's OK event at a single subscription of
					// this handler.
					script.OnOkPressed -= OnGoPayUI;
					script.OnOkPressed += OnGoPayUI;
				}
			}
			
			return;
		}
		
		if (mChatData.bAskfor && mChatData.bAgree == 0)
		{
			GameObject goGold = Utility.CreateGameObjectFromPrefab(s_strGoldOrRmbLackPreafab);
			if (goGold != null)
			{
				GoldOrRmbLack sgoldOrRMB = goGold.GetComponent<GoldOrRmbLack>();
				if (sgoldOrRMB != null)
				{
					sgoldOrRMB.SetAskforOK(this, mChatData);
				}
			}
		}
	}
	
	void OnGoPayUI()
	{
		PayMgr.Instance().OpenPayUI();
	}
	
	/// <summary>
	/// Entries named with string 56 or with account ID 0 are ignored. World and private channels
	/// open the add box, the system channel does so only for account IDs above 1000000, and other
	/// channels do nothing.
	/// </summary>
	void OnClickHead(GameObject obj)
	{
		if(mChatData == null)
		{
			return;
		}

		string str = StringManager.Instance().Get(56);
		if(mChatData.mStrName == str || mChatData.mAccountID == 0)
		{
			return;
		}
		
		if(  mCurChannel == ChatChannel.CHAT_CHANNEL_WORLD )
		{
			GameObject prefab = Utility.CreateGameObjectFromPrefab(s_strAddBoxPrefabs);
			if( prefab != null )
			{
				AddFriendOrLook script = prefab.GetComponent<AddFriendOrLook>();
				if( script != null )
				{
					script.OnInitData(mChatData);
				}
				else 
				{
					Debug.LogError( string.Format("Get AddFriendOrLook fail"));
				}
			}
			return;
		}
		
		if( mCurChannel == ChatChannel.CHAT_CHANNEL_PRIVATE )
		{
			GameObject prefab = Utility.CreateGameObjectFromPrefab(s_strAddBoxPrefabs);
			if( prefab != null )
			{
				AddFriendOrLook script = prefab.GetComponent<AddFriendOrLook>();
				if( script != null )
				{
					script.OnInitData(mChatData);
				}
				else 
				{
					Debug.LogError( string.Format("Get AddFriendOrLook fail"));
				}
			}
		}
		else if( mCurChannel == ChatChannel.CHAT_CHANNEL_SYSTEM && mChatData.mAccountID > 1000000 )
		{
			GameObject prefab = Utility.CreateGameObjectFromPrefab(s_strAddBoxPrefabs);
			if( prefab != null )
			{
				AddFriendOrLook script = prefab.GetComponent<AddFriendOrLook>();
				if( script != null )
				{
					script.OnInitData(mChatData);
				}
				else 
				{
					Debug.LogError( string.Format("Get AddFriendOrLook fail"));
				}
			}
		}
	}
	
	/// <summary>
	/// The state is written into the shared PrivateChatdata, so anyone else holding that object
	/// sees it. 0 hides the badge, 1 and 2 show different sprites, and other values leave the badge
	/// unchanged. mChatData must be non-null.
	/// </summary>
	public void SetAskForAgree( byte bAgree)
	{
		mChatData.bAgree = bAgree;
		if (mChatData.bAgree == 0)
		{
			mAgree.gameObject.SetActive( false);
		}
		else if (mChatData.bAgree == 1)
		{
			mAgree.gameObject.SetActive( true);
			mAgree.spriteName = "yitongyi";
			mAgree.MakePixelPerfect();
		}
		else if (mChatData.bAgree == 2)
		{
			mAgree.gameObject.SetActive( true);
			mAgree.spriteName = "yijujue";
			mAgree.MakePixelPerfect();
		}
	}
}

/// <summary>
/// Message view whose bubble is padded 30 in height instead of 48, with no background resize, and
/// with a hidden resend button.
/// </summary>
public class ChatItemRight : MonoBehaviour
{
	public UISprite mHead;
	public UILabel mName;
	public Transform mBackground;
	public UISprite mBubble;
	public UILabel mChatText;
	public GameObject mSendErr;
	public UISprite mAgree;
	
	/// <summary>
	/// Set only by SetErrButton and sent as they are by OnSendMessage.
	/// </summary>
	string mstrReciverName;
	string mstrChatData;
	PrivateChatdata mChatData;
	
	public PrivateChatdata GetChatData()
	{
		return mChatData;
	}
	
	public void SetData( PrivateChatdata chatData )
	{
		mChatData = chatData;

		// Null data destroys this row's GameObject at once instead of leaving an empty row.
		if( mChatData == null )
		{
			Debug.LogError( "SetData fail, mChatData is null");
			DestroyImmediate( gameObject, true);
			return;
		}
		if( mName != null )
		{
			mName.text = mChatData.mStrName;
		}
		
		string strChatData = mChatData.mStrChatData;
		ChatManager.Instance().MsgFilter( ref strChatData);
		if( strChatData.Length > 100 )
		{
			strChatData = strChatData.Substring(0, 95);
			strChatData += "....";
			mChatText.text = strChatData;
		}
		else 
		{
			mChatText.text = strChatData;
		}
		
		Vector2 TextLocalSize = mChatText.printedSize;
		mBubble.width = (int)TextLocalSize.x + 72;
		mBubble.height = (int)TextLocalSize.y + 30;

		NGUITools.AddWidgetCollider( gameObject);
		BoxCollider BubbleBox = gameObject.GetComponent<BoxCollider>();
		// The resend collider sits at (-0.5, -0.5) and 1.0 lower in z than the item collider; the
		// button stays hidden until SetErrButton.
		NGUITools.AddWidgetCollider( mSendErr);
		BoxCollider SendErrBox = mSendErr.GetComponent<BoxCollider>();
		if( SendErrBox != null && BubbleBox != null )
		{
			SendErrBox.center = new Vector3( -0.5f, -0.5f, BubbleBox.center.z-1.0f);
		}
		mSendErr.SetActive( false);
		
		if (mChatData.bAskfor)
		{
			SetAskForAgree(mChatData.bAgree);
		}
		else
		{
			mAgree.gameObject.SetActive( false);
		}
		
		UIEventListener.Get(mSendErr).onClick += OnSendMessage;
		
		if (mChatData.mSex == 1)
		{
			mHead.spriteName = "SJ-nantoux";
		}
		else if (mChatData.mSex == 2)
		{
			mHead.spriteName = "SJ-nvtouxiang";
		}

	}
	
	/// <summary>
	/// Sends message 20050 on the "login" connection with the player's account ID, then the stored
	/// receiver name and text, and hides the button.
	/// </summary>
	void OnSendMessage(GameObject obj)
	{		
		SocketMessage.SendBegin("login", 20050 );
		SocketMessage.SendUint( CharacterManager.Instance().GetMaster().GetAccountID());
		SocketMessage.SendString( mstrReciverName);
		SocketMessage.SendString( mstrChatData);
		SocketMessage.SendEnd();
		
		mSendErr.SetActive( false);
	}
	
	public void SetAskForAgree( byte bAgree )
	{
		mChatData.bAgree = bAgree;
		
		if (mChatData.bAgree == 0)
		{
			mAgree.gameObject.SetActive( false);
		}
		else if (mChatData.bAgree == 1)
		{
			mAgree.gameObject.SetActive( true);
			mAgree.spriteName = "yitongyi";
			mAgree.MakePixelPerfect();
		}
		else if (mChatData.bAgree == 2)
		{
			mAgree.gameObject.SetActive( true);
			mAgree.spriteName = "yijujue";
			mAgree.MakePixelPerfect();
		}
	}
	/// <summary>
	/// Stores what a resend will send and shows the resend button.
	/// </summary>
	public void SetErrButton( string strReciverName, string strChatData )
	{
		mstrReciverName = strReciverName;
		mstrChatData = strChatData;
		mSendErr.SetActive(true);
	}
}

public class ChatItemTime : MonoBehaviour
{
	public UISprite mBackground;
	public UISprite mBubble;
	public UILabel mChatText;
	
	void Start()
	{
	}	
	
	/// <summary>
	/// The background takes the bubble height with no extra margin, unlike the message rows.
	/// </summary>
	public void SetData( uint nTime )
	{
		string strTime = GetTimeString( nTime);
		mChatText.text = strTime;
		Vector2 TextLocalSize = mChatText.printedSize;
		mBubble.width = (int)TextLocalSize.x + 72;
		mBubble.height = (int)TextLocalSize.y + 48;
		mBackground.height = mBubble.height;
		
		NGUITools.AddWidgetCollider( gameObject);
	}
	
	/// <summary>
	/// The interval is server time minus nTime in seconds. Under 86400 uses GetTime1, 86400 to
	/// 604800 inclusive uses GetTime2, and above that uses GetTime3. Example: 172800 (two days)
	/// goes to GetTime2. A timestamp ahead of server time gives a negative interval and so
	/// GetTime1.
	/// </summary>
	public string GetTimeString(uint nTime)
	{
		string strResult = string.Empty;
		
		int mTimeInterval = (int)(TimeManager.Instance().GetServerTime() - nTime);
		System.DateTime mLocaltime = Utility.FROM_UNIXTIME(nTime);
		
		if (mTimeInterval < 86400)//0-1天
		{
			strResult = GetTime1( mLocaltime);		
		}
		if (mTimeInterval >= 86400 && mTimeInterval <= 604800)//1-7天
		{
			strResult = GetTime2( mLocaltime);
		}
		if (604800 < mTimeInterval)//7天以上
		{
			strResult = GetTime3( mLocaltime);
		}
		return strResult;
	}
	
	/// <summary>
	/// Hours 0–5, 6–11, 12–17 and 18–23 pick strings 71, 68, 69 and 70, followed by " HH:mm"; 14:05
	/// gives string 69 plus " 14:05".
	/// </summary>
	public static string GetTime1(System.DateTime dtime)
	{
		string result = string.Empty;
		string strHour = dtime.ToString( "HH", DateTimeFormatInfo.InvariantInfo);
		int nHour = System.Convert.ToInt32(strHour);
		if(nHour >= 0 && nHour <= 5)
		{
			result = StringManager.Instance().Get(71);
		}
		else if(nHour >= 6 && nHour <= 11)
		{
			result = StringManager.Instance().Get(68);
		}
		else if(nHour >= 12 && nHour <= 17)
		{
			result = StringManager.Instance().Get(69);
		}
		else if(nHour >= 18)
		{
			result = StringManager.Instance().Get(70);
		}
		string strTime = dtime.ToString( " HH:mm", DateTimeFormatInfo.InvariantInfo);
		result += strTime;
		return result;
	}
	
	/// <summary>
	/// With invariant culture, "ddd" yields English day abbreviations, which select strings 61–67.
	/// The same hour-band string as GetTime1 is then added after a space, with no clock time.
	/// </summary>
	public static string GetTime2(System.DateTime dTime)
	{
		string result = string.Empty;		
		string strMonth = dTime.ToString("ddd", DateTimeFormatInfo.InvariantInfo);
		if(strMonth == "Mon")
		{
			result += StringManager.Instance().Get(61);
		}
		if(strMonth == "Tue")
		{
			result += StringManager.Instance().Get(62);
		}
		if(strMonth == "Wed")
		{
			result += StringManager.Instance().Get(63);
		}
		if(strMonth == "Thu")
		{
			result += StringManager.Instance().Get(64);
		}
		if(strMonth == "Fri")
		{
			result += StringManager.Instance().Get(65);
		}
		if(strMonth == "Sat")
		{
			result += StringManager.Instance().Get(66);
		}
		if(strMonth == "Sun")
		{
			result += StringManager.Instance().Get(67);
		}
		
		string strHour = dTime.ToString( "HH", DateTimeFormatInfo.InvariantInfo);
		int nHour = System.Convert.ToInt32(strHour);
		if( nHour >= 0 && nHour <= 5)
		{
			result += " " + StringManager.Instance().Get(71);
		}
		else if(nHour >= 6 && nHour <= 11)
		{
			result += " " + StringManager.Instance().Get(68);
		}
		else if(nHour >= 12 && nHour <= 17)
		{
			result += " " + StringManager.Instance().Get(69);
		}
		else if(nHour >= 18)
		{
			result += " " + StringManager.Instance().Get(70);
		}
		return result;
	}
	
	/// <summary>
	/// String 60 is used as a format string with the two-digit month as argument 0 and the
	/// two-digit day as argument 1.
	/// </summary>
	public static string GetTime3(System.DateTime dTime)
	{
		string result = StringManager.Instance().Get(60);
		string strMonth = dTime.ToString( "MM", DateTimeFormatInfo.InvariantInfo);
		string strDay = dTime.ToString( "dd", DateTimeFormatInfo.InvariantInfo);
		result = string.Format(result, strMonth, strDay);
		return result;
	}
}


/// <summary>
/// Carries one chat entry. mSex 1 and 2 select head sprites, bAskfor turns on the request UI, and
/// bAgree 0, 1 and 2 drive the badge.
/// </summary>
public class PrivateChatdata 
{
	public uint 	mAccountID;
	public byte 	mSex;
	public string 	mStrName;
	public string 	mStrChatData;
	public uint 	mTime;
	public bool 	bShowTime;	
	public bool 	bAskfor;  
	public byte 	bAgree; 
	public uint     nAskForID;  
	public bool     bSysMasg;   
}


/// <summary>
/// Plain field holder for a request; no shown code reads it.
/// </summary>
public class AskforData
{
	public uint     nAskForID;
	public string   mAskName;
	public string   mBeAskName;
	public int      mCount;
	public int      mGold;
	public int      mRmb;
}


public class ChatCount
{
	public uint     mCount;
	public bool     bIsCount;
}


/// <summary>
/// Plain holder; mShopList starts as an empty list, never null.
/// </summary>
public class AskOrGiveMessage
{
	public bool bAskFor;
	public string Name;
	public byte bShopTime;
	public List<uint> mShopList = new List<uint> ();
	public uint nAskID;
}

/// <summary>
/// Plain holder for a system message's ID, text and begin time.
/// </summary>
public class SystemMsg
{
	public uint nMsgID;
	public string strSysMsg;
	public uint nBeginTime;
}
