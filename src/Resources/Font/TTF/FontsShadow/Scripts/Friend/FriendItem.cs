/*
 * Drives one row of the friend list. The list calls SetData with the list UI and the friend
 * record; it fills head, name, level, sign and intimacy title, and hooks clicks on the delete
 * button, the mQinMi button and the head. A left or right swipe on the row toggles which of the
 * delete and mQinMi buttons shows, and a click on the row opens a private chat with an online
 * friend and removes the list UI. The delete button opens a DeleteFriend dialog, mQinMi opens
 * FriendQinMiUI, and the head asks for info on the friend and the Master.
 */
using UnityEngine;

public class FriendItem : MonoBehaviour 
{
    public GameObject mBackGround = null;
    public GameObject mDelete = null;
    public UISprite mHead = null;
    public UISprite mHeadBack = null;

    public UILabel mName = null;
    public UILabel mLevel = null;
    public UILabel mSignText = null;
    public UISprite mSignBackGround = null;

    public GameObject mQinMi = null;
    public UILabel mQinMiText = null;

    private Friend mfriendData = null;
    private GameObject mFriendUI = null;
    /// <summary>
    /// Prefab paths loaded on demand by the three click handlers.
    /// </summary>
    private string s_strChatUIPrefabs = "UI/Prefabs/SocialChatAndFriends/ChatUI";
    private string s_strDeleteUIPrefabs = "UI/Prefabs/SocialChatAndFriends/DeleteFriendUI";
    private string s_strQinMiUIPrefabs = "UI/Prefabs/SocialChatAndFriends/FriendValueInfo";
    /// <summary>
    /// Handlers are added with +=, so each row should get SetData once; a null list UI or friend
    /// record logs and leaves the row unfilled and without click handlers.
    /// </summary>
    public void SetData(GameObject objFriendUI,Friend data,GameObject grid)
    {        
        mFriendUI = objFriendUI;
        mfriendData = data;

        if (null == mFriendUI || null == mfriendData)
        {
            Debug.LogError("SetData is fail,element is null");
            return;
        }

        // nSex 1 picks the first head sprite; every other value, including 0, picks the second.
        if (mfriendData.nSex == 1)
        {
            mHead.spriteName = "SJ-nantoux";            
        }
        else
        {            
            mHead.spriteName = "SJ-nvtouxiang";
        }
        mName.text = data.strName;
        // mHeadBack is hidden first and shown again only in the offline branch.
        mHeadBack.gameObject.SetActive(false);
        if(data.bIsOnline == 1)
        {
            mLevel.text = data.nLevel.ToString();
            mSignText.text = data.strSign;
            // printedSize is read after the text is set; the bubble adds 72 wide and 48 high, so a
            // 200 by 30 sign gives a 272 by 78 background.
            Vector2 size = mSignText.printedSize;
            mSignBackGround.width = (int)size.x + 72;
            mSignBackGround.height = (int)size.y + 48;
        }
        else
        {
            mLevel.gameObject.SetActive(false);
            mSignBackGround.gameObject.SetActive(false);
            mSignText.gameObject.SetActive(false);
            mHeadBack.gameObject.SetActive(true);
        }
        BoxCollider bc = transform.GetComponent<BoxCollider>();
        BoxCollider bcDelete = mDelete.GetComponent<BoxCollider>();
        BoxCollider bcQinMi = mQinMi.GetComponent<BoxCollider>();
        if (null != bcDelete && null != bc)
        {
            // Both button colliders are centred on x and y and placed 1.5 lower on z than the
            // row's collider centre.
            bcDelete.center = new Vector3(0f,0f,bc.center.z -1.5f);
        }

        // The delete button starts hidden; OnSwipe is the only place here that shows it.
        mDelete.SetActive(false);

        if (null != bcQinMi && null != bc)
        {
            bcQinMi.center = new Vector3(0f, 0f, bc.center.z -1.5f);            
        }

        //获取亲密度称谓
        string strQinMi = string.Empty;
        string strColour = string.Empty;
        uint nMaxQinMiValue = 0;
        
        
        FriendMgr.Instance().GetFriendIntimateNameColourMaxValue(data.nQinMiDu,ref strQinMi,ref strColour,ref nMaxQinMiValue);
        // NGUI renders the square-bracket prefix as a colour, so the title appears in the colour
        // FriendMgr returned for this intimacy value.
        mQinMiText.text = string.Format("[{0}]{1}", strColour, strQinMi);
        

        UIEventListener.Get(mDelete).onClick += OpenDeleteUI;
        UIEventListener.Get(mQinMi).onClick += OnQinMiDu;
        UIEventListener.Get(mHead.gameObject).onClick += OnLookInfo;
    }

    void OpenDeleteUI(GameObject obj)
    {
        GameObject objDeleteUI = Utility.CreateGameObjectFromPrefab(s_strDeleteUIPrefabs);
        if (null != objDeleteUI)
        {
            DeleteFriend  deleteFriend = objDeleteUI.GetComponent<DeleteFriend>();
            if (null != deleteFriend)
            {
                FriendModel model = mFriendUI.GetComponent<FriendModel>();
                deleteFriend.OnInitData(this.transform.gameObject,mfriendData.strName,model);
            }
        }
    }

    void OnLookInfo(GameObject obj)
    {
        if (null != mfriendData )
        {
            FriendModel model = mFriendUI.GetComponent<FriendModel>();
            if (null != model)
            {
                model.LookWaitUI();
            }
            // Two info requests go out, first for the friend, then for the Master's own name,
            // after the FriendModel is told to show its waiting view.
            PlayerInfoModel.SendAskPersonInfo(mfriendData.strName);
            PlayerInfoModel.SendAskPersonInfo(CharacterManager.Instance().GetMaster().GetName());
        }        
    }

    void OnQinMiDu(GameObject obj)
    {
        if (null == mfriendData)
        {
            return;
        }
        GameObject objQinMiFriendUI = Utility.CreateGameObjectFromPrefab(s_strQinMiUIPrefabs);
        if (null != objQinMiFriendUI)
        {
            FriendQinMiUI qinmiUi = objQinMiFriendUI.GetComponent<FriendQinMiUI>();
            if (null != qinmiUi)
            {
                qinmiUi.InitData(mfriendData.nQinMiDu);
            }
        }

    }

    /// <summary>
    /// Called by FingerGestures with the swipe; it acts only when the selected object is this row
    /// or a direct child of it, compared by name, and when the direction mask holds Left or Right.
    /// </summary>
    void OnSwipe(SwipeGesture gesture)
    {
        if(null == gesture.Selection)
        {
            return;
        }
        if(gesture.Selection.name == this.gameObject.name
            || (gesture.Selection.transform.parent != null && gesture.Selection.transform.parent.name == this.gameObject.name))
        {
            FingerGestures.SwipeDirection direction = gesture.Direction;
            bool swipeLeftOrRight = (direction & (
                            FingerGestures.SwipeDirection.Left |
                            FingerGestures.SwipeDirection.Right)) != 0;

            if(swipeLeftOrRight)
            {
                if (mDelete.activeSelf)
                {
                    mDelete.SetActive(false);
                    mQinMi.SetActive(true);
                }
                else
                {
                    mDelete.SetActive(true);
                    mQinMi.SetActive(false);
                }
            }

        }
    }

    /// <summary>
    /// A click on the row itself takes the chat path.
    /// </summary>
    void OnClick()
    {
        OpenChatUI(null);
    }
    
    void OpenChatUI(GameObject obj)
    {
        Debug.Log("-----1-----");
        // Offline friends get no chat; once the chat UI loads, its model is set to a private
        // channel with this friend and the whole friend list UI is destroyed at once.
        if (null != mfriendData && mfriendData.bIsOnline == 1)
        {            
            GameObject ChatUI = Utility.CreateGameObjectFromPrefab(s_strChatUIPrefabs);
            if (null != ChatUI)
            {
                ChatModel model = ChatUI.GetComponent<ChatModel>();
                if (null != model)
                {
                    model.SetPrivateChatChannelFromFriendItem(ChatUIType.CHATUI_FRIEND, mfriendData, ChatChannel.CHAT_CHANNEL_PRIVATE);
                }
                if (null != mFriendUI)
                {
                    GameObject.DestroyImmediate(mFriendUI, true);
                    Utility.ClearMemory();
                }                
            }
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
}
