/*
 * Runs the pre-game room screen: four player heads with pop-up menus, a chat log, emotes, the
 * ready toggle and its warning countdown, friend-invitation countdowns on empty seats, the
 * equipped-skill icon and the item/speed mode switch. Awake and Start subscribe to manager events
 * and register for server protocols, and UIIntialize must then be called with the room socket; it
 * checks the serialized references, wires the click handlers and seats every character. Server
 * callbacks such as PlayerEnterRoom, PlayerQuitRoom, PlayerReadyGame and OnServerModelChange then
 * update heads, ready markers and chat. Requests go out through SocketMessage on the "login"
 * connection, and the ready look is changed only by those callbacks, not by the button itself.
 * Seats are addressed by head index 0 to 3 (mPlay1 to mPlay4); invitation countdowns use only
 * indexes 1 to 3 and are tracked in three dictionaries that the countdown coroutines and
 * DeleteOneWaitCD must keep in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoomUIModel : MonoBehaviour {
    #region 属性
    
    /// <summary>
    /// Codes run 1 to 9 in declaration order. OnBtnEmotion sends the value as a byte,
    /// OnSCNoticeExpression casts a received byte back, and ShowExpression passes it on as an int,
    /// so reordering or inserting members changes what other clients see.
    /// </summary>
    public enum EXPRESSION
    {        
        EXP_TIAOXIN = 1,      //调戏
        EXP_LAUGHTER,       //大笑
        EXP_KISS,       //秒杀
        EXP_LOVE,      //爱慕
        EXP_TIAODOU,      //挑逗
        EXP_BUFUQI,    //不服气
        EXP_GUZHANG,     //胡言乱语
        EXP_WORSHIP,      //小人得志
        EXP_GOODBYE,       //大人不计小人过       
    }

    /// <summary>
    /// Cleared by StartShowCountDown and set again by StopShowCountDown. While it is false, the
    /// ready button only flashes a notice, and ChangeModelCoodTime leaves the mode button disabled
    /// when its cooldown ends.
    /// </summary>
    private bool mCanCancelGame = true;		//能否取消

    /// <summary>
    /// Keys are head indexes, and a value of 0 marks an empty seat. UIIntialize seeds keys 1 to 4
    /// with 0, AddOnePlayer writes whatever head index the character reports, and DelOnePlayer
    /// zeroes an entry rather than removing it.
    /// </summary>
    private Dictionary<int, uint> mPlayerDictionary = new Dictionary<int, uint>();		//玩家列表<索引，账号ID>

    #region UI变量
    public UITextList textList;		//消息列表框

    public GameObject mSendMessage;		//发送消息按钮

    public GameObject mEmot;		//聊天按钮

    public UIInput mInput;		//消息输入框

    public GameObject mQuitRoom;		//退出房间按钮

    public GameObject mItemDesc;		//道具说明按钮

    public GameObject mCountDown;		//倒计时UI

    public GameObject mPlay1;		//玩家头像1

    public GameObject mSubMenu1;		//玩家菜单1

    public GameObject mBtnAdd1;		//加好友按钮1

    public GameObject mBtnInfo1;		//查看信息按钮1


    public GameObject mPlay2;		//玩家头像2

    public GameObject mSubMenu2;		//玩家菜单2

    public GameObject mBtnAdd2;		//加好友按钮2

    public GameObject mBtnInfo2;		//查看信息按钮2

    public GameObject mBtnKick2;		//踢人按钮2

    public GameObject mPlay3;		//玩家头像3

    public GameObject mSubMenu3;		//玩家菜单3

    public GameObject mBtnAdd3;		//加好友按钮3

    public GameObject mBtnInfo3;		//查看信息按钮3

    public GameObject mBtnKick3;		//踢人按钮3

    public GameObject mPlay4;		//玩家头像4

    public GameObject mSubMenu4;		//玩家菜单4

    public GameObject mBtnAdd4;		//加好友按钮4

    public GameObject mBtnInfo4;		//查看信息按钮4

    public GameObject mBtnKick4;		//踢人按钮4

    public GameObject mReadyOK;		//准备UI

    public GameObject mReadyNO;		//未准备UI

    public TweenScale mReadyNOTag;		//未准备动画

    public GameObject mBtnReady;		//准备按钮

    public UISprite mBtnReadyBack;		//准备按钮背景框

    public RoomCountDown mRoomCountDown;		//倒计时

    public UILabel mReadyNotice;		//开始的提示

    public GameObject mEmotList;		//聊天的表情列表

    public GameObject mEmotBackGround;		//背景

    public GameObject mButtonEmot1;		//表情1

    public GameObject mButtonEmot2;		//表情2

    public GameObject mButtonEmot3;		//表情3

    public GameObject mButtonEmot4;		//表情4

    public GameObject mButtonEmot5;		//表情5

    public GameObject mButtonEmot6;		//表情6

    public GameObject mButtonEmot7;		//表情7

    public GameObject mButtonEmot8;		//表情8

    public GameObject mButtonEmot9;		//表情9

    public GameObject m_GuideTip; //过度UI界面，屏蔽用户点击

    public GameObject m_ChangeSkillObj;//技能界面显示界面
    public UIButton m_ChangeSkillBtn;//技能界面按钮
    public GameObject m_skillCombo;//连击技能
    public GameObject m_skillAddSpeed;//加速技能
    public GameObject m_skillGold;//帅金币技能

    public GameObject m_changeModelObj;//竞赛模式,道具模式显示界面
    public UIButton m_changeModelBtn;//竞赛模式按钮
    public GameObject m_speedModel;//竞赛模式
    public GameObject m_toolModel;//道具模式
    /// <summary>
    /// True only while ChangeModelCoodTime waits its two seconds; StopShowCountDown checks it so it
    /// does not re-enable the mode button in the middle of the cooldown.
    /// </summary>
    private bool m_isChangeModelCood;//模式按钮提示框，最多2s显示一次

    //道具说明UI
    public GameObject mItemDescUI;
    //竞速赛说明UI
    public GameObject mSpeedDescUI;
    public GameObject mBtnClose;
    //速度赛说明用
    public GameObject mSpeedDescBtnClose;


    public GameObject mUIGrid;
    public GameObject GemDescItemPrefab;

    //任务
    public GameObject mQuest;
    /// <summary>
    /// Tween on the quest icon's Background_0 child, found by InitQuestObj; SetRandTask enables it
    /// only when the random task is complete.
    /// </summary>
    TweenScale mTaskAni = null;
    #endregion

    public GameObject mReadyTagNotice;

    #endregion

    #region 模型数据

    RoomSocket mRoomSocket;		//房间网络处理句柄

    private uint nMasterAccountID = 0;		//房主账号ID

    private uint nRoomID = 0;		//房间ID

    private string strMasterName = string.Empty;		//房主名字

    /// <summary>
    /// Account of the head clicked last, or 0 when that seat is empty. The add-friend, info and
    /// kick handlers act on it and return early on 0, and PlayerQuitRoom resets it when that player
    /// leaves.
    /// </summary>
    private uint nCurPlayerAccountID = 0;		//当前玩家账号ID

    private int nCurHeadIndex = 0;

    /// <summary>
    /// Set by an OnBtnPlay handler so that the next HideAllSubMenu call, made through the generic
    /// click handler, only clears the flag instead of closing every menu.
    /// </summary>
    private bool bSelectHead = false;

    Master TMaster = null;		//玩家对象

    private MasterRoomController mMasterRoomCon = null;

    //任务数据
    TaskMgr m_TaskMgr; //loading下一界面任务数据

    RoomForFriendMgr mRoomForFriendMgr;
    #endregion
    //准备游戏时间
    private int nReadyTime = 0;
    /// <summary>
    /// Polled by DelayShowReadyTime once per second; ShowWarningReadyGame(false) clears it, which
    /// ends that coroutine on its next tick.
    /// </summary>
    private bool bShowReadyTime = false;
    private UILabel mReadyTImeText;
    private TweenScale mReadyTweenScale;

    //等待邀请玩家列表
    //wait for
    private Dictionary<string, int> mWaitInvitedFriendCD = new Dictionary<string, int>();

    //被邀请的人对应的头上的位置索引
    private Dictionary<string, int> mBeInvitedFriendToObjIndex = new Dictionary<string, int>();

    //头上是否被占用
    private Dictionary<int, byte> mHeadCDIsUseList = new Dictionary<int, byte>();

    private int nIndexWaitCD = 2;

    /// <summary>
    /// Head index of the last character passed to PlayerEnterRoom; DeleteOneWaitCD treats it as the
    /// seat an accepted invitee has just taken.
    /// </summary>
    private int nCurEnjoyHeadIndex = 1;

    private GameObject mLookFriend2;
    private GameObject mLookFriend3;
    private GameObject mLookFriend4;

    /// <summary>
    /// True unless the room type is 1 (set in OnInitUIobj); only then does ShowWarningReadyGame run
    /// the numeric ready countdown.
    /// </summary>
    private bool bCanShowDelayTime = false;

    /// <summary>
    /// One coroutine handle per invitation slot (1, 2 and 3 map to mPlay2, mPlay3 and mPlay4), kept
    /// so that a restart or StopOneWaitCD can stop the countdown already running on that seat
    /// before another starts.
    /// </summary>
    private IEnumerator mHeadCD2 = null;
    private IEnumerator mHeadCD3 = null;
    private IEnumerator mHeadCD4 = null;
    /// <summary>
    /// Handle of the running DelayShowReadyTime, so a new warning restarts it rather than running
    /// two label updaters at once.
    /// </summary>
    private IEnumerator mReadyTimeCD = null;
    #region 好友邀请
    /// <summary>
    /// This handler and the next are RoomForFriendMgr event handlers, subscribed in Awake and
    /// removed in OnDestroy.
    /// </summary>
    private void UpdateCDStartEvent(string strName , int nCDTime)
    {
        AddOneWaitCD(strName , nCDTime);
    }

    private void UpdateCDEndEvent(string strName , bool bInvitedSuccess)
    {
        DeleteOneWaitCD(strName , bInvitedSuccess);
    }

    /// <summary>
    /// Routes the manager's result event to the matching chat and friend-list message.
    /// </summary>
    private void UpdateInvitedSuccessOrFailMessgae(string strName , bool bSuccess)
    {
        if (bSuccess)
        {
            AddOneInvitedSuccessMessage(strName);
        }
        else
        {
            AddOneInvitedFailMessage(strName);
        }
    }

    /// <summary>
    /// The name must be stored and given a slot first, because the slot is read back from
    /// mBeInvitedFriendToObjIndex right after. The three invitation maps work together:
    /// mWaitInvitedFriendCD holds the seconds left per name, mBeInvitedFriendToObjIndex holds the
    /// slot per name, and mHeadCDIsUseList holds the state per slot, where 0 is a seated player, 1
    /// a running countdown and 2 a free seat.
    /// </summary>
    private void AddOneWaitCD(string strName , int nCDTime)
    {
        AddOneWaitCDToBeInvitedAndWaitInvited(strName , nCDTime);

        int nHeadIndex = mBeInvitedFriendToObjIndex[strName];
        StartOneWaitCDShow(strName , nCDTime , nHeadIndex);
    }

    /// <summary>
    /// On failure, the name's countdown is stopped, its slot is freed (state 2) and the name leaves
    /// both maps. On success, the invitee is taken to have sat down at nCurEnjoyHeadIndex, so a
    /// countdown shown on that seat has to move somewhere else.
    /// </summary>
    private void DeleteOneWaitCD(string strName , bool bSuccessInvited)
    {
        int nHeadIndex = 0;
        if (bSuccessInvited)
        {
            if (mBeInvitedFriendToObjIndex.ContainsKey(strName))
            {
                nHeadIndex = mBeInvitedFriendToObjIndex[strName];
                // The invitee sat on a different seat from its own countdown. Both seats'
                // countdowns stop, the taken seat becomes 0, and the invitation that was displayed
                // there, if any, moves to the invitee's old slot. Example: A counts down on slot 2
                // and B on slot 1, then A sits at slot 1; B restarts on slot 2 with its remaining
                // seconds, and slot 1 is marked 0.
                if (nHeadIndex != nCurEnjoyHeadIndex)
                {
                    StopOneWaitCD(nHeadIndex);
                    StopOneWaitCD(nCurEnjoyHeadIndex);
                    string strOldName = string.Empty;
                    foreach (KeyValuePair<string , int> pair in mBeInvitedFriendToObjIndex)
                    {
                        if (pair.Value == nCurEnjoyHeadIndex)
                        {
                            strOldName = pair.Key;
                            break;
                        }
                    }
                    SetHeadCDIsUsing(nCurEnjoyHeadIndex , 0);
                    // The freed slot becomes 1 if a displaced invitation will run on it, otherwise
                    // 2 (free).
                    SetHeadCDIsUsing(nHeadIndex , (byte)(mBeInvitedFriendToObjIndex.ContainsKey(strOldName) ? 1 : 2));
                    if (mBeInvitedFriendToObjIndex.ContainsKey(strOldName))
                    {
                        mBeInvitedFriendToObjIndex[strOldName] = nHeadIndex;
                        StartOneWaitCDShow(strOldName , mWaitInvitedFriendCD[strOldName] , nHeadIndex);
                    }
                }
                else
                {
                    // The invitee sat on its own countdown slot, so only that countdown stops, and
                    // the slot is marked as seated.
                    StopOneWaitCD(nHeadIndex);
                    SetHeadCDIsUsing(nHeadIndex , 0);
                }
                DeleteOneWaitCDFromBeInvitedAndWaitInvited(strName);
            }
            else
            {
                // Name not tracked: the seat the new player took is still stopped and marked
                // seated. An invitation shown on that seat is moved to the lowest free slot with
                // its remaining time, or dropped from the maps when no slot is free.
                StopOneWaitCD(nCurEnjoyHeadIndex);
                SetHeadCDIsUsing(nCurEnjoyHeadIndex , 0);
                foreach (KeyValuePair<string , int> pair in mBeInvitedFriendToObjIndex)
                {
                    if (pair.Value == nCurEnjoyHeadIndex)
                    {
                        byte bNewIndex = GetMinCanUseHeadCD();
                        if (bNewIndex > 0)
                        {
                            SetHeadCDIsUsing(bNewIndex , 1);
                            if (mWaitInvitedFriendCD.ContainsKey(pair.Key))
                            {
                                StartOneWaitCDShow(pair.Key , mWaitInvitedFriendCD[pair.Key] , bNewIndex);
                            }
                        }
                        else
                        {
                            DeleteOneWaitCDFromBeInvitedAndWaitInvited(pair.Key);
                        }
                        // Only the first invitation on that seat is handled. Leaving the loop at
                        // once also avoids advancing the enumerator after the dictionary was
                        // changed by the removal above.
                        break;
                    }
                }
            }
        }
        else
        {
            // Refused or cancelled invitation: stop its countdown, return the slot to free (2) and
            // forget the name.
            if (mBeInvitedFriendToObjIndex.ContainsKey(strName))
            {
                nHeadIndex = mBeInvitedFriendToObjIndex[strName];
                StopOneWaitCD(nHeadIndex);
                SetHeadCDIsUsing(nHeadIndex , 2);
                Debug.Log(string.Format("DeleteOneWaitCD mBeInvitedFriendToObjIndex move[{0}] " , strName));
                DeleteOneWaitCDFromBeInvitedAndWaitInvited(strName);
            }
            else
            {
                Debug.Log(string.Format("*****Name[{0}] is not in CDList" , strName));
            }
        }
    }

    /// <summary>
    /// Upserts the remaining time, then takes the lowest free slot from GetMinCanUseHeadCD and
    /// marks it 1. When none of slots 1 to 3 is free, the name gets 0, which StartOneWaitCDShow
    /// ignores, so no countdown is drawn. GetMinCanUseHeadCD indexes mHeadCDIsUseList directly, so
    /// UIIntialize must have seeded it first.
    /// </summary>
    private void AddOneWaitCDToBeInvitedAndWaitInvited(string strName , int nCDTime)
    {
        if (mWaitInvitedFriendCD.ContainsKey(strName))
        {
            mWaitInvitedFriendCD[strName] = nCDTime;
        }
        else
        {
            mWaitInvitedFriendCD.Add(strName , nCDTime);
        }
        byte nHeadIndex = GetMinCanUseHeadCD();
        if (!mBeInvitedFriendToObjIndex.ContainsKey(strName))
        {
            mBeInvitedFriendToObjIndex.Add(strName , nHeadIndex);
        }
        else
        {
            mBeInvitedFriendToObjIndex[strName] = nHeadIndex;
        }
        SetHeadCDIsUsing(nHeadIndex , 1);
    }

    /// <summary>
    /// Removing a name here is also how a running DelayShowHead coroutine learns to stop: on its
    /// next tick it finds the name gone, restores the Invite view and exits without posting a
    /// message.
    /// </summary>
    private void DeleteOneWaitCDFromBeInvitedAndWaitInvited(string strName)
    {
        mWaitInvitedFriendCD.Remove(strName);
        mBeInvitedFriendToObjIndex.Remove(strName);
    }

    /// <summary>
    /// Slot 1 drives mPlay2, 2 drives mPlay3 and 3 drives mPlay4; any other value starts nothing. A
    /// coroutine already running on the slot is stopped first, so one seat never shows two timers.
    /// </summary>
    private void StartOneWaitCDShow(string strName, int nCDTime, int nHeadIndex)
    {
        switch (nHeadIndex)
        {
            case 1:
                if (mHeadCD2 != null) StopCoroutine(mHeadCD2);
                mHeadCD2 = DelayShowHead2(strName, nCDTime);
                StartCoroutine(mHeadCD2);
                break;
            case 2:
                if (mHeadCD3 != null) StopCoroutine(mHeadCD3);
                mHeadCD3 = DelayShowHead3(strName, nCDTime);
                StartCoroutine(mHeadCD3);
                break;
            case 3:
                if (mHeadCD4 != null) StopCoroutine(mHeadCD4);
                mHeadCD4 = DelayShowHead4(strName, nCDTime);
                StartCoroutine(mHeadCD4);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Stops the slot's countdown and puts the head back in its idle look: name and timer hidden,
    /// Invite shown, Matching hidden. Slot 0 and values outside 1 to 3 do nothing.
    /// </summary>
    private void StopOneWaitCD(int nHeadIndex)
    {
        switch (nHeadIndex)
        {
            case 1:
                if (mHeadCD2 != null) StopCoroutine(mHeadCD2);
                UILabel UIName_2 = mPlay2.transform.FindChild("BackgroundWithNoIcon/InviedName").GetComponent<UILabel>();
                UILabel UITime_2 = mPlay2.transform.FindChild("BackgroundWithNoIcon/Countdown").GetComponent<UILabel>();
                GameObject ObjInvited_2 = mPlay2.transform.FindChild("BackgroundWithNoIcon/Invite").gameObject;
                GameObject ObjMatching_2 = mPlay2.transform.FindChild("BackgroundWithNoIcon/Matching").gameObject;
                if (UIName_2 != null || UITime_2 != null
                    || null != ObjInvited_2 || null != ObjMatching_2)
                {
                    UIName_2.gameObject.SetActive(false);
                    UITime_2.gameObject.SetActive(false);
                    ObjInvited_2.SetActive(true);
                    ObjMatching_2.SetActive(false);
                }
                break;
            case 2:
                if (mHeadCD3 != null) StopCoroutine(mHeadCD3);
                UILabel UIName_3 = mPlay3.transform.FindChild("BackgroundWithNoIcon/InviedName").GetComponent<UILabel>();
                UILabel UITime_3 = mPlay3.transform.FindChild("BackgroundWithNoIcon/Countdown").GetComponent<UILabel>();
                GameObject ObjInvited_3 = mPlay3.transform.FindChild("BackgroundWithNoIcon/Invite").gameObject;
                GameObject ObjMatching_3 = mPlay3.transform.FindChild("BackgroundWithNoIcon/Matching").gameObject;
                if (UIName_3 != null || UITime_3 != null
                    || null != ObjInvited_3 || null != ObjMatching_3)
                {
                    UIName_3.gameObject.SetActive(false);
                    UITime_3.gameObject.SetActive(false);
                    ObjInvited_3.SetActive(true);
                    ObjMatching_3.SetActive(false);
                }
                break;
            case 3:
                if (mHeadCD4 != null) StopCoroutine(mHeadCD4);
                UILabel UIName_4 = mPlay4.transform.FindChild("BackgroundWithNoIcon/InviedName").GetComponent<UILabel>();
                UILabel UITime_4 = mPlay4.transform.FindChild("BackgroundWithNoIcon/Countdown").GetComponent<UILabel>();
                GameObject ObjInvited_4 = mPlay4.transform.FindChild("BackgroundWithNoIcon/Invite").gameObject;
                GameObject ObjMatching_4 = mPlay4.transform.FindChild("BackgroundWithNoIcon/Matching").gameObject;
                if (UIName_4 != null || UITime_4 != null
                    || null != ObjInvited_4 || null != ObjMatching_4)
                {
                    UIName_4.gameObject.SetActive(false);
                    UITime_4.gameObject.SetActive(false);
                    ObjInvited_4.SetActive(true);
                    ObjMatching_4.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 记时
    /// </summary>
    /// <param name="nCD"></param>
    /// <returns></returns>
    private IEnumerator DelayShowHead2(string strName , int nCD)
    {
       // Countdown for invitation slot 1 on mPlay2. Each tick shows the seconds, waits one second,
       // decrements, and writes the remainder back to mWaitInvitedFriendCD, so DeleteOneWaitCD can
       // restart it elsewhere with the correct time. Example with nCD 3: it shows 3, 2, 1; after
       // the third second the value is 0 and the invitation is handled as failed, so 0 itself is
       // never drawn.
       string strCurName = strName;
        int nCDTime = nCD;
        UILabel UIName = mPlay2.transform.FindChild("BackgroundWithNoIcon/InviedName").GetComponent<UILabel>();
        UILabel UITime = mPlay2.transform.FindChild("BackgroundWithNoIcon/Countdown").GetComponent<UILabel>();
        GameObject ObjInvited = mPlay2.transform.FindChild("BackgroundWithNoIcon/Invite").gameObject;
        GameObject ObjMatching = mPlay2.transform.FindChild("BackgroundWithNoIcon/Matching").gameObject;
        // If any of the four children is missing, the coroutine ends without touching the head.
        if ((null == UIName || null == UITime || null == ObjInvited || null == ObjMatching))
        {
            yield break;
        }
        // The name label gets localized string 173, not the invitee's name.
        UIName.text = StringManager.Instance().Get(173);
        UITime.text = nCDTime.ToString();
        UIName.gameObject.SetActive(true);
        UITime.gameObject.SetActive(true);
        ObjInvited.SetActive(false);
        ObjMatching.SetActive(false);
        while (nCDTime > 0)
        {
            UITime.text = nCDTime.ToString();
            yield return new WaitForSeconds(1.0f);
            nCDTime--;
            // A missing name means some removal has already handled this invitation. The head is
            // reset to Invite, and the coroutine quits without any failure message.
            if (mWaitInvitedFriendCD.ContainsKey(strCurName))
            {
                mWaitInvitedFriendCD[strCurName] = nCDTime;
            }
            else
            {
                if (null != UIName && null != UITime && null != ObjInvited && null != ObjMatching)
                {
                    UIName.gameObject.SetActive(false);
                    UITime.gameObject.SetActive(false);
                    ObjInvited.SetActive(true);
                    ObjMatching.SetActive(false);
                }
                yield break;
            }
            // Timeout: remove the friend from the manager's wait list and from the local maps,
            // mark slot 1 free (2), and post the failure line.
            if (nCDTime <= 0)
            {
                RoomForFriendMgr.Instance().DeleteOneFrinedFromCDList(strCurName);
                DeleteOneWaitCDFromBeInvitedAndWaitInvited(strCurName);
                SetHeadCDIsUsing(1, 2);
                AddOneInvitedFailMessage(strName);
            }
        }
        // Reached after a timeout, and also at once when nCD is 0 or less; in that second case the
        // view is reset but no failure is recorded, and the maps are left as they were.
        if (null != UIName && null != UITime && null != ObjInvited && null != ObjMatching)
        {
            UIName.gameObject.SetActive(false);
            UITime.gameObject.SetActive(false);
            ObjInvited.SetActive(true);
            ObjMatching.SetActive(false);
        }
        yield break;
    }

    /// <summary>
    /// 记时
    /// </summary>
    /// <param name="nCD"></param>
    /// <returns></returns>
    private IEnumerator DelayShowHead3(string strName , int nCD)
    {
        // Same countdown as DelayShowHead2, but for slot 2 on mPlay3; on timeout it frees slot 2.
        string strCurName = strName;
        int nCDTime = nCD;
        UILabel UIName = mPlay3.transform.FindChild("BackgroundWithNoIcon/InviedName").GetComponent<UILabel>();
        UILabel UITime = mPlay3.transform.FindChild("BackgroundWithNoIcon/Countdown").GetComponent<UILabel>();
        GameObject ObjInvited = mPlay3.transform.FindChild("BackgroundWithNoIcon/Invite").gameObject;
        GameObject ObjMatching = mPlay3.transform.FindChild("BackgroundWithNoIcon/Matching").gameObject;
        if ((null == UIName || null == UITime || null == ObjInvited || null == ObjMatching))
        {
            yield break;
        }
        UIName.text = StringManager.Instance().Get(173);
        UITime.text = nCDTime.ToString();
        UIName.gameObject.SetActive(true);
        UITime.gameObject.SetActive(true);
        ObjInvited.SetActive(false);
        ObjMatching.SetActive(false);
        while (nCDTime > 0)
        {
            UITime.text = nCDTime.ToString();
            yield return new WaitForSeconds(1.0f);
            nCDTime--;
            if (mWaitInvitedFriendCD.ContainsKey(strCurName))
            {
                mWaitInvitedFriendCD[strCurName] = nCDTime;
            }
            else
            {
                if (null != UIName && null != UITime && null != ObjInvited && null != ObjMatching)
                {
                    UIName.gameObject.SetActive(false);
                    UITime.gameObject.SetActive(false);
                    ObjInvited.SetActive(true);
                    ObjMatching.SetActive(false);
                }
                yield break;
            }
            if (nCDTime <= 0)
            {
                RoomForFriendMgr.Instance().DeleteOneFrinedFromCDList(strCurName);
                DeleteOneWaitCDFromBeInvitedAndWaitInvited(strCurName);
                SetHeadCDIsUsing(2, 2);
                AddOneInvitedFailMessage(strName);
            }
        }
        if (null != UIName && null != UITime && null != ObjInvited && null != ObjMatching)
        {
            UIName.gameObject.SetActive(false);
            UITime.gameObject.SetActive(false);
            ObjInvited.SetActive(true);
            ObjMatching.SetActive(false);
        }
        yield break;
    }

    /// <summary>
    /// 记时
    /// </summary>
    /// <param name="nCD"></param>
    /// <returns></returns>
    private IEnumerator DelayShowHead4(string strName , int nCD)
    {
        // Same countdown as DelayShowHead2, but for slot 3 on mPlay4; on timeout it frees slot 3.
        string strCurName = strName;
        int nCDTime = nCD;
        UILabel UIName = mPlay4.transform.FindChild("BackgroundWithNoIcon/InviedName").GetComponent<UILabel>();
        UILabel UITime = mPlay4.transform.FindChild("BackgroundWithNoIcon/Countdown").GetComponent<UILabel>();
        GameObject ObjInvited = mPlay4.transform.FindChild("BackgroundWithNoIcon/Invite").gameObject;
        GameObject ObjMatching = mPlay4.transform.FindChild("BackgroundWithNoIcon/Matching").gameObject;
        if ((null == UIName || null == UITime || null == ObjInvited || null == ObjMatching))
        {
            yield break;
        }
        UIName.text = StringManager.Instance().Get(173);
        UITime.text = nCDTime.ToString();
        UIName.gameObject.SetActive(true);
        UITime.gameObject.SetActive(true);
        ObjInvited.SetActive(false);
        ObjMatching.SetActive(false);
        while (nCDTime > 0)
        {
            UITime.text = nCDTime.ToString();
            yield return new WaitForSeconds(1.0f);
            nCDTime--;
            if (mWaitInvitedFriendCD.ContainsKey(strCurName))
            {
                mWaitInvitedFriendCD[strCurName] = nCDTime;
            }
            else
            {
                if (null != UIName && null != UITime && null != ObjInvited && null != ObjMatching)
                {
                    UIName.gameObject.SetActive(false);
                    UITime.gameObject.SetActive(false);
                    ObjInvited.SetActive(true);
                    ObjMatching.SetActive(false);
                }
                yield break;
            }
            if (nCDTime <= 0)
            {
                RoomForFriendMgr.Instance().DeleteOneFrinedFromCDList(strCurName);
                DeleteOneWaitCDFromBeInvitedAndWaitInvited(strCurName);
                SetHeadCDIsUsing(3, 2);
                AddOneInvitedFailMessage(strName);
            }
        }
        if (null != UIName && null != UITime && null != ObjInvited && null != ObjMatching)
        {
            UIName.gameObject.SetActive(false);
            UITime.gameObject.SetActive(false);
            ObjInvited.SetActive(true);
            ObjMatching.SetActive(false);
        }
        yield break;
    }

    /// <summary>
    /// Notifies the friend-list UI through RoomForFriendMgr when that manager exists, then formats
    /// localized string 171 with the name as argument 0 and appends it to the chat log.
    /// </summary>
    public void AddOneInvitedSuccessMessage(string strName)
    {
        if (mRoomForFriendMgr != null)
        {
            mRoomForFriendMgr.NoticeInvitedResultForFriendListUI(strName , true);
        }
        string strMessage = StringManager.Instance().Get(171);
        strMessage = string.Format(strMessage , strName);
        if (textList != null)
        {
            textList.Add(strMessage);
        }
    }

    /// <summary>
    /// Counterpart of the success message, using localized string 172 and passing false to the
    /// friend-list UI.
    /// </summary>
    public void AddOneInvitedFailMessage(string strName)
    {
        if (mRoomForFriendMgr != null)
        {
            mRoomForFriendMgr.NoticeInvitedResultForFriendListUI(strName , false);
        }
        string strMessage = StringManager.Instance().Get(172);
        strMessage = string.Format(strMessage , strName);
        if (textList != null)
        {
            textList.Add(strMessage);
        }
    }
    #endregion

    #region UI函数
    /// <summary>
    /// Hooks the shared close handler and creates one description entry under mUIGrid for each item
    /// id that ItemTemplateMgr reports; an empty id array leaves the grid empty.
    /// </summary>
    private void InitItemDesc()
    {
        UIEventListener.Get(mBtnClose).onClick += OnBtnClose;
        uint[] itemIds = ItemTemplateMgr.Instance().GetDaoJuItemIDs();
        for (int i = 0; i < itemIds.Length; i++)
        {
            InitGemDescItem(itemIds[i], mUIGrid.transform);
        }
    }
    /// <summary>
    /// The speed description panel has only a close button, which shares OnBtnClose with the item
    /// panel.
    /// </summary>
    private void InitSpeedDesc()
    {
        UIEventListener.Get(mSpeedDescBtnClose).onClick += OnBtnClose;
    }
    void InitGemDescItem(uint itemId, Transform parentTrans)
    {
        GameObject go = Instantiate(GemDescItemPrefab) as GameObject;
        go.transform.parent = parentTrans;
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localScale = new Vector3(1, 1, 1);
        string goName = go.name;
        // Unity names instances "<prefab>(Clone)". Cutting the last 7 characters removes that
        // suffix before the item id is appended, so a prefab named Item with id 5 becomes Item5.
        // The name must be at least 7 characters long, or Substring throws.
        go.name = goName.Substring(0, goName.Length - 7) + itemId;
        GemDescItem gemDesc = go.GetComponent<GemDescItem>();
        if (gemDesc)
        {
            gemDesc.SetItem(itemId);
        }
    }
    /// <summary>
    /// Closes both description panels whichever one is open, and gives touch input back to the room
    /// controller that OnItemDesc blocked.
    /// </summary>
    private void OnBtnClose(GameObject obj)
    {
        mItemDescUI.SetActive(false);
        mSpeedDescUI.SetActive(false);
        mMasterRoomCon.IsAnswerTouch = true;
    }

    private void AddOnePlayer(uint nAccountID, int nHeadIndex)
    {
        mPlayerDictionary[nHeadIndex] = nAccountID;
    }

    /// <summary>
    /// Zeroes only the first seat holding this account. The loop ends straight after the write,
    /// before the enumerator can advance over the changed dictionary.
    /// </summary>
    private void DelOnePlayer(uint nAccountID)
    {
        foreach (KeyValuePair<int, uint> pair in mPlayerDictionary)
        {
            if (pair.Value == nAccountID)
            {
                mPlayerDictionary[pair.Key] = 0;
                break;
            }
        }
    }

    /// <summary>
    /// Reverse lookup from account to seat; an unknown account returns 0, the same value as head
    /// index 0.
    /// </summary>
    private int GetPlayerHeadIndex1(uint nAccountID)
    {
        foreach (KeyValuePair<int, uint> pair in mPlayerDictionary)
        {
            if (pair.Value == nAccountID)
            {
                return pair.Key;
            }
        }
        return 0;
    }

    /// <summary>
    /// Accepts indexes 0 to 3 and returns 0 for anything else or for a missing key. UIIntialize
    /// seeds keys 1 to 4, so index 0 yields 0 until AddOnePlayer writes it.
    /// </summary>
    private uint GetPlayerAccountIDByHeadIndex(int nHeadIndex)
    {
        if (nHeadIndex > 3 || nHeadIndex < 0)
        {
            return 0;
        }
        if (mPlayerDictionary.ContainsKey(nHeadIndex))
        {
            return mPlayerDictionary[nHeadIndex];
        }
        return 0;
    }

    /// <summary>
    /// Sets up the room once the socket exists. OnInitUIobj must run first, because it wires
    /// handlers and finds the child objects that the seat methods below use. The master's id, room
    /// id and name are cached here for later requests.
    /// </summary>
    public void UIIntialize(RoomSocket roomsocket)
    {
        OnInitUIobj();
        mRoomSocket = roomsocket;
        TMaster = CharacterManager.Instance().GetMaster();		//获取玩家对象
        nMasterAccountID = TMaster.GetAccountID();		//获取房主账号ID
        nRoomID = TMaster.GetMasterCurRoomID();		//房间ID
        strMasterName = TMaster.GetName();		//获取名字
        mMasterRoomCon = TMaster.gameObject.GetComponent<MasterRoomController>();

        // A room id of 0 is logged, and setup stops before any seat is reset or any character is
        // placed.
        if (nRoomID <= 0)
        {
            Debug.LogError(string.Format("RoomID err roomid[{0}]", nRoomID));
            return;
        }
        // Rebuilds the seat map with keys 1 to 4, each holding 0 (empty).
        mPlayerDictionary.Clear();
        for (int i = 1; i < 5; i++)
        {
            mPlayerDictionary.Add(i, 0);
        }

        //清除各个头像的背景名字
        SetHeadBackGround(0, 2 , false);
        SetHeadBackGround(1, 2 , false);
        SetHeadBackGround(2, 2 , false);
        SetHeadBackGround(3, 2 , false);
        // Every head starts as an empty seat with its collider off, and every slot starts free
        // (2). PlayerEnterRoom then marks seated heads 0 and turns on the colliders of other
        // players.
        SetHeadCDIsUsing(0, 2);
        SetHeadCDIsUsing(1, 2);
        SetHeadCDIsUsing(2, 2);
        SetHeadCDIsUsing(3, 2);
        //主角
        PlayerEnterRoom(nMasterAccountID);
        //其他
        Dictionary<uint, Player> players = CharacterManager.Instance().GetPlayers();
        foreach (KeyValuePair<uint, Player> pair in players)
        {
            PlayerEnterRoom(pair.Key);
        }
        
    }

    /// <summary>
    /// Looks up the parts found by path, checks every serialized reference, and returns early if
    /// anything is missing. It then hides the 3D heads, applies owner-only and room-type rules,
    /// wires all click handlers, sets up the skill and mode icons, and advances the tutorial step
    /// if needed.
    /// </summary>
    void OnInitUIobj()
    {
        TMaster = CharacterManager.Instance().GetMaster();
        if (TMaster == null)
        {
            Debug.LogError(string.Format("Get Master fail"));
            return;
        }

        Transform tf = null;
        // These two are found by fixed scene paths rather than assigned in the inspector, and both
        // are included in the null check below.
        tf = transform.FindChild("Camera/RoomPanel/Anchor_TopLeft/ReadyStatus_NotReady/ReadCountDown");
        if (tf != null)
        {
            mReadyTImeText = tf.GetComponent<UILabel>();
        }

        tf = transform.FindChild("Camera/RoomPanel/Anchor_TopLeft/BtnReady/Background");
        if (tf != null)
        {
            mReadyTweenScale = tf.GetComponent<TweenScale>();
        }

        if (null == mSendMessage
            || null == mEmot
            || null == mQuitRoom
            || null == mCountDown
            || null == mItemDesc
            || null == mPlay1
            || null == mPlay2
            || null == mPlay3
            || null == mPlay4
            || null == mInput
            || null == mSubMenu1
            || null == mBtnAdd1
            || null == mBtnInfo1
            || null == mSubMenu2
            || null == mBtnAdd2
            || null == mBtnInfo2
            || null == mSubMenu3
            || null == mBtnAdd3
            || null == mBtnInfo3
            || null == mSubMenu4
            || null == mBtnAdd4
            || null == mBtnInfo4
            || null == mReadyOK
            || null == mReadyNO
            || null == mReadyNotice
            || null == mRoomCountDown
            || null == mBtnReady
            || null == mBtnReadyBack
            || null == mButtonEmot1
            || null == mButtonEmot2
            || null == mButtonEmot3
            || null == mQuest
            || null == mReadyTagNotice
            || null == mReadyTImeText
            || null == mButtonEmot4
            || null == mButtonEmot5
            || null == mButtonEmot6
            || null == mButtonEmot7
            || null == mButtonEmot8
            || null == mButtonEmot9
            || null == mEmotBackGround
            || null == mReadyTweenScale
            || null == mReadyNOTag
            || null == mBtnKick2
            || null == mBtnKick3
            || null == mBtnKick4
            || null == m_GuideTip
            || null == m_ChangeSkillObj
            || null == m_ChangeSkillBtn
            || null == m_skillCombo
            || null == m_skillAddSpeed
            || null == m_skillGold
            || null == m_changeModelObj
            || null == m_changeModelBtn
            || null == m_speedModel
            || null == m_toolModel
            )
        {
            // Any missing reference destroys this whole UI object at once (with asset destruction
            // allowed), clears memory and returns, so none of the handlers below are wired.
            Debug.LogError("UIIntialize fail, element has null");
            DestroyImmediate(gameObject, true);
            Utility.ClearMemory();
            return;
        }

        // The Invite child of heads 2 to 4 doubles as the button that opens the friend invitation
        // list.
        tf = mPlay2.transform.FindChild("BackgroundWithNoIcon/Invite");
        if (tf != null)
        {
            mLookFriend2 = tf.gameObject;
        }

        tf = mPlay3.transform.FindChild("BackgroundWithNoIcon/Invite");
        if (tf != null)
        {
            mLookFriend3 = tf.gameObject;
        }

        tf = mPlay4.transform.FindChild("BackgroundWithNoIcon/Invite");
        if (tf != null)
        {
            mLookFriend4 = tf.gameObject;
        }

        if (mLookFriend2 == null
            || mLookFriend3 == null
            || mLookFriend4 == null)
        {
            Debug.LogError("UIIntialize fail, element has null");
            DestroyImmediate(gameObject, true);
            Utility.ClearMemory();
            return;
        }

        Set3DHeadDisable(mPlay1);
        Set3DHeadDisable(mPlay2);
        Set3DHeadDisable(mPlay3);
        Set3DHeadDisable(mPlay4);

        // Kick buttons are shown only to the room owner.
        bool bCanOperator = TMaster.bHomeownes;
        mBtnKick2.SetActive(bCanOperator);
        mBtnKick3.SetActive(bCanOperator);
        mBtnKick4.SetActive(bCanOperator);
        // Room type 1 hides the numeric ready countdown; every other type shows it.
        if (TMaster.bRoomType == 1)
        {
            bCanShowDelayTime = false;            
        }
        else
        {
            bCanShowDelayTime = true;
        }
        // Warning tweens and the countdown label start off; ShowWarningReadyGame turns them on.
        mReadyNOTag.enabled = false;
        mReadyTweenScale.enabled = false;
        mReadyTImeText.gameObject.SetActive(false);

        // The quest icon is only configured when its animated child was found.
        if (InitQuestObj())
        {
            SetCurTask();
        }

        mReadyTagNotice.SetActive(false);

        // Handlers are added with +=, so this method must run only once per instance, or each
        // click would fire its handler twice.
        UIEventListener.Get(mQuitRoom).onClick += OnQuitRoom;		//重写退出房间按钮
        UIEventListener.Get(mItemDesc).onClick += OnItemDesc;		//重写道具按钮
        UIEventListener.Get(mEmot).onClick += OnEmotClick;		//重写聊天表情按钮
        UIEventListener.Get(mSendMessage).onClick += OnSendMessage;		//重写发送按钮
        UIEventListener.Get(mPlay1).onClick += OnBtnPlay1;		//重写玩家1按钮
        UIEventListener.Get(mPlay2).onClick += OnBtnPlay2;		//重写玩家2按钮
        UIEventListener.Get(mPlay3).onClick += OnBtnPlay3;		//重写玩家3按钮
        UIEventListener.Get(mPlay4).onClick += OnBtnPlay4;		//重写玩家4按钮

        UIEventListener.Get(mBtnAdd1).onClick += OnBtnAddFriend;
        UIEventListener.Get(mBtnInfo1).onClick += OnBtnInfo;
        UIEventListener.Get(mBtnAdd2).onClick += OnBtnAddFriend;
        UIEventListener.Get(mBtnInfo2).onClick += OnBtnInfo;
        UIEventListener.Get(mBtnAdd3).onClick += OnBtnAddFriend;
        UIEventListener.Get(mBtnInfo3).onClick += OnBtnInfo;
        UIEventListener.Get(mBtnAdd4).onClick += OnBtnAddFriend;
        UIEventListener.Get(mBtnInfo4).onClick += OnBtnInfo;

        UIEventListener.Get(mBtnReady).onClick += OnReadyBtn;		//重写准备游戏按钮
        UIEventListener.Get(mButtonEmot1).onClick += OnBtnTiaoXin;		//重写表情按钮
        UIEventListener.Get(mButtonEmot2).onClick += OnBtnLaughter;		//重写表情按钮
        UIEventListener.Get(mButtonEmot3).onClick += OnBtnKiss;		//重写表情按钮
        UIEventListener.Get(mButtonEmot4).onClick += OnBtnLove;		//重写表情按钮
        UIEventListener.Get(mButtonEmot5).onClick += OnBtnTiaoDou;		//重写表情按钮
        UIEventListener.Get(mButtonEmot6).onClick += OnBtnBuFuQi;		//重写表情按钮
        UIEventListener.Get(mButtonEmot7).onClick += OnBtnGuZhang;		//重写表情按钮
        UIEventListener.Get(mButtonEmot8).onClick += OnBtnWorship;		//重写表情按钮
        UIEventListener.Get(mButtonEmot9).onClick += OnBtnGoodbye;		//重写表情按钮
        UIEventListener.Get(mQuest).onClick += OnTaskClick;
        UIEventListener.Get(mBtnKick2).onClick += OnBtnKick;
        UIEventListener.Get(mBtnKick3).onClick += OnBtnKick;
        UIEventListener.Get(mBtnKick4).onClick += OnBtnKick;
        UIEventListener.Get(mLookFriend2).onClick += OnLookFriend;
        UIEventListener.Get(mLookFriend3).onClick += OnLookFriend;
        UIEventListener.Get(mLookFriend4).onClick += OnLookFriend;
        UIEventListener.Get(m_ChangeSkillObj).onClick += OnClickChangeSkillBtn;
        UIEventListener.Get(m_changeModelObj).onClick += OnClickChangeModelBtn;
        
        mReadyNotice.text = StringManager.Instance().Get(77);		//设置倒计时提示的文字
        mReadyNotice.gameObject.SetActive(false);		//禁用倒计时提示		

        // Entering the room moves the tutorial from the start-press step to the prepare step,
        // which OnReadyBtn then checks.
        if (GuideManager.Instance().m_CurrentStep == "11_2_OneVOneModePressStart")
        {
            GuideManager.Instance().m_CurrentStep = "11_3_OneVOnePrepare";
        }

        // Shows the icon for the skill equipped now, then follows later changes through
        // SkillManager.OnSkillEquip.
        setSkillID();
        SkillManager.Instance().OnSkillEquip += OnChangeSkillIcon;
        

        // Sets the mode icon and decides whether this player may switch modes.
        InitModelBtn();
    }

    /// <summary>
    /// Returns false when Background_0 is missing, which makes OnInitUIobj skip SetCurTask.
    /// </summary>
    bool InitQuestObj()
    {
        Transform ts = mQuest.transform.FindChild("Background_0");
        if (ts != null)
        {
            mTaskAni = ts.GetComponent<TweenScale>();
            mTaskAni.enabled = false;
        }
        else
        {
            Debug.LogError("InitQuestObj fail, element has null");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each click creates a new Quest panel from the prefab path; the instance is neither kept nor
    /// checked.
    /// </summary>
    void OnTaskClick(GameObject obj)
    {
        GameObject go = Utility.CreateGameObjectFromPrefab("UI/Prefabs/Task/Quest");
    }

    /// <summary>
    /// The checks run in order: finishing all tasks wins over the main-task flag, and random-task
    /// mode is the fallback.
    /// </summary>
    public void SetCurTask()
    {
        if (mQuest == null)
        {
            return;
        }
        if (TaskMgr.Instance().bFinishAllTask)
        {
            SetFinishAllTask();
        }
        else if (TaskMgr.Instance().bMainTask)
        {
            SetMainTask();
        }
        else
        {
            SetRandTask();
        }
    }

    /// <summary>
    /// During the main task the quest icon is hidden entirely.
    /// </summary>
    void SetMainTask()
    {
        mQuest.SetActive(false);
    }

    /// <summary>
    /// Shows the quest icon and animates it only when the random task reports completion; the task
    /// events wired in Start call this again when that changes.
    /// </summary>
    void SetRandTask()
    {
        if (mQuest == null || mTaskAni == null)
        {
            return;
        }
        bool isCompleted = m_TaskMgr.GetRandomTaskISCompleted();
        mQuest.SetActive(true);

        mTaskAni.enabled = isCompleted;
    }

    /// <summary>
    /// All tasks are finished: the icon stays visible but without animation.
    /// </summary>
    void SetFinishAllTask()
    {
        if (mQuest == null || mTaskAni == null)
        {
            return;
        }
        bool isCompleted = m_TaskMgr.GetRandomTaskISCompleted();
        mQuest.SetActive(true);
        mTaskAni.enabled = false;//finish all task
    }

    /// <summary>
    /// Once the start countdown has begun, mCanCancelGame is false, and the click only shows the
    /// notice for one second.
    /// </summary>
    private void OnReadyBtn(GameObject obj)
    {
        if (!mCanCancelGame)
        {
            StartCoroutine(OnCancelGameNotice(1));
            return;
        }

        // The button toggles on the master's current ready byte: 0 sends 20098u, and any other
        // value sends 20099u, each carrying the account id and then the room id. The button's look
        // is updated later, by PlayerReadyGame or PlayerCancelGame.
        byte bReady = TMaster.GetPlayerReadyGame();
        if (bReady == 0)
        {
            SocketMessage.SendBegin("login", 20098u);
            SocketMessage.SendUint(nMasterAccountID);
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendEnd();

            if (GuideManager.Instance().m_CurrentStep == "11_3_OneVOnePrepare")
            {
                GuideManager.Instance().CloseOneVOnePrepareTip();
            }
        }
        else
        {
            // During the tutorial's prepare step the cancel branch is blocked, so that step cannot
            // be undone.
            if (GuideManager.Instance().m_CurrentStep == "11_3_OneVOnePrepare")
            {
                return;
            }
            SocketMessage.SendBegin("login", 20099u);
            SocketMessage.SendUint(nMasterAccountID);
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendEnd();
        }        
    }

    /// <summary>
    /// A value of 1 gives the ready sprite and the ready marker; every other value gives the
    /// not-ready look.
    /// </summary>
    private void SetReadyStatus(byte bReady)
    {
        if (bReady == 1)
        {
            mBtnReadyBack.spriteName = "yuanquan2";
            mReadyOK.SetActive(true);
            mReadyNO.SetActive(false);
        }
        else
        {
            mBtnReadyBack.spriteName = "yuanquan";
            mReadyOK.SetActive(false);
            mReadyNO.SetActive(true);
        }
    }

    /// <summary>
    /// The room id is read fresh from the master. The quit request and the clearing of all
    /// characters happen only when it is above 0, but pending invitation countdowns in the manager
    /// are cleared in every case.
    /// </summary>
    private void OnQuitRoom(GameObject obj)
    {
        uint roomid = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
        if (roomid > 0)
        {
            mRoomSocket.CS_QUIT_ROOM(roomid);
            CharacterManager.Instance().DestroyAllCharacters(false);
        }
        if (mRoomForFriendMgr != null)
        {
            mRoomForFriendMgr.ClearAllWaitCDList();
        }
    }

    /// <summary>
    /// Opens the description panel that matches the master's current mode and blocks touch input on
    /// the room controller until OnBtnClose gives it back; other modes only log an error.
    /// </summary>
    private void OnItemDesc(GameObject obj)
    {
        // 判断房间内模式
        if (TMaster.nGameMode == (byte)GameMode.GAME_MODE_SPEED_MULTI)
        {
            mSpeedDescUI.SetActive(true);
            mMasterRoomCon.IsAnswerTouch = false;
        }
        else if (TMaster.nGameMode == (byte)GameMode.GAME_MODE_ITEM_MULTI)
        {
            mItemDescUI.SetActive(true);
            mMasterRoomCon.IsAnswerTouch = false;
        }
        else
        {
            Debug.LogError("显示模式说明时，玩家身上的模式类型不匹配 " + TMaster.nGameMode);
        }
    }

    /// <summary>
    /// Selecting a head records its account and index, closes the menus of the other three heads,
    /// and sets bSelectHead so the generic click handler does not also close this head's menu on
    /// the same click.
    /// </summary>
    private void OnBtnPlay1(GameObject obj)
    {
        nCurPlayerAccountID = GetPlayerAccountIDByHeadIndex(0);
        nCurHeadIndex = 0;
        Debug.Log(string.Format("Play1 ID[{0}]", nCurPlayerAccountID));
        DisableSubmenu(1);
        DisableSubmenu(2);
        DisableSubmenu(3);
        bSelectHead = true;
    }

    /// <summary>
    /// Same as OnBtnPlay1, for head index 1; the next two handlers cover indexes 2 and 3.
    /// </summary>
    private void OnBtnPlay2(GameObject obj)
    {
        nCurPlayerAccountID = GetPlayerAccountIDByHeadIndex(1);
        nCurHeadIndex = 1;
        Debug.Log(string.Format("Play2 ID[{0}]", nCurPlayerAccountID));
        DisableSubmenu(0);
        DisableSubmenu(2);
        DisableSubmenu(3);
        bSelectHead = true;
    }

    private void OnBtnPlay3(GameObject obj)
    {
        nCurPlayerAccountID = GetPlayerAccountIDByHeadIndex(2);
        nCurHeadIndex = 2;
        Debug.Log(string.Format("Play3 ID[{0}]", nCurPlayerAccountID));
        DisableSubmenu(0);
        DisableSubmenu(1);
        DisableSubmenu(3);
        bSelectHead = true;
    }

    private void OnBtnPlay4(GameObject obj)
    {
        nCurPlayerAccountID = GetPlayerAccountIDByHeadIndex(3);
        nCurHeadIndex = 3;
        Debug.Log(string.Format("Play4 ID[{0}]", nCurPlayerAccountID));
        DisableSubmenu(0);
        DisableSubmenu(1);
        DisableSubmenu(2);
        bSelectHead = true;
    }

    /// <summary>
    /// Toggles the emote list and its background together, and tells the room controller whether
    /// the list's area is active.
    /// </summary>
    private void OnEmotClick(GameObject obj)
    {
        if (mEmotList.activeSelf)
        {
            mEmotList.SetActive(false);
            mEmotBackGround.SetActive(false);
            if (mMasterRoomCon != null)
            {
                mMasterRoomCon.SetCanMoveRange(false);
            }
        }
        else
        {
            mEmotList.SetActive(true);
            mEmotBackGround.SetActive(true);
            if (mMasterRoomCon != null)
            {
                mMasterRoomCon.SetCanMoveRange(true);
            }
        }
        //回合内
        if (mEmotList.activeSelf == true)
        {
            // The chat log's visibility is the opposite of the list's new state.
            textList.gameObject.SetActive(false);
        }
        else
        {
            textList.gameObject.SetActive(true);
        }

    }
    /// <summary>
    /// Each emote button forwards its EXPRESSION value to OnBtnEmotion.
    /// </summary>
    private void OnBtnTiaoXin(GameObject obj)
    {
        OnBtnEmotion(EXPRESSION.EXP_TIAOXIN);
    }
    private void OnBtnLaughter(GameObject obj)
    {
        OnBtnEmotion(EXPRESSION.EXP_LAUGHTER);
    }
    private void OnBtnKiss(GameObject obj)
    {
        OnBtnEmotion(EXPRESSION.EXP_KISS);
    }
    private void OnBtnLove(GameObject obj)
    {
        OnBtnEmotion(EXPRESSION.EXP_LOVE);
    }
    private void OnBtnTiaoDou(GameObject obj)
    {
        OnBtnEmotion(EXPRESSION.EXP_TIAODOU);
    }
    private void OnBtnBuFuQi(GameObject obj)
    {
        OnBtnEmotion(EXPRESSION.EXP_BUFUQI);
    }
    private void OnBtnGuZhang(GameObject obj)
    {
        OnBtnEmotion(EXPRESSION.EXP_GUZHANG);
    }
    private void OnBtnWorship(GameObject obj)
    {
        OnBtnEmotion(EXPRESSION.EXP_WORSHIP);
    }
    private void OnBtnGoodbye(GameObject obj)
    {
        OnBtnEmotion(EXPRESSION.EXP_GOODBYE);
    }

    /// <summary>
    /// Sends the emote, closes the list, and plays it on the master at once. OnSCNoticeExpression
    /// ignores the master's own echo, so this is the only place the local player sees it.
    /// </summary>
    private void OnBtnEmotion(EXPRESSION type)
    {
        SC_ExpressionAsk((byte)type);
        mEmotList.SetActive(false);
        mEmotBackGround.SetActive(false);
        ShowExpression(TMaster, type);
        mMasterRoomCon.SetCanMoveRange(false);
    }

    /// <summary>
    /// Request 20117u carries the account id, the room id and the expression code as a single byte.
    /// </summary>
    private void SC_ExpressionAsk(byte bExpressionType)
    {
        SocketMessage.SendBegin("login", 20117u);
        SocketMessage.SendUint(TMaster.GetAccountID());
        SocketMessage.SendUint(TMaster.GetMasterCurRoomID());
        SocketMessage.SendByte(bExpressionType);
        SocketMessage.SendEnd();
    }

    /// <summary>
    /// Markup is stripped from the input first. The log line is filtered before display, while the
    /// server receives the stripped text unfiltered.
    /// </summary>
    private void OnSendMessage(GameObject obj)
    {
        if (textList != null)
        {
            string message = NGUIText.StripSymbols(mInput.value);
            if (!string.IsNullOrEmpty(message))
            {
                // Example: master "A" typing "hi" shows "[FFFFFF]A:hi[FFFFFF]" before filtering.
                string newMessage = "[FFFFFF]" + strMasterName + ":" + message + "[FFFFFF]";
                ChatManager.Instance().MsgFilter(ref newMessage);
                textList.Add(newMessage);
                //网络消息
                SendRoomChat(nMasterAccountID , nRoomID , message);
                // The input is cleared and deselected only after a non-empty send; empty or
                // markup-only text leaves it unchanged.
                mInput.value = string.Empty;
                mInput.isSelected = false;
            }
        }
    }

    /// <summary>
    /// Needs a selected head that resolves to a Player. An existing friend only produces the
    /// already-friends chat line; otherwise a request is sent with the master id, the target's
    /// name, id and sex.
    /// </summary>
    private void OnBtnAddFriend(GameObject obj)
    {
        if (nCurPlayerAccountID == 0)
        {
            return;
        }
        string strName = string.Empty;
        byte nSex = 1;
        Player player = CharacterManager.Instance().GetCharacter(nCurPlayerAccountID) as Player;
        if (player == null)
        {
            return;
        }
        strName = player.GetName();
        nSex = player.GetSex();
        if (TMaster.GetISFriend(strName))
        {
            ThePlayerWasFriend(strName);
            return;
        }
        AddFriendOrLook.RequestAddFriend(CharacterManager.Instance().GetMaster().GetAccountID(), strName, nCurPlayerAccountID, nSex);
    }

    /// <summary>
    /// Acts on the last selected head; the kick buttons are shown only to the owner (see
    /// OnInitUIobj).
    /// </summary>
    private void OnBtnKick(GameObject obj)
    {
        if (nCurPlayerAccountID == 0)
        {
            return;
        }
        RoomForFriendMgr.Instance().KickPlayer(nCurPlayerAccountID);
    }

    /// <summary>
    /// Opens the invitation flow through the manager, which later fires the countdown events
    /// handled above.
    /// </summary>
    private void OnLookFriend(GameObject obj)
    {
        RoomForFriendMgr.Instance().AskCanInvitedFriend();
    }

    /// <summary>
    /// Requests profile info for both the selected player and the master, by name.
    /// </summary>
    private void OnBtnInfo(GameObject obj)
    {
        if (nCurPlayerAccountID == 0)
        {
            return;
        }
        Player player = CharacterManager.Instance().GetCharacter(nCurPlayerAccountID) as Player;
        if (player != null)
        {
            PlayerInfoModel.SendAskPersonInfo(player.GetName());
            PlayerInfoModel.SendAskPersonInfo(CharacterManager.Instance().GetMaster().GetName());
        }
    }

    /// <summary>
    /// Plays the head's UIPlayTween in reverse, which closes its menu, but only when that menu is
    /// currently active; indexes outside 0 to 3 do nothing.
    /// </summary>
    private void DisableSubmenu(int nIndex)
    {
        switch (nIndex)
        {
            case 0:
                if (mSubMenu1.activeSelf)
                {
                    UIPlayTween tween = mPlay1.GetComponent<UIPlayTween>();
                    if (tween != null)
                    {
                        tween.Play(false);
                    }
                }
                break;
            case 1:
                if (mSubMenu2.activeSelf)
                {
                    UIPlayTween tween = mPlay2.GetComponent<UIPlayTween>();
                    if (tween != null)
                    {
                        tween.Play(false);
                    }
                }
                break;
            case 2:
                if (mSubMenu3.activeSelf)
                {
                    UIPlayTween tween = mPlay3.GetComponent<UIPlayTween>();
                    if (tween != null)
                    {
                        tween.Play(false);
                    }
                }
                break;
            case 3:
                if (mSubMenu4.activeSelf)
                {
                    UIPlayTween tween = mPlay4.GetComponent<UIPlayTween>();
                    if (tween != null)
                    {
                        tween.Play(false);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Mode 1 shows the background of an occupied head, mode 2 shows an empty seat, and mode 3
    /// shows a locked seat. Out-of-range arguments, a null head or any missing child return early
    /// and leave the head, including its collider, unchanged.
    /// </summary>
    private void SetHeadBackGround(int headIndex, int headback, bool bColliderEnabled)
    {
        if (headIndex > 3 || headIndex < 0 || headback > 3 || headback < 1)
        {
            return;
        }
        GameObject playerHeadObj = GetPlayerHeadObject(headIndex);
        if (null == playerHeadObj)
        {
            return;
        }
        UISprite headbackgroundicon = null;
        UISprite headbackgroundnoicon = null;
        UISprite headbackgroundlockicon = null;
        GameObject ObjInvited = null;
        GameObject ObjMatching = null;
        Transform tf = null;
        tf = playerHeadObj.transform.FindChild("BackgroundWithIcon");
        if (tf != null)
        {
            headbackgroundicon = tf.GetComponent<UISprite>();
        }
        tf = playerHeadObj.transform.FindChild("BackgroundWithNoIcon");
        if (tf != null)
        {
            headbackgroundnoicon = tf.GetComponent<UISprite>();
        }
        tf = playerHeadObj.transform.FindChild("BackgroundWithLock");
        if (tf != null)
        {
            headbackgroundlockicon = tf.GetComponent<UISprite>();
        }
        tf = playerHeadObj.transform.FindChild("BackgroundWithNoIcon/Invite");
        if (tf != null)
        {
            ObjInvited = tf.gameObject;
        }
        tf = playerHeadObj.transform.FindChild("BackgroundWithNoIcon/Matching");
        if (tf != null)
        {
            ObjMatching = tf.gameObject;
        }
        if (null == headbackgroundicon || null == headbackgroundnoicon
            || null == headbackgroundlockicon || null == ObjInvited || null == ObjMatching)
        {
            return;
        }
        // All three backgrounds and the Invite marker are hidden first, so exactly one background
        // is shown afterwards. Matching sits under BackgroundWithNoIcon, so it is hidden with that
        // object in modes 1 and 3.
        headbackgroundicon.gameObject.SetActive(false);
        headbackgroundnoicon.gameObject.SetActive(false);
        headbackgroundlockicon.gameObject.SetActive(false);
        ObjInvited.SetActive(false);
        switch (headback)
        {
            case 1:
                headbackgroundicon.gameObject.SetActive(true);
                break;
            case 2:
                // The owner sees an Invite button on an empty seat, and everyone else sees
                // Matching.
                if (TMaster.bHomeownes)
                {
                    ObjInvited.SetActive(true);
                    ObjMatching.SetActive(false);
                }
                else
                {
                    ObjInvited.SetActive(false);
                    ObjMatching.SetActive(true);
                }
                headbackgroundnoicon.gameObject.SetActive(true);
                break;
            case 3:
                headbackgroundlockicon.gameObject.SetActive(true);
                break;
            default:
                break;
        }
        playerHeadObj.collider.enabled = bColliderEnabled;
    }

    /// <summary>
    /// Shows or hides the ReadyStatus marker on a head; a missing head or marker is ignored.
    /// </summary>
    private void SetHeadReadyStatus(int nHeadIndex, bool bReady)
    {
        GameObject playerHeadObj = GetPlayerHeadObject(nHeadIndex);
        if (playerHeadObj == null)
        {
            return;
        }
        GameObject readyobj = null;
        if (playerHeadObj.transform.FindChild("ReadyStatus") != null)
        {
            readyobj = playerHeadObj.transform.FindChild("ReadyStatus").gameObject;
        }
        if (readyobj != null)
        {
            readyobj.SetActive(bReady);
        }
    }

    /// <summary>
    /// Maps head index 0 to 3 onto mPlay1 to mPlay4 and returns null otherwise, which every caller
    /// in this class treats as nothing to do.
    /// </summary>
    private GameObject GetPlayerHeadObject(int nIndex)
    {
        GameObject playerHeadObj = null;
        switch (nIndex)
        {
            case 0:
                playerHeadObj = mPlay1;
                break;
            case 1:
                playerHeadObj = mPlay2;
                break;
            case 2:
                playerHeadObj = mPlay3;
                break;
            case 3:
                playerHeadObj = mPlay4;
                break;
            default:
                break;
        }
        return playerHeadObj;
    }

    /// <summary>
    /// Puts the player's render texture on the head's HeadTexture and shows AddTips. A null head or
    /// texture returns before either object is activated.
    /// </summary>
    private void Set3DHead(GameObject headObj, RenderTexture texture)
    {
        if (headObj == null || texture == null)
        {
            return;
        }
        Transform tf = headObj.transform.FindChild("HeadTexture");
        if (tf != null)
        {
            tf.gameObject.SetActive(true);
            UITexture headTexture = tf.GetComponent<UITexture>();
            Texture headRenderTexture = (Texture)texture;
            if (null != headTexture && null != headRenderTexture)
            {
                headTexture.mainTexture = headRenderTexture;
            }
        }
        #region Add Tips
        tf = headObj.transform.FindChild("AddTips");
        if (tf != null)
        {
            tf.gameObject.SetActive(true);
        }
        #endregion
    }

    /// <summary>
    /// Reverse of Set3DHead: hides the picture and the tips, and leaves the texture assigned.
    /// </summary>
    private void Set3DHeadDisable(GameObject headObj)
    {
        if (headObj == null)
        {
            return;
        }
        Transform tf = headObj.transform.FindChild("HeadTexture");
        if (tf != null)
        {
            tf.gameObject.SetActive(false);
        }
        #region Add Tips
        tf = headObj.transform.FindChild("AddTips");
        if (tf != null)
        {
            tf.gameObject.SetActive(false);
        }
        #endregion
    }

    /// <summary>
    /// 设置头像的CD正在使用
    /// </summary>
    /// <param name="nHeadIndex"></param>
    /// <param name="bUseType"></param>
    private void SetHeadCDIsUsing(int nHeadIndex , byte bUseType)
    {
        // Stores the slot state (0 seated, 1 countdown, 2 free) for indexes 0 to 3 and silently
        // ignores other values.
        if (nHeadIndex > 3 || nHeadIndex < 0)
        {
            return;
        }
        mHeadCDIsUseList[nHeadIndex] = bUseType;
    }

    /// <summary>
    /// 获取最空闲的头像
    /// </summary>
    /// <returns></returns>
    private byte GetMinCanUseHeadCD()
    {
        // Scans slots 1 to 3 in order and returns the first whose state is 2, or 0 when none is.
        // Example: states {1:0, 2:1, 3:2} return 3. Slot 0 (mPlay1) is never handed out, and keys
        // 1 to 3 must already exist, which UIIntialize ensures.
        byte nNewIndex = 0;
        for (int i = 1; i < 4; i++)
        {
            if (mHeadCDIsUseList[i]==2)
            {
                nNewIndex = (byte)i;
                break;
            }
        }
        Debug.Log(string.Format("GetMinCanUseHeadCD Head[{0}]" , nNewIndex));
        return nNewIndex;
    }

    /// <summary>
    /// Seats one character by the head index it carries. The master's own head keeps its collider
    /// off, so the master cannot open a menu on it; other players' heads accept clicks. Both
    /// branches point the character's photo camera at that character and show the ready marker if
    /// the character is already ready.
    /// </summary>
    public void PlayerEnterRoom(uint nAccountID)
    {
        int headIndex = 0;
        bool bColliderEnabled = false;
        if (nAccountID == nMasterAccountID)
        {
            bColliderEnabled = false;
            CharacterManager.Instance().GetMaster().ShowCharacterPhotoCamera(true);
            headIndex = CharacterManager.Instance().GetMaster().bHeadIndex;
            Camera masterCamera = CharacterManager.Instance().GetMaster().GetCharacterSkidCamera();
            if (masterCamera != null)
            {
                int layer = LayerMask.NameToLayer(CharacterManager.Instance().GetMaster().GetLayer());
                // The culling mask keeps only the character's own layer, so layer 9, for example,
                // gives 1<<9 = 512 and the camera renders that character alone into its texture.
                masterCamera.cullingMask = 1<<layer;
                RenderTexture characterRenderTexture = HeadPhotoMgr.Instance().GetPlayerSkidTexture(nAccountID);
                if (null != characterRenderTexture)
                {
                    masterCamera.targetTexture = characterRenderTexture;
                }
               
            }
            byte bReady = TMaster.GetPlayerReadyGame();
            TMaster.ShowHeadName(true);
            if (bReady == 1)
            {
                PlayerReadyGame(nAccountID);
            }

        }
        else
        {
            bColliderEnabled = true;
            Player player = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
            if (player == null)
            {
                return;
            }
            headIndex = player.bHeadIndex;
            player.ShowHeadName(true);
            byte bReady = player.GetPlayerReadyGame();
            if (bReady == 1)
            {
                PlayerReadyGame(nAccountID);
            }
            else
            {
                // A newcomer who is not ready cancels any everyone-is-ready warning.
                ShowWarningReadyGame(false);
            }
            player.ShowCharacterPhotoCamera(true);
           
            Camera playerCamera = player.GetCharacterSkidCamera();
            if (null != playerCamera)
            {
                int layer = LayerMask.NameToLayer(player.GetLayer());
                playerCamera.cullingMask = 1 << layer;
                RenderTexture characterRenderTexture = HeadPhotoMgr.Instance().GetPlayerSkidTexture(nAccountID);
                if (null != characterRenderTexture)
                {
                    playerCamera.targetTexture= characterRenderTexture;
                }

            }
        }
        //UI参数更新
        AddOnePlayer(nAccountID, headIndex);
        // DeleteOneWaitCD reads this value to know which seat an accepted invitee has just taken.
        nCurEnjoyHeadIndex = headIndex;
        //背景头像设置
        SetHeadBackGround(headIndex , 1 , bColliderEnabled);
        //标记这个背景可用
        SetHeadCDIsUsing(headIndex , 0);

        // The head picture comes from HeadPhotoMgr's player texture, separate from the texture
        // that the photo camera above renders into.
        RenderTexture headTexture = HeadPhotoMgr.Instance().GetPlayerTexture(nAccountID);
        GameObject headObj = GetPlayerHeadObject(headIndex);
        Set3DHead(headObj, headTexture);
    }

    /// <summary>
    /// Clears the selection if it pointed at the leaver, resets the seat to empty and free, hides
    /// its ready marker and menu, and zeroes the map entry. It then decides whether the master
    /// should be warned to get ready.
    /// </summary>
    public void PlayerQuitRoom(uint nAccountID)
    {
        if (nCurPlayerAccountID == nAccountID)
        {
            nCurPlayerAccountID = 0;
        }
        int headIndex = 0;
        Player player = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
        if (player != null)
        {
            headIndex = player.bHeadIndex;
        }
        
        nIndexWaitCD = headIndex;

        GameObject playerHeadObj = GetPlayerHeadObject(headIndex);
        Set3DHeadDisable(playerHeadObj);
        SetHeadBackGround(headIndex, 2 , false);
        SetHeadCDIsUsing(headIndex , 2);
        SetHeadReadyStatus(headIndex, false);
        DisableSubmenu(headIndex);
        //更新
        DelOnePlayer(nAccountID);
        //检查准备
        int nNoReadyNum = 0;                
        // The warning only matters while the master is not ready. Any unready player in the list
        // hides it; otherwise it shows when the list count minus one is above 0. Example: two
        // listed players, both ready, give 1, so the warning shows; one ready player gives 0, so
        // it hides.
        Dictionary<uint, Player> playerlist = CharacterManager.Instance().GetPlayers();
        int totalPlayer = playerlist.Count;        
        foreach (KeyValuePair<uint, Player> pair in playerlist)
        {
            if (pair.Value.GetPlayerReadyGame() != 1)
            {
                nNoReadyNum++;
            }
        }
        totalPlayer--;
        if (TMaster.GetPlayerReadyGame() == 0)
        {
            if (nNoReadyNum > 0)
            {
                ShowWarningReadyGame(false);
            }
            else if (totalPlayer > 0)
            {
                ShowWarningReadyGame(true);
            }
            else
            {
                ShowWarningReadyGame(false);
            }
        }
    }

    /// <summary>
    /// Works only for characters found as Player. The master becoming ready switches the button to
    /// the ready look and hides the warning.
    /// </summary>
    public void PlayerReadyGame(uint nAccountID)
    {
        Player player = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
        if (player == null)
        {
            return;
        }
        int headIndex = player.bHeadIndex;
        SetHeadReadyStatus(headIndex, true);
        if (nAccountID == nMasterAccountID)
        {
            SetReadyStatus(1);
            ShowWarningReadyGame(false);
        }
        else
        {
            //1.
            int nNoReadyNum = 0;
            // Another player became ready: any unready player in the list hides the warning; if
            // everyone is ready and the master is not, the warning shows to prompt the master. If
            // the master is also ready, nothing changes.
            Dictionary<uint, Player> playerlist = CharacterManager.Instance().GetPlayers();
            int totalPlayer = playerlist.Count;
            foreach (KeyValuePair<uint, Player> pair in playerlist)
            {
                if (pair.Value.GetPlayerReadyGame() != 1)
                {
                    nNoReadyNum++;
                }
            }
            //2.
            if (nNoReadyNum > 0)
            {
                ShowWarningReadyGame(false);
            }
            else
            {
                if (TMaster.GetPlayerReadyGame() == 0)
                {
                    ShowWarningReadyGame(true);
                }                
            }

        }
    }

    /// <summary>
    /// Clears the head's ready marker, resets the button look when it is the master, and hides the
    /// warning in every case.
    /// </summary>
    public void PlayerCancelGame(uint nAccountID)
    {
        Player player = CharacterManager.Instance().GetCharacter(nAccountID) as Player;
        if (player  == null)
        {
            return;
        }
        int headIndex = player.bHeadIndex;
        SetHeadReadyStatus(headIndex, false);
        if (nAccountID == nMasterAccountID)
        {
            SetReadyStatus(0);
            ShowWarningReadyGame(false);
        }
        else
        {
            ShowWarningReadyGame(false);
        }
    }

    /// <summary>
    /// Server-driven start of the ready warning: stores the seconds, which DelayShowReadyTime
    /// counts down from, and writes the starting value to the label at once.
    /// </summary>
    public void WarningReadyGame(uint nCDTime)
    {
        Debug.Log(string.Format(" Ready Time[{0}]" , nCDTime));
        nReadyTime = (int)nCDTime;
        if (mReadyTImeText != null)
        {
            mReadyTImeText.text = nReadyTime.ToString();
        }
        bShowReadyTime = true;
        ShowWarningReadyGame(true);
    }

    /// <summary>
    /// Shared switch for the ready warning. It sets the flag the countdown coroutine polls, toggles
    /// and resets both tweens, and shows or hides the notice. When the room allows it, the numeric
    /// countdown is restarted, or its label is hidden.
    /// </summary>
    private void ShowWarningReadyGame(bool bShow)
    {
        bShowReadyTime = bShow;
        if (mReadyNOTag != null && mReadyTweenScale != null)
        {
            mReadyNOTag.enabled = bShow;
            mReadyNOTag.Reset();
            mReadyTweenScale.enabled = bShow;
            mReadyTweenScale.Reset();
        }
        mReadyTagNotice.SetActive(bShow);
        if (bCanShowDelayTime)
        {
            if (bShow)
            {
                if (mReadyTimeCD != null) StopCoroutine(mReadyTimeCD);
                mReadyTimeCD = DelayShowReadyTime();
                StartCoroutine(mReadyTimeCD);
            }
            else
            {
                if (mReadyTImeText != null)
                {
                    mReadyTImeText.text = nReadyTime.ToString();
                    mReadyTImeText.gameObject.SetActive(false);
                }
            }
        }
    }

    #region DelayCoroutine
    /// <summary>
    /// Takes a copy of nReadyTime when it starts and counts it down once per second while
    /// bShowReadyTime holds. Example: 3 shows 3, 2, 1, then hides the label at 0; the loop keeps
    /// ticking, with the label hidden, until the flag is cleared.
    /// </summary>
    private IEnumerator DelayShowReadyTime()
    {
        int nTime = nReadyTime;
        while (bShowReadyTime)
        {
            if (mReadyTImeText != null)
            {
                mReadyTImeText.text = nTime.ToString();
                mReadyTImeText.gameObject.SetActive(true);
                if (nTime<=0)
                {
                    mReadyTImeText.gameObject.SetActive(false);
                }
            }
            yield return new WaitForSeconds(1.0f);
            nTime--;
        }        
        yield break;
    }
	#endregion

    //网络消息
    private void SendRoomChat(uint nAccountID , uint nRoomID , string chatdata)
    {
        // Request 20094u carries the sender's account, the room id and the raw chat text.
        SocketMessage.SendBegin("login", 20094u);
        SocketMessage.SendUint(nAccountID);
        SocketMessage.SendUint(nRoomID);
        SocketMessage.SendString(chatdata);
        SocketMessage.SendEnd();
    }

    /// <summary>
    /// Incoming room chat: an unknown sender is logged and dropped; otherwise "name:text" is
    /// filtered and appended.
    /// </summary>
    public void AddOtherChat(uint nAccID , string chatdata)
    {
        Player player = CharacterManager.Instance().GetCharacter(nAccID) as Player;
        if(player == null)
        {
            Debug.LogError(string.Format("Get player [{0}] fail" , nAccID));
            return;
        }
        string name = player.GetName();
        string strOut = name +":" + chatdata;
        ChatManager.Instance().MsgFilter(ref strOut);
        if (textList != null)
        {
            textList.Add(strOut);
        }
    }

    /// <summary>
    /// 1.通知
    /// 2.警告
    /// </summary>
    /// <param name="message"></param>
    public void AddSystemMessage(string systemname , string message)
    {
        //添加房间聊天记录
        string strOut = "[ff0000]" + systemname + ":" + message + "[ff0000]";
        // System lines are wrapped in red color tags and filtered like player chat.
        ChatManager.Instance().MsgFilter(ref strOut);
        if (textList != null)
        {
            textList.Add(strOut);
        }
    }

    public void AddOtherPrivateChat(string playername , string chatdata)
    {
        // Private chat uses the same red wrapping and filter as system messages.
        string strOut = "[ff0000]" + playername + ":" + chatdata +  "[ff0000]";
        ChatManager.Instance().MsgFilter(ref strOut);
        if (textList != null)
        {
            textList.Add(strOut);
        }
    }

    /// <summary>
    /// Formats localized string 110 with the player's name and shows it in red; this line does not
    /// go through MsgFilter.
    /// </summary>
    public void AddFriendSuccess(string player)
    {
        string message = StringManager.Instance().Get(110);
        message = string.Format(message, player);
        string strOut = "[ff0000]" + message + "[ff0000]";
        if (textList != null)
        {
            textList.Add(strOut);
        }
    }

    /// <summary>
    /// Shown instead of sending a friend request when the selected player is already a friend.
    /// </summary>
    public void ThePlayerWasFriend(string strPlayerName)
    {
        string message = StringManager.Instance().Get(25);
        message = string.Format(message, strPlayerName);
        string strOut = "[ff0000]" + message + "[ff0000]";
        ChatManager.Instance().MsgFilter(ref strOut);
        if (textList != null)
        {
            textList.Add(strOut);
        }
    }

    /// <summary>
    /// Starts the visual countdown, blocks the ready toggle through mCanCancelGame, clears the
    /// Invite and Matching markers on the empty seats, and disables mode switching.
    /// </summary>
    public void StartShowCountDown()
    {
        mRoomCountDown.StartShowCountDown(true);
        mCanCancelGame = false;
        ShowAllReadyWait(false);
        m_changeModelBtn.isEnabled = false;

    }

    /// <summary>
    /// Reverses StartShowCountDown. The mode button is re-evaluated only when no mode cooldown is
    /// running; otherwise ChangeModelCoodTime re-enables it when the cooldown ends.
    /// </summary>
    public void StopShowCountDown()
    {
        mRoomCountDown.StopShowCountDown();
        mCanCancelGame = true;
        ShowAllReadyWait(true);
        if (!m_isChangeModelCood)
        {
            InitModelBtn();
        }
    }

    /// <summary>
    /// For heads 2 to 4, hides both markers and then shows Invite for the owner or Matching for
    /// others, according to bShow. A head missing either child is skipped.
    /// </summary>
    void ShowAllReadyWait(bool bShow)
    {
        Transform tf = null;
        Transform tf2 = null;
        tf = mPlay2.transform.FindChild("BackgroundWithNoIcon/Matching");
        tf2 = mPlay2.transform.FindChild("BackgroundWithNoIcon/Invite");
        if (tf != null && tf2 != null)
        {
            tf.gameObject.SetActive(false);
            tf2.gameObject.SetActive(false);
            if (TMaster.bHomeownes)
            {
                tf2.gameObject.SetActive(bShow);
            }
            else
            {
                tf.gameObject.SetActive(bShow);
            }
        }
        tf = mPlay3.transform.FindChild("BackgroundWithNoIcon/Matching");
        tf2 = mPlay3.transform.FindChild("BackgroundWithNoIcon/Invite");
        if (tf != null && tf2 != null)
        {
            tf.gameObject.SetActive(false);
            tf2.gameObject.SetActive(false);
            if (TMaster.bHomeownes)
            {
                tf2.gameObject.SetActive(bShow);
            }
            else
            {
                tf.gameObject.SetActive(bShow);
            }
        }
        tf = mPlay4.transform.FindChild("BackgroundWithNoIcon/Matching");
        tf2 = mPlay4.transform.FindChild("BackgroundWithNoIcon/Invite");
        if (tf != null && tf2 != null)
        {
            tf.gameObject.SetActive(false);
            tf2.gameObject.SetActive(false);
            if (TMaster.bHomeownes)
            {
                tf2.gameObject.SetActive(bShow);
            }
            else
            {
                tf.gameObject.SetActive(bShow);
            }
        }
    }

    /// <summary>
    /// Shows the start notice for delayTim seconds and then hides it.
    /// </summary>
    IEnumerator OnCancelGameNotice(int delayTim)
    {
        mReadyNotice.gameObject.SetActive(true);
        yield return new WaitForSeconds(delayTim);
        mReadyNotice.gameObject.SetActive(false);
    }

    /// <summary>
    /// The master's own expression is skipped because OnBtnEmotion already played it locally.
    /// </summary>
    public void OnSCNoticeExpression(uint nAccountID, byte bExpression)
    {
        if (nAccountID == TMaster.GetAccountID())
        {
            return;
        }
        Character otherplayer = CharacterManager.Instance().GetCharacter(nAccountID);
        ShowExpression(otherplayer, (EXPRESSION)bExpression);
    }

    /// <summary>
    /// The chat log is shown again even when the player is unknown. Only the first three
    /// expressions play a sound, and EXP_KISS also starts effect 24.
    /// </summary>
    private void ShowExpression(Character player, EXPRESSION type)
    {        
        textList.gameObject.SetActive(true);

        if (player == null)
        {
            return;
        }
        switch (type)
        {
            case EXPRESSION.EXP_TIAOXIN:

                AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_ROOM_TIAOXIN, (SEX)player.GetSex());
                break;
            case EXPRESSION.EXP_LAUGHTER:
                AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_ROOM_LAUGHTER, (SEX)player.GetSex());
                break;
            case EXPRESSION.EXP_KISS:
                AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_ROOM_KISS, (SEX)player.GetSex());
                player.StartEffect(24);
                break;
        }
        // Every type, including those without a sound, sets the character's emotion to its numeric
        // value 1 to 9.
        player.SetCharacterEmotion((int)type);
    }

    #endregion
    #region 技能

    /// <summary>
    /// Shows exactly one of the three skill icons for the equipped skill's type; any other type
    /// leaves the icons as they are.
    /// </summary>
    private void setSkillID()
    {
        byte type = SkillManager.Instance().GetEquipSkill().cfg_Type;
        switch (type)
        {
            case (byte)SkillType.SKILL_QUMOAOYI:
                m_skillCombo.SetActive(true);
                m_skillAddSpeed.SetActive(false);
                m_skillGold.SetActive(false);
                break;
            case (byte)SkillType.SKILL_LINGHUNJUEXING:
                m_skillCombo.SetActive(false);
                m_skillAddSpeed.SetActive(true);
                m_skillGold.SetActive(false);
                break;

            case (byte)SkillType.SKILL_TANLANZHIXIN:
                m_skillCombo.SetActive(false);
                m_skillAddSpeed.SetActive(false);
                m_skillGold.SetActive(true);
                break;
            default :
                break;
        }
    }

    /// <summary>
    /// Handler for SkillManager.OnSkillEquip. It returns if any icon reference is null, then
    /// applies the same type-to-icon mapping as setSkillID, using the type passed in.
    /// </summary>
    public void OnChangeSkillIcon(byte type)
    {
        if (m_skillCombo == null || m_skillAddSpeed == null || m_skillGold == null)
        { return; }
        ushort skillID = SkillManager.Instance().GetEquipSkill().cfg_SkillID;
        switch (type)
        {
            case (byte)SkillType.SKILL_QUMOAOYI:
                m_skillCombo.SetActive(true);
                m_skillAddSpeed.SetActive(false);
                m_skillGold.SetActive(false);
                break;
            case (byte)SkillType.SKILL_LINGHUNJUEXING:
                m_skillCombo.SetActive(false);
                m_skillAddSpeed.SetActive(true);
                m_skillGold.SetActive(false);
                break;

            case (byte)SkillType.SKILL_TANLANZHIXIN:
                m_skillCombo.SetActive(false);
                m_skillAddSpeed.SetActive(false);
                m_skillGold.SetActive(true);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Asks the server to equip the next skill type and disables the button for two seconds. The
    /// icon changes only when the equip event comes back.
    /// </summary>
    private void OnClickChangeSkillBtn(GameObject obj)
    {
        uint accountId = TMaster.GetAccountID();
        ushort nextSkillType = SkillManager.Instance().GetNextSkillType();
        CS_EQUIPMENT_SKILL(accountId, nextSkillType);
        m_ChangeSkillBtn.isEnabled = false;
        StartCoroutine(ChangeSkillCoodTime(2));

    }

    private IEnumerator ChangeSkillCoodTime(float time)
    {
        yield return new WaitForSeconds(time);
        m_ChangeSkillBtn.isEnabled = true;
    }

    private void CS_EQUIPMENT_SKILL(uint accountId, ushort skillid)
    {
        // Request 20061u carries the account id and the skill as a 16-bit value; the
        // ushort-to-short cast keeps the same bits.
        SocketMessage.SendBegin("login", 20061u);
        SocketMessage.SendUint(accountId);
        SocketMessage.SendShort((short)skillid);
        SocketMessage.SendEnd();
    }
    #endregion

    #region 竞赛模式道具模式
    //init callback
    private void InitModelBtn()
    {
        // Shows the icon for the master's current mode. The switch button is enabled only in room
        // type 1 and only for the owner; every other case disables it.
        if (TMaster.nGameMode == (byte)GameMode.GAME_MODE_ITEM_MULTI)
        {
            m_speedModel.SetActive(false);
            m_toolModel.SetActive(true);
        }
        else if (TMaster.nGameMode == (byte)GameMode.GAME_MODE_SPEED_MULTI)
        {
            m_speedModel.SetActive(true);
            m_toolModel.SetActive(false);
        }
        else
        {
            Debug.LogError("初始化房间的比赛模式图标时，主角身上的模式为 " + TMaster.nGameMode);
        }

        // 判断房间公开度
        if (TMaster.bRoomType != 1)
        {
            m_changeModelBtn.isEnabled = false;
            return;
        }
        if (!TMaster.bHomeownes)
        {
            m_changeModelBtn.isEnabled = false;
            return;
        }
        
        m_changeModelBtn.isEnabled = true;
    }

    //模式改变按钮
    private void OnClickChangeModelBtn(GameObject obj)
    {
        // Proceeds only when the current mode is one of the two known ones. Request 20205u carries
        // just the account and room id; the displayed mode changes when the server answers through
        // OnServerModelChange.
        byte newModel = 0;
        if (TMaster.nGameMode == (byte)GameMode.GAME_MODE_ITEM_MULTI)
        {
            newModel = (byte)GameMode.GAME_MODE_SPEED_MULTI;
        }
        else if (TMaster.nGameMode == (byte)GameMode.GAME_MODE_SPEED_MULTI)
        {
            newModel = (byte)GameMode.GAME_MODE_ITEM_MULTI;
        }
        else
        {
            Debug.LogError("点击模式改变按钮时，主角身上的模式为 " + TMaster.nGameMode);
            return;
        }
        uint accountId = TMaster.GetAccountID();
        uint roomID = TMaster.GetMasterCurRoomID();
        
        CS_CHANGE_GAME_MODE(accountId, roomID);
        m_changeModelBtn.isEnabled = false;
        // The two-second cooldown keeps the button disabled so one click cannot send repeated
        // requests.
        StartCoroutine(ChangeModelCoodTime(2));
    }

    private void CS_CHANGE_GAME_MODE(uint accountId,uint roomID)
    {
        SocketMessage.SendBegin("login", 20205u);
        SocketMessage.SendUint(accountId);
        SocketMessage.SendUint(roomID);
        SocketMessage.SendEnd();
    }

    //2s限时器
    private IEnumerator ChangeModelCoodTime(float time)
    {
        // While this flag is set, StopShowCountDown leaves the button alone. At the end the button
        // is re-enabled only if no start countdown is running.
        m_isChangeModelCood = true;
        yield return new WaitForSeconds(time);
        m_isChangeModelCood = false;
        if (mCanCancelGame)
        {
            m_changeModelBtn.isEnabled = true;
        }
        
    }

    /// <summary>
    /// Server notice of the room's mode: updates the icon and posts a red chat line.
    /// </summary>
    public void OnServerModelChange(byte newModel)
    {
        if (newModel == (byte)GameMode.GAME_MODE_ITEM_MULTI)
        {
            m_speedModel.SetActive(false);
            m_toolModel.SetActive(true);
            //添加聊天
            if(textList !=null)
                textList.Add("[ff0000]当前游戏模式为:道具赛");
        }
        else if(newModel == (byte)GameMode.GAME_MODE_SPEED_MULTI)
        {
            m_speedModel.SetActive(true);
            m_toolModel.SetActive(false);
            //添加聊天
            if (textList != null)
                textList.Add("[ff0000]当前游戏模式为:竞速赛");
        }
        else
        {
            Debug.LogError("服务器通知游戏模式改变时，新的模式为 " + newModel);
            return;
        }
        // The master's stored mode is updated only for a recognized value; InitModelBtn,
        // OnItemDesc and OnClickChangeModelBtn all read it.
        TMaster.nGameMode = newModel;
       
    }
    #endregion

    /// <summary>
    /// Called for every click through the generic handler. A click that just selected a head only
    /// clears the flag; any other click closes all four menus.
    /// </summary>
    private void HideAllSubMenu()
    {
        if (bSelectHead)
        {
            bSelectHead = false;
        }
        else
        {
            DisableSubmenu(0);
            DisableSubmenu(1);
            DisableSubmenu(2);
            DisableSubmenu(3);
        }
    }

    private void OnAllClicked(GameObject go)
    {
        HideAllSubMenu();
    }

    /// <summary>
    /// Random-task events refresh the quest icon; finishing all tasks switches it to the
    /// non-animated state.
    /// </summary>
    private void RandomTaskRewardOKEvent(uint nTaskid, TaskData nextData)
    {
        SetRandTask();
    }
    private void RandomTaskCompleteEvent(uint nTaskid)
    {
        SetRandTask();
    }
    private void RandomTaskCompleteAllEvent()//finish all task
    {
        SetFinishAllTask();
    }

    /// <summary>
    /// Caches the task and friend managers. The two countdown events are removed before being
    /// added, so running this again does not double-subscribe them.
    /// </summary>
    void Awake()
    {
        m_TaskMgr = TaskMgr.Instance();

        mRoomForFriendMgr = RoomForFriendMgr.Instance();
        if (mRoomForFriendMgr != null)
        {
            mRoomForFriendMgr.UpdateCDStartEvent -= UpdateCDStartEvent;
            mRoomForFriendMgr.UpdateCDStartEvent += UpdateCDStartEvent;

            mRoomForFriendMgr.UpdateCDEndEvent -= UpdateCDEndEvent;
            mRoomForFriendMgr.UpdateCDEndEvent += UpdateCDEndEvent;
            mRoomForFriendMgr.InvitedSuccessOrFailEvent += UpdateInvitedSuccessOrFailMessgae;
        }

        // Making this object NGUI's generic event handler routes every UI click through
        // OnAllClicked, which is how clicks outside a head close its menu.
        UICamera.genericEventHandler = gameObject;
        UIEventListener.Get(UICamera.genericEventHandler).onClick += OnAllClicked;
    }

    /// <summary>
    /// Protocol handlers are registered only when the login socket is connected at this point. The
    /// description panels and task event handlers are set up in every case.
    /// </summary>
    void Start()
    {
        SocketClient socketClient = CommunicationMgr.Instance().GetSocketClient("login");
        if (socketClient != null && socketClient.IsConnected())
        {
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_ROOM_CHAT, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_SEND_SYSMSG, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_PRIVATE_CHAT, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_DEL_PALYER, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_ADD_PLAYER, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_BROADCAST_READY_GAME, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_BROADCAST_CANCEL_READY, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_READYSTART, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_CANCEL_READYSTART, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_EXPRESSION, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_ADD_FRIEND, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_SYS_WARNING_READY, this);
            CommunicationMgr.Instance().RegisterMessageObject(PROTOCOL.SC_CHANGE_GAME_MODE, this);
        }
        InitItemDesc();
        InitSpeedDesc();
        m_TaskMgr.RandomTaskRewardOKEvent += RandomTaskRewardOKEvent;
        m_TaskMgr.RandomTaskCompleteEvent += RandomTaskCompleteEvent;
        m_TaskMgr.RandomTaskCompleteAllEvent += RandomTaskCompleteAllEvent;
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            // A master at player rank 8 also gets the multiplayer tips prefab.
            if (master.GetPlayerRank() == 8)
            {
                GameObject go = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MultiplayTips");
            }
        }
    }

    /// <summary>
    /// Removes the manager subscriptions made in Awake and Start so that managers which outlive
    /// this screen stop calling into it.
    /// </summary>
    void OnDestroy()
    {
        if (mRoomForFriendMgr != null)
        {
            mRoomForFriendMgr.UpdateCDStartEvent -= UpdateCDStartEvent;
            mRoomForFriendMgr.UpdateCDEndEvent -= UpdateCDEndEvent;
            mRoomForFriendMgr.InvitedSuccessOrFailEvent -= UpdateInvitedSuccessOrFailMessgae;
        }
        if(null != m_TaskMgr)
        {
            m_TaskMgr.RandomTaskRewardOKEvent -= RandomTaskRewardOKEvent;
            m_TaskMgr.RandomTaskCompleteEvent -= RandomTaskCompleteEvent;
            m_TaskMgr.RandomTaskCompleteAllEvent -= RandomTaskCompleteAllEvent;
        }
    }

    void OnEnable()
    {

    }
}
