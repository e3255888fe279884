/*
 * Drives a friend-search window that shows other players page by page from SearchFriendMgr's
 * cached list, fetches pages from the server and sends add-friend requests for a chosen row. With
 * an empty m_searchStr it browses and always asks again for the first page. With a search string
 * it requests further pages, at an offset equal to the cached length, while fewer than m_maxLength
 * are cached and until a reply adds nothing; after that it cycles the cached pages locally. Each
 * send sets m_isRequestingData and shows m_waiting, and OnReceiveServerData stores the reply,
 * redraws the grid and clears the flag. OnInitUI must run before Start, whose first request uses
 * m_waiting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SearchFriendUI : MonoBehaviour
{
    /// <summary>
    /// Button objects found by fixed child paths in OnInitUI; each stays null, and gets no click
    /// handler, if its path is missing.
    /// </summary>
    private GameObject m_closeBtn;
    private GameObject m_searchBtn;
    private GameObject m_FriendBtn;
    private GameObject m_talkBtn;

    /// <summary>
    /// Scroll panel around the list; its position is reset whenever a first page replaces the list.
    /// </summary>
    private UIDraggablePanelCustom m_DraggablePanelCustom;

    private UIGrid m_UIGrid;
    /// <summary>
    /// Shown only when a first-page reply has no players; hidden at setup.
    /// </summary>
    private UILabel m_PromptText;
    private UIInput m_SearchText;
    private GameObject m_updateBtn;
    /// <summary>
    /// Text of the current search; empty means browse mode, which every branch on string.Empty
    /// tests. Only OnClickSearch sets it, so Start's first request is always a browse request.
    /// </summary>
    private string m_searchStr = string.Empty;
    /// <summary>
    /// Previous UI handed to OnInitUI and destroyed in Start once this window is running.
    /// </summary>
    private GameObject m_lastUI;

    private GameObject m_UserItem;
    /// <summary>
    /// Parent of the item rows; OnAddFriendResponse looks a row up under it by name.
    /// </summary>
    private GameObject m_GridObject;

    /// <summary>
    /// Waiting indicator created in OnInitUI, shown on every request and hidden m_waitTime seconds
    /// after each reply.
    /// </summary>
    private GameObject m_waiting;

    /// <summary>
    /// True from a request until its reply; while set, OnArriveBounds ignores scroll-end events so
    /// scrolling does not send a second request.
    /// </summary>
    private bool m_isRequestingData;
    /// <summary>
    /// Set when a search continuation reply adds no new entries; from then on the update button
    /// cycles cached pages instead of asking the server. Cleared by OnClickSearch.
    /// </summary>
    private bool m_isServerDataEnd;
    /// <summary>
    /// Marks that the next reply is the first page of a new search, so it replaces the cached list
    /// instead of extending it.
    /// </summary>
    private bool m_isClickSearchBtn;
    /// <summary>
    /// Start index, in SearchFriendMgr's list, of the page to show next in search mode; wraps to 0
    /// once it reaches the list length.
    /// </summary>
    private int m_oriIndex;

    /// <summary>
    /// The inspector value is overwritten in Start with
    /// SearchFriendMgr.s_nUserInfoNumberPerPackage.
    /// </summary>
    public byte m_nOneQuestNodeNumber = 12;
    /// <summary>
    /// Search continuation requests are sent only while fewer entries than this are cached.
    /// </summary>
    public int m_maxLength = 50;
    /// <summary>
    /// Seconds m_waiting stays visible after a reply arrives.
    /// </summary>
    public int m_waitTime = 2;

    /// <summary>
    /// Tag of item rows; ShowSearchList and ResetUIListAllUserInfo find the rows to delete by this
    /// tag across the whole scene.
    /// </summary>
    string s_ItemTag = "SearchFriendItemTag";
    string s_strItemPreafab = "UI/Prefabs/SocialChatAndFriends/SearchFriendItem";
    string s_strWaitingPreafab = "UI/Prefabs/SocialChatAndFriends/SearchFriendWait";

    void Start() // MonoBehaviour 虚函数
    {
        // Without a previous UI only an error is logged, and startup continues.
        if (m_lastUI)
        {
            DestroyImmediate(m_lastUI, true);
            Utility.ClearMemory();
        }
        else
        {
            Debug.LogError("不能在start里销毁之前的UI对象!!!!!!!!");
        }

        // Registers this object for the search and add-friend server messages before the first
        // request goes out.
        CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_SEARCH_FRIEND, this);
        CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_ADD_FRIEND, this);

        m_isClickSearchBtn = false;
        m_nOneQuestNodeNumber = SearchFriendMgr.s_nUserInfoNumberPerPackage;
        // m_searchStr is still empty here, so this asks for the first browse page.
        OnOpenUIQuestUserInfoWithServer();

    }

    /// <summary>
    /// Finds controls by fixed child paths under this object, wires their click handlers and
    /// creates the hidden waiting indicator. Each lookup is independent, so a missing path only
    /// leaves that field null.
    /// </summary>
    public void OnInitUI(GameObject lastUI)
    {
        m_lastUI = lastUI;
        Transform trans = transform.FindChild("Camera/BackgroundPanel/BottomAnchor/Button");

        if (trans)
        {
            m_updateBtn = trans.gameObject;
            UIEventListener.Get(m_updateBtn).onClick += OnClickUpdate;
        }

        {
            trans = transform.FindChild("Camera/BackgroundPanel/TopRightAnchor/Close");
            if (trans)
            {
                m_closeBtn = trans.gameObject;
                UIEventListener.Get(m_closeBtn).onClick += OnClickClose;
            }
        }

        {
            trans = transform.FindChild("Camera/BackgroundPanel/TopAnchor/SearchButton");
            if (trans)
            {
                m_searchBtn = trans.gameObject;
                UIEventListener.Get(m_searchBtn).onClick += OnClickSearch;
            }
        }
        {
            trans = transform.FindChild("Camera/BackgroundPanel/BottomRightAnchor/FriendsUnselected");
            if (trans)
            {
                m_FriendBtn = trans.gameObject;
                UIEventListener.Get(m_FriendBtn).onClick += OnClickFriend;
            }
        }
        {
            trans = transform.FindChild("Camera/BackgroundPanel/BottomLeftAnchor/ChatUnselected");
            if (trans)
            {
                m_talkBtn = trans.gameObject;
                UIEventListener.Get(m_talkBtn).onClick += OnClickTalk;
            }
        }
        {
            trans = transform.FindChild("Camera/BackgroundPanel/TopAnchor/SearchInput");
            if (trans)
            {
                m_SearchText = trans.GetComponent<UIInput>();
            }

        }
        {
            trans = transform.FindChild("Camera/BackgroundPanel/CenterAnchor/Label");
            if (trans)
            {
                m_PromptText = trans.GetComponent<UILabel>();
                if (m_PromptText != null)
                {
                    m_PromptText.transform.gameObject.SetActive(false);
                }
            }
        }
        {
            trans = transform.FindChild("Camera/FriendList");
            if (trans)
            {
                m_DraggablePanelCustom = trans.GetComponent<UIDraggablePanelCustom>();
            }
        }

        {
            trans = transform.FindChild("Camera/FriendList/FriendGrid");
            if (trans)
            {
                m_GridObject = trans.gameObject;
                m_UIGrid = trans.GetComponent<UIGrid>();
            }
        }

        trans = transform.FindChild("Camera/BackgroundPanel/BottomLeftAnchor/ChatUnselected");
        // The indicator comes from its own prefab; it is hidden at once and shown by each request
        // method.
        m_waiting = Utility.CreateGameObjectFromPrefab(s_strWaitingPreafab);

        if (m_waiting == null)
        {
            Debug.LogError(string.Format("SearchFriendUI->OnInitUI->m_waiting is null"));
            return;
        }

        m_waiting.SetActive(false);
    }

    //点击更新
    void OnClickUpdate(GameObject obj)
    {
        // Browse mode asks for the first page again; search mode asks for the next page until the
        // server runs out, then cycles cached pages. Example with 30 cached and 12 per page,
        // starting at 0: the clicks show 0–11, 12–23 and 24–29, after which m_oriIndex becomes 36,
        // wraps to 0, and the next click shows 0–11.
        if(m_searchStr == string.Empty)
        {
            QuestUserInfoWithServer();
        }
        else
        {
            if (m_isServerDataEnd == false)
            {
                QuestConditiondataWithServer();
            }
            else
            {
                int allLength = SearchFriendMgr.Instance().GetListLength();
                if(m_oriIndex >= allLength)
                {
                    m_oriIndex = 0;
                }
                ShowSearchList(m_oriIndex);
                m_oriIndex = m_oriIndex + SearchFriendMgr.s_nUserInfoNumberPerPackage;
                if (m_oriIndex >= allLength)
                {
                    m_oriIndex = 0;
                }
            }
        }
    }

    //点击关闭
    void OnClickClose(GameObject obj)
    {
        // Clears the cached results before destroying the window, then shows the hall UI again
        // when the current scene is a HallScene.
        SearchFriendMgr.Instance().ClearListNode();

        Destroy(this.gameObject);
        Utility.ClearMemory();
        HallScene scene = SceneManager.Instance().GetCurScene() as HallScene;
        if (scene != null)
        {
            scene.ShowHallUI(true);
        }
    }

    void OnClickFriend(GameObject obj)
    {
        // Switches to the friend list. This window and its waiting indicator are destroyed only
        // after the new UI's FriendModel is found and initialised.
        GameObject node = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/FriendUI");
        if(node != null)
        {
            FriendModel model = node.GetComponent<FriendModel>();
            if (model != null)
            {
                model.OnInitUI();
                SearchFriendMgr.Instance().ClearListNode();
                Destroy(this.gameObject);
                if(m_waiting != null)
                {
                    Destroy(m_waiting);
                }
                
                Utility.ClearMemory();
            }
        }
    }

    void OnClickTalk(GameObject obj)
    {
        // Same hand-over as OnClickFriend, here to the chat UI through its SocialChatModel.
        GameObject node = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SocialChatAndFriends/SocialChatUI");
        if(null != node)
        {
            SocialChatModel model = node.GetComponent<SocialChatModel>();
            if (model != null)
            {
                model.OnInitUI();
                SearchFriendMgr.Instance().ClearListNode();
                Destroy(this.gameObject);
                if (m_waiting != null)
                {
                    Destroy(m_waiting);
                }
                Utility.ClearMemory();
            }
        }
      
    }

    /// <summary>
    /// Rebuilds the grid with one page of cached players starting at oriIndex, after deleting every
    /// tagged row in the scene. The last index is clamped to the list end: with 12 per page,
    /// oriIndex 12 and 20 entries, rows 12–19 are built. When the list is empty or oriIndex is past
    /// its end, the grid is simply left empty.
    /// </summary>
    void ShowSearchList(int oriIndex)
    {
        GameObject[] searchFriendItem = GameObject.FindGameObjectsWithTag(s_ItemTag);
        if (searchFriendItem != null)
        {
            for (int i = 0; i < searchFriendItem.Length; i++)
            {
                DestroyImmediate(searchFriendItem[i]);
                Utility.ClearMemory();
            }            
        }

        if (SearchFriendMgr.Instance().GetListLength() == 0)
        {
            return;
        }

        List<UserInfoNode> list = SearchFriendMgr.Instance().GetUserInfoList();
        if(list == null)
        {
            return;
        }

        if(list.Count == 0)
        {
            return;
        }

        if(oriIndex > list.Count - 1)
        {
            return;
        }      

        int listLength = oriIndex + SearchFriendMgr.s_nUserInfoNumberPerPackage - 1;
        if (listLength > list.Count - 1)
        {
            listLength = list.Count - 1;
        }

        for (int i = oriIndex; i <= listLength; i++)
        {
            GameObject newItem = Utility.CreateGameObjectFromPrefab(s_strItemPreafab);
            if (newItem != null)
            {
                // The row is named after the player's nIndex so OnAddFriendResponse can find it
                // under the grid.
                newItem.name = list[i].nIndex.ToString();

                Transform childTrans = newItem.transform.FindChild("Name");
                if (childTrans != null)
                {
                    UILabel nameLabel = childTrans.GetComponent<UILabel>();
                    if (nameLabel != null)
                    {
                        nameLabel.text = list[i].sName;
                    }
                }
                
                childTrans = newItem.transform.FindChild("LvNum");
                if (childTrans != null)
                {
                    UILabel lvLabel = childTrans.GetComponent<UILabel>();
                    if (lvLabel != null)
                    {
                        lvLabel.text = list[i].byLevel.ToString();
                    }
                }

                
                childTrans = newItem.transform.FindChild("HeadIcon");
                if (childTrans != null)
                {
                    UISprite headIcon = childTrans.GetComponent<UISprite>();
                    if (headIcon != null)
                    {
                        if (list[i].bySex == 1)
                        {
                            headIcon.spriteName = ("SJ-nantoux");
                        }
                        else
                        {
                            headIcon.spriteName = ("SJ-nvtouxiang");
                        }
                    }
                }

                AddSearchFriend item = newItem.GetComponent<AddSearchFriend>();
                // The row's add event goes to OnQuestAddFriend, which looks the player up by the
                // string it receives.
                item.onAddFriend += OnQuestAddFriend;

                // The row is parented first, then its local position and scale are reset, so it
                // sits in grid space at z -1 with unit scale.
                newItem.transform.parent = m_UIGrid.transform;
                newItem.transform.localPosition = new Vector3(0, 0, -1);
                newItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // The grid lays the new rows out on its next update.
        m_UIGrid.repositionNow = true;

        oriIndex = listLength;
    }

    /// <summary>
    /// Same row building as ShowSearchList, but for every cached entry with no paging.
    /// </summary>
    public void ResetUIListAllUserInfo()
    {
        GameObject[] searchFriendItem = GameObject.FindGameObjectsWithTag(s_ItemTag);
        if (searchFriendItem != null)
        {
            for (int i = 0; i < searchFriendItem.Length; i++)
            {
                DestroyImmediate(searchFriendItem[i]);
                Utility.ClearMemory();
            }
        }

        if (SearchFriendMgr.Instance().GetListLength() == 0)
        {
            return;
        }

        List<UserInfoNode> list = SearchFriendMgr.Instance().GetUserInfoList();
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject newItem = Utility.CreateGameObjectFromPrefab(s_strItemPreafab);
                if (newItem != null)
                {
                    newItem.name = list[i].nIndex.ToString();
                    Transform childTrans = newItem.transform.FindChild("Name");
                    if (childTrans != null)
                    {
                        UILabel nameLabel = childTrans.GetComponent<UILabel>();
                        if (nameLabel != null)
                        {
                            nameLabel.text = list[i].sName;
                        }
                    }
                    
                    childTrans = newItem.transform.FindChild("LvNum");
                    if (childTrans != null)
                    {
                        UILabel lvLabel = childTrans.GetComponent<UILabel>();
                        if (lvLabel != null)
                        {
                            lvLabel.text = list[i].byLevel.ToString();
                        }
                    }

                   
                    childTrans = newItem.transform.FindChild("HeadIcon");
                    if (childTrans != null)
                    {
                        UISprite headIcon = childTrans.GetComponent<UISprite>();
                        if (headIcon != null)
                        {
                            if (list[i].bySex == 1)
                            {
                                headIcon.spriteName = ("SJ-nantoux");
                            }
                            else
                            {
                                headIcon.spriteName = ("SJ-nvtouxiang");
                            }
                        }
                    }

                    AddSearchFriend item = newItem.GetComponent<AddSearchFriend>();
                    item.onAddFriend += OnQuestAddFriend;

                    newItem.transform.parent = m_UIGrid.transform;
                    newItem.transform.localPosition = new Vector3(0, 0, -1);
                    newItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
                
            }
            
            m_UIGrid.repositionNow = true;

        }
    }

    /// <summary>
    /// Starts a new search from the input text at offset 0. m_isClickSearchBtn makes the reply
    /// replace the cached list, and the end flag and page index are reset for fresh paging. An
    /// empty input puts the window back in browse mode, because the reply handler tests m_searchStr
    /// first.
    /// </summary>
    void OnClickSearch(GameObject obj)
    {
        m_searchStr = m_SearchText.value;
        // Request fields in order: own account id, search text, offset, page size.
        SocketMessage.SendBegin("login", 20142u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendString(m_searchStr);
        SocketMessage.SendInt(0); // Offset
        SocketMessage.SendByte(SearchFriendMgr.s_nUserInfoNumberPerPackage);
        SocketMessage.SendEnd();

        m_isClickSearchBtn = true;
        m_isServerDataEnd = false;
        m_isRequestingData = true;
        m_oriIndex = 0;
        m_waiting.SetActive(true);
    }

    /// <summary>
    /// Start's first request, with the same message and fields as QuestUserInfoWithServer.
    /// </summary>
    void OnOpenUIQuestUserInfoWithServer()
    {
        SocketMessage.SendBegin("login", 20142u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendString(m_searchStr);
        SocketMessage.SendInt(0); // Offset
        SocketMessage.SendByte(SearchFriendMgr.s_nUserInfoNumberPerPackage);
        SocketMessage.SendEnd();

        m_oriIndex = 0;
        m_isRequestingData = true;
        m_waiting.SetActive(true);
    }

    /// <summary>
    /// Requests the first page again for the current search text; browse mode uses this.
    /// </summary>
    void QuestUserInfoWithServer()
    {
        SocketMessage.SendBegin("login", 20142u);
        SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
        SocketMessage.SendString(m_searchStr);
        SocketMessage.SendInt(0); // Offset
        SocketMessage.SendByte(SearchFriendMgr.s_nUserInfoNumberPerPackage);
        SocketMessage.SendEnd();

        m_isRequestingData = true;
        m_oriIndex = 0;
        m_waiting.SetActive(true);
    }

    void QuestConditiondataWithServer()
    {
        // Nothing is sent once m_maxLength or more entries are cached.
        if (SearchFriendMgr.Instance().GetListLength() < m_maxLength)
        {
            SocketMessage.SendBegin("login", 20142u);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendString(m_searchStr);
            // The offset is the number already cached, so the server continues after them.
            SocketMessage.SendInt(SearchFriendMgr.Instance().GetListLength()); // Offset
            SocketMessage.SendByte(SearchFriendMgr.s_nUserInfoNumberPerPackage);
            SocketMessage.SendEnd();
            m_isRequestingData = true;
            // Moves the page index to the first entry the reply should add, clamped to the current
            // length. Example with 12 per page, 12 cached and index 0: offset 12 is sent and
            // m_oriIndex becomes 12, so the reply's rows 12–23 are shown.
            m_oriIndex = Mathf.Clamp(m_oriIndex + SearchFriendMgr.s_nUserInfoNumberPerPackage, 0, SearchFriendMgr.Instance().GetListLength());
            m_waiting.SetActive(true);
        }
        else
        {
        }
    }

    /// <summary>
    /// Handles a page of players in one of three ways. A browse reply, or the first reply of a new
    /// search, replaces the cache and is shown from 0, and an empty one shows the prompt label. A
    /// later search reply is appended and shown at m_oriIndex. In every case the requesting flag is
    /// cleared and m_waiting is hidden later.
    /// </summary>
    public void OnReceiveServerData(List<UserInfoNode> list)
    {
        int listNumber = list.Count<UserInfoNode>();
        if (m_searchStr == string.Empty)
        {
            SearchFriendMgr.Instance().ClearListNode();
            if (listNumber != 0)
            {
                SearchFriendMgr.Instance().AddInfosToList(list);
                SearchFriendMgr.Instance().SetOriIndex(0);
                if (m_PromptText != null)
                {
                    m_PromptText.transform.gameObject.SetActive(false);
                }
            }
            else
            {
                if (m_PromptText != null)
                {
                    m_PromptText.transform.gameObject.SetActive(true);
                    m_PromptText.text = StringManager.Instance().Get(241);
                }
            }

            ShowSearchList(0);

            m_UIGrid.repositionNow = true;
            // The scroll panel returns to its start position for the fresh list.
            m_DraggablePanelCustom.ResetPosition();
        }
        else if (m_isClickSearchBtn == true)
        {
            SearchFriendMgr.Instance().ClearListNode(); 
            m_isClickSearchBtn = false;
            if (listNumber != 0)
            {
                SearchFriendMgr.Instance().AddInfosToList(list);
                SearchFriendMgr.Instance().SetOriIndex(0);
                if (m_PromptText != null)
                {
                    m_PromptText.transform.gameObject.SetActive(false);
                }
            }
            else
            {
                if (m_PromptText != null)
                {
                    m_PromptText.transform.gameObject.SetActive(true);
                    
                        m_PromptText.text = "该玩家不存在或者不在线";
                }
            }

            ShowSearchList(0);

            m_UIGrid.repositionNow = true;
            m_DraggablePanelCustom.ResetPosition();
        }
        else
        {
            if (listNumber != 0)
            {
                int beforeCount = SearchFriendMgr.Instance().GetListLength();
                SearchFriendMgr.Instance().AddInfosToList(list);
                SearchFriendMgr.Instance().SetOriIndex(0);
                int afterCount = SearchFriendMgr.Instance().GetListLength();
                // An unchanged cached length means the server had nothing new. Paging is marked
                // finished, the current page is shown, and the index then advances or wraps as in
                // OnClickUpdate's local cycling.
                if (beforeCount == afterCount)
                {
                    m_isServerDataEnd = true;
                    ShowSearchList(m_oriIndex);
                    int allLength = SearchFriendMgr.Instance().GetListLength();
                    m_oriIndex = m_oriIndex + SearchFriendMgr.s_nUserInfoNumberPerPackage;
                    if (m_oriIndex >= allLength)
                    {
                        m_oriIndex = 0;
                    }
                }
                else
                {
                    // New entries arrived; QuestConditiondataWithServer already moved m_oriIndex
                    // onto them.
                    ShowSearchList(m_oriIndex);
                }
            }
            else
            {
                // An empty continuation reply also ends server paging. The index is wrapped first
                // because it may point past the cached entries: with 24 cached and m_oriIndex 24,
                // it wraps to 0, rows 0–11 are shown, and the next index is 12.
                m_isServerDataEnd = true;
                if (m_oriIndex >= SearchFriendMgr.Instance().GetListLength())
                {
                    m_oriIndex = 0;
                }
                ShowSearchList(m_oriIndex);
                int allLength = SearchFriendMgr.Instance().GetListLength();
                m_oriIndex = m_oriIndex + SearchFriendMgr.s_nUserInfoNumberPerPackage;
                if (m_oriIndex >= allLength)
                {
                    m_oriIndex = 0;
                }
            }
        }        
        m_isRequestingData = false;

        // The indicator stays visible m_waitTime seconds after the reply.
        StartCoroutine(WaitAndPrint(m_waitTime));        
    }

    /// <summary>
    /// Hides m_waiting after waitTime seconds of scaled game time.
    /// </summary>
    IEnumerator WaitAndPrint(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        m_waiting.SetActive(false);
    }

    /// <summary>
    /// Reacts to the list reaching a scroll bound. A negative y loads more through OnAtDown, a
    /// positive y does nothing, and any call while a request is outstanding is ignored.
    /// </summary>
    public void OnArriveBounds(float y)
    {
        if (m_isRequestingData)
        {
            return;
        }

        if (y > 0.0f)
        {
        }
        else if (y < 0.0f)
        {
            OnAtDown();
        }

    }

    public void OnAtDown()
    {
        {
            // Same choice as OnClickUpdate, except that once server paging has ended it does
            // nothing instead of cycling cached pages.
            if(m_searchStr == string.Empty)
            {
                QuestUserInfoWithServer();
            }
            else
            {
                if(m_isServerDataEnd == false)
                {
                    QuestConditiondataWithServer();
                }
                else
                {

                }
            }
        }
    }

    /// <summary>
    /// Sends an add-friend request for a row's player, unless that name is already in the local
    /// friend data or is missing from the cached list.
    /// </summary>
    public void OnQuestAddFriend(string name)
    {
        // 判断本端是否已经加该玩家好友
        Friend value = CharacterManager.Instance().GetMaster().GetFriendData(name);
        if(null != value)
        {
            return;
        }

        UserInfoNode node = SearchFriendMgr.Instance().GetInfoNode(name);
        if (node != null) 
        {
            // Fields: own account id, then the player's name, account id and sex from the cached
            // node.
            SocketMessage.SendBegin("login", 20045u);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendString(node.sName);
            SocketMessage.SendUint(node.nAccountID);
            SocketMessage.SendByte(node.bySex);
            SocketMessage.SendEnd();
        }
    }

    /// <summary>
    /// On success, marks the cached node as added and, if its row is currently built, sets the
    /// row's text. Rows are found by the nIndex name set in ShowSearchList, so a player who is not
    /// on the shown page only gets the flag. A failure changes nothing.
    /// </summary>
    public void OnAddFriendResponse(bool isSucc, string name)
    {
        if(isSucc)
        {            
            UserInfoNode node = SearchFriendMgr.Instance().GetInfoNode(name);
            if (node != null)
            {
                node.bIsAdd = true;
                Transform trans = m_GridObject.transform.FindChild(node.nIndex.ToString());

                if(trans != null)
                {
                    trans.GetComponent<AddSearchFriend>().ShowAddText("已添加为好友");
                }
            }
        }
        else
        {
            
        }
    }
}
