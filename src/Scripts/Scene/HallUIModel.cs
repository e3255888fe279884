/*
 * Builds the hall's main screen from child objects found by path, wires every button to a handler,
 * and keeps the task button tween, the level gift animation and the first pay button in step with
 * Master and TaskMgr state. UIIntialize must run first: it caches the master and the task manager
 * and looks up each button. Only when every button is found does it register click handlers and
 * subscribe to events, which OnDestroy removes. Mode buttons either send CS_AUTO_MATCH with a mode
 * byte or open the PVE stage list through StageMgr, and most other buttons instantiate a prefab,
 * initialise its model and may hide the hall.
 */
using UnityEngine;

/************************************************************************/
/* HallUIModel : class
 * brief : Hall main UI
  1. hall buttons open the other UIs (pack, mall, skill, task, friend, ...)
  2. game mode buttons ask the server for a match (CS_AUTO_MATCH) or open the PVE stage list
  the level bar, power, tips and top panel run by themselves (HallLevel, PowerDisplay, TipsLabelScript, TopPanel)
*/
/************************************************************************/

public class HallUIModel : MonoBehaviour
{
    // Preafab Configuration
    private string s_strPackUIPreafab = "UI/Prefabs/PackUI";
    /// <summary>
    /// Like the pack path above, these paths are read only by the click handlers, which pass them
    /// to Utility.CreateGameObjectFromPrefab and check the result for null.
    /// </summary>
    private string s_strMallUIPreafab = "UI/Prefabs/Shop/MallUI";
    private string s_strSkillUIPreafab = "UI/Prefabs/Skill/SkillUI";
    private string s_strUpgradeUIPreafab = "UI/Prefabs/EquipUpgrade/AvatarUpgrade";
    private string s_strTaskUIPreafab = "UI/Prefabs/Task/Quest";
    private string s_strFriendUIPreafab = "UI/Prefabs/SocialChatAndFriends/FriendUI";
    private string s_strSocialChatUIPreafab = "UI/Prefabs/SocialChatAndFriends/SocialChatUI";
    private string s_strLeaderboardUIPreafab = "UI/Prefabs/LeaderboardUI";
    private string s_strActiveUIPreafab = "UI/Prefabs/ActiveAndUpdateLog/ActiveUI";
    private string s_strSystemSettingPreafab = "UI/Prefabs/SystemSetting";
    private string s_strFirstPayPreafab = "UI/Prefabs/FirstPay";
    private string s_strRechargeGiftPreafab = "UI/Prefabs/RechargeGift";
    private string s_strLevelGiftPreafab = "UI/Prefabs/LevelGiftUI";
    private string s_strAllRewardsPreafab = "UI/Prefabs/AllRewardsUI";

    /// <summary>
    /// Stored by UIIntialize and handed to the pack, mall and upgrade models.
    /// </summary>
    private GameObject m_MapObject;

    //游戏模式
    private GameObject mBtnStart;
    /// <summary>
    /// Hidden at start, shown by the start button, and hidden again by the close button or by a
    /// mode choice.
    /// </summary>
    private GameObject mModePanel;
    private GameObject mBtnMode1;       //单人跑
    private GameObject mBtnMode2;       //多人道具赛
    private GameObject mBtnMode3;       //多人竞速赛
    private GameObject mBtnMode4;       //PVE关卡
    private GameObject mBtnModeClose;

    //功能按钮
    private GameObject mBtnPack;
    private GameObject mBtnUpgrade;
    private GameObject mBtnShop;
    private GameObject mBtnSkill;
    private GameObject mQuest;
    private GameObject mBtnFriend;
    private GameObject mBtnChat;
    private GameObject mBtnRank;
    private GameObject mBtnActive;
    private GameObject mBtnSetting;
    private GameObject mBtnPay;
    private GameObject mBtnFirstPay;
    private GameObject mBtnRecharge;
    private GameObject mBtnLvGift;
    private GameObject mBtnReward;

    /// <summary>
    /// Toggling enabled on this TweenScale turns the task button animation on or off; it stays null
    /// when the Background_0 child is missing, and UpdateTaskAni then does nothing.
    /// </summary>
    private TweenScale mTaskAni;
    private GameObject mLvGiftAni;

    /// <summary>
    /// Holds the last pack UI created, so CreateMallUI can tell whether the mall was opened from
    /// the pack. Unity's == null treats a destroyed object as null, so a closed pack counts as
    /// absent.
    /// </summary>
    private GameObject mPackUI;
    /// <summary>
    /// Kept so the recharge events can update the gift panel while it is open.
    /// </summary>
    private GameObject mRechargeGiftUI;
    private GameObject mLeaderboardUI;

    private Master mTMaster;
    private TaskMgr mTaskMgr;

    /// <summary>
    /// Every lookup is relative to this object's transform, so the hall hierarchy must already be
    /// in place when this is called.
    /// </summary>
    public void UIIntialize(GameObject mapObject)
    {
        m_MapObject = mapObject;
        mTMaster = CharacterManager.Instance().GetMaster();
        mTaskMgr = TaskMgr.Instance();

        mBtnStart = FindObject("ButtonStart");
        mModePanel = FindObject("ModePanel");
        mBtnMode1 = FindObject("ModePanel/ButtonMode1");
        mBtnMode2 = FindObject("ModePanel/ButtonMode2");
        mBtnMode3 = FindObject("ModePanel/ButtonMode3");
        mBtnMode4 = FindObject("ModePanel/ButtonMode4");
        mBtnModeClose = FindObject("ModePanel/ButtonClose");

        mBtnPack = FindObject("ButtonPack");
        mBtnUpgrade = FindObject("ButtonUpgrade");
        mBtnShop = FindObject("ButtonShop");
        mBtnSkill = FindObject("ButtonSkill");
        mQuest = FindObject("ButtonTask");
        mBtnFriend = FindObject("ButtonFriend");
        mBtnChat = FindObject("ButtonChat");
        mBtnRank = FindObject("ButtonRank");
        mBtnActive = FindObject("ButtonActive");
        mBtnSetting = FindObject("ButtonSetting");
        mBtnPay = FindObject("ButtonPay");
        mBtnFirstPay = FindObject("ButtonFirstPay");
        mBtnRecharge = FindObject("ButtonRecharge");
        mBtnLvGift = FindObject("ButtonLvGift");
        mBtnReward = FindObject("ButtonReward");

        // If any lookup fails, the method logs and returns before adding any handler or event.
        // mTMaster and mTaskMgr are already set, so OnDestroy still removes handlers, and C#
        // ignores removing a handler that was never added.
        if (null == mTMaster
            || null == mBtnStart || null == mModePanel || null == mBtnMode1 || null == mBtnMode2
            || null == mBtnMode3 || null == mBtnMode4 || null == mBtnModeClose
            || null == mBtnPack || null == mBtnUpgrade || null == mBtnShop || null == mBtnSkill
            || null == mQuest || null == mBtnFriend || null == mBtnChat || null == mBtnRank
            || null == mBtnActive || null == mBtnSetting || null == mBtnPay || null == mBtnFirstPay
            || null == mBtnRecharge || null == mBtnLvGift || null == mBtnReward)
        {
            Debug.LogError("HallUIModel UIIntialize fail, element has null");
            return;
        }

        // Both animation children are optional: a missing one leaves its field null, and
        // ShowTaskUI and OnSetLvGiftBtnAni then skip it.
        Transform ts = mQuest.transform.FindChild("Background_0");
        if (ts != null)
        {
            mTaskAni = ts.GetComponent<TweenScale>();
        }
        ts = mBtnLvGift.transform.FindChild("Ani");
        if (ts != null)
        {
            mLvGiftAni = ts.gameObject;
        }

        // The handlers are set with =, which replaces any earlier click handler on the same
        // listener.
        UIEventListener.Get(mBtnStart).onClick = OnStartClick;
        UIEventListener.Get(mBtnMode1).onClick = OnMode1Click;
        UIEventListener.Get(mBtnMode2).onClick = OnMode2Click;
        UIEventListener.Get(mBtnMode3).onClick = OnMode3Click;
        UIEventListener.Get(mBtnMode4).onClick = OnMode4Click;
        UIEventListener.Get(mBtnModeClose).onClick = OnModeCloseClick;

        UIEventListener.Get(mBtnPack).onClick = OnPackButtonClick;
        UIEventListener.Get(mBtnUpgrade).onClick = OnUpgradeClick;
        UIEventListener.Get(mBtnShop).onClick = OnShopClick;
        UIEventListener.Get(mBtnSkill).onClick = OnAblityButtonClick;
        UIEventListener.Get(mQuest).onClick = OnTaskClick;
        UIEventListener.Get(mBtnFriend).onClick = OnFriendClick;
        UIEventListener.Get(mBtnChat).onClick = OnChatClick;
        UIEventListener.Get(mBtnRank).onClick = OnRankClick;
        UIEventListener.Get(mBtnActive).onClick = OnActiveClick;
        UIEventListener.Get(mBtnSetting).onClick = OnSettingClick;
        UIEventListener.Get(mBtnPay).onClick = OnPayClick;
        UIEventListener.Get(mBtnFirstPay).onClick = OnFirstPayClick;
        UIEventListener.Get(mBtnRecharge).onClick = OnRechargeClick;
        UIEventListener.Get(mBtnLvGift).onClick = OnLvGiftClick;
        UIEventListener.Get(mBtnReward).onClick = OnRewardClick;

        mModePanel.SetActive(false);
        // The first pay button shows only while bFirstRechargeGive is 0, and
        // UpdateFirstAwardResult applies the same rule again.
        mBtnFirstPay.SetActive(mTMaster.bFirstRechargeGive == 0);
        ShowTaskUI(true);
        OnSetLvGiftBtnAni();

        // Each subscription is paired with a removal in OnDestroy, so Master and TaskMgr do not
        // keep calling into a destroyed hall.
        mTMaster.OnRmbRechargeUpdate += OnRmbRechargeUpdate;
        mTMaster.OnRmbRechargeGetOK += OnRmbRechargeGetOK;
        mTaskMgr.MainTaskStatusChangeEvent += MainTaskStatusChangeEvent;
        mTaskMgr.RandomTaskCompleteEvent += RandomTaskCompleteEvent;
        mTaskMgr.RandomTaskRewardOKEvent += RandomTaskRewardOKEvent;
        mTaskMgr.RandomTaskCompleteAllEvent += RandomTaskCompleteAllEvent;

        //新手引导
        if (!GuideManager.Instance().IsGuideFinish())
        {
            // Picks up an unfinished beginner guide at its current step.
            GuideManager.Instance().ShowGuideUIAfter(GuideManager.Instance().m_CurrentStep, true);
        }

        //从关卡结算回来(再次挑战,下一关), 打开关卡列表
        if (StageMgr.Instance().mCurAskStageID != 0)
        {
            // StageWin.QuitStage sets mCurAskStageID to the stage chosen on the results screen, or
            // to 0 for the back button, so only Again and Next reopen the list here.
            StageMgr.Instance().OpenStageListUI();
        }
    }

    /// <summary>
    /// Paths use slashes for nested children, such as ModePanel/ButtonMode1; a missing child
    /// returns null rather than throwing.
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

    #region 任务
    /// <summary>
    /// Hiding the task button skips the animation update, while showing it refreshes the tween to
    /// the current task state.
    /// </summary>
    public void ShowTaskUI(bool bShow)
    {
        if (mQuest == null)
        {
            return;
        }
        mQuest.SetActive(bShow);
        if (bShow)
        {
            UpdateTaskAni();
        }
    }

    //有任务完成可领取奖励时,任务按钮播放动画
    private void UpdateTaskAni()
    {
        // Priority order: when every task is finished the animation is off; in main task mode it
        // follows main task completion; otherwise it follows random task completion.
        if (mTaskAni == null || mTaskMgr == null)
        {
            return;
        }
        if (mTaskMgr.bFinishAllTask)
        {
            mTaskAni.enabled = false;
        }
        else if (mTaskMgr.bMainTask)
        {
            mTaskAni.enabled = mTaskMgr.GetMainTaskISCompleted();
        }
        else
        {
            mTaskAni.enabled = mTaskMgr.GetRandomTaskISCompleted();
        }
    }

    /// <summary>
    /// These four handlers ignore their arguments and recompute the animation from TaskMgr state.
    /// </summary>
    private void MainTaskStatusChangeEvent(TaskData data)
    {
        UpdateTaskAni();
    }

    private void RandomTaskCompleteEvent(uint nTaskid)
    {
        UpdateTaskAni();
    }

    private void RandomTaskRewardOKEvent(uint nTaskid, TaskData nextData)
    {
        UpdateTaskAni();
    }

    private void RandomTaskCompleteAllEvent()
    {
        UpdateTaskAni();
    }

    void OnTaskClick(GameObject obj)
    {
        Utility.CreateGameObjectFromPrefab(s_strTaskUIPreafab);
    }
    #endregion

    #region 游戏模式
    void OnStartClick(GameObject obj)
    {
        OnStartClickNotice();
    }

    /// <summary>
    /// OnStartClick only forwards here; this public entry does the actual opening of the mode
    /// panel.
    /// </summary>
    public void OnStartClickNotice()
    {
        if (mModePanel != null)
        {
            mModePanel.SetActive(true);
        }
    }

    void OnModeCloseClick(GameObject obj)
    {
        mModePanel.SetActive(false);
    }

    //单人跑
    void OnMode1Click(GameObject obj)
    {
        // When the current guide step's sequence number is 10, the guide moves on to its next
        // named step before matching starts; the handlers for steps 11, 12 and 13 below follow the
        // same pattern.
        if (GuideManager.Instance().GetStepSquenceNum(GuideManager.Instance().m_CurrentStep) == 10)
        {
            GuideManager.Instance().m_CurrentStep = "10_2_OnePModeShow";
        }
        // The GameMode value is sent as a single byte.
        CS_AUTO_MATCH((byte)GameMode.GAME_MODE_SPEED_ONE);
    }

    //多人道具赛
    public void OnMode2Click(GameObject obj)
    {
        if (GuideManager.Instance().GetStepSquenceNum(GuideManager.Instance().m_CurrentStep) == 11)
        {
            GuideManager.Instance().m_CurrentStep = "11_2_OneVOneModePressStart";
        }
        CS_AUTO_MATCH((byte)GameMode.GAME_MODE_ITEM_MULTI);
    }

    //多人竞速赛
    void OnMode3Click(GameObject obj)
    {
        CS_AUTO_MATCH((byte)GameMode.GAME_MODE_SPEED_MULTI);
    }

    //PVE关卡列表
    void OnMode4Click(GameObject obj)
    {
        if (GuideManager.Instance().GetStepSquenceNum(GuideManager.Instance().m_CurrentStep) == 12)
        {
            GuideManager.Instance().m_CurrentStep = "12_2_PVEModeSelect";
        }
        if (mModePanel != null)
        {
            mModePanel.SetActive(false);
        }
        // No server request is sent here; StageMgr opens the stage list.
        StageMgr.Instance().OpenStageListUI();
    }

    //请求自动匹配, 服务器返回SC_ENTER_ROOM
    private void CS_AUTO_MATCH(byte nGameMode)
    {
        // Without a master, no request is sent and the mode panel stays open.
        if (mTMaster == null)
        {
            return;
        }
        if (mModePanel != null)
        {
            mModePanel.SetActive(false);
        }

        // Message fields in order: the protocol ID, the account ID as a uint and the mode byte,
        // then SendEnd.
        SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_AUTO_MATCH);
        SocketMessage.SendUint(mTMaster.GetAccountID());
        SocketMessage.SendByte(nGameMode);
        SocketMessage.SendEnd();
    }
    #endregion

    #region 背包 商城 技能 升级
    //打开全屏界面时隐藏大厅界面, 全屏界面关闭时再显示
    private void HideHallUI(bool bHideTask)
    {
        // The hall is hidden only when the current scene is a HallScene.
        HallScene scene = SceneManager.Instance().GetCurScene() as HallScene;
        if (scene != null)
        {
            scene.ShowHallUI(false);
        }
        // The pack, mall and skill screens pass true; the upgrade, friend and chat screens pass
        // false, so the task button stays visible.
        if (bHideTask)
        {
            ShowTaskUI(false);
        }
    }

    public void OnPackButtonClick(GameObject obj)
    {
        // Kept in mPackUI so that a later CreateMallUI call can destroy this pack and reopen the
        // mall in pack mode.
        mPackUI = Utility.CreateGameObjectFromPrefab(s_strPackUIPreafab);
        if (mPackUI == null)
        {
            return;
        }
        PackModel packModel = mPackUI.GetComponent<PackModel>();
        if (packModel != null)
        {
            packModel.SetMainUI(m_MapObject, ShowUpgradeType.SHOW_UPGRADE_0);
        }
        HideHallUI(true);
    }

    //商城按钮: 先请求商品信息, 返回SC_SHOP_ITEMINFO后打开商城(CreateMallUI)
    void OnShopClick(GameObject obj)
    {
        NoticeShopBtnClick();
    }

    public void NoticeShopBtnClick()
    {
        if (mTMaster == null)
        {
            return;
        }
        // No mall is built here. Without a master, nothing is sent and no waiting UI is shown.
        SceneManager.Instance().ShowWaitingUI(true);

        SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_SHOP_ITEMINFO);
        SocketMessage.SendUint(mTMaster.GetAccountID());
        SocketMessage.SendEnd();
    }

    public void CreateMallUI()
    {
        //从背包的商城按钮打开, 商城关闭后回到背包
        OpenMallUIType openType = OpenMallUIType.OPEN_HALL;
        // DestroyImmediate removes the pack before the mall is instantiated, and OPEN_PACK tells
        // the mall model where to return.
        if (mPackUI != null)
        {
            openType = OpenMallUIType.OPEN_PACK;
            DestroyImmediate(mPackUI);
        }

        GameObject mallUI = Utility.CreateGameObjectFromPrefab(s_strMallUIPreafab);
        if (mallUI == null)
        {
            return;
        }
        MallUIModel mallModel = mallUI.GetComponent<MallUIModel>();
        if (mallModel != null)
        {
            mallModel.OnInit(m_MapObject, openType);
        }
        HideHallUI(true);
    }

    public void OnAblityButtonClick(GameObject obj)
    {
        GameObject skillUI = Utility.CreateGameObjectFromPrefab(s_strSkillUIPreafab);
        if (skillUI == null)
        {
            return;
        }
        SkillUIModel skillModel = skillUI.GetComponent<SkillUIModel>();
        if (skillModel != null)
        {
            // The skill model gets this hall object rather than the map object.
            skillModel.SetHallUI(gameObject);
        }
        HideHallUI(true);
    }

    void OnUpgradeClick(GameObject obj)
    {
        if (GuideManager.Instance().GetStepSquenceNum(GuideManager.Instance().m_CurrentStep) == 13)
        {
            GuideManager.Instance().m_CurrentStep = "13_3_UpgradeClothZhuangshi";
        }

        GameObject upgradeUI = Utility.CreateGameObjectFromPrefab(s_strUpgradeUIPreafab);
        if (upgradeUI == null)
        {
            return;
        }
        EquipmentUpgradeModel upgradeModel = upgradeUI.GetComponent<EquipmentUpgradeModel>();
        if (upgradeModel != null)
        {
            // The upgrade screen is marked as opened from the hall and receives the map object.
            upgradeModel.InitData(ShowUpgradeType.SHOW_UPGRADE_0, OpenUpgradeUIBeforeUIType.OPEN_UPGRADE_FROM_HADLL, m_MapObject);
        }
        HideHallUI(false);
    }
    #endregion

    #region 社交 排行榜
    void OnFriendClick(GameObject obj)
    {
        GameObject friendUI = Utility.CreateGameObjectFromPrefab(s_strFriendUIPreafab);
        if (friendUI == null)
        {
            return;
        }
        FriendModel friendModel = friendUI.GetComponent<FriendModel>();
        if (friendModel != null)
        {
            friendModel.OnInitUI();
        }
        HideHallUI(false);
    }

    void OnChatClick(GameObject obj)
    {
        GameObject socialChatUI = Utility.CreateGameObjectFromPrefab(s_strSocialChatUIPreafab);
        if (socialChatUI == null)
        {
            return;
        }
        SocialChatModel chatModel = socialChatUI.GetComponent<SocialChatModel>();
        if (chatModel != null)
        {
            chatModel.OnInitUI();
        }
        HideHallUI(false);
    }

    void OnRankClick(GameObject obj)
    {
        // Kept so OnLeaderboardOk can destroy this same instance.
        mLeaderboardUI = Utility.CreateGameObjectFromPrefab(s_strLeaderboardUIPreafab);
        if (mLeaderboardUI == null)
        {
            return;
        }
        LeaderboardUI leaderboard = mLeaderboardUI.GetComponent<LeaderboardUI>();
        if (leaderboard != null)
        {
            leaderboard.OnOkPressed += OnLeaderboardOk;
        }

        //返回两个SC_RANK_DATA, 各带自己的类型 0:好友排行 1:全服排行
        CS_RANK_DATA();
    }

    /// <summary>
    /// Builds CS_RANK_DATA with the account ID as its only field.
    /// </summary>
    private void CS_RANK_DATA()
    {
        SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_RANK_DATA);
        SocketMessage.SendUint(mTMaster.GetAccountID());
        SocketMessage.SendEnd();
    }

    private void OnLeaderboardOk()
    {
        if (mLeaderboardUI != null)
        {
            // Destroy takes effect at the end of the frame; Utility.ClearMemory runs right after
            // it is requested.
            Destroy(mLeaderboardUI);
        }
        Utility.ClearMemory();
    }
    #endregion

    #region 活动 设置 充值 礼包
    /// <summary>
    /// The active, setting, pay, first pay, recharge, level gift and reward screens open over the
    /// hall without calling HideHallUI.
    /// </summary>
    void OnActiveClick(GameObject obj)
    {
        GameObject activeUI = Utility.CreateGameObjectFromPrefab(s_strActiveUIPreafab);
        if (activeUI == null)
        {
            return;
        }
        ActiveUIModel activeModel = activeUI.GetComponent<ActiveUIModel>();
        if (activeModel != null)
        {
            activeModel.OnInit();
        }
    }

    void OnSettingClick(GameObject obj)
    {
        Utility.CreateGameObjectFromPrefab(s_strSystemSettingPreafab);
    }

    void OnPayClick(GameObject obj)
    {
        PayMgr.Instance().OpenPayUI();
    }

    void OnFirstPayClick(GameObject obj)
    {
        Utility.CreateGameObjectFromPrefab(s_strFirstPayPreafab);
    }

    //领取首充奖励返回 0:领取成功 1:首充奖励已领取
    public void UpdateFirstAwardResult(byte bResult)
    {
        if (mTMaster == null || mBtnFirstPay == null)
        {
            return;
        }
        // A result of 1 leaves the flag as it is. Either way the button's visibility is
        // recomputed: a result of 0 sets the flag to 1 and hides the button.
        if (bResult == 0)
        {
            mTMaster.bFirstRechargeGive = 1;
        }
        mBtnFirstPay.SetActive(mTMaster.bFirstRechargeGive == 0);
    }

    void OnRechargeClick(GameObject obj)
    {
        mRechargeGiftUI = Utility.CreateGameObjectFromPrefab(s_strRechargeGiftPreafab);
        if (mRechargeGiftUI == null)
        {
            return;
        }
        RechargeGift rechargeGift = mRechargeGiftUI.GetComponent<RechargeGift>();
        if (rechargeGift != null)
        {
            // The panel starts with the master's current recharge total, its tag and its reward
            // values.
            rechargeGift.InitData(mTMaster.GetRMBRecharge(), mTMaster.RechargeRmbTag, mTMaster.nRewardRmb);
        }
    }

    //累充数据更新(SC_REQUEST_FEEDBACK_DATA)
    private void OnRmbRechargeUpdate(uint nRmb)
    {
        // Recharge events arrive whether or not the panel is open; when it was never opened or has
        // been destroyed, they are ignored.
        if (mRechargeGiftUI == null)
        {
            return;
        }
        RechargeGift rechargeGift = mRechargeGiftUI.GetComponent<RechargeGift>();
        if (rechargeGift != null)
        {
            rechargeGift.UpdateData(nRmb, mTMaster.RechargeRmbTag, mTMaster.nRewardRmb, true);
        }
    }

    //累充奖励领取成功(SC_RECEIVE_FEEDBACK_DATA)
    private void OnRmbRechargeGetOK(byte bResult)
    {
        if (mRechargeGiftUI == null)
        {
            return;
        }
        RechargeGift rechargeGift = mRechargeGiftUI.GetComponent<RechargeGift>();
        if (rechargeGift != null)
        {
            rechargeGift.UpdateAwardGetResult();
        }
    }

    void OnLvGiftClick(GameObject obj)
    {
        GameObject lvGiftUI = Utility.CreateGameObjectFromPrefab(s_strLevelGiftPreafab);
        if (lvGiftUI == null)
        {
            return;
        }
        LeveLGiftUIScript lvGift = lvGiftUI.GetComponent<LeveLGiftUIScript>();
        if (lvGift != null)
        {
            lvGift.Init();
        }
    }

    //等级礼包可领取时按钮播放动画
    public void OnSetLvGiftBtnAni()
    {
        if (mTMaster == null || mLvGiftAni == null)
        {
            return;
        }
        // Example: a required level of 10 at player level 12 shows the animation, and a required
        // level of -1 hides it at any player level.
        mLvGiftAni.SetActive(mTMaster.getGiftNeedLevel >= 0 && mTMaster.GetLevel() >= mTMaster.getGiftNeedLevel);
    }

    //奖励汇总: 好友在线奖励, 等级礼包, 首充, 每日礼包
    void OnRewardClick(GameObject obj)
    {
        Utility.CreateGameObjectFromPrefab(s_strAllRewardsPreafab);
    }
    #endregion

    /// <summary>
    /// Removes the six handlers added in UIIntialize, so neither manager calls into this object
    /// after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (mTMaster != null)
        {
            mTMaster.OnRmbRechargeUpdate -= OnRmbRechargeUpdate;
            mTMaster.OnRmbRechargeGetOK -= OnRmbRechargeGetOK;
        }
        if (mTaskMgr != null)
        {
            mTaskMgr.MainTaskStatusChangeEvent -= MainTaskStatusChangeEvent;
            mTaskMgr.RandomTaskCompleteEvent -= RandomTaskCompleteEvent;
            mTaskMgr.RandomTaskRewardOKEvent -= RandomTaskRewardOKEvent;
            mTaskMgr.RandomTaskCompleteAllEvent -= RandomTaskCompleteAllEvent;
        }
    }
}
