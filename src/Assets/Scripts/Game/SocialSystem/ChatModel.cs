/*
 * Drives one chat window: a caller picks the mode through one of the three Set...Channel methods,
 * and each stores the channel, the screen to go back to and, for private chat, the friend, then
 * finds the widgets in OnInitUI and fills mChatTable from ChatManager's stored history. Rows are
 * prefab instances built by the Add... helpers, which parent them under mChatTable, hook them to
 * chatdraggablePanel and re-lay out the table. Typed text goes out through SocketMessage on the
 * "login" connection and is echoed locally as a right-hand row. Start registers this component
 * with CommunicationMgr, and the public methods such as AddOneChatMessage, AddSysMsg,
 * UpSendPrivateChatErr and the askfor updates take incoming data. Closing rebuilds the earlier
 * screen, updates ChatManager's per-name switches and destroys this object one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ChatModel : MonoBehaviour 
{
    /// <summary>
    /// Screen to rebuild when the window closes; only OpenOtherUI reads it.
    /// </summary>
    private ChatUIType mBeforeUIType;
    /// <summary>
    /// Assigned in the inspector; every row helper points the new row's UIDragPanelContents at it
    /// and may call ResetPosition on it to scroll.
    /// </summary>
    public UIDraggablePanel chatdraggablePanel;
    /// <summary>
    /// Inspector-assigned container of the row objects; its child count drives the 50-row cap and
    /// the early return in the clear handler.
    /// </summary>
    public UIChatList mChatTable;
    /// <summary>
    /// This field and the widget fields after it are filled by OnInitUI from fixed child paths and
    /// stay null until it runs.
    /// </summary>
    private GameObject mClose;
    private GameObject mClear;
    private UIInput mInput;
    private GameObject mSendMessage;
    private UILabel mDialogueCD;
    private UILabel mChannelName;
    private GameObject mEmot;
    /// <summary>
    /// Friend whose conversation is shown; it stays unset when a public or system channel is opened
    /// through SetOtherChatChannel.
    /// </summary>
    private Friend mFriendData;
    /// <summary>
    /// Channel currently shown; the send, receive and clear paths all branch on it, and
    /// AddOneChatMessage drops messages for any other channel.
    /// </summary>
    private ChatChannel mChatChannel;
    /// <summary>
    /// Newest right-hand row built by AddPrivateChatSelf; UpSendPrivateChatErr puts its error
    /// button on this row.
    /// </summary>
    private GameObject mSelfLastChat;
    /// <summary>
    /// Opens a private conversation with FData. The fields are stored before the null check, so a
    /// null friend still overwrites the channel and the earlier screen type before returning. After
    /// the UI is built, history is loaded and false is passed to ChatManager's per-name switch for
    /// this friend; OpenOtherUI passes true for the same name on close.
    /// </summary>
    public void SetPrivateChatChannelFromFriendItem(ChatUIType beforeUIType,Friend FData,ChatChannel chatType)
    {
        mChatChannel = chatType;
        mFriendData = FData;
        mBeforeUIType = beforeUIType;
        if (mFriendData == null)
        {
            Debug.LogError(string.Format("SetPrivateChatChannel fail,obj is null"));
            return;
        }
        OnInitUI();
        if (mChannelName != null)
        {
            mChannelName.text = mFriendData.strName;
        }

        OnInitPrivateChatData();
        ChatManager.Instance().SetPrivateChatCountSwitchByPlayerName(mFriendData.strName,false);
    }

    /// <summary>
    /// Opens a public or system channel and titles it with strChannelName. For the system channel
    /// the input, cooldown label, send, emote and clear widgets are hidden, so that view can only
    /// be read.
    /// </summary>
    public void SetOtherChatChannel(ChatUIType beforeUIType ,ChatChannel chatType,string strChannelName)
    {
        mChatChannel = chatType;
        mBeforeUIType = beforeUIType;
        OnInitUI();
        if (mChatChannel == ChatChannel.CHAT_CHANNEL_SYSTEM)
        {
            mInput.gameObject.SetActive(false);
            mDialogueCD.gameObject.SetActive(false);
            mSendMessage.SetActive(false);
            mEmot.SetActive(false);
            mClear.SetActive(false);
        }
        OnInitPublicChannelChatData();
        mChannelName.text = strChannelName; 
    }

    /// <summary>
    /// Runs the same steps as SetPrivateChatChannelFromFriendItem; the two differ only in the error
    /// text they log.
    /// </summary>
    public void SetCommonChannel(ChatUIType beforeUIType, Friend FData, ChatChannel chatType)
    {
        mChatChannel = chatType;
        mFriendData = FData;
        mBeforeUIType = beforeUIType;
        if (mFriendData == null)
        {
            Debug.LogError(string.Format("SetCommonChannel fail,mSocialUI,mFriendData,mSocialmodel is null"));
            return;
        }
        OnInitUI();
        if (mChannelName != null)
        {
            mChannelName.text = mFriendData.strName;
        }

        OnInitPrivateChatData();
        ChatManager.Instance().SetPrivateChatCountSwitchByPlayerName(mFriendData.strName,false);
    }

    /// <summary>
    /// Looks up each widget by its path under this object's transform. A field is assigned only
    /// when its child is found, so a missing child leaves that field at its earlier value.
    /// </summary>
    public void OnInitUI()
    {
        if (transform.FindChild("Camera/ChatPanel/BackgroundPanel/TopRightAnchor/Close") != null)
        {
            mClose =
                transform.FindChild("Camera/ChatPanel/BackgroundPanel/TopRightAnchor/Close").gameObject;
        }
        if (transform.FindChild("Camera/ChatPanel/BackgroundPanel/TopleftAnchor/Clear") != null)
        {
            mClear = transform.FindChild("Camera/ChatPanel/BackgroundPanel/TopleftAnchor/Clear").gameObject;
        }
        if (transform.FindChild("Camera/ChatPanel/BackgroundPanel/BottomAnchor/Input") != null)
        {
            mInput =
                transform.FindChild("Camera/ChatPanel/BackgroundPanel/BottomAnchor/Input").GetComponent<UIInput>();
        }
        if (transform.FindChild("Camera/ChatPanel/BackgroundPanel/BottomRightAnchor/SendMessage") != null)
        {
            mSendMessage = transform.FindChild("Camera/ChatPanel/BackgroundPanel/BottomRightAnchor/SendMessage").gameObject;
        }
        if (transform.FindChild("Camera/ChatPanel/BackgroundPanel/TopAnchor/ChannelName") != null)
        {
            mChannelName =
                transform.FindChild("Camera/ChatPanel/BackgroundPanel/TopAnchor/ChannelName").GetComponent<UILabel>();
        }
        if (transform.FindChild("Camera/ChatPanel/BackgroundPanel/BottomRightAnchor/DialogueCD")!=null)
        {
            mDialogueCD =
                transform.FindChild("Camera/ChatPanel/BackgroundPanel/BottomRightAnchor/DialogueCD").GetComponent<UILabel>();

        }
        if (transform.FindChild("Camera/ChatPanel/BackgroundPanel/BottomLeftAnchor/Emot") != null)
        {
            mEmot = transform.FindChild("Camera/ChatPanel/BackgroundPanel/BottomLeftAnchor/Emot").gameObject;
        }
        // If any widget is still missing, the click handlers are not attached and the cooldown
        // label keeps its prefab state; callers carry on anyway.
        if (mClose == null || mClear == null ||mInput ==null || mSendMessage == null || mChannelName == null || mDialogueCD == null || mEmot == null)
        {
            Debug.LogError(string.Format("ChatModel OnInitUI fail.Here are object is empty"));
            return;
        }
        // The cooldown label starts hidden and is shown only for a moment by SetDialogueCDText.
        mDialogueCD.gameObject.SetActive(false);
        // Close, send and clear clicks reach the handlers below through NGUI's UIEventListener.
        UIEventListener.Get(mClose).onClick += OnCloseClick;
        UIEventListener.Get(mSendMessage).onClick += OnSendChatMessage;
        UIEventListener.Get(mClear).onClick += OnClearClick;
    }
    /// <summary>
    /// 打开公用频道时,显示公用信息列表
    /// </summary>
    private void OnInitPublicChannelChatData()
    {
        // History for this channel is fetched from ChatManager, keyed by the channel's byte value.
        List<PrivateChatdata> listPrivateChatdatas = ChatManager.Instance().GetPublicChatDataList((byte)mChatChannel);
        if (listPrivateChatdatas.Count == 0)
        {
            // With no stored system messages, message 20075 is still sent with the account id and
            // ChatManager's highest system message id, and the method then returns without
            // scheduling the scroll reset.
            if (mChatChannel == ChatChannel.CHAT_CHANNEL_SYSTEM)
            {
                uint sysmsgid = ChatManager.Instance().GetSystemMaxMsgID();
                SocketMessage.SendBegin("login", 20075u);
                SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
                SocketMessage.SendUint(sysmsgid);
                SocketMessage.SendEnd();
            }
            return;
        }

        // System rows are all shown on the left. The same 20075 request follows the replay, and
        // the switch for the name held under string id 56 gets false, paired with the true that
        // OpenOtherUI passes on close.
        if (mChatChannel == ChatChannel.CHAT_CHANNEL_SYSTEM)
        {
            for (int i = 0; i < listPrivateChatdatas.Count; i++)
            {
                // Replayed rows pass false for the scroll reset; a single reset for the whole
                // batch runs later in DelayShowChatDingbu.
                AddPrivateChatDataOhther(listPrivateChatdatas[i],false, false);
            }
            uint sysmsgid = ChatManager.Instance().GetSystemMaxMsgID();
            SocketMessage.SendBegin("login", 20075u);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendUint(sysmsgid);
            SocketMessage.SendEnd();
            string strmail = StringManager.Instance().Get((uint)(56));
            ChatManager.Instance().SetPrivateChatCountSwitchByPlayerName(strmail, false);
        }
        else
        {
            // Other public channels split rows by sender: entries whose account id equals the
            // local master's go right through AddPrivateChatSelf, and the rest go left.
            uint mymsgid = CharacterManager.Instance().GetMaster().GetAccountID();
            for (int i = 0; i < listPrivateChatdatas.Count; i++)
            {
                if (listPrivateChatdatas[i].mAccountID == mymsgid)
                {
                    AddPrivateChatSelf(listPrivateChatdatas[i],false);
                }
                else
                {
                    AddPrivateChatDataOhther(listPrivateChatdatas[i],false);
                }
            }
        }
        // Schedules one scroll reset for the whole batch, one frame later, instead of one reset
        // per row.
        StartCoroutine(DelayShowChatDingbu());
    }
    /// <summary>
    /// Yielding a plain int makes Unity resume on the next frame; the 5 is not a frame count. After
    /// that, ResetPosition runs only when shouldMoveVertically says the content can scroll.
    /// </summary>
    IEnumerator DelayShowChatDingbu()
    {
        yield return 5;
        if (chatdraggablePanel.shouldMoveVertically)
        {
            chatdraggablePanel.ResetPosition();
        }
    }
    /// <summary>
    /// Replays ChatManager's stored conversation with the friend; a null list means there is no
    /// history, and no scroll reset is scheduled.
    /// </summary>
    private void OnInitPrivateChatData()
    {

        List<PrivateChatdata> ListChatdata = ChatManager.Instance().GetPrivateChatData(mFriendData.strName);
        if (ListChatdata == null)
        {
            return;
        }
        uint nMasterAccid = CharacterManager.Instance().GetMaster().GetAccountID();
        for (int i = 0; i < ListChatdata.Count; i++)
        {
            // Only the newest entry can be flagged to show a time stamp, and only if its mTime is
            // positive. For a 3-entry list, only index 2 is checked, and the row helper then
            // appends a time row after it.
            if (i == ListChatdata.Count - 1 && ListChatdata[i].mTime > 0)
            {
                ListChatdata[i].bShowTime = true;
            }
            // Entries sent by the local master go on the right and all others on the left.
            if (ListChatdata[i].mAccountID == nMasterAccid)
            {
                AddPrivateChatSelf(ListChatdata[i],false);
            }
            else
            {
                AddPrivateChatDataOhther(ListChatdata[i],false);
            }
        }
        StartCoroutine(DelayShowChatDingbu());
    }
    /// <summary>
    /// Starts a coroutine instead of tearing down directly, so that destruction can wait one frame.
    /// </summary>
    private void OnCloseClick(GameObject obj)
    {
        StartCoroutine(OpenOtherUI());
    }
    /// <summary>
    /// Restores the screen named by mBeforeUIType, then updates ChatManager state, then destroys
    /// this window one frame later.
    /// </summary>
    IEnumerator OpenOtherUI()
    {
        switch (mBeforeUIType)
        {
            // The social and friend screens are rebuilt from prefabs and initialised, while the
            // hall screen already exists and is only shown again. Any other value of mBeforeUIType
            // reopens nothing.
            case ChatUIType.CHATUI_SOCIAL:
                GameObject sociaChatUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/SocialChatUI");
                if (null != sociaChatUI)
                {
                    SocialChatModel chatMode = sociaChatUI.GetComponent<SocialChatModel>();
                    if (chatMode != null)
                    {
                        chatMode.OnInitUI();
                    }
                }
                break;
        
            case ChatUIType.CHATUI_FRIEND:
                GameObject friendUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/FriendUI");
                if (friendUI != null)
                {
                    FriendModel friendModel = friendUI.GetComponent<FriendModel>();
                    if (friendModel != null)
                    {
                        friendModel.OnInitUI();
                    }
                }
                break;
            case ChatUIType.CHATUI_HALLUI:
                HallScene scene = SceneManager.Instance().GetCurScene() as HallScene;
                if (scene != null)
                {
                    scene.ShowHallUI(true);
                }
                break;
        }
        // Passes true for the friend's name, paired with the false passed when the window opened.
        if (mFriendData != null)
        {
            ChatManager.Instance().SetPrivateChatCountSwitchByPlayerName(mFriendData.strName, true);
        }

        if (mChatChannel == ChatChannel.CHAT_CHANNEL_SYSTEM)
        {
            string sysName = StringManager.Instance().Get((uint) (56));
            ChatManager.Instance().SetPrivateChatCountSwitchByPlayerName(sysName, true);
        }
        // Walks back from the newest entry but always stops at the first one. If that entry is not
        // yet flagged, has a positive time and is not an askfor entry, it is flagged to show its
        // time. Example: flags false, false, true means the loop sees only the last entry, finds
        // true and stops; a last entry with false, mTime 100 and no askfor gets flagged.
        if (mChatChannel == ChatChannel.CHAT_CHANNEL_PRIVATE)
        {
           List<PrivateChatdata> TCurPrivateData = ChatManager.Instance().GetPrivateChatData(mFriendData.strName);
            if (TCurPrivateData != null && TCurPrivateData.Count >0)
            {
               int index = TCurPrivateData.Count - 1;
               if (index >= 0 )
               {
                   for ( ;index>=0;index--)
                   {
                      if (TCurPrivateData[index].bShowTime == false)
                      {
                          if (TCurPrivateData[index].mTime > 0 && TCurPrivateData[index].bAskfor == false)
                          {
                              TCurPrivateData[index].bShowTime = true;
                          }
                          break;
                      }
                      else
                      {
                          break;
                      }
                   }
               }
            }
        }
        
        // Waits one frame, then calls DestroyImmediate with true, which also allows destroying
        // assets, and then Utility.ClearMemory.
        yield return 5;
        DestroyImmediate(this.gameObject,true);
        Utility.ClearMemory();
    }
    /// <summary>
    /// Does nothing when the list has no rows. Otherwise it opens the confirm prefab and hands it
    /// this model through OnInitChatModel; DeleteChatHistory is the public method that does the
    /// clearing.
    /// </summary>
    private void OnClearClick(GameObject obj)
    {
        if (mChatTable == null)
        { return; }
        if (mChatTable.transform.childCount == 0)
        {
            return;
        }
        GameObject DeleteChatui =
            Utility.CreateGameObjectFromPrefab(s_strDeleteChatDataUIPrefabs);
        if (DeleteChatui != null)
        {
            DeleteChat DeleteModel = DeleteChatui.GetComponent<DeleteChat>();
            if (DeleteModel != null)
            {
                DeleteModel.OnInitChatModel(this);
            }
        }
    }

    public void DeleteChatHistory()
    {
        // The children are copied to a list first, because DestroyImmediate detaches each one at
        // once, which would shift the indices during a loop over the transform.
        List<Transform> ListChild = new List<Transform>();

        for (int i = 0; i < mChatTable.transform.childCount; i++)
        {
            Transform child = mChatTable.transform.GetChild(i);
            ListChild.Add(child);
        }
        for (int i = 0; i < ListChild.Count; i++)
        {
            DestroyImmediate(ListChild[i].gameObject,true);
        }
        ListChild.Clear();
        mChatTable.ClearAllChildren();
        // Private history is removed from ChatManager and message 20086 is sent; that message
        // carries only the account id.
        if (mChatChannel == ChatChannel.CHAT_CHANNEL_PRIVATE)
        {
            ChatManager.Instance().DeletePrivateChatByName(mFriendData.strName);
            SocketMessage.SendBegin("login", 20086u);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendEnd();
        }
        // World, EXP and friend channels clear only ChatManager's stored copy and send nothing;
        // any other channel loses only the rows on screen.
        if (mChatChannel == ChatChannel.CHAT_CHANNEL_WORLD || mChatChannel == ChatChannel.CHAT_CHANNEL_EXP || mChatChannel == ChatChannel.CHAT_CHANNEL_FRIEND)
        {
            ChatManager.Instance().DeletePublicChannelChatHistory(mChatChannel);
        }
    }

    /// <summary>
    /// Symbols are stripped, then ChatManager's filter may rewrite the text in place; an empty
    /// result sends nothing and leaves the input as it was.
    /// </summary>
    private  void OnSendChatMessage(GameObject obj)
    {
        string strInput = NGUIText.StripSymbols(mInput.value);
        ChatManager.Instance().MsgFilter(ref strInput);
        if (string.IsNullOrEmpty(strInput))
        {
            return;
        }

        // Private messages have no cooldown. Message 20050 carries the account id, the friend's
        // name and the text, and the text is then echoed locally as a right-hand row with a scroll
        // reset.
        if (mChatChannel == ChatChannel.CHAT_CHANNEL_PRIVATE)
        {
            if (mFriendData == null)
            {
                return;
            }
            SocketMessage.SendBegin("login", 20050u);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendString(mFriendData.strName);
            SocketMessage.SendString(strInput); 
            SocketMessage.SendEnd();

            PrivateChatdata tPrivateChatdata = new PrivateChatdata();
            Master TM = CharacterManager.Instance().GetMaster();
            if (TM != null)
            {
                tPrivateChatdata.mAccountID = TM.GetAccountID();
                tPrivateChatdata.mSex = TM.GetSex();
                tPrivateChatdata.mStrChatData = strInput;
                tPrivateChatdata.mStrName = TM.GetName();
                AddPrivateChatSelf(tPrivateChatdata,true); 
            }
            mInput.value = string.Empty;
            mInput.isSelected = false;
        }

        if (mChatChannel == ChatChannel.CHAT_CHANNEL_WORLD || mChatChannel == ChatChannel.CHAT_CHANNEL_EXP || mChatChannel == ChatChannel.CHAT_CHANNEL_FRIEND) 
        {
            // Public channels share one 10-second cooldown stored in ChatManager.fDialogueCDTime.
            // Example: with a last send at Time.time 100, a try at 107 gives 7 < 10, so only the
            // cooldown label flashes and the input is kept; at 110 the send goes through and the
            // stamp becomes 110.
            float fCDTime = ChatManager.Instance().fDialogueCDTime;
            float nCurTime = Time.time - fCDTime;
            if (nCurTime < 10.0f)
            {
                StartCoroutine(SetDialogueCDText());
                return;
            }

            // Message 20053 carries the account id, the channel as a byte and the text.
            SocketMessage.SendBegin("login", 20053u);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendByte((byte)mChatChannel);
            SocketMessage.SendString(strInput); 
            SocketMessage.SendEnd();

            ChatManager.Instance().fDialogueCDTime = Time.time;
            Debug.Log(string.Format("CS_PUBLIC_CHAT Desc[{0}]", strInput));
            // When there are 50 or more rows, the first one (index 0) is removed before the echo
            // is appended.
            if (mChatTable.transform.childCount >= 50)
            { mChatTable.DeleteOneChildren(0);}
            PrivateChatdata tPrivateChatdata = new PrivateChatdata();
            Master TM = CharacterManager.Instance().GetMaster();
            if (TM != null)
            {
                tPrivateChatdata.mAccountID = TM.GetAccountID();
                tPrivateChatdata.mSex = TM.GetSex();
                tPrivateChatdata.mStrChatData = strInput;
                tPrivateChatdata.mStrName = TM.GetName();
                AddPrivateChatSelf(tPrivateChatdata,true);
            }
            mInput.value = string.Empty;
            mInput.isSelected = false;
        }

    }

    /// <summary>
    /// Entry point for an incoming message; it is ignored unless curChannel matches the open
    /// channel. Private messages become left rows that keep their time, while public ones go
    /// through AddPublicChatDataOther, which drops the time. System messages are not handled here.
    /// </summary>
    public void AddOneChatMessage(uint nAccountID, byte sex, string strName, string strChatData,uint nTime,ChatChannel curChannel)
    {
        if (mChatChannel != curChannel)
        {
            return;
        }
        if (mChatChannel == ChatChannel.CHAT_CHANNEL_PRIVATE)
         {
             PrivateChatdata tPrivateChatdata = new PrivateChatdata();
             tPrivateChatdata.mAccountID = nAccountID;
             tPrivateChatdata.mSex = sex;
             tPrivateChatdata.mStrName = strName;
             tPrivateChatdata.mStrChatData = strChatData;
             tPrivateChatdata.mTime = nTime;

            AddPrivateChatDataOhther(tPrivateChatdata,true); 
         }

         if (mChatChannel == ChatChannel.CHAT_CHANNEL_WORLD || mChatChannel == ChatChannel.CHAT_CHANNEL_EXP || mChatChannel == ChatChannel.CHAT_CHANNEL_FRIEND) 
         {
             AddPublicChatDataOther(nAccountID, sex, strName, strChatData, true);
         }  
    }
    /// <summary>
    /// Builds a left-hand row. bIsInsert chooses mChatTable.InsertOneChildren over addOneChildren,
    /// and bDragpannelReset decides whether the panel scrolls after the layout.
    /// </summary>
    void AddPrivateChatDataOhther(PrivateChatdata ChatData,bool bDragpannelReset,bool bIsInsert = false)
    {
        if (mChatTable == null||chatdraggablePanel == null ||ChatData == null)
        {
            Debug.LogError("AddPrivateChatDataOhther mChatTable or frienddraggablePanel is null");
            return;
        }
        GameObject ChatLeftItem = Utility.CreateGameObjectFromPrefab(s_strPrivateChatItemLeftPrefabs);
        if (ChatLeftItem == null)
        {
            Debug.LogError(string.Format("ChatLeftItem is null"));
            return;
        }
        // The row object is named after the sender.
        ChatLeftItem.name = ChatData.mStrName;
        ChatLeftItem.transform.parent = mChatTable.transform;
        if (bIsInsert)
        {
            mChatTable.InsertOneChildren(ChatLeftItem.transform);
        }
        else
        {
            mChatTable.addOneChildren(ChatLeftItem.transform);
        }

        UIDragPanelContents dragcontents = ChatLeftItem.GetComponent<UIDragPanelContents>();
        if (dragcontents != null && chatdraggablePanel != null)
        {
            dragcontents.draggablePanel = chatdraggablePanel;
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList== TDragPanelContents or frienddraggablePanel is empty"));
        }
        ChatItemLeft chatItem = ChatLeftItem.GetComponent<ChatItemLeft>();
        if (chatItem != null)
        {
            chatItem.SetData(ChatData, mChatChannel);
            // Setting transform.parent keeps the world placement, so local position and scale are
            // reset to put the row at the table's origin before Reposition lays it out.
            ChatLeftItem.transform.localPosition = new Vector3(0, 0, 0);
            ChatLeftItem.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList get FriendItem fail"));
        }
        // Reposition re-lays out the table after every single row.
        mChatTable.Reposition();
        if (bDragpannelReset && chatdraggablePanel.shouldMoveVertically)
        {
            chatdraggablePanel.ResetPosition();
        }
        // A flagged entry gets a time row appended after it in the table.
        if (ChatData.bShowTime)
        {
            AddTimeData(ChatData.mTime);
        }
    }

    /// <summary>
    /// Right-hand counterpart of AddPrivateChatDataOhther, used for the local player's messages;
    /// ChatItemRight.SetData takes no channel. It also records the new row in mSelfLastChat.
    /// </summary>
    void AddPrivateChatSelf(PrivateChatdata chatData,bool bDragpannelReset, bool bIsInsert = false)
    {
        if (mChatTable == null || chatdraggablePanel == null || chatData == null)
        {
            Debug.LogError("AddPrivateChatSelf mChatTable or frienddraggablePanel or chatData is null");
            return;
        }
        GameObject ChatLeftItem = Utility.CreateGameObjectFromPrefab(s_strPrivateChatItemRightPrefabs);
        if (ChatLeftItem == null)
        {
            Debug.LogError(string.Format("ChatLeftItem is null"));
            return;
        }
        ChatLeftItem.name = chatData.mStrName;
        ChatLeftItem.transform.parent = mChatTable.transform;
        if (bIsInsert)
        {
            mChatTable.InsertOneChildren(ChatLeftItem.transform);
        }
        else
        {
            mChatTable.addOneChildren(ChatLeftItem.transform);
        }
        UIDragPanelContents dragcontents = ChatLeftItem.GetComponent<UIDragPanelContents>();
        if (dragcontents != null && chatdraggablePanel != null)
        {
            dragcontents.draggablePanel = chatdraggablePanel;
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList== TDragPanelContents or frienddraggablePanel is empty"));
        }
        ChatItemRight chatItem = ChatLeftItem.GetComponent<ChatItemRight>();
        if (chatItem != null)
        {
            chatItem.SetData(chatData);
            ChatLeftItem.transform.localPosition = new Vector3(0, 0, 0);
            ChatLeftItem.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList get FriendItem fail"));
        }
        mChatTable.Reposition();
        if (bDragpannelReset && chatdraggablePanel.shouldMoveVertically)
        {
            chatdraggablePanel.ResetPosition();
        }
        mSelfLastChat = ChatLeftItem;
        if (chatData.bShowTime)
        {
            AddTimeData(chatData.mTime);
        }
    }

    /// <summary>
    /// Builds a left row for a public message from separate fields; no time is set and no time row
    /// is added. It applies the same 50-row cap as sending, here through GetChildrenCount.
    /// </summary>
    void AddPublicChatDataOther(uint nAccountID, byte bSex, string strName, string chatData,bool bDragpannelReset)
    {
        if (mChatTable == null || chatdraggablePanel == null)
        {
            Debug.LogError("AddPublicChatDataOther mChatTable or frienddraggablePanel is null");
            return;
        }
        if (mChatTable.GetChildrenCount() >= 50)
        { mChatTable.DeleteOneChildren(0); }
        GameObject ChatLeftItem = Utility.CreateGameObjectFromPrefab(s_strPrivateChatItemLeftPrefabs);
        if (ChatLeftItem == null)
        {
            Debug.LogError(string.Format("ChatLeftItem is null"));
            return;
        }
        ChatLeftItem.name = strName;
        ChatLeftItem.transform.parent = mChatTable.transform;
        mChatTable.addOneChildren(ChatLeftItem.transform);

        UIDragPanelContents dragcontents = ChatLeftItem.GetComponent<UIDragPanelContents>();
        if (dragcontents != null && chatdraggablePanel != null)
        {
            dragcontents.draggablePanel = chatdraggablePanel;
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList== TDragPanelContents or frienddraggablePanel is empty"));
        }
        ChatItemLeft chatItem = ChatLeftItem.GetComponent<ChatItemLeft>();
        if (chatItem != null)
        {
            PrivateChatdata publicChatData = new PrivateChatdata();
            publicChatData.mAccountID = nAccountID;
            publicChatData.mSex = bSex;
            publicChatData.mStrName = strName;
            publicChatData.mStrChatData = chatData;
            chatItem.SetData(publicChatData, mChatChannel);
            ChatLeftItem.transform.localPosition = new Vector3(0, 0, 0);
            ChatLeftItem.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList get FriendItem fail"));
        }
        mChatTable.Reposition();
        if (bDragpannelReset && chatdraggablePanel.shouldMoveVertically)
        {
            chatdraggablePanel.ResetPosition();
        }
    }

    /// <summary>
    /// Only strChatData is used from the arguments: the newest self row gets an error button bound
    /// to the friend's name and that text.
    /// </summary>
    public void UpSendPrivateChatErr(uint nAccountID, byte sex, string strName, string strChatData,uint nTime)
    {
        if (mSelfLastChat != null)
        {
            ChatItemRight chatItem = mSelfLastChat.GetComponent<ChatItemRight>();
            if(chatItem !=null && mFriendData !=null)
            {
                chatItem.SetErrButton(mFriendData.strName, strChatData);
            }
        }
    }
    /// <summary>
    /// Shows the add-friend confirmation prefab for name; it does not touch the chat list.
    /// </summary>
    public void AddFriendSuccessful(string name)
    {
        GameObject AddFriend = Utility.CreateGameObjectFromPrefab(s_strAddFriendUIPrefabs);
        if (AddFriend != null)
        {
            AddFriendSuccessful modelFriend = AddFriend.GetComponent<AddFriendSuccessful>();
            if (modelFriend != null)
            {
                modelFriend.SetAddFriendSuccess(name);
            }
        }
    }
    /// <summary>
    /// Appends one system message and is ignored unless the system channel is open. It has no reset
    /// flag and scrolls whenever the panel can move.
    /// </summary>
    public void AddSysMsg(PrivateChatdata sysdata)
    {
        if (sysdata == null)
        { return; }
        if (mChatChannel != ChatChannel.CHAT_CHANNEL_SYSTEM)
        {
            return;
        }
        if (mChatTable == null || chatdraggablePanel == null)
        {
            Debug.LogError("AddSysMsg mChatTable or frienddraggablePanel is null");
            return;
        }

        GameObject ChatLeftItem = Utility.CreateGameObjectFromPrefab(s_strPrivateChatItemLeftPrefabs);
        if (ChatLeftItem == null)
        {
            Debug.LogError(string.Format("ChatLeftItem is null"));
            return;
        }
        ChatLeftItem.name = sysdata.mStrName;
        ChatLeftItem.transform.parent = mChatTable.transform;
        mChatTable.addOneChildren(ChatLeftItem.transform);

        UIDragPanelContents dragcontents = ChatLeftItem.GetComponent<UIDragPanelContents>();
        if (dragcontents != null && chatdraggablePanel != null)
        {
            dragcontents.draggablePanel = chatdraggablePanel;
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList== TDragPanelContents or frienddraggablePanel is empty"));
        }
        ChatItemLeft chatItem = ChatLeftItem.GetComponent<ChatItemLeft>();
        if (chatItem != null)
        {
            chatItem.SetData(sysdata,mChatChannel);
            ChatLeftItem.transform.localPosition = new Vector3(0, 0, 0);
            ChatLeftItem.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList get FriendItem fail"));
        }
        mChatTable.Reposition();
        if (chatdraggablePanel.shouldMoveVertically)
        {
            chatdraggablePanel.ResetPosition();
        }
    }
    /// <summary>
    /// Appends a row that is named with the raw time value and whose ChatItemTime receives nTime;
    /// the row helpers call it when bShowTime is set.
    /// </summary>
    public void AddTimeData( uint nTime)
    {
        if (mChatTable == null || chatdraggablePanel == null)
        {
            Debug.LogError("AddSysMsg mChatTable or frienddraggablePanel is null");
            return;
        }
        GameObject ChatLeftItem = Utility.CreateGameObjectFromPrefab(s_strTimePrefabs);
        if (ChatLeftItem == null)
        {
            Debug.LogError(string.Format("ChatLeftItem is null"));
            return;
        }
        ChatLeftItem.name = nTime.ToString();
        ChatLeftItem.transform.parent = mChatTable.transform;
        mChatTable.addOneChildren(ChatLeftItem.transform);

        UIDragPanelContents dragcontents = ChatLeftItem.GetComponent<UIDragPanelContents>();
        if (dragcontents != null && chatdraggablePanel != null)
        {
            dragcontents.draggablePanel = chatdraggablePanel;
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList== TDragPanelContents or frienddraggablePanel is empty"));
        }
        ChatItemTime chatItem = ChatLeftItem.GetComponent<ChatItemTime>();
        if (chatItem != null)
        {
            chatItem.SetData(nTime);
            ChatLeftItem.transform.localPosition = new Vector3(0, 0, 0);
            ChatLeftItem.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList get FriendItem fail"));
        }
        mChatTable.Reposition();
        if (chatdraggablePanel.shouldMoveVertically)
        {
            chatdraggablePanel.ResetPosition();
        }
    }
    /// <summary>
    /// Shows the cooldown label for one second; each blocked send starts another run of this
    /// coroutine.
    /// </summary>
    IEnumerator SetDialogueCDText()
    {
        if (mDialogueCD == null)
        {
            yield break;
        }
        mDialogueCD.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        mDialogueCD.gameObject.SetActive(false);
    }
    /// <summary>
    /// Updates the agree state of one askfor row, only while a private chat is open with either
    /// party named in AskData.
    /// </summary>
    public void UpdateSC_SHOP_ASKFOR(PrivateChatdata data, AskforData AskData)
    {
        if (data ==null || AskData == null)
        {
            return;
        }
        if (mChatChannel != ChatChannel.CHAT_CHANNEL_PRIVATE)
        {
            return;
        }
        if (mFriendData == null)
        {
            return;
        }
        if (mFriendData.strName == AskData.mAskName || mFriendData.strName == AskData.mBeAskName)
        {
            // Rows are matched on bAskfor, the sender's account id and the askfor id; on each row
            // the right-hand component is checked before the left, and the scan stops at the first
            // match.
            List<Transform> listTransform = mChatTable.children;
            for (int nIndex = 0; nIndex < listTransform.Count; nIndex++)
            {
                ChatItemRight chatright = listTransform[nIndex].GetComponent<ChatItemRight>();
                ChatItemLeft chatleft = listTransform[nIndex].GetComponent<ChatItemLeft>();
                if (chatright != null)
                {
                    PrivateChatdata privatedata = chatright.GetChatData();
                    if (privatedata.bAskfor && privatedata.mAccountID == data.mAccountID && privatedata.nAskForID == data.nAskForID)
                    {
                        chatright.SetAskForAgree(data.bAgree);
                        break;
                    }
                }
                else if (chatleft != null)
                {
                    PrivateChatdata privatedata = chatleft.GetChatData();
                    if (privatedata.bAskfor && privatedata.mAccountID == data.mAccountID && privatedata.nAskForID == data.nAskForID)
                    {
                        chatleft.SetAskForAgree(data.bAgree);
                        break;
                    }
                }

            }
        }
    }
    /// <summary>
    /// Registers this component with CommunicationMgr for seven server message types, but only if
    /// the login socket is already connected; otherwise nothing is registered and only a log line
    /// is written.
    /// </summary>
    void Start()
    {
        SocketClient tSocket = CommunicationMgr.Instance().GetSocketClient("login");
        if (tSocket != null && tSocket.IsConnected() == true)
        {
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_PRIVATE_CHAT, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_PRIVATE_CHAT_FAIL, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_PUBLIC_CHAT, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_ADD_FRIEND, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_SEND_SYSMSG, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_AGREE_ASKFOR_FAIL,this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_SHOP_ASKFOR,this);
        }
        else
        {
            Debug.Log("FriendModel no Socket connection!");
        }      
    }
    /// <summary>
    /// Values from the last Update_SC_AGREE_ASKFOR_FAIL call, kept so that the message box
    /// callbacks can send them back in message 20079.
    /// </summary>
    private uint nBuyGold;
    private uint nBuyRmb;
    private uint nAskforID;
    /// <summary>
    /// Stores the values first, even when a check below returns, so OnOkAskFor and OnNoAskFor send
    /// the most recent ones. The box is shown only in a private chat whose title label equals the
    /// askfor's mAskName.
    /// </summary>
    public void Update_SC_AGREE_ASKFOR_FAIL(uint nAskID,uint nGold,uint nRmb)
    {
        nAskforID = nAskID;
        nBuyGold = nGold;
        nBuyRmb = nRmb;
        if (mChatChannel != ChatChannel.CHAT_CHANNEL_PRIVATE)
        {
            return;
        }
        AskforData data = ChatManager.Instance().GetAskforDataByID(nAskID);
        if (data == null)
        {
            return;
        }
        if (mChannelName == null)
        {
            return;
        }
        string strChannelName = mChannelName.text;
        if (strChannelName != data.mAskName)
        {
            return;
        }
        string strFail = StringManager.Instance().Get(206);
        // String id 206 is used as a format with nRmb as {0} and nGold as {1}.
        strFail = string.Format(strFail, nRmb, nGold);
        GameObject MessageBox = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
        if (MessageBox != null)
        {
            MessageBoxUI msgBox = MessageBox.GetComponent<MessageBoxUI>();
            if (msgBox != null)
            {
                msgBox.SetMessageBox(strFail);
                // Removing a handler before adding it keeps each handler attached once on this
                // box.
                msgBox.OnOkPressed -= new MessageBoxUI.ButtonEvent(OnOkAskFor);
                msgBox.OnOkPressed += new MessageBoxUI.ButtonEvent(OnOkAskFor);
                msgBox.OnNoPressed -= new MessageBoxUI.ButtonEvent(OnNoAskFor);
                msgBox.OnNoPressed += new MessageBoxUI.ButtonEvent(OnNoAskFor);
            }
        }
    }

    /// <summary>
    /// Sends reply 20079 with byte 1, followed by the stored askfor id, gold and rmb values.
    /// </summary>
    void OnOkAskFor()
    {
        SocketMessage.SendBegin("login", 20079u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendUint(nAskforID);   
        SocketMessage.SendByte(1);
        SocketMessage.SendUint(nBuyGold);
        SocketMessage.SendUint(nBuyRmb);        
        SocketMessage.SendEnd();     
    }
    /// <summary>
    /// Same reply as OnOkAskFor, but with byte 0.
    /// </summary>
    void OnNoAskFor()
    {
        SocketMessage.SendBegin("login", 20079u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendUint(nAskforID);
        SocketMessage.SendByte(0);
        SocketMessage.SendUint(nBuyGold);
        SocketMessage.SendUint(nBuyRmb);
        SocketMessage.SendEnd();
    }

    #region Create resoucePath
    /// <summary>
    /// Resource paths for the row and dialog prefabs passed to Utility.CreateGameObjectFromPrefab.
    /// </summary>
    string s_strPrivateChatItemLeftPrefabs = "UI/Prefabs/SocialChatAndFriends/ChatItemLeft";
    string s_strPrivateChatItemRightPrefabs = "UI/Prefabs/SocialChatAndFriends/ChatItemRight";
    string s_strTimePrefabs = "UI/Prefabs/SocialChatAndFriends/ChatItemTime";
    string s_strDeleteChatDataUIPrefabs = "UI/Prefabs/SocialChatAndFriends/DeleteChatHistoryUI";
    string s_strAddFriendUIPrefabs = "UI/Prefabs/SocialChatAndFriends/AddFriendSuccessful";
    #endregion Create resoucePath
}
