/*
 * Drives the friends panel. OnInitUI finds the tab buttons and markers by fixed hierarchy paths,
 * shows the friends tab as selected, hooks the click handlers and the master's look-info event,
 * and then fills the grid. OnInitFriendList adds one FriendItem prefab per friend: online friends
 * first, then offline friends, each group sorted by name. Closing the panel or choosing the chat
 * tab destroys it after another UI is opened, while adding a friend opens a search UI on top of
 * it. Update shows a dot while unread private chats exist, and the waiting UI is opened and closed
 * around player-info lookups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendModel: MonoBehaviour {
    /// <summary>
    /// 容器 
    /// </summary>
    private GameObject mSocialChatUI;
    /// <summary>
    /// Assigned in the inspector; every friend item is linked to it so that the list can be
    /// dragged.
    /// </summary>
    public UIDraggablePanel frienddraggablePanel;
    /// <summary>
    /// Assigned in the inspector; friend items become its children, and OnInitFriendList stops
    /// early without it.
    /// </summary>
    public UIGrid mFriendGrid;
    public Camera mFriendCamera;

    private GameObject mClose;
    private GameObject mChatUnselected;
    private GameObject mChatUnselectedText;
    private GameObject mChatSelected;
    private GameObject mChatSelectedText;
    /// <summary>
    /// Unread private-chat marker, toggled only by Update.
    /// </summary>
    private GameObject mChatDot;
    private GameObject mAddFriendSelected;
    private GameObject mAddFriendSelectedText;
    private GameObject mAddFriendUnSelected;
    private GameObject mAddFriendUnSelectedText;
    private GameObject mFriendsSelected;
    private GameObject mFriendsSelectedText;
    private GameObject mFriendsUnselected;
    private GameObject mFriendsUnselectedText;
    private GameObject mAddTips;
    /// <summary>
    /// Prefab instantiated once per friend in AddOneFrienItem.
    /// </summary>
    private string s_strFriendItenPrefabs = "UI/Prefabs/SocialChatAndFriends/FriendItem";
    private ChatManager mChatMgr;
    /// <summary>
    /// Last unread count Update saw; the dot is touched only when the count changes.
    /// </summary>
    private uint mCurAllChatCount;
    /// <summary>
    /// Set in OnInitUI, and OnInitFriendList reads the friend list from it, so OnInitUI must run
    /// first.
    /// </summary>
    private Master mTMaster;
    private GameObject mWaitingUI;

    /// <summary>
    /// The creator must call this after instantiating the panel; nothing here runs on its own.
    /// </summary>
    public void OnInitUI()
    {
        mChatMgr = ChatManager.Instance();
        Transform trans = null;
        // FindChild returns null for a missing path, which leaves the field null and trips the
        // check below.
        trans = transform.FindChild("Camera/BackgroundPanel/TopRightAnchor/Close");
        if (trans != null)
        {
            mClose = trans.gameObject;
        }

        trans = transform.FindChild("Camera/BackgroundPanel/BottomLeftAnchor/ChatUnselected");
        if (trans != null)
        {
            mChatUnselected = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/BottomLeftAnchor/ChatUnselectedText");
        if (trans != null)
        {
            mChatUnselectedText = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/BottomLeftAnchor/ChatSelected");
        if (trans != null)
        {
            mChatSelected = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/BottomLeftAnchor/ChatSelectedText");
        if (trans != null)
        {
            mChatSelectedText = trans.gameObject;
        }

        trans = transform.FindChild("Camera/BackgroundPanel/BottomLeftAnchor/ChatDot1");
        if (trans != null)
        {
            mChatDot = trans.gameObject;
        }

        trans = transform.FindChild("Camera/BackgroundPanel/BottomAnchor/AddFriendSelected");
        if (trans != null)
        {
            mAddFriendSelected = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/BottomAnchor/AddFriendSelectedText");
        if (trans != null)
        {
            mAddFriendSelectedText = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/BottomAnchor/AddFriendUnSelected");
        if (trans != null)
        {
            mAddFriendUnSelected = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/BottomAnchor/AddFriendUnSelectedText");
        if (trans != null)
        {
            mAddFriendUnSelectedText = trans.gameObject;
        }

        trans = transform.FindChild("Camera/BackgroundPanel/BottomRightAnchor/FriendsSelected");
        if (trans != null)
        {
            mFriendsSelected = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/BottomRightAnchor/FriendsSelectedText");
        if (trans != null)
        {
            mFriendsSelectedText = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/BottomRightAnchor/FriendsUnselected");
        if (trans != null)
        {
            mFriendsUnselected = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/BottomRightAnchor/FriendsUnselectedText");
        if (trans != null)
        {
            mFriendsUnselectedText = trans.gameObject;
        }
        trans = transform.FindChild("Camera/BackgroundPanel/CenterAnchor/AddTips");
        if (trans != null)
        {
            mAddTips = trans.gameObject;
        }

        // If any object is missing, setup stops here: no handlers, no event subscription and no
        // friend list. mChatMgr is already set, so Update may still run.
        if (mClose == null
            || mChatUnselected == null || mChatUnselectedText == null
            || mChatSelected == null || mChatSelectedText == null
            || mAddFriendSelected == null || mAddFriendSelectedText == null
            || mAddFriendUnSelected == null || mAddFriendUnSelectedText == null
            || mFriendsSelected == null || mFriendsSelectedText == null
            || mFriendsUnselected == null || mFriendsUnselectedText == null
            || null == mChatDot
            || null == mAddTips)
        {
            Debug.LogError(string.Format("FriendModel OnInitUI fail,object is empty"));
            return;
        }

        // Initial look: the friends tab is selected, the other two tabs are unselected, and the
        // hint and chat dot are hidden.
        mAddTips.SetActive(false);
        mChatDot.SetActive(false);
        mChatSelected.SetActive(false);             //聊天选中隐藏
        mChatSelectedText.SetActive(false);         //聊天选中隐藏
        mChatUnselected.SetActive(true);            //聊天非选中显示
        mChatUnselectedText.SetActive(true);        //聊天非选中显示

        mAddFriendSelected.SetActive(false);        //加好友选中隐藏
        mAddFriendSelectedText.SetActive(false);    //加好友选中隐藏
        mAddFriendUnSelected.SetActive(true);       //加好友非选中显示
        mAddFriendUnSelectedText.SetActive(true);   //加好友非选中显示

        mFriendsSelected.SetActive(true);           //好友选中显示
        mFriendsSelectedText.SetActive(true);       //好友选中显示
        mFriendsUnselected.SetActive(false);        //好友非选中隐藏
        mFriendsUnselectedText.SetActive(false);    //好友非选中隐藏

        // Only the close button and the two unselected tabs get click handlers; the friends tab
        // has none.
        UIEventListener.Get(mClose).onClick += this.OnCloseClick;
        UIEventListener.Get(mChatUnselected).onClick += this.OnChatSelected;
        UIEventListener.Get(mAddFriendUnSelected).onClick += this.OnAddFriendClick;

        mTMaster = CharacterManager.Instance().GetMaster();
        // Removing before adding keeps a single subscription if OnInitUI runs more than once.
        mTMaster.MasterLookPlayerInfoEvent -= OnLookInfoEvent;
        mTMaster.MasterLookPlayerInfoEvent += OnLookInfoEvent;

        OnInitFriendList();
    }

    private void OnCloseClick(GameObject obj)
    {
        StartCoroutine(OpenOtherUI());
    }

    IEnumerator OpenOtherUI()
    {
        // The hall UI is shown only when the current scene is a HallScene.
        HallScene heScene = SceneManager.Instance().GetCurScene() as HallScene;
        if (null != heScene)
        {
            heScene.ShowHallUI(true);   //打开HallUI
        }
        // A zero-second wait still defers the destruction by at least one frame, after the hall UI
        // has been shown.
        yield return new WaitForSeconds(0f);
        // The second argument true permits DestroyImmediate even on an asset object.
        Object.DestroyImmediate(this.gameObject, true);
        Utility.ClearMemory();
    }

    private void OnChatSelected(GameObject obj)
    {
        GameObject tSocialChatUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/SocialChatUI");
        if (null != tSocialChatUI)
        {
            SocialChatModel tSocialChatModel = tSocialChatUI.GetComponent<SocialChatModel>();
            if (tSocialChatModel != null)
            {
                tSocialChatModel.OnInitUI();
                // This panel is destroyed only when the chat prefab loaded and has a
                // SocialChatModel; otherwise it stays open.
                Object.DestroyImmediate(this.gameObject, true);
                Utility.ClearMemory();
            }
        }
    }

    private void OnAddFriendClick(GameObject obj)
    {
        GameObject SearchFriend = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/SearchFriendUI");
        if (SearchFriend != null)
        {
            SearchFriendUI tSearchFriendUI = SearchFriend.GetComponent<SearchFriendUI>();
            if (tSearchFriendUI != null)
            {
                // The search UI gets this panel's object, and this panel stays alive underneath
                // it.
                tSearchFriendUI.OnInitUI(this.gameObject);
            }
        }
    }


    /// <summary>
    /// 初始化好友列表
    /// </summary>
    public void OnInitFriendList()
    {
        if (mFriendGrid == null)
        {
            Debug.LogError(string.Format("mFriendGrid is empty"));
            return;
        }

        // Entries are looked up again below by strName, so each entry's key must equal its strName
        // or the indexer throws KeyNotFoundException.
        Dictionary<string, Friend> friendList = mTMaster.GetFriendList();
        // With no friends, the add-friend hint is shown and both loops below add nothing.
        if (friendList.Count == 0)
        {
            mAddTips.SetActive(true);
        }

        List<string> onlineFriend = new List<string>();
        List<string> offlineFriend = new List<string>();

        foreach (KeyValuePair<string, Friend> friend in friendList)
        {
            // Only a bIsOnline of exactly 1 counts as online; every other value goes to the
            // offline group.
            if (friend.Value.bIsOnline == 1)
            {
                onlineFriend.Add(friend.Value.strName);
            }
            else
            {
                offlineFriend.Add(friend.Value.strName);
            }
        }

        // List<string>.Sort uses the default culture-sensitive string comparison.
        onlineFriend.Sort();
        offlineFriend.Sort();

        // Running index across both groups, so an online friend always gets a lower number than
        // any offline friend.
        int mIndex = 0;

        for (int i = 0; i < onlineFriend.Count; i++)
        {
            string name = onlineFriend[i];
            Friend data = friendList[name];
            AddOneFrienItem(data, mIndex);
            mIndex += 1;
        }

        for (int i = 0; i < offlineFriend.Count; i++)
        {
            string name = offlineFriend[i];
            Friend data = friendList[name];
            AddOneFrienItem(data, mIndex);
            mIndex += 1;
        }

        onlineFriend.Clear();
        offlineFriend.Clear();
    }

    private void AddOneFrienItem(Friend data, int nIndex)
    {
        GameObject friendItem = Utility.CreateGameObjectFromPrefab(s_strFriendItenPrefabs);
        if (null == friendItem)
        {
            Debug.LogError(string.Format("OnInitFriendList friendItem is empty"));
            return;
        }
        // Each item is named by its position, for example "0", "1", "2".
        friendItem.name = nIndex.ToString();
        // Parenting comes before the local position and scale reset below, so those values are
        // relative to the grid.
        friendItem.transform.parent = mFriendGrid.transform;
        
        UIDragPanelContents tDragPanelContents = friendItem.GetComponent<UIDragPanelContents>();
        // If either the component or the panel is missing, the item is still added but is not
        // linked to the draggable panel.
        if (tDragPanelContents != null && frienddraggablePanel != null)
        {
            tDragPanelContents.draggablePanel = frienddraggablePanel;
        }
        else
        {
            Debug.LogError(string.Format("OnInitFriendList== TDragPanelContents or frienddraggablePanel is empty"));
        }
        FriendItem mFriendItem = friendItem.GetComponent<FriendItem>();
        if( mFriendItem != null)
        {
           mFriendItem.SetData(this.gameObject,data,mFriendGrid.gameObject);
           // Applied only when the prefab has a FriendItem.
           friendItem.transform.localPosition = new Vector3(0f, 0f, 0f);
           friendItem.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        // Asks the grid to lay out its children on its next update, rather than once per call.
        mFriendGrid.repositionNow = true;
    }

    /// <summary>
    /// Forces an immediate layout, unlike the deferred flag alone, for example after an item is
    /// removed.
    /// </summary>
    public void DelFriendRepositionNow()
    {
        mFriendGrid.repositionNow = true;
        mFriendGrid.Reposition();
    }

    void Start()
    {
        // Registers for SC_REQUEST_FRIEND only if the login socket is connected when Start runs;
        // it does not retry later.
        SocketClient tSocketClient = CommunicationMgr.Instance().GetSocketClient("login");
        if (tSocketClient != null && tSocketClient.IsConnected())
        {
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_REQUEST_FRIEND, this);
        }
        else
        {
            Debug.Log(string.Format("FriendModel no Socket connection!"));
        }
    }

    void Update()
    {
        if (mChatMgr == null || mChatDot == null )
         {
             return;
         }
        // Polled every frame.
        uint curAllChatCount = mChatMgr.GetAllPlayerNewPrivateChatDataCount();
         // Example: a count going from 0 to 2 shows the dot, going from 2 to 0 hides it, and going
         // from 3 to 1 leaves it shown.
         if (mCurAllChatCount != curAllChatCount)
        {
             mCurAllChatCount = curAllChatCount;
             if (!mChatDot.activeSelf)
             {
                 mChatDot.SetActive(true);
             }

            if (curAllChatCount == 0)
             {
                 mChatDot.SetActive(false);
             }
        }
    }

    public void LookWaitUI()
    {
        // Called before a player-info request; OnLookInfoEvent closes it when the master reports
        // the result.
        SceneManager.Instance().ShowWaitingUI(true);//打开WaitingUI
    }

    private void OnLookInfoEvent()
    {
        SceneManager.Instance().ShowWaitingUI(false);//关闭WaitingUI
    }

    private void OnDisable()
    {

        // Unsubscribes whenever the panel is disabled; the subscription comes back only if
        // OnInitUI runs again.
        if (mTMaster != null)
        {
            mTMaster.MasterLookPlayerInfoEvent -= OnLookInfoEvent;
        }
    }

}
