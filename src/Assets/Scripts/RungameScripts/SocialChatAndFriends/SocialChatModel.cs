/*
 * Builds the chat tab of the social screen when OnInitUI is called. It finds its widgets by path,
 * marks the chat tab as selected, wires the buttons, fills the world and system rows with their
 * last message and creates a row for each friend with private history. Opening a channel or
 * conversation creates a ChatUI prefab set to that channel and then destroys this screen; the
 * friends tab opens its own prefab and also closes this one. Each friend row is named by its index
 * in mChatFriends, which is how a click is mapped back to a friend.
 */
using UnityEngine;
using System.Collections.Generic;

//社交界面的聊天页: 世界频道,系统消息,和好友的私聊
public class SocialChatModel : MonoBehaviour
{
    private GameObject mClose;
    private GameObject mChatSelected;
    private GameObject mChatSelectedText;
    private GameObject mChatUnselected;
    private GameObject mChatUnselectedText;
    private GameObject mAddFriendSelected;
    private GameObject mAddFriendSelectedText;
    private GameObject mAddFriendUnSelected;
    private GameObject mAddFriendUnSelectedText;
    private GameObject mFriendsSelected;
    private GameObject mFriendsSelectedText;
    private GameObject mFriendsUnselected;
    private GameObject mFriendsUnselectedText;
    private GameObject mWorldChannel;
    private GameObject mSystemChannel;
    private UIDraggablePanel mChatDraggablePanel;
    private UIGrid mChatGrid;

    private List<Friend> mChatFriends = new List<Friend>();
    private string s_strChatUIPrefabs = "UI/Prefabs/SocialChatAndFriends/ChatUI";
    private string s_strSocialChatItemPrefabs = "UI/Prefabs/SocialChatAndFriends/SocialChatItem";

    /// <summary>
    /// The whole setup happens here, so whoever instantiates the prefab must call this method.
    /// </summary>
    public void OnInitUI()
    {
        mClose = FindObject("Camera/BackgroundPanel/TopRightAnchor/Close");
        mChatSelected = FindObject("Camera/BackgroundPanel/BottomLeftAnchor/ChatSelected");
        mChatSelectedText = FindObject("Camera/BackgroundPanel/BottomLeftAnchor/ChatSelectedText");
        mChatUnselected = FindObject("Camera/BackgroundPanel/BottomLeftAnchor/ChatUnselected");
        mChatUnselectedText = FindObject("Camera/BackgroundPanel/BottomLeftAnchor/ChatUnselectedText");
        mAddFriendSelected = FindObject("Camera/BackgroundPanel/BottomAnchor/AddFriendSelected");
        mAddFriendSelectedText = FindObject("Camera/BackgroundPanel/BottomAnchor/AddFriendSelectedText");
        mAddFriendUnSelected = FindObject("Camera/BackgroundPanel/BottomAnchor/AddFriendUnSelected");
        mAddFriendUnSelectedText = FindObject("Camera/BackgroundPanel/BottomAnchor/AddFriendUnSelectedText");
        mFriendsSelected = FindObject("Camera/BackgroundPanel/BottomRightAnchor/FriendsSelected");
        mFriendsSelectedText = FindObject("Camera/BackgroundPanel/BottomRightAnchor/FriendsSelectedText");
        mFriendsUnselected = FindObject("Camera/BackgroundPanel/BottomRightAnchor/FriendsUnselected");
        mFriendsUnselectedText = FindObject("Camera/BackgroundPanel/BottomRightAnchor/FriendsUnselectedText");
        mWorldChannel = FindObject("Camera/BackgroundPanel/CenterAnchor/WorldChannel");
        mSystemChannel = FindObject("Camera/BackgroundPanel/CenterAnchor/SystemChannel");
        // The list panel and the grid are needed as components, so they are looked up directly
        // instead of through FindObject.
        Transform trans = transform.FindChild("Camera/ChatList");
        if (trans != null)
        {
            mChatDraggablePanel = trans.GetComponent<UIDraggablePanel>();
        }
        trans = transform.FindChild("Camera/ChatList/ChatGrid");
        if (trans != null)
        {
            mChatGrid = trans.GetComponent<UIGrid>();
        }

        // If any node is missing, the method logs an error and returns before any button gets a
        // handler.
        if (mClose == null
            || mChatSelected == null || mChatSelectedText == null
            || mChatUnselected == null || mChatUnselectedText == null
            || mAddFriendSelected == null || mAddFriendSelectedText == null
            || mAddFriendUnSelected == null || mAddFriendUnSelectedText == null
            || mFriendsSelected == null || mFriendsSelectedText == null
            || mFriendsUnselected == null || mFriendsUnselectedText == null
            || mWorldChannel == null || mSystemChannel == null
            || mChatDraggablePanel == null || mChatGrid == null)
        {
            Debug.LogError(string.Format("SocialChatModel OnInitUI fail,object is empty"));
            return;
        }

        // Each tab has separate selected and unselected objects; exactly one of each pair is
        // active.
        mChatSelected.SetActive(true);              //聊天选中显示
        mChatSelectedText.SetActive(true);
        mChatUnselected.SetActive(false);
        mChatUnselectedText.SetActive(false);

        mAddFriendSelected.SetActive(false);        //加好友非选中显示
        mAddFriendSelectedText.SetActive(false);
        mAddFriendUnSelected.SetActive(true);
        mAddFriendUnSelectedText.SetActive(true);

        mFriendsSelected.SetActive(false);          //好友非选中显示
        mFriendsSelectedText.SetActive(false);
        mFriendsUnselected.SetActive(true);
        mFriendsUnselectedText.SetActive(true);

        // Assigning with = replaces any existing handler, so calling OnInitUI again does not
        // register twice.
        UIEventListener.Get(mClose).onClick = OnCloseClick;
        // Only the unselected add-friend and friends objects get handlers, since those are the
        // ones shown.
        UIEventListener.Get(mAddFriendUnSelected).onClick = OnAddFriendClick;
        UIEventListener.Get(mFriendsUnselected).onClick = OnFriendsClick;
        UIEventListener.Get(mWorldChannel).onClick = OnWorldChannelClick;
        UIEventListener.Get(mSystemChannel).onClick = OnSystemChannelClick;

        // Uses the same string 56 that ChatManager uses as the key for unread system counts.
        mSystemChannel.transform.FindChild("Name").GetComponent<UILabel>().text = StringManager.Instance().Get(56);
        ShowLastChat(mWorldChannel, ChatManager.Instance().GetPublicChatDataList((byte)ChatChannel.CHAT_CHANNEL_WORLD));
        ShowLastChat(mSystemChannel, ChatManager.Instance().GetPublicChatDataList((byte)ChatChannel.CHAT_CHANNEL_SYSTEM));

        OnInitPrivateChatList();
    }

    /// <summary>
    /// Returns null instead of throwing, so OnInitUI can check every node in one test.
    /// </summary>
    private GameObject FindObject(string path)
    {
        Transform trans = transform.FindChild(path);
        if (trans == null)
        {
            return null;
        }
        return trans.gameObject;
    }

    //一行显示最后一句
    private void ShowLastChat(GameObject item, List<PrivateChatdata> chatList)
    {
        // The item must have a LastChat child with a UILabel, otherwise this line throws.
        UILabel lastChat = item.transform.FindChild("LastChat").GetComponent<UILabel>();
        if (chatList == null || chatList.Count == 0)
        {
            lastChat.text = string.Empty;
            return;
        }
        string strChat = chatList[chatList.Count - 1].mStrChatData;
        // Masks a local copy only; the message stored in ChatManager keeps its original text.
        ChatManager.Instance().MsgFilter(ref strChat);
        lastChat.text = strChat;
    }

    //有私聊记录的好友,在线的在前
    private void OnInitPrivateChatList()
    {
        // Cleared because row names index into this list, and stale entries would point clicks at
        // the wrong friend.
        mChatFriends.Clear();
        List<Friend> offline = new List<Friend>();
        foreach (KeyValuePair<string, Friend> friend in CharacterManager.Instance().GetMaster().GetFriendList())
        {
            List<PrivateChatdata> chatList = ChatManager.Instance().GetPrivateChatData(friend.Key);
            // Friends with no history, or with an emptied one, get no row.
            if (chatList == null || chatList.Count == 0)
            {
                continue;
            }
            // Any bIsOnline value other than 1 puts the friend in the offline group.
            if (friend.Value.bIsOnline == 1)
            {
                mChatFriends.Add(friend.Value);
            }
            else
            {
                offline.Add(friend.Value);
            }
        }
        // Example: online Zed and Amy with offline Bob gives Amy, Zed, Bob. CompareOrdinal sorts
        // by character code, so uppercase names come before lowercase.
        mChatFriends.Sort((a, b) => string.CompareOrdinal(a.strName, b.strName));
        offline.Sort((a, b) => string.CompareOrdinal(a.strName, b.strName));
        mChatFriends.AddRange(offline);

        for (int i = 0; i < mChatFriends.Count; i++)
        {
            GameObject item = Utility.CreateGameObjectFromPrefab(s_strSocialChatItemPrefabs);
            if (item == null)
            {
                // A failed prefab load skips the row but still uses up index i, so names keep
                // matching positions in mChatFriends.
                continue;
            }
            item.name = i.ToString();
            item.transform.parent = mChatGrid.transform;
            item.transform.localPosition = new Vector3(0f, 0f, 0f);
            item.transform.localScale = new Vector3(1f, 1f, 1f);

            UIDragPanelContents dragContents = item.GetComponent<UIDragPanelContents>();
            if (dragContents != null)
            {
                // Lets dragging a row scroll the list panel.
                dragContents.draggablePanel = mChatDraggablePanel;
            }
            item.transform.FindChild("Name").GetComponent<UILabel>().text = mChatFriends[i].strName;
            // An nSex of 1 picks the first sprite name; any other value picks the second.
            item.transform.FindChild("Head").GetComponent<UISprite>().spriteName = mChatFriends[i].nSex == 1 ? "SJ-nantoux" : "SJ-nvtouxiang";
            ShowLastChat(item, ChatManager.Instance().GetPrivateChatData(mChatFriends[i].strName));
            UIEventListener.Get(item).onClick = OnPrivateChatClick;
        }
        // The grid lays out its rows on its next update, and the panel scroll goes back to its
        // start.
        mChatGrid.repositionNow = true;
        mChatDraggablePanel.ResetPosition();
    }

    private void OnPrivateChatClick(GameObject obj)
    {
        // int.Parse throws if the name is not a number; the names are set in
        // OnInitPrivateChatList.
        int nIndex = int.Parse(obj.name);
        if (nIndex < 0 || nIndex >= mChatFriends.Count)
        {
            return;
        }
        ChatModel model = OpenChatUI();
        // If the ChatUI prefab or its ChatModel is missing, this screen stays open.
        if (model != null)
        {
            model.SetCommonChannel(ChatUIType.CHATUI_SOCIAL, mChatFriends[nIndex], ChatChannel.CHAT_CHANNEL_PRIVATE);
            CloseSelf();
        }
    }

    private void OnWorldChannelClick(GameObject obj)
    {
        ChatModel model = OpenChatUI();
        if (model != null)
        {
            // Takes the title from the row's own Name label, so the chat window shows the same
            // text.
            string strName = mWorldChannel.transform.FindChild("Name").GetComponent<UILabel>().text;
            model.SetOtherChatChannel(ChatUIType.CHATUI_SOCIAL, ChatChannel.CHAT_CHANNEL_WORLD, strName);
            CloseSelf();
        }
    }

    private void OnSystemChannelClick(GameObject obj)
    {
        ChatModel model = OpenChatUI();
        if (model != null)
        {
            model.SetOtherChatChannel(ChatUIType.CHATUI_SOCIAL, ChatChannel.CHAT_CHANNEL_SYSTEM, StringManager.Instance().Get(56));
            CloseSelf();
        }
    }

    private ChatModel OpenChatUI()
    {
        GameObject chatUI = Utility.CreateGameObjectFromPrefab(s_strChatUIPrefabs);
        if (chatUI == null)
        {
            return null;
        }
        return chatUI.GetComponent<ChatModel>();
    }

    private void OnFriendsClick(GameObject obj)
    {
        GameObject friendUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/FriendUI");
        if (friendUI != null)
        {
            FriendModel friendModel = friendUI.GetComponent<FriendModel>();
            if (friendModel != null)
            {
                friendModel.OnInitUI();
                CloseSelf();
            }
        }
    }

    //SearchFriendUI在Start里销毁本界面
    private void OnAddFriendClick(GameObject obj)
    {
        GameObject searchFriend = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/SearchFriendUI");
        if (searchFriend != null)
        {
            SearchFriendUI searchFriendUI = searchFriend.GetComponent<SearchFriendUI>();
            if (searchFriendUI != null)
            {
                // Passes this screen's object to SearchFriendUI; this method does not close the
                // screen itself.
                searchFriendUI.OnInitUI(this.gameObject);
            }
        }
    }

    private void OnCloseClick(GameObject obj)
    {
        // The hall UI is restored only when the current scene is a HallScene; in any other scene
        // the screen just closes.
        HallScene scene = SceneManager.Instance().GetCurScene() as HallScene;
        if (scene != null)
        {
            scene.ShowHallUI(true);
        }
        CloseSelf();
    }

    private void CloseSelf()
    {
        // DestroyImmediate removes the object at once, so no code after CloseSelf should use this
        // component's fields.
        Object.DestroyImmediate(this.gameObject, true);
        Utility.ClearMemory();
    }
}
