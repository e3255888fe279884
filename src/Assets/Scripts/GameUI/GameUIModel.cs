/*
 * Drives the in-race HUD. UIInit looks up every widget by child path under this transform. It
 * keeps a distance-sorted rank list of the master and the other players, and stacks their head
 * panels in that order. Bottom arrows show players who are behind the master, grouped into three
 * lanes. It also shows skill cooldown, the held item, score, gold and several tip animations.
 * OnInitData must run first so that the head-panel map (mPlayerHeadObjList), arrow-slot map
 * (ArrowIndexByAccID) and lane position arrays exist before StartGoALL's periodic coroutines read
 * them. OnEnable/OnDisable attach and detach the game-event handlers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameUIModel : MonoBehaviour
{
    // 道具显示
    private GameObject m_ItemIcon;
    // 车头
    private GameObject m_Self;
    // 赛道
    private UILabel mMsaterDistance;
    // 第二位
    private GameObject m_Player1;
    // 第三位
    private GameObject m_Player2;
    // 第四位 
    private GameObject m_Player3;
    // 分数Obj
    private GameObject m_Score;
    //任务label
    private UILabel mTaskProgress;
    /// <summary>
    /// Found under Score/TestTarget; the shown code only ever hides it.
    /// </summary>
    private GameObject mTestTarget;
    // 倒计时
    private GameObject m_CountDown;
    // 冲锋5秒 技能使用
    private GameObject m_CountDown5;
    // 技能cd 显示
    private UISprite m_SkillCDSlider;
    // 技能cd 闪烁
    private GameObject m_SkillFlashLight;
    // 技能icon
    private UISprite m_SkillIcon;
    // 金币数
    private UILabel m_GoldNum;
    //自己的头像
    private GameObject m_MasterHead;
    //第二个玩家的箭头
    private GameObject mArrow0;
    //第三个玩家的箭头
    private GameObject mArrow1;
    //第四个玩家的箭头
    private GameObject mArrow2;
    //两条波浪
    private GameObject mSprite1;
    private GameObject mSprite2;


    //字符串常量        
    private string s_strRes = "Camera/GamePanel/";
    /// <summary>
    /// Path prefixes for the AnimPanel, PinPanel and KillMstTipsPanel subtrees, joined with child
    /// names in UIInit's FindChild calls.
    /// </summary>
    private string s_strResA = "Camera/AnimPanel/";
    private string s_strResP = "Camera/PinPanel/";
    private string s_strResK = "Camera/KillMstTipsPanel/";
    /// <summary>
    /// Badge sprite names for ranks 0 to 3, chosen by SetRankingData and SetPlayerRankData; ranks
    /// above 3 leave the badge unchanged.
    /// </summary>
    private string s_str1_1 = "YX-1st-1";
    private string s_str2_1 = "YX-2nd-1";
    private string s_str3_1 = "YX-3rd-1";
    private string s_str4_1 = "YX-4TH-1";
    /// <summary>
    /// UpdateItem appends the item's image ID to this prefix, and uses the result as both the
    /// texture path suffix and the sprite name.
    /// </summary>
    private readonly string s_strIconID = "item_";

    //玩家位置信息
    Vector3[] LeftPosition = new Vector3[3] { Vector3.zero, Vector3.zero, Vector3.zero };
    /// <summary>
    /// Each lane array holds three local positions copied from the Left0..2, Center0..2 and
    /// Right0..2 markers in UIInit. The index is a player's order behind the master within that
    /// lane, so index 0 is the nearest player.
    /// </summary>
    Vector3[] CenterPosition = new Vector3[3] { Vector3.zero, Vector3.zero, Vector3.zero };
    Vector3[] RightPosition = new Vector3[3] {  Vector3.zero, Vector3.zero, Vector3.zero };

    /// <summary>
    /// Keeps OnItemCountdown's loop running. UpdateItem sets it false, which stops a running
    /// countdown after its current one-second wait.
    /// </summary>
    private bool m_bIsUsingItem = true;
    //相对排名第一的位置
    private Vector3 StartPoint = new Vector3(6.0f, -6.0f, -1.0f);

    //用于显示玩家车的界面，用于区别顺序关系
    List<GameObject> m_GameObjectList = new List<GameObject>();

    //保存玩家的物体，都是手动排名
    //key: uint 玩家ID
    //key: value 玩家头像对应UI
    Dictionary<uint, GameObject> mPlayerHeadObjList = new Dictionary<uint, GameObject>();

    //玩家的列表
    List<PlayerInfo> mPlayerRankInfoList = new List<PlayerInfo>();

    /// <summary>
    /// Prefab instantiated by onKnifHit and onUpdateAfoul when every pooled score label is already
    /// active.
    /// </summary>
    private readonly   string s_strKboosItemPrefab = "UI/Prefabs/KbossScoreItem";
    private readonly   string s_strKbossLightItemPrefab = "UI/Prefabs/kBossLightItem";

    /// <summary>
    /// Pool of floating score labels reused while inactive. m_KillBossTweenPos is read with the
    /// same index as the label, so both lists must keep equal length and matching order.
    /// </summary>
    private List<UILabel> m_KillBossScoreItems = new List<UILabel>();
    private List<TweenPosition> m_KillBossTweenPos = new List<TweenPosition>();

    /// <summary>
    /// Pool of light sprites reused by onKnifBigHit. Unlike the score labels, this pool never
    /// grows.
    /// </summary>
    private List<UISprite> m_KillBossLightItems = new List<UISprite>();
    private List<TweenHeight> m_KillBossTweenHeight = new List<TweenHeight>();

    private byte m_bSpeedup = 0;
    /// <summary>
    /// Set by StartGoALL. The rank and arrow coroutines do nothing until it is true.
    /// </summary>
    private bool m_bIsGameStart = false;
    /// <summary>
    /// Road length rounded up. Game mode 4 subtracts the master's distance from it to show the
    /// distance remaining.
    /// </summary>
    private int mMaxDistance = 0;
    /// <summary>
    /// Game mode passed to OnInitData. Mode 1 hides the master's rank badge and freezes the
    /// cooldown on Crash; modes 1 and 4 drive the distance label.
    /// </summary>
    byte bCurGameModel = 0;

    private TaskMgr mTaskMgr;
    /// <summary>
    /// Seconds between toggles of m_SkillFlashLight while the skill is active or ready.
    /// </summary>
    private float m_SkillUsingFlashTime = 0.1f;
    private int m_nCurCombo = 0;
    private bool mbQumoSkillUsing = false;
    /// <summary>
    /// Cached in OnEnable so that OnDisable detaches from the same controller instance it attached
    /// to.
    /// </summary>
    private MasterGameController m_MasterGC;
    /// <summary>
    /// Last nonzero item ID handed to UpdateItem.
    /// </summary>
    private uint m_nCanUseItemID = 0;

    CharacterManager mCharacterMgr;
    Master mTMaster;
    /// <summary>
    /// When true, UIInit returns right after hiding the shared widgets, so no player, skill or task
    /// setup happens.
    /// </summary>
    bool bisGuide = false;

    /// <summary>
    /// Time.time of the latest kill-monster tip. UpdateKillMstTips hides the tip 2 seconds after
    /// this. The initial value is never read, because bStartKillMstTips starts false.
    /// </summary>
    private float mfKillMonsterCDStart = 2.0f;

    //当前游戏状态
    private GameStateManager m_GameStateManager;
    /// <summary>
    /// Last state from onGameStateChange. The skill cooldown advances only in GAMING or PRISEROAD.
    /// </summary>
    private GameState m_GameState;

    /// <summary>
    /// Found and hidden in UIInit; OnInitData reactivates it for game mode 1.
    /// </summary>
    private RoadPriseCollect m_RoadPriseCollect;

    //击杀Boss
    private GameObject m_KillBossTip;
    /// <summary>
    /// Parent of the pooled score labels. Clones made by onKnifHit/onUpdateAfoul are attached here.
    /// </summary>
    private GameObject m_KillBossScore;
    private GameObject m_KillBossLight;
    /// <summary>
    /// Taken from the GameCamera object in Awake. Its hit event feeds both onKnifHit and
    /// onKnifBigHit.
    /// </summary>
    private Knife m_Knife;

    //师徒与其他玩家的化名牌
    private GameObject mPinP1 = null;
    private GameObject mPinP2 = null;
    private GameObject mPinP3 = null;
    /// <summary>
    /// Maps each other player's account to a name plate. InitPlayerPinPList fills it in the players
    /// dictionary's enumeration order, and only when there are one to three other players.
    /// </summary>
    private Dictionary<uint, GameObject> mPinPList = new Dictionary<uint,GameObject>();

    // 距离到n里程碑
    private GameObject mDistanceMilestone;
    /// <summary>
    /// Reset and replayed for each distance milestone tip.
    /// </summary>
    private TweenPosition mDistanceTP;
    private UILabel mDistance;
    // 击杀怪物提示
    private GameObject mKillMonster;
    private UILabel mKillMonsterCount;
    private UILabel mKillMonsterScore;
    private GameObject mKillMstBack;
    /// <summary>
    /// True from a kill-monster tip until UpdateKillMstTips hides it.
    /// </summary>
    bool bStartKillMstTips = false;

    //邪气
    private GameObject m_SkillComboDouble; //邪气+1
    private GameObject m_SkillIncomeDouble;//技能拉风
    private GameObject m_SkillSpeedUp;     //技能加速
    private GameObject m_Zhezhao;          //战鱼跳跃
    /// <summary>
    /// Last main state from the master controller. Crash in mode 1 stops cooldown updates.
    /// </summary>
    private MainState m_MainState = MainState.Normal;

    //技能相关
    float m_SkillCDTime = 0;
    /// <summary>
    /// Counts up from 0 to m_SkillCDTime; equal means ready. The mask fill is (total - elapsed) /
    /// total, so with 10 s total and 4 s elapsed the fill is 0.6.
    /// </summary>
    float m_SkillCDTiming = 0;
    // 是否技能使用中
    private bool m_IsSkillUsing = false;
    /// <summary>
    /// Accumulates frame time between flash toggles and is reset to 0 at each toggle.
    /// </summary>
    float m_SkillUsingTiming = 0;

    /// <summary>
    /// Registers this object with the message manager for four protocols, but only when the "login"
    /// socket client exists and is connected. The score and gold labels are zeroed either way.
    /// </summary>
    private void Start()
    {
        CommunicationMgr msgMgr = CommunicationMgr.Instance();
        SocketClient client = msgMgr.GetSocketClient("login");
        if (null != client && client.IsConnected())
        {
            msgMgr.RegisterMessageObject(PROTOCOL.SC_DEL_PALYER, this);
            msgMgr.RegisterMessageObject(PROTOCOL.SC_GET_ITEM, this);
            msgMgr.RegisterMessageObject(PROTOCOL.SC_USE_ITEM, this);
            msgMgr.RegisterMessageObject(PROTOCOL.SC_GAME_RANK, this);
        }
        else
        {
            Debug.Log("RoomCountDown  no Socket connection!");
        }
        InitMasterDataEvent();
    }

    private float m_fbackShowTime = 0.0f;

    /// <summary>
    /// These lists are cleared and refilled on every call to OnPlayerDistanceChangeAfterMaster
    /// instead of being reallocated.
    /// </summary>
    private List<PlayerDistance> playerAfterDistance = new List<PlayerDistance>();
    private List<PlayerDistance> LeftPlayerDistance = new List<PlayerDistance>();
    private List<PlayerDistance> CenterPlayerDistance = new List<PlayerDistance>();
    private List<PlayerDistance> RightPlayerDistance = new List<PlayerDistance>();
    /// <summary>
    /// Key is an arrow slot 0 to 2 (mArrow0..2); value is the account shown by that arrow.
    /// </summary>
    private Dictionary<int, uint> ArrowIndexByAccID = new Dictionary<int, uint>();

    /// <summary>
    /// Caches the Knife in Awake, which runs before OnEnable on this object, so OnEnable can attach
    /// the hit handlers.
    /// </summary>
    void Awake()
    {
        GameObject tmpObj = GameObject.Find("GameCamera");
        if (tmpObj != null)
        {
            m_Knife = tmpObj.GetComponent<Knife>();
        }
        else
        {
            Debug.LogError("GameUIModel can't find GameCamera");
        }
    }

    /// <summary>
    /// Runs every frame from Update. First the cooldown counts up and drains the mask; once the
    /// cooldown is full, or while the skill is in use, the flash sprite blinks every
    /// m_SkillUsingFlashTime seconds.
    /// </summary>
    void UpdateSkillCDProcess()
    {
        // 只有gamestate=gaming状态才进入
        if (m_GameState == GameState.GAMING || m_GameState == GameState.PRISEROAD)
        {
            // bell模式下，到终点了
            if (bCurGameModel == 1 && m_MainState == MainState.Crash)
            {
                // While crashed in mode 1, the cooldown and the flash are both frozen;
                // onMainStateChange has already zeroed them.
                return;
            }
            // An active skill holds m_SkillCDTiming at the full value (see updateSkillCD), so
            // counting is skipped while it runs.
            if (!m_IsSkillUsing)
            {
                // cd中...
                if (m_SkillCDTiming < m_SkillCDTime)
                {
                    // If m_SkillCDTime is 0, this branch never runs (0 < 0 is false) and the skill
                    // counts as ready at once.
                    m_SkillCDTiming += Time.smoothDeltaTime;
                    if (m_SkillCDTiming > m_SkillCDTime)
                    {
                        // Clamping makes the timing exactly equal to the total, which the equality
                        // test below needs in order to start the flashing.
                        m_SkillCDTiming = m_SkillCDTime;
                    }
                    m_SkillCDSlider.fillAmount = (m_SkillCDTime - m_SkillCDTiming) / m_SkillCDTime;
                }
            }

            // cd完成 冲锋中...
            if (m_IsSkillUsing || m_SkillCDTiming == m_SkillCDTime)
            {
                // With 0.1 s flash time and 60 fps, about six frames pass between visibility
                // toggles.
                if (m_SkillUsingTiming < m_SkillUsingFlashTime)
                {
                    m_SkillUsingTiming += Time.smoothDeltaTime;
                }
                else
                {
                    m_SkillUsingTiming = 0;
                    m_SkillFlashLight.SetActive(!m_SkillFlashLight.activeSelf);
                }
            }
        }
    }

    /// <summary>
    /// Applies each player's current load state to their head panel, then subscribes to later
    /// changes. It must run after InitPlayerList, because UpdatePlayerLoad needs the
    /// account-to-panel map that InitPlayerList builds.
    /// </summary>
    private void InitPlayerLoad()
    {
        mCharacterMgr = CharacterManager.Instance();
        Dictionary<uint, Player> mList = CharacterManager.Instance().GetPlayers();
        foreach (KeyValuePair<uint, Player> iter in mList)
        {
            UpdatePlayerLoad(iter.Key, iter.Value.GetPlayerLoadState());
            iter.Value.PlayerLoadOkEvent +=new Player.PlayerLoadOK(UpdatePlayerLoad);
        }
    }

    /// <summary>
    /// 更新玩家的Load情况
    /// </summary>
    /// <param name="nAccount"></param>
    /// <param name="bLoad"></param>
    public void UpdatePlayerLoad(uint nAccount, bool bLoad)
    {
        // mCharacterMgr is only set by OnInitData or InitPlayerLoad, so load events that arrive
        // earlier are ignored.
        if (mCharacterMgr == null)
        {
            return;
        }
        Debug.Log(string.Format("-----1-----ID[{0}] Load[{1}]", nAccount,bLoad));
        // Returns null for a player without a head panel, for example when there are more others
        // than panels, and then nothing changes.
        GameObject headObj = GetPlayerRankHeadObj(nAccount);
        Player tmpPlayer = mCharacterMgr.GetCharacter(nAccount) as Player;
        if (null != headObj && tmpPlayer != null)
        {
            UILabel dis = null;
            Transform vistranform = headObj.transform.FindChild("Distance");
            if (vistranform != null)
            {
                dis = vistranform.GetComponent<UILabel>();
                if (dis != null)
                {
                    // Account IDs below 1000000 always get an empty visible label, whatever their
                    // load state.
                    if (nAccount < 1000000)
                    {
                        dis.text = string.Empty;
                        dis.gameObject.SetActive(true);
                        return;
                    }
                    if (bLoad == true)
                    {
                        dis.text = string.Empty;
                        dis.gameObject.SetActive(true);
                    }
                    else
                    {
                        // A player who has not finished loading shows string 209 from
                        // StringManager in the distance slot.
                        dis.text = StringManager.Instance().Get(209);
                        dis.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="gameMode">游戏模式</param>
    public void OnInitData(byte gameMode)
    {
        // Mode 64 only runs UIInit's shared setup with the guide flag and one person. Players,
        // rank list, name plates and load tracking are all skipped.
        if (gameMode == 64)
        {
            UIInit(1, true);
            return;
        }

        mCharacterMgr = CharacterManager.Instance();
        Dictionary<uint, Player> players = mCharacterMgr.GetPlayers();
        foreach (KeyValuePair<uint, Player> iter in players)
        {
            // Each character is reset to the not-ready state with the overhead name hidden before
            // the HUD takes over.
            iter.Value.SetPlayerReadyGame(0);
            iter.Value.ShowHeadName(false);
        }

        mTMaster = mCharacterMgr.GetMaster();
        mTMaster.SetPlayerReadyGame(0);
        mTMaster.ShowHeadName(false);

        // Stored before InitPlayerList, because SetPlayerRankData reads it when the first layout
        // hides the badge in mode 1.
        bCurGameModel = gameMode;
        mMaxDistance = Mathf.CeilToInt(RoadManager.Instance().GetRoadLength());

        // The count includes the master. UIInit must fill m_GameObjectList before InitPlayerList
        // pairs accounts with head panels, and InitPlayerLoad relies on that pairing.
        UIInit(players.Count + 1, false);
        InitPlayerList();
        InitPlayerPinPList();
        InitPlayerLoad();

        if (gameMode == 1 && m_RoadPriseCollect != null)
        {
            m_RoadPriseCollect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    /// <param name="nPeoplenum"></param>
    public void UIInit(int nPeoplenum, bool isGuide)
    {

        bisGuide = isGuide;

        Transform tmpTrans = null;
        // Every path is relative to this transform; a missing node leaves its field null and fails
        // the check below.
        tmpTrans = transform.FindChild(s_strRes + "ItemIcon");
        if (tmpTrans != null)
        {
            m_ItemIcon = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strRes + "Players/Self");
        if (tmpTrans != null)
        {
            m_Self = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strRes + "Players/Self/Distance");
        if (tmpTrans != null)
        {
            mMsaterDistance = tmpTrans.GetComponent<UILabel>();
        }
        tmpTrans = transform.FindChild(s_strRes + "Players/Player1");
        if (tmpTrans != null)
        {
            m_Player1 = tmpTrans.gameObject;
        }

        tmpTrans = transform.FindChild(s_strRes + "Players/Player2");
        if (tmpTrans != null)
        {
            m_Player2 = tmpTrans.gameObject;
        }

        tmpTrans = transform.FindChild(s_strRes + "Players/Player3");
        if (tmpTrans != null)
        {
            m_Player3 = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strRes + "Score");
        if (tmpTrans != null)
        {
            m_Score = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strResA + "CountDown");
        if (tmpTrans != null)
        {
            m_CountDown = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strResA + "CountDown5");
        if (tmpTrans != null)
        {
            m_CountDown5 = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strRes + "Gold/GoldNum");
        if (tmpTrans != null)
        {
            m_GoldNum = tmpTrans.GetComponent<UILabel>();
        }
        tmpTrans = transform.FindChild(s_strRes + "Players/Self/Texture");
        if (tmpTrans != null)
        {
            m_MasterHead = tmpTrans.gameObject;
        }
        //箭头
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Arrow0");
        if (tmpTrans != null)
        {
            mArrow0 = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Arrow1");
        if (tmpTrans != null)
        {
            mArrow1 = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Arrow2");
        if (tmpTrans != null)
        {
            mArrow2 = tmpTrans.gameObject;
        }
        //两条波浪
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Sprite1");
        if (tmpTrans != null)
        {
            mSprite1 = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Sprite2");
        if (tmpTrans != null)
        {
            mSprite2 = tmpTrans.gameObject;
        }

        // The order of the Add calls matters. Entries 0-2 become the left lane, 3-5 the center and
        // 6-8 the right. A missing marker makes the count differ from 9 and aborts initialization.
        List<Vector3> posList = new List<Vector3>();
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Left0");
        if (tmpTrans != null)
        {
            posList.Add(tmpTrans.localPosition);
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Left1");
        if (tmpTrans != null)
        {
            posList.Add(tmpTrans.localPosition);
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Left2");
        if (tmpTrans != null)
        {
            posList.Add(tmpTrans.localPosition);
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Center0");
        if (tmpTrans != null)
        {
            posList.Add(tmpTrans.localPosition);
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Center1");
        if (tmpTrans != null)
        {
            posList.Add(tmpTrans.localPosition);
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Center2");
        if (tmpTrans != null)
        {
            posList.Add(tmpTrans.localPosition);
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Right0");
        if (tmpTrans != null)
        {
            posList.Add(tmpTrans.localPosition);
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Right1");
        if (tmpTrans != null)
        {
            posList.Add(tmpTrans.localPosition);
        }
        tmpTrans = transform.FindChild(s_strRes + "BottomAnchor/Right2");
        if (tmpTrans != null)
        {
            posList.Add(tmpTrans.localPosition);
        }
        // 技能CD
        tmpTrans = transform.FindChild(s_strRes + "Players/Self/Mask");
        if (tmpTrans != null)
        {
            m_SkillCDSlider = tmpTrans.GetComponent<UISprite>();
        }

        // 技能Icon
        tmpTrans = transform.FindChild(s_strRes + "Players/Self/Icon");
        if (tmpTrans != null)
        {
            m_SkillIcon = tmpTrans.GetComponent<UISprite>();
        }

        // 技能Flash
        tmpTrans = transform.FindChild(s_strRes + "Players/Self/Soul");
        if (tmpTrans != null)
        {
            m_SkillFlashLight = tmpTrans.gameObject;
        }

        //邪气+1
        tmpTrans = transform.FindChild(s_strResA + "CenterAnchor/Skill1");
        if (tmpTrans != null)
        {
            m_SkillComboDouble = tmpTrans.gameObject;
        }
        //技能拉风
        tmpTrans = transform.FindChild(s_strResA + "CenterAnchor/Skill2");
        if (tmpTrans != null)
        {
            m_SkillIncomeDouble = tmpTrans.gameObject;
        }
        //技能加速
        tmpTrans = transform.FindChild(s_strResA + "CenterAnchor/Skill3");
        if (tmpTrans != null)
        {
            m_SkillSpeedUp = tmpTrans.gameObject;
        }
        //技能战斗
        tmpTrans = transform.FindChild(s_strResA + "CenterAnchor/zhanyu");
        if (tmpTrans != null)
        {
            m_Zhezhao = tmpTrans.gameObject;
        }
        //花火
        tmpTrans = transform.FindChild(s_strResA + "CenterAnchor/Kboss");
        if (tmpTrans != null)
        {
            m_KillBossTip = tmpTrans.gameObject;
        }


        tmpTrans = transform.FindChild(s_strResA + "CenterAnchor/KbossScore");
        if (tmpTrans != null)
        {
            m_KillBossScore = tmpTrans.gameObject;
            // Each child contributes its label and tween separately; a child lacking one of them
            // would shift the two pools' index pairing.
            for (int i = 0; i < m_KillBossScore.transform.childCount; ++i)
            {
                Transform trans = m_KillBossScore.transform.GetChild(i);
                if (trans != null)
                {
                    UILabel tmpLabel = trans.GetComponent<UILabel>();
                    if (tmpLabel)
                    {
                        m_KillBossScoreItems.Add(tmpLabel);
                    }
                    TweenPosition tmpTweenPos = trans.GetComponent<TweenPosition>();
                    if (tmpTweenPos)
                    {
                        m_KillBossTweenPos.Add(tmpTweenPos);
                    }
                }
                else
                {
                    Debug.LogError("m_KillBossScoreItems null");
                }

            }
        }

        tmpTrans = transform.FindChild(s_strResA + "CenterAnchor/KbossLight");
        if (tmpTrans != null)
        {
            m_KillBossLight = tmpTrans.gameObject;
            for (int i = 0; i < m_KillBossLight.transform.childCount; ++i)
            {
                Transform trans = m_KillBossLight.transform.GetChild(i);
                if (trans != null)
                {
                    UISprite tmpSprite = trans.GetComponent<UISprite>();
                    if (tmpSprite)
                    {
                        m_KillBossLightItems.Add(tmpSprite);
                    }
                    TweenHeight tmpTweenHeight = trans.GetComponent<TweenHeight>();
                    if (tmpTweenHeight)
                    {
                        m_KillBossTweenHeight.Add(tmpTweenHeight);
                    }
                }else
                {
                    Debug.LogError("m_KillBossLightItems null");
                }

            }
        }

        //化名牌
        tmpTrans = transform.FindChild(s_strResP+"BottomRightAnchor/PinP1");
        if (tmpTrans != null)
        {
            mPinP1 = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strResP+"BottomRightAnchor/PinP2");
        if (tmpTrans != null)
        {
            mPinP2 = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strResP+"BottomRightAnchor/PinP3");
        if (tmpTrans != null)
        {
            mPinP3 = tmpTrans.gameObject;
        }

        tmpTrans = transform.FindChild(s_strRes + "Score/TaskProgress");
        if (tmpTrans != null)
        {
            mTaskProgress = tmpTrans.GetComponent<UILabel>();
        }
        tmpTrans = transform.FindChild(s_strRes + "Score/TestTarget");
        if (tmpTrans != null)
        {
            mTestTarget = tmpTrans.gameObject;
        }
        //奖励关
        tmpTrans = transform.FindChild(s_strRes + "AwardLevel");
        if (tmpTrans != null)
        {
            m_RoadPriseCollect = tmpTrans.GetComponent<RoadPriseCollect>();
            // Hidden immediately; OnInitData turns it back on in mode 1.
            m_RoadPriseCollect.gameObject.SetActive(false);
        }
        //连杀怪物
        tmpTrans = transform.FindChild(s_strResK+"KillMilestone");
        if (tmpTrans != null)
        {
            mKillMonster = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strResK + "KillMilestone/Distance");
        if (tmpTrans != null)
        {
            mKillMonsterCount = tmpTrans.GetComponent<UILabel>();
        }
        tmpTrans = transform.FindChild(s_strResK+"KillMilestone/Sprite");
        if (tmpTrans != null)
        {
            mKillMstBack = tmpTrans.gameObject;
        }
        tmpTrans = transform.FindChild(s_strResK+"KillMilestone/Score");
        if (tmpTrans != null)
        {
            mKillMonsterScore = tmpTrans.GetComponent<UILabel>();
        }
        //距离里程碑
        tmpTrans = transform.FindChild(s_strResA+"TopAnchor/DistanceMilestone");
        if (tmpTrans != null)
        {
            mDistanceMilestone = tmpTrans.gameObject;
            mDistanceTP = tmpTrans.GetComponent<TweenPosition>();
        }
        tmpTrans = transform.FindChild(s_strResA+"TopAnchor/DistanceMilestone/Distance");
        if (tmpTrans != null)
        {
            mDistance = tmpTrans.GetComponent<UILabel>();
        }







        // m_KillBossScore and m_KillBossLight are optional and not part of this check; their pools
        // simply stay empty.
        if (null == m_ItemIcon || null == m_Self || null == m_Player1
            || null == m_Player2 || null == m_Player3 || null == m_Score
            || null == m_CountDown || null == m_CountDown5 || null == m_SkillCDSlider
            || null == m_SkillFlashLight || null == m_SkillIcon || null == m_MasterHead
            || null == m_GoldNum || null == mArrow0 || null == mArrow1 || null == mArrow2
            || posList.Count != 9 || null == mSprite1 || null == mSprite2 || null == mPinP1
            || null == mPinP2 || null == mPinP3 || null == m_SkillComboDouble || null == m_SkillIncomeDouble
            || null == m_SkillSpeedUp || null == m_Zhezhao || null == m_KillBossTip || null == mMsaterDistance || null == mTaskProgress
            || null == mTestTarget || null == m_RoadPriseCollect
            || null == mKillMonster || null == mKillMonsterCount || null == mKillMstBack || null == mDistanceMilestone
            || null == mDistanceTP || null == mDistance || null == mKillMonsterScore)
        {
            Debug.LogError("There is element is  null");
            return;
        }

        mKillMonsterScore.text = string.Empty;
        mKillMonster.SetActive(false);
        mDistanceMilestone.SetActive(false);
        mPinP1.SetActive(false);
        mPinP2.SetActive(false);
        mPinP3.SetActive(false);
        // Copies the markers into the lane arrays that SetPlayerRoadDistance indexes by lane and
        // order behind the master.
        LeftPosition[0] = posList[0];
        LeftPosition[1] = posList[1];
        LeftPosition[2] = posList[2];
        CenterPosition[0] = posList[3];
        CenterPosition[1] = posList[4];
        CenterPosition[2] = posList[5];
        RightPosition[0] = posList[6];
        RightPosition[1] = posList[7];
        RightPosition[2] = posList[8];
        mArrow0.SetActive(false);
        mArrow1.SetActive(false);
        mArrow2.SetActive(false);
        mTaskProgress.gameObject.SetActive(false);
        mTestTarget.SetActive(false);
        // Everything after this needs a master and real players, so the guide layout stops here.
        if (bisGuide)
        {
            return;
        }

        //初始化为统一数据
        m_ItemIcon.SetActive(false);
        UIEventListener.Get(m_ItemIcon).onClick += OnItemClick;
        // In single mode the item icon and both bottom wave sprites stay hidden.
        if (mCharacterMgr.IsSingleMode() == true)
        {
            m_ItemIcon.SetActive(false);
            mSprite1.SetActive(false);
            mSprite2.SetActive(false);
        }

        mTMaster = mCharacterMgr.GetMaster();

        // If HeadPhotoMgr has a rendered head for the master, it replaces the default Head sprite.
        // Otherwise the Head sprite is chosen by sex: value 2 takes one sprite, and any other
        // value, or a null master (which defaults to 1), takes the other.
        RenderTexture renderTex = HeadPhotoMgr.Instance().GetPlayerTexture(mTMaster.GetAccountID());
        Texture tmpTexture = renderTex;

        // 头像
        {
            if (null != tmpTexture)
            {
                UITexture headTex = m_MasterHead.GetComponent<UITexture>();
                if (null != headTex)
                {
                    headTex.mainTexture = tmpTexture;
                    headTex.gameObject.SetActive(true);
                    if (m_Self.transform.FindChild("Head") != null)
                    {
                        GameObject tTContral = m_Self.transform.FindChild("Head").gameObject;
                        tTContral.SetActive(false);
                    }
                }

            }
            else
            {
                
                if (m_Self.transform.FindChild("Head"))
                {
                    UISprite tTContral = m_Self.transform.FindChild("Head").GetComponent<UISprite>();
                    if (tTContral != null)
                    {
                        byte sex = 1 ;
                        if (mTMaster != null)
                        {
                           sex  = mTMaster.GetSex();
                        }
                        if (sex == 2)
                        {
                            tTContral.spriteName = "nvtouxiang";
                            tTContral.MarkAsChanged();
                        }
                        else
                        {
                            tTContral.spriteName = "nantouxiang";
                            tTContral.MarkAsChanged();
                        }
                    }
                }
            }
        }

        // 玩家照片
        {
            // This point is only reached when bisGuide is false, so the photo coroutine always
            // starts here.
            if (!isGuide)
            {
                StartCoroutine(PlayerPhoto(mTMaster));
            }
        }

        // 坐标信息
        {
            // All panels are hidden and their distance labels cleared before the switch below
            // re-enables one per racer. m_Self's own position becomes StartPoint, the top slot of
            // the rank column.
            m_Self.SetActive(false);
            m_Player1.SetActive(false);
            m_Player2.SetActive(false);
            m_Player3.SetActive(false);

            UpdateBeforePlayerDistance(m_Player1, false, 0.0f);
            UpdateBeforePlayerDistance(m_Player2, false, 0.0f);
            UpdateBeforePlayerDistance(m_Player3, false, 0.0f);
            StartPoint = m_Self.transform.localPosition;
        }

        Debug.Log(String.Format("===================Player Num[{0}]", nPeoplenum));
        // For n people this shows the master panel plus n-1 of Player1..3, listed in that order.
        // InitPlayerList later pairs them with accounts in the same order. Counts outside 1 to 4
        // show nothing.
        switch (nPeoplenum)
        {
            case 1:
                m_Self.SetActive(true);
                break;
            case 2:
                {
                    m_Self.SetActive(true);
                    m_Player1.SetActive(true);
                    m_GameObjectList.Add(m_Player1);
                }
                break;
            case 3:
                {
                    m_Self.SetActive(true);
                    m_Player1.SetActive(true);
                    m_Player2.SetActive(true);

                    m_GameObjectList.Add(m_Player1);
                    m_GameObjectList.Add(m_Player2);
                }
                break;
            case 4:
                {
                    m_Self.SetActive(true);
                    m_Player1.SetActive(true);
                    m_Player2.SetActive(true);
                    m_Player3.SetActive(true);

                    m_GameObjectList.Add(m_Player1);
                    m_GameObjectList.Add(m_Player2);
                    m_GameObjectList.Add(m_Player3);
                }
                break;
            default:
                break;
        }

        // 随机任务
        mTaskMgr = TaskMgr.Instance();
        mTaskProgress.gameObject.SetActive(false);
        mTestTarget.SetActive(false);
        mTaskMgr.RandomTaskCompleteEvent += RandomTaskCompleteEvent;

        // 技能
        SkillConfig equiSkill = SkillManager.Instance().GetEquipSkill();
        // 技能按钮显示 
        byte skilltype = equiSkill.cfg_Type;
        // The icon sprite name comes from the equipped skill's type, for example type 3 gives
        // "skill_3".
        m_SkillIcon.spriteName = string.Format("skill_{0}", skilltype);

        // 技能CD读静态表
        m_SkillCDTime = (int)(equiSkill.cfg_NeedSoul - mTMaster.nSkillCD) / 1000.0f;
    }

    void RandomTaskCompleteEvent(uint ntaskid)
    {
        if (mTaskProgress == null && mTestTarget != null)
        {
            return;
        }
    }

    /// <summary>
    /// Collects the other players' IDs in dictionary enumeration order and subscribes to each
    /// player's skid event. The first one to three IDs are mapped to PinP1..3. With zero or more
    /// than three others, no plate is mapped, so OnCharacterSkidChange ignores everyone.
    /// </summary>
    private void InitPlayerPinPList()
    {
        mCharacterMgr = CharacterManager.Instance();
        Dictionary<uint, Player> mList = mCharacterMgr.GetPlayers();
        List<uint> accIDList = new List<uint>();
        foreach (KeyValuePair<uint, Player> iter in mList)
        {
            accIDList.Add(iter.Key);
            iter.Value.OnCharacterSkidChange += OnCharacterSkidChange;
        }
        if (accIDList.Count == 1)
        {
            mPinPList.Add(accIDList[0], mPinP1);
        }
        if (accIDList.Count == 2)
        {
            mPinPList.Add(accIDList[0], mPinP1);
            mPinPList.Add(accIDList[1], mPinP2);
        }
        if (accIDList.Count == 3)
        {
            mPinPList.Add(accIDList[0], mPinP1);
            mPinPList.Add(accIDList[1], mPinP2);
            mPinPList.Add(accIDList[2], mPinP3);
        }
    }

    /// <summary>
    /// Accounts without a plate are ignored. Showing a plate also refreshes its picture from
    /// GetPlayerSkidTexture; hiding it leaves the last picture in place.
    /// </summary>
    private void OnCharacterSkidChange(bool bShow, uint nAccount)
    {
        if (!mPinPList.ContainsKey(nAccount))
        {
            return;
        }
        if (mPinPList[nAccount] == null)
        {
            Debug.LogError("-----OnCharacterSkidChange----- obj null");
            return;
        }
        mPinPList[nAccount].SetActive(bShow);
        if (bShow) {
          GameObject tmpObj = mPinPList[nAccount];
          UITexture pinP = tmpObj.transform.FindChild("Texture").GetComponent<UITexture>();
          if (pinP != null)
          {
            RenderTexture data = HeadPhotoMgr.Instance().GetPlayerSkidTexture(nAccount);
            Texture tmpTexture = data;
            if (tmpTexture != null)
            {
              pinP.mainTexture = tmpTexture;
            }
          }
        }
    }

    /// <summary>
    /// 初始化玩家数据
    /// </summary>
    private void InitPlayerList()
    {
        mPlayerRankInfoList.Clear();
        Dictionary<uint, Player> AllPlayer = mCharacterMgr.GetPlayers();
        foreach (KeyValuePair<uint, Player> iter in AllPlayer)
        {
            PlayerInfo tmpInfo = new PlayerInfo();
            Player tmpPlayer = iter.Value;
            if (tmpPlayer != null)
            {
                tmpInfo.bRank = tmpPlayer.GetPlayerRank();
                Debug.Log(string.Format("-----Rank[{0}]", tmpInfo.bRank));
                tmpInfo.strName = tmpPlayer.GetName();
                tmpInfo.bISMaster = false;
                tmpInfo.nAccountID = tmpPlayer.GetAccountID();
                tmpInfo.bIsOnline = !tmpPlayer.isDisConnect;
                tmpInfo.fDistance = tmpPlayer.transform.localPosition.z;
                mPlayerRankInfoList.Add(tmpInfo);
            }
        }

        // Bounded by both counts, so extra players beyond the available panels get no panel.
        for (int i = 0; i < mPlayerRankInfoList.Count && i < m_GameObjectList.Count; i++)
        {
            mPlayerHeadObjList.Add(mPlayerRankInfoList[i].nAccountID, m_GameObjectList[i]);
        }

        if (mTMaster == null)
        {
            return;
        }
        
        PlayerInfo MasterInfo = new PlayerInfo();
        MasterInfo.bRank = mTMaster.GetPlayerRank();
        MasterInfo.strName = mTMaster.GetName();
        MasterInfo.bISMaster = true;
        MasterInfo.nAccountID = mTMaster.GetAccountID();
        MasterInfo.bIsOnline = true;
        MasterInfo.fDistance = mTMaster.transform.localPosition.z;
        mPlayerRankInfoList.Add(MasterInfo);
        mPlayerHeadObjList.Add(MasterInfo.nAccountID, m_Self);

        //比较当前玩家的角色距离
        SortPlayerRankInfoByDistance(ref mPlayerRankInfoList);

        //更新排名
        uint nMasterAccID = mTMaster.GetAccountID();
        for (int i = 0; i < mPlayerRankInfoList.Count; i++)
        {
            if (nMasterAccID == mPlayerRankInfoList[i].nAccountID)
            {
                if (mTMaster != null)
                {
                    mTMaster.SetPlayerRank((byte)i);
                }
            }
            mPlayerRankInfoList[i].bRank = (byte)i;
        }

        //初始化玩家的名次头像的入口
        OnPlayersRankInitPoint(0f);

        //初始化箭头索引
        InitPlayerToArrowObj();
    }

    /// <summary>
    /// 根据玩家的信息进行排列初始化
    /// </summary>
    /// <param name="fMasterDistance">师傅的当前距离</param>
    private void OnPlayersRankInitPoint(float fMasterDistance)
    {
        //判断排名，开始显示位置
        for (int i = 0; i < mPlayerRankInfoList.Count; i++)
        {
            // Null for accounts without a panel; UpdateRankInfo and UpdateBeforePlayerDistance
            // both tolerate a null object.
            GameObject tmpObj = GetPlayerRankHeadObj(mPlayerRankInfoList[i].nAccountID);
            //更新每个玩家的名次
            UpdateRankInfo((byte)i, tmpObj);
            //师傅不用显示
            if (mPlayerRankInfoList[i].nAccountID == mTMaster.GetAccountID())
            {
                continue;
            }
            //当前师傅前面的玩家不用显示区别
            if (fMasterDistance > mPlayerRankInfoList[i].fDistance)
            {
                UpdateBeforePlayerDistance(tmpObj, false, 0f);
            }
            else//如果一样也显示0，动态显示会自动过去
            {
                UpdateBeforePlayerDistance(tmpObj, true, (mPlayerRankInfoList[i].fDistance - fMasterDistance));
            }
        }


        //根据玩家的顺序，进行玩家位置显示
        Vector3 PointPos = new Vector3(0.0f, 0.0f, 0.0f);
        for (int i = 0; i < mPlayerRankInfoList.Count; i++)
        {
            GameObject obj = GetPlayerRankHeadObj(mPlayerRankInfoList[i].nAccountID);
            if (obj != null)
            {
                if (i == 0)
                {
                    obj.transform.localPosition = StartPoint;
                    PointPos = new Vector3(StartPoint.x, StartPoint.y - (GetHeight(obj) + 12.0f), StartPoint.z);
                }
                else
                {
                    obj.transform.localPosition = PointPos;
                    PointPos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y - (GetHeight(obj) + 12.0f), obj.transform.localPosition.z);
                }

                // Sets the badge on the master's panel, or the name and offline marker on the
                // others.
                SetPlayerRankData(obj, (byte)i, mPlayerRankInfoList[i].strName, mPlayerRankInfoList[i].bIsOnline);
            }
        }
    }

    /// <summary>
    /// 通过玩家的信息，进行冒泡排序
    /// </summary>
    /// <param name="data">玩家的数据</param>
    private void SortPlayerRankInfoByDistance(ref List<PlayerInfo> data)
    {
        if (data.Count < 2)
        {
            return;
        }
        for (int j = 1; j < data.Count; j++)
        {
            for (int i = 0; i < data.Count - 1; i++)
            {
                if (data[i].fDistance < data[i + 1].fDistance)
                {
                    PlayerInfo temp = data[i];
                    data[i] = data[i + 1];
                    data[i + 1] = temp;
                }
            }
        }
    }


    /// <summary>
    /// 得到玩家的头像物体
    /// </summary>
    /// <param name="nAccount">账户ID</param>
    /// <returns>玩家的头像</returns>
    private GameObject GetPlayerRankHeadObj(uint nAccount)
    {
        if (mPlayerHeadObjList.ContainsKey(nAccount))
        {
            return mPlayerHeadObjList[nAccount];
        }

        return null;
    }

    /// <summary>
    /// 更新玩家的顺序
    /// </summary>
    /// <param name="nRank">玩家的顺序</param>
    /// <param name="obj">玩家头像的物体</param>
    private void UpdateRankInfo(byte nRank, GameObject obj)
    {
        SetRankingData(obj, nRank);
    }
    /// <summary>
    /// 设置师傅与玩家之间的距离
    /// </summary>
    /// <param name="rankObj">玩家的头像物体</param>
    /// <param name="bShow">是否显示距离</param>
    /// <param name="fDistance">距离的大小</param>
    private void UpdateBeforePlayerDistance(GameObject rankObj, bool bShow, float fDistance)
    {
        if (rankObj == null)
        {
            return;
        }
        Transform tmpTransform = rankObj.transform.FindChild("Distance");
        if (tmpTransform != null)
        {
            UILabel tmpLabel = tmpTransform.GetComponent<UILabel>();
            if (null == tmpLabel)
            {
                return;
            }
            if (!bShow)
            {
                tmpLabel.gameObject.SetActive(false);
            }
            else
            {
                int tmpDinstance = Mathf.CeilToInt(fDistance);
                tmpLabel.text = tmpDinstance.ToString() + "M";

                tmpLabel.gameObject.SetActive(true);
	                if (tmpDinstance <= 0)
	                {
	                tmpLabel.gameObject.SetActive(false);
	                }

            }
        }
    }

    /// <summary>
    /// Shows the object for delayTim whole seconds, then hides it; a null object ends the coroutine
    /// immediately.
    /// </summary>
    private IEnumerator _ComoShow(GameObject Obj, int delayTim)
    {
        if (Obj == null)
        {
            yield break;
        }
        Obj.SetActive(true);
        yield return new WaitForSeconds(delayTim);
        Obj.SetActive(false);
    }

    /// <summary>
    /// 倒计时动画出现
    /// </summary>
    private void CountDownShow()
    {
        if (m_CountDown == null)
        {
            Debug.LogError("m_CountDown null");
            return;
        }
        UISprite go = null;
        UISprite readyNM = null;
        if (m_CountDown.transform.FindChild("GO"))
        {
            go = m_CountDown.transform.FindChild("GO").GetComponent<UISprite>();
        }
        if (m_CountDown.transform.FindChild("Ready"))
        {
            readyNM = m_CountDown.transform.FindChild("Ready").GetComponent<UISprite>();
        }
        if (go == null || readyNM == null)
        {
            Debug.LogError("go or NM is null");
            return;
        }
        m_CountDown.SetActive(true);
        readyNM.gameObject.SetActive(true);

        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_READY);

        //背景
        TweenWidth.Begin(readyNM, 1.0f, 708);
        TweenHeight.Begin(readyNM, 1.0f, 290);
        TweenAlpha.Begin(readyNM.gameObject, 0.9f, 0.0f);

        go.gameObject.SetActive(false);
        //倒计时动画
        StartCoroutine(_CountDownShow(m_CountDown, readyNM, go, 2));
    }

    /// <summary>
    /// 延时加速
    /// </summary>
    private IEnumerator _CountDownShow(GameObject objMain, UISprite ObjReday, UISprite ObjGo, int nTime)
    {
        float waitTime = 2.0f;

        // Server-time milliseconds elapsed since the shared start time. If the start time is
        // ahead, the unsigned subtraction wraps to a huge value, which keeps the 2 s wait.
        UInt32 ntransferTime = TimeManager.Instance().LocalTime2ServerTime() - TimeManager.Instance().m_StartTime;         
        float transferTime = (float)ntransferTime / 1000.0f;
        // Only an elapsed time strictly between 0 and 1 s shortens the wait. For example, 300 ms
        // elapsed gives 0.7 s, so the GO moment stays aligned across clients.
        if (transferTime < 1.0f && transferTime > 0)
        {
            waitTime = 1.0f - transferTime;
        }

        yield return new WaitForSeconds(waitTime);
        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_READY_GO);
        ObjReday.gameObject.SetActive(false);

        ObjGo.gameObject.SetActive(true);

        // Zero-duration tweens fix GO's starting size at 568x342 before the 0.1 s tweens target
        // 284x171.
        TweenWidth.Begin(ObjGo, 0.0f, 568);
        TweenHeight.Begin(ObjGo, 0.0f, 342);
        TweenWidth.Begin(ObjGo, 0.1f, 284);
        TweenHeight.Begin(ObjGo, 0.1f, 171);

        StartGoALL();

        yield return new WaitForSeconds(1.0f);

        objMain.SetActive(false);
        ObjReday.gameObject.SetActive(false);
        ObjGo.gameObject.SetActive(false);
    }

    /// <summary>
    /// 玩家照片
    /// </summary>
    IEnumerator PlayerPhoto(Master master)
    {
        master.ShowCharacterPhotoCamera(true);
        yield return new WaitForSeconds(1.0f);
        master.ShowCharacterPhotoCamera(false);

        Dictionary<uint, Player> others = mCharacterMgr.GetPlayers();
        foreach (KeyValuePair<uint, Player> element in others)
        {
            element.Value.ShowCharacterPhotoCamera(false);
        }
    }

    /// <summary>
    /// 倒计时5秒 GameOver
    /// </summary>
    public void OnFirstPlayerGameWin()
    {
        if (null == m_CountDown5)
        {
            return;
        }

        if (m_CountDown5.transform.FindChild("5Number"))
        {
            UILabel LBObj = m_CountDown5.transform.FindChild("5Number").GetComponent<UILabel>();
            if (null != LBObj)
            {
                StartCoroutine(CountDown5(m_CountDown5,LBObj, 5));
            }
        }
    }

    /// <summary>
    /// 倒计时5秒
    /// </summary>
    private IEnumerator CountDown5(GameObject obj, UILabel NMobj, int nTime)
    {
        obj.SetActive(true);
        while (nTime > 0)
        {
            NMobj.text = nTime.ToString();
            yield return new WaitForSeconds(1.0f);
            if (nTime == 1)
            {
                obj.SetActive(false);
                GameObject.DestroyImmediate(this.gameObject);
            }
            nTime--;
        }
    }

    /// <summary>
    /// 通知出发
    /// </summary>
    public void StartGoALL()
    {
        m_bIsGameStart = true;
        StartCoroutine(updatePlayerRank());
        StartCoroutine(UpdateBehandPlayerDistance());
        StartCoroutine(UpdateMasterDistance());
    }

    /// <summary>
    /// 更新排名玩家
    /// </summary>
    public void UpdateRank()
    {
        mPlayerRankInfoList.Clear();
        float tmpfM = 0.0f;// 师傅距离
        // The list is already cleared, so if there is no manager the rank list stays empty until a
        // later call succeeds.
        if (mCharacterMgr == null)
        {
            return;
        }

        PlayerInfo tmpInfo = new PlayerInfo();
        if (mTMaster != null)
        {
            tmpInfo.bISMaster = true;
            tmpInfo.strName = mTMaster.GetName();
            tmpInfo.nAccountID = mTMaster.GetAccountID();
            tmpInfo.fDistance = mTMaster.transform.position.z;
            tmpInfo.bIsOnline = true;
            tmpfM = mTMaster.transform.position.z;
            mPlayerRankInfoList.Add(tmpInfo);
        }

        Dictionary<uint, Player> AllPlayer = mCharacterMgr.GetPlayers();

        foreach (uint iter in AllPlayer.Keys)
        {
            Player tmpCP = AllPlayer[iter];
            if (tmpCP != null)
            {
                PlayerInfo playerInfo = new PlayerInfo();
                playerInfo.strName = tmpCP.GetName();
                playerInfo.bISMaster = false;
                playerInfo.nAccountID = tmpCP.GetAccountID();
                playerInfo.bIsOnline = !tmpCP.isDisConnect;
                playerInfo.fDistance = tmpCP.transform.position.z;
                mPlayerRankInfoList.Add(playerInfo);
            }
        }

        SortPlayerRankInfoByDistance(ref mPlayerRankInfoList);
        uint id = mTMaster.GetAccountID();
        for (int i = 0; i < mPlayerRankInfoList.Count; i++)
        {
            if (id == mPlayerRankInfoList[i].nAccountID)
            {
                if (mTMaster != null)
                {
                    mTMaster.SetPlayerRank((byte)i);
                }
            }
            mPlayerRankInfoList[i].bRank = (byte)i;
        }

        OnPlayersRankInitPoint(tmpfM);
    }

    /// <summary>
    /// 通过AccountID找到玩家的名字 
    /// </summary>
    /// <param name="AccountID">玩家的AccountID</param>
    /// <returns>玩家的名字</returns>
    private string GetPlayName(uint AccountID)
    {
        string playerName = string.Empty;
        for (int i = 0; i < mPlayerRankInfoList.Count; i++)
        {
            if (mPlayerRankInfoList[i].nAccountID == AccountID)
            {
                playerName = mPlayerRankInfoList[i].strName;
                break;
            }
        }
        return playerName;
    }

    /// <summary>
    /// Same in-place adjacent-swap sort as SortPlayerRankInfoByDistance, applied to PlayerDistance
    /// entries with the largest fDistance first.
    /// </summary>
    private void MaoPaoSort2(ref List<PlayerDistance> data)
    {
        if (data.Count < 2)
        {
            return;
        }
        for (int j = 1; j < data.Count; j++)
        {
            for (int i = 0; i < data.Count - 1; i++)
            {
                if (data[i].fDistance < data[i + 1].fDistance)
                {
                    PlayerDistance temp = data[i];
                    data[i] = data[i + 1];
                    data[i + 1] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Returns the largest localSize.y among the UISprites on obj and its children. Only active
    /// objects count, because GetComponentsInChildren is called without includeInactive. With no
    /// sprites the result is 0, so the column spacing falls back to the fixed 12.
    /// </summary>
    private float GetHeight(GameObject obj)
    {
        float Height = 0f;
        if (obj)
        {
            UISprite[] sprs = (UISprite[])obj.transform.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < sprs.Length; i++)
            {
                Vector2 size = sprs[i].localSize;
                if (Height < size.y)
                {
                    Height = size.y;
                }
            }
        }
        return Height;
    }

    /// <summary>
    /// Sets the Rank1 badge sprite for ranks 0 to 3. Other ranks, a missing Rank1 child or a
    /// missing sprite leave the panel unchanged.
    /// </summary>
    private void SetRankingData(GameObject obj, byte bRank)
    {
        if (obj == null)
        {
            return;
        }

        if (obj.transform.FindChild("Rank1"))
        {
            UISprite sprite = obj.transform.FindChild("Rank1").GetComponent<UISprite>();
            if (sprite == null)
            {
                return;
            }

            switch (bRank)
            {
                case 0:
                    {
                        sprite.spriteName = s_str1_1;
                    }
                    break;
                case 1:
                    {
                        sprite.spriteName = s_str2_1;
                    }
                    break;
                case 2:
                    {
                        sprite.spriteName = s_str3_1;
                    }
                    break;
                case 3:
                    {
                        sprite.spriteName = s_str4_1;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 设置玩家的当前顺序和当前是否在线显示
    /// </summary>
    /// <param name="obj">遍历到的玩家GameObjec </param>
    /// <param name="bRank">遍历到的玩家GameObjec </param>
    /// <param name="strName">玩家的名字</param>
    /// <param name="isOline">玩家的是否在线</param>
    private void SetPlayerRankData(GameObject obj, byte bRank, string strName, bool bIsOnline)
    {
        if (obj == null)
        {
            return;
        }

        // The "PlayerSelf" tag marks the master's panel, which shows only a rank badge. All other
        // panels show a name and an offline state instead.
        if (obj.CompareTag("PlayerSelf"))
        {
            {
                Transform tmpTransform = obj.transform.FindChild("Rank1");
                if (tmpTransform != null)
                {
                    UISprite sprite = tmpTransform.GetComponent<UISprite>();
                    if (sprite == null)
                    {
                        return;
                    }
                    // In game mode 1 the master's badge is hidden, but its sprite name is still
                    // updated below.
                    if (bCurGameModel == 1)
                    {
                        sprite.gameObject.SetActive(false);
                    }
                    else
                    {
                        sprite.gameObject.SetActive(true);
                    }
                    switch (bRank)
                    {
                        case 0:
                            {
                                sprite.spriteName = s_str1_1;
                            }
                            break;
                        case 1:
                            {
                                sprite.spriteName = s_str2_1;
                            }
                            break;
                        case 2:
                            {
                                sprite.spriteName = s_str3_1;
                            }
                            break;
                        case 3:
                            {
                                sprite.spriteName = s_str4_1;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

        }
        else
        {
            //为其他的玩家赋值
            Transform tmpTransform = obj.transform.FindChild("Name");
            if (tmpTransform != null)
            {
                UILabel name = tmpTransform.GetComponent<UILabel>();
                if (name != null)
                {
                    name.text = strName;
                }
            }
            Transform pTransform = obj.transform.FindChild("Offline");
            Transform tranDistance = obj.transform.FindChild("Distance");
            // Both the Offline marker and the Distance label must exist. Going offline shows the
            // marker and hides the distance; coming online only hides the marker and leaves the
            // distance to UpdateBeforePlayerDistance.
            if (pTransform != null && tranDistance != null)
            {
                UISprite sprite = pTransform.GetComponent<UISprite>();
                if (null != sprite)
                {
                    if (bIsOnline)
                    {
                        sprite.gameObject.SetActive(false);
                    }
                    else
                    {
                        sprite.gameObject.SetActive(true);
                        tranDistance.gameObject.SetActive(false);
                    }
                }
            }
        }

    }


    /// <summary>
    /// 玩家和师傅使用总距离
    /// </summary>
    private IEnumerator UpdateMasterDistance()
    {
        while (true)
        {
            if (mMsaterDistance != null && mCharacterMgr != null && mTMaster != null)
            {
                string strDistance = StringManager.Instance().Get(149);
                float fDistance = mTMaster.transform.position.z;
                if (bCurGameModel == 1)
                {
                    int nDistance = Mathf.CeilToInt(fDistance);

                    strDistance = string.Format(strDistance, nDistance);
                    mMsaterDistance.text = strDistance;
                }

                if (bCurGameModel == 4)
                {
                    int nDistance = Mathf.CeilToInt(fDistance);

                    int trueDistance = mMaxDistance - nDistance;
                    if(trueDistance > 0)
                    {
                        strDistance = string.Format(strDistance, trueDistance);
                        mMsaterDistance.text = strDistance;
                    }
                    else
                    {
                        strDistance = string.Format(strDistance, 0);
                        mMsaterDistance.text = strDistance;
                    }                
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>摄取灵魂更新邪气值</summary>
    private void UpdateRoleScore(int nScore)
    {
        if (base.gameObject == null)
        {
            return;
        }

        if (null == m_Score)
        {
            return;
        }
        if ( m_Score.transform.FindChild("ScoreNum") && m_Score.transform.FindChild("ScoreNum").GetComponent<UILabel>() != null)
        {
            if ( m_Score.transform.FindChild("ScoreNum") && m_Score.transform.FindChild("ScoreNum").GetComponent<UILabel>() != null)
            {
                UILabel xieqiLabel = m_Score.transform.FindChild("ScoreNum").GetComponent<UILabel>();
                xieqiLabel.text = nScore.ToString();

            }
        }
    }

    /// <summary>删除离开的玩家</summary>
    /// <param name="nAccountID">玩家id</param>
    public void DelPlayer(uint nAccountID)
    {
        Player player = mCharacterMgr.GetCharacter(nAccountID) as Player;
        if (null == player)
        {
            return;
        }
        
        OnCharacterSkidChange(false, nAccountID);
        player.OnCharacterSkidChange -= OnCharacterSkidChange;

        UpdateDelPlayer(nAccountID);
    }

    /// <summary>更新离线排名玩家</summary>
    /// <param name="nAccountID"></param>
    private void UpdateDelPlayer(uint nAccountID)
    {
        for (int i = 0; i < mPlayerRankInfoList.Count; i++)
        {
            if (mPlayerRankInfoList[i].nAccountID == nAccountID)
            {
                GameObject objet = GetPlayerRankHeadObj(mPlayerRankInfoList[i].nAccountID);
                if (null != objet)
                {
                    SetPlayerRankData(objet, mPlayerRankInfoList[i].bRank, mPlayerRankInfoList[i].strName, false);
                }
            }
        }
    }

    /// <summary>更新背景UI</summary>
    private void UpdateBackGroundShow()
    {
    }

    /// <summary>道具点击时，发送请求道具message</summary>
    private void OnItemClick(GameObject obj)
    {
        if (mTMaster != null)
        {
            MasterGameController pc = mTMaster.GetController() as MasterGameController;
            if (null != pc)
            {
                pc.SendUseItem();
            }
        }
    }

    /// <summary>道具显示倒计时 倒计时结束刷新道具显示</summary>
    private IEnumerator OnItemCountdown(GameObject objMain, UILabel LBObj, int delayTim)
    {
        if (LBObj == null || null == objMain)
        {
            yield break;
        }

        while (delayTim > 0 && m_bIsUsingItem)
        {
            LBObj.text = delayTim.ToString();
            yield return new WaitForSeconds(1.0f);
            delayTim--;
            if (delayTim == 0)
            {
                objMain.SetActive(false);
                m_bIsUsingItem = false;
            }
        }
    }

    /// <summary>更新道具UI</summary>
    public void UpdateItem(uint nItemID)
    {
        if (nItemID == 0)
        {
            if (null != m_ItemIcon)
            {
                m_ItemIcon.SetActive(false);
            }
            return;
        }

        m_nCanUseItemID = nItemID;
        m_ItemIcon.SetActive(true);

        if (m_ItemIcon.transform.FindChild("Count"))
        {
            GameObject TimeObj = m_ItemIcon.transform.FindChild("Count").gameObject;
            if (null != TimeObj)
            {
                TimeObj.SetActive(false);
            }
        }

        m_bIsUsingItem = false;

        ItemTemplate item = ItemTemplateMgr.Instance().GetItemData(nItemID);
        int nId = 1;
        if (item != null)
        {
            nId = item.GetImageID();
        }

        if (m_ItemIcon.transform.FindChild("Icon"))
        {
            UISprite tmpIcon = m_ItemIcon.transform.FindChild("Icon").GetComponent<UISprite>();
            if (tmpIcon != null)
            {
                string NMSTR = "UI/Textures/Icon128/";

                string tmpNMSTR = s_strIconID + nId;

                UIAtlas tmpAtlas = Utility.CreateUIAtlasFromTextures(NMSTR + tmpNMSTR);
                if (tmpAtlas != null)
                {
                    tmpIcon.atlas = tmpAtlas;
                    tmpIcon.spriteName = tmpNMSTR;
                }
            }
        }

    }

    /// <summary>使用道具</summary>
    public void BeginUsingTheItem(uint nItemID)
    {
    }

    /// <summary>道具效果消失</summary>
    public void ItemEffectDisappear(uint nDisappearItemID)
    {
        if (mTMaster == null)
        {
            Debug.LogError(String.Format("-----ItemEffectDisappear Master is null"));
            return;
        }
        MasterGameController tmpController = mTMaster.GetController() as MasterGameController;
        if (null != tmpController)
        {
            uint nItemID = tmpController.m_CurItemID;
            if (nItemID > 0)
            {
                m_ItemIcon.SetActive(true);
            }
            else
            {
                m_ItemIcon.SetActive(false);
            }
        }
        Debug.Log("Item Effect disappear ID[" + nDisappearItemID + "]");
    }

    /// <summary>邪气初始化显示</summary>
    private void InitMasterDataEvent()
    {
        UpdateRoleScore(0);
        UpdateGold(0);
    }

    /// <summary>
    /// Turning on activates the object and broadcasts Reset then Play(true) to it and its children,
    /// which restarts any tweens on them. DontRequireReceiver keeps objects without these methods
    /// from raising errors. Turning off only deactivates the object.
    /// </summary>
    private void updateTweener(GameObject tween, bool isOn)
    {
        if (tween == null)
        {
            return;
        }
        if (isOn)
        {
            tween.gameObject.SetActive(isOn);
            tween.gameObject.BroadcastMessage("Reset", SendMessageOptions.DontRequireReceiver);
            tween.gameObject.BroadcastMessage("Play", true, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            tween.gameObject.SetActive(isOn);
        }
    }

    private void UpdateKillBossTip(bool isOn)
    {
        updateTweener(m_KillBossTip, isOn);
    }

    private void UpdateZheZhao(bool isOn)
    {
        updateTweener(m_Zhezhao, isOn);
    }

    /// <summary>
    /// Turning on plays the skill sound and pins the cooldown at full with an empty mask, so the
    /// flash logic in UpdateSkillCDProcess runs. Turning off resets the timing to 0 and hides the
    /// flash, so the mask refills and drains again over the next m_SkillCDTime seconds.
    /// </summary>
    private void updateSkillCD(BufferType skilltype,bool isOn)
    {
        if (isOn)
        {
            AudioMgr.Instance().PlaySkillEffectMusic(skilltype);
            m_SkillCDTiming = m_SkillCDTime;
            m_SkillCDSlider.fillAmount = 0;
        }
        else
        {
            m_SkillCDTiming = 0;
            m_SkillFlashLight.SetActive(false);
        }

        m_IsSkillUsing = isOn;
    }

    /// <summary>
    /// Each skill handler pairs its banner tween with the buff type whose sound updateSkillCD
    /// plays.
    /// </summary>
    private void updateSkillSpeedUp(bool isOn)
    {
        updateTweener(m_SkillSpeedUp, isOn);
        updateSkillCD(BufferType.BUF_SKILL_LINGHUNJUEXING, isOn);
    }

    private void updateSkillIncomeDouble(bool isOn)
    {
        updateTweener(m_SkillIncomeDouble, isOn);
        updateSkillCD(BufferType.BUF_SKILL_TANLANZHIXIN, isOn);
    }

    private void updateSkillQumoAoyi(bool isOn)
    {
        updateTweener(m_SkillComboDouble, isOn);
        updateSkillCD(BufferType.BUF_SKILL_QUMOAOYI, isOn);
        mbQumoSkillUsing = isOn;
    }

    /// <summary>
    /// Records the start time so that UpdateKillMstTips can hide the tip 2 s later.
    /// </summary>
    private void onKillMonsterTip(int nKillTime)
    {
        bStartKillMstTips = true;
        mfKillMonsterCDStart = Time.time;
        StartCoroutine(KillMstTips(nKillTime));
    }

    private void onKillMonsterScore(int nScore)
    {
        StartCoroutine(KillMstScore(nScore));
    }

    private void onDistanceTips(int nDistance)
    {
        StartCoroutine(DistanceTips(nDistance));
    }

    private void UpdateGold(int gold)
    {
        if (m_GoldNum != null)
        {
            m_GoldNum.text = gold.ToString();
        }
    }

    /// <summary>
    /// Needs all four kill-tip widgets. The count pops from 2.2x to 1x scale over 0.1 s. Count and
    /// backdrop are set fully opaque, then after a yield both fade to transparent over 2 s.
    /// </summary>
    private IEnumerator KillMstTips(int nKillTime)
    {
        if (null == mKillMonster || null == mKillMstBack || null == mKillMonsterCount
            || null == mKillMonsterScore)
        {
            yield break;
        }

        mKillMonster.SetActive(true);
        mKillMonsterCount.text = nKillTime.ToString();
        TweenScale.Begin(mKillMonsterCount.gameObject, 0.0f, new Vector3(2.2f, 2.2f, 1.0f));
        TweenScale.Begin(mKillMonsterCount.gameObject, 0.1f, new Vector3(1.0f, 1.0f, 1.0f));
        TweenAlpha.Begin(mKillMonsterCount.gameObject, 0.0f, 1f);
        TweenAlpha.Begin(mKillMstBack.gameObject, 0.0f, 1f);

        yield return new WaitForSeconds(0.0f);
        TweenAlpha.Begin(mKillMonsterCount.gameObject, 2.0f, 0f);
        TweenAlpha.Begin(mKillMstBack.gameObject, 2.0f, 0f);
    }

    /// <summary>
    /// A score of 0 shows an empty label instead of "+0". It then gets the same pop-in and 2 s fade
    /// as the kill count.
    /// </summary>
    private IEnumerator KillMstScore(int nScore)
    {
        if (nScore != 0)
        {
            mKillMonsterScore.text = "+" + nScore.ToString();
        }
        else
        {
            mKillMonsterScore.text = string.Empty;
        }
        TweenScale.Begin(mKillMonsterScore.gameObject, 0.0f, new Vector3(2.2f, 2.2f, 1.0f));
        TweenScale.Begin(mKillMonsterScore.gameObject, 0.1f, new Vector3(1.0f, 1.0f, 1.0f));
        TweenAlpha.Begin(mKillMonsterScore.gameObject, 0.0f, 1f);

        yield return new WaitForSeconds(0.0f);
        TweenAlpha.Begin(mKillMonsterScore.gameObject, 2.0f, 0f);
    }

    /// <summary>
    /// Shows the milestone panel, resets its TweenPosition to the start and replays it with the new
    /// distance number.
    /// </summary>
    private IEnumerator DistanceTips(int nDistance)
    {
        if (null == mDistanceTP || null == mDistanceMilestone || null == mDistance)
        {
            yield break;
        }

        mDistanceMilestone.SetActive(true);
        mDistanceTP.Reset();
        mDistance.text = nDistance.ToString();
        mDistanceTP.Play();
    }

    /// <summary>
    /// Re-ranks every second for as long as the coroutine runs; the check keeps it idle until
    /// StartGoALL sets the flag.
    /// </summary>
    private IEnumerator updatePlayerRank()
    {
        while (true)
        {
            if (m_bIsGameStart == true)
            {
                UpdateRank();
            }

            // 1s间隔
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Refreshes the behind-player arrows every 0.5 s, but only while this HUD object is active
    /// itself.
    /// </summary>
    private IEnumerator UpdateBehandPlayerDistance()
    {
        while (true)
        {
            if (m_bIsGameStart && this.gameObject.activeSelf)
            {
                OnPlayerDistanceChangeAfterMaster();
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>击杀怪物头顶动画</summary>
    private void onKnifHit(int hits , Vector2 pos , Vector2 direction , Vector3 knifePos )
    {
        
        Vector3 StartPos = Vector3.zero;
        StartPos.x = pos.x - Screen.width / 2;
        StartPos.y = pos.y - Screen.height / 2;

        Vector3 EndPos = StartPos + 500 * Vector3.up;
        for (int i = 0; i < m_KillBossScoreItems.Count; ++i)
        {
            if (!m_KillBossScoreItems[i].gameObject.activeSelf)
            {
                m_KillBossScoreItems[i].text = (hits * 5).ToString();
                if (m_KillBossTweenPos[i] != null)
                {
                    m_KillBossTweenPos[i].from = StartPos;
                    m_KillBossTweenPos[i].to = EndPos;

                }
                updateTweener(m_KillBossScoreItems[i].gameObject, true);
                return;
            }
        }
        // Pool growth. The clone's label and tween are appended to their lists together so that
        // both stay index-aligned.
        GameObject clone = Utility.CreateGameObjectFromPrefab(s_strKboosItemPrefab);
        if (m_KillBossScore != null)
        {
            clone.transform.parent = m_KillBossScore.transform;
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localRotation = Quaternion.identity;
            clone.transform.localScale = Vector3.one;
        }
        UILabel tmpLabel = clone.GetComponent<UILabel>();
        if (tmpLabel)
        {
            tmpLabel.text = (hits * 5).ToString();
            m_KillBossScoreItems.Add(tmpLabel);
        }
        TweenPosition tmpTweenPos = clone.GetComponent<TweenPosition>();
        if (tmpTweenPos)
        {
            tmpTweenPos.from = StartPos;
            tmpTweenPos.to = EndPos;
            m_KillBossTweenPos.Add(tmpTweenPos);
        }
        updateTweener(clone, true);
    }

    /// <summary>
    /// Fires a light only when hits is a multiple of 11 or 13, for example 22 or 26 (0 also
    /// qualifies). LookRotation with the swipe as its up vector turns the sprite along the swipe in
    /// the screen plane. The height is reset to 4 before the tween replays. If every light is busy,
    /// nothing is shown.
    /// </summary>
    private void onKnifBigHit(int hits, Vector2 pos, Vector2 direction, Vector3 knifePos)
    {
        Vector3 StartPos = Vector3.zero;
        StartPos.x = pos.x - Screen.width / 2;
        StartPos.y = pos.y - Screen.height / 2;
        Vector3 dir3 = Vector3.zero;
        dir3.x = direction.x;
        dir3.y = direction.y;
        Quaternion rot = Quaternion.LookRotation(Vector3.forward, dir3);

        if (hits % 11 == 0 || hits % 13 == 0)
        {
            for (int i = 0; i < m_KillBossLightItems.Count; ++i)
            {
                if (!m_KillBossLightItems[i].gameObject.activeSelf)
                {

                    m_KillBossLightItems[i].transform.localPosition = StartPos;
                    m_KillBossLightItems[i].transform.localRotation = rot;
                    m_KillBossLightItems[i].height = 4;
                    updateTweener(m_KillBossLightItems[i].gameObject, true);
                    return;
                }
            }


        }

    }

    /// <summary>
    /// Same flow as onKnifHit, except that the position comes from a world point projected by
    /// Camera.main and the label shows nScore unchanged.
    /// </summary>
    private void onUpdateAfoul(int nScore, Vector3 worldpos)
    {
        Vector2 pos = Camera.main.WorldToScreenPoint(worldpos);
        Vector3 StartPos = Vector3.zero;
        StartPos.x = pos.x - Screen.width / 2;
        StartPos.y = pos.y - Screen.height / 2;

        Vector3 EndPos = StartPos + 500 * Vector3.up;
        for (int i = 0; i < m_KillBossScoreItems.Count; ++i)
        {
            if (!m_KillBossScoreItems[i].gameObject.activeSelf)
            {
                m_KillBossScoreItems[i].text = nScore.ToString();
                if (m_KillBossTweenPos[i] != null)
                {
                    m_KillBossTweenPos[i].from = StartPos;
                    m_KillBossTweenPos[i].to = EndPos;

                }
                updateTweener(m_KillBossScoreItems[i].gameObject, true);
                return;
            }
        }
        GameObject clone = Utility.CreateGameObjectFromPrefab(s_strKboosItemPrefab);
        if (m_KillBossScore != null)
        {
            clone.transform.parent = m_KillBossScore.transform;
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localRotation = Quaternion.identity;
            clone.transform.localScale = Vector3.one;
        }
        UILabel tmpLabel = clone.GetComponent<UILabel>();
        if (tmpLabel)
        {
            tmpLabel.text = nScore.ToString();
            m_KillBossScoreItems.Add(tmpLabel);
        }
        TweenPosition tmpTweenPos = clone.GetComponent<TweenPosition>();
        if (tmpTweenPos)
        {
            tmpTweenPos.from = StartPos;
            tmpTweenPos.to = EndPos;
            m_KillBossTweenPos.Add(tmpTweenPos);
        }
        updateTweener(clone, true);

    }

    // 根据accountID初始化箭头 索引$mArrow$
    private void InitPlayerToArrowObj()
    {

        Dictionary<uint, Player> plays = CharacterManager.Instance().GetPlayers();
        int i = 0;
        foreach (KeyValuePair<uint, Player> iter in plays)
        {
            ArrowIndexByAccID.Add(i, iter.Value.GetAccountID());
            i++;
        }
    }
    /// 通过AccountID得到对应的箭头物体的索引
    private int GetArrowObjIndexByAccID(uint nAccID)
    {
        int nIndex = 0;
        foreach (KeyValuePair<int, uint> iter in ArrowIndexByAccID)
        {
            if (iter.Value == nAccID)
            {
                nIndex = iter.Key;
                break;
            }
        }
        return nIndex;
    }
    /// 通过索引返回一个gameobject
    private GameObject GetArrowObjByIndex(int nIndex)
    {
        if (nIndex == 0)
        {
            return mArrow0;
        }
        if (nIndex == 1)
        {
            return mArrow1;
        }
        if (nIndex == 2)
        {
            return mArrow2;
        }
        return null;
    }

    /// 更新玩家与师傅的距离信息 players between master
    private void OnPlayerDistanceChangeAfterMaster()
    {
        if (mTMaster == null || mCharacterMgr == null)
        {
            return;
        }

        //1.得到师傅的当前位置
        float fMasterCurrentZ = mTMaster.transform.position.z;

        playerAfterDistance.Clear();

        //2.清空玩家与师傅直接的信息列表
        Dictionary<uint, Player> players = mCharacterMgr.GetPlayers();
        foreach (KeyValuePair<uint, Player> iter in players)
        {
            //计算出当前玩家的z
            float fPlayerCurrentZ = iter.Value.transform.position.z;
            //过滤掉所有在师傅后面的玩家
            if (fPlayerCurrentZ - fMasterCurrentZ < -2f)
            {
                //添加到玩家与我之间的列表里面
                PlayerDistance playerDistance;
                playerDistance = new PlayerDistance();
                playerDistance.AccountID = iter.Value.GetAccountID();
                playerDistance.fDistance = fMasterCurrentZ - iter.Value.transform.position.z;
                playerAfterDistance.Add(playerDistance);
            }
            else
            {
                //隐藏已不在师傅后面的玩家的箭头
                GameObject Arrow = GetArrowObjByIndex(GetArrowObjIndexByAccID(iter.Value.GetAccountID()));
                if (Arrow != null)
                {
                    Arrow.SetActive(false);
                }
            }
        }

        // With nobody behind, all three arrows are hidden at once.
        if (playerAfterDistance.Count == 0)
        {
            //隐藏所有的箭头物体
            DisableAllArrowObj();
            return;
        }
        //3.开始排序
        //3.1.先把所有玩家按道路位置进行分三类
        LeftPlayerDistance.Clear();
        CenterPlayerDistance.Clear();
        RightPlayerDistance.Clear();
        for (int i = 0; i < playerAfterDistance.Count; i++)
        {
            //取出当前的玩家
            Player CurPlayer = mCharacterMgr.GetCharacter(playerAfterDistance[i].AccountID) as Player;
            if (CurPlayer == null)
            {
                continue;
            }
            // Players without a CharGameController are skipped, so their arrow keeps its previous
            // state.
            CharGameController CurPlayerGoController = CurPlayer.transform.GetComponent<CharGameController>();
            if (CurPlayerGoController == null)
            {
                continue;
            }
            //判断这个玩家是在那个轨道上
            if (CurPlayerGoController.m_XPos < 0f)
            {
                // Only an m_XPos of exactly 0 counts as the center lane; any negative value is
                // left and any positive value is right.
                LeftPlayerDistance.Add(playerAfterDistance[i]);
            }
            else if (CurPlayerGoController.m_XPos == 0f)
            {
                CenterPlayerDistance.Add(playerAfterDistance[i]);
            }
            else if (CurPlayerGoController.m_XPos > 0f)
            {
                RightPlayerDistance.Add(playerAfterDistance[i]);
            }            
        }


        //3.2.执行路道分类排序(冒泡排序法)
        SortPlayerAfterDistance(ref LeftPlayerDistance);
        SortPlayerAfterDistance(ref CenterPlayerDistance);
        SortPlayerAfterDistance(ref RightPlayerDistance);

        //处理左边的道路
        for (int i = 0; i < LeftPlayerDistance.Count; i++)
        {
            //根据当前玩家在这条道路上的排名得到位置
            Vector3 position = SetPlayerRoadDistance(0, i);
            //将小数点后面的两位去掉
            int nDis = Mathf.CeilToInt(LeftPlayerDistance[i].fDistance);
            //通过玩家的AccID，得到箭头的序列
            int nIndex = GetArrowObjIndexByAccID(LeftPlayerDistance[i].AccountID);
            //得到箭头物体
            GameObject Arrow = GetArrowObjByIndex(nIndex);
            //设置玩家
            SetPlayerArrowDistance(Arrow, nDis);
            //动态刷新玩家的位置
            SetPlayerArrowObjToPosition(Arrow, position);
        }

        //处理中间的道路
        for (int i = 0; i < CenterPlayerDistance.Count; i++)
        {
            //根据当前玩家在这条道路上的排名得到位置
            Vector3 position = SetPlayerRoadDistance(1, i);
            //将小数点后面的两位去掉
            int nDis = Mathf.CeilToInt(CenterPlayerDistance[i].fDistance);
            //通过玩家的AccID，得到箭头的序列
            int nIndex = GetArrowObjIndexByAccID(CenterPlayerDistance[i].AccountID);
            //得到箭头物体
            GameObject Arrow = GetArrowObjByIndex(nIndex);
            //设置玩家
            SetPlayerArrowDistance(Arrow, nDis);
            //动态刷新玩家的位置
            SetPlayerArrowObjToPosition(Arrow, position);
        }

        //处理右边的道路
        for (int i = 0; i < RightPlayerDistance.Count; i++)
        {
            //根据当前玩家在这条道路上的排名得到位置
            Vector3 position = SetPlayerRoadDistance(2, i);
            //将小数点后面的两位去掉
            int nDis = Mathf.CeilToInt(RightPlayerDistance[i].fDistance);
            //通过玩家的AccID，得到箭头的序列
            int nIndex = GetArrowObjIndexByAccID(RightPlayerDistance[i].AccountID);
            //得到箭头物体
            GameObject Arrow = GetArrowObjByIndex(nIndex);
            //设置玩家
            SetPlayerArrowDistance(Arrow, nDis);
            //动态刷新玩家的位置
            SetPlayerArrowObjToPosition(Arrow, position);
        }
    }


    //执行路道分类排序(冒泡排序法)
    /// <param name="data">对应路道的玩家</param>
    private void SortPlayerAfterDistance(ref List<PlayerDistance> data)
    {
        if (data.Count < 2)//玩家数小于2就不用排序
        {
            return;
        }
        for (int j = 1; j < data.Count; j++)//要排序的次数
        {
            for (int i = 0; i < data.Count - 1; i++)//循环一次可排序一次
            {
                //排序就是判断两个元素的大小， 如果不满足条件就交换                
                if (data[i].fDistance > data[i + 1].fDistance)
                {
                    PlayerDistance temp = data[i];
                    data[i] = data[i + 1];
                    data[i + 1] = temp;
                }
            }
        }
    }

    /// <summary>
    /// 设置玩家的路面距离
    /// </summary>
    /// <param name="roadNo">道路号</param>
    /// <param name="behandRank">玩家在师傅身后的名次</param>
    private Vector3 SetPlayerRoadDistance(int roadNo, int behandRank)
    {
        Vector3 Position = Vector3.zero;
        switch (roadNo)
        {
            case 0:
                {
                    Position = LeftPosition[behandRank];
                }
                break;
            case 1:
                {
                    Position = CenterPosition[behandRank];
                }
                break;
            case 2:
                {
                    Position = RightPosition[behandRank];
                }
                break;
        }

        return Position;
    }

    /// <summary>
    /// 设置玩家当前箭头所指向的距离
    /// </summary>
    /// <param name="arrowObj">下方箭头物体</param>
    /// <param name="nDistance">玩家与师傅直接的距离</param>
    private void SetPlayerArrowDistance(GameObject arrowObj, int nDistance)
    {
        if (arrowObj == null)
        {
            return;
        }
        if (arrowObj.transform.FindChild("ArrowText") != null)
        {
            UILabel dates = arrowObj.transform.FindChild("ArrowText").GetComponent<UILabel>();
            if (dates != null)
            {
                dates.text = nDistance.ToString() + "M";
            }
        }
    }
    /// <summary>
    /// 动态刷新玩家的位置
    /// </summary>
    /// <param name="arrowObj">下方箭头物体</param>
    /// <param name="position">对应位置的vector3</param>
    private void SetPlayerArrowObjToPosition(GameObject arrowObj, Vector3 position)
    {
        if (arrowObj == null)
        {
            return;
        }
        //设置位置
        arrowObj.transform.localPosition = position;
        arrowObj.SetActive(true);
    }

    /// <summary>
    /// 隐藏所有的箭头物体
    /// </summary>
    private void DisableAllArrowObj()
    {
        mArrow0.SetActive(false);
        mArrow1.SetActive(false);
        mArrow2.SetActive(false);
    }

    /// <summary>
    /// 击杀怪物提示超时后隐藏
    /// </summary>
    private void UpdateKillMstTips()
    {
        if (!bStartKillMstTips)
        {
            return;
        }
        if (Time.time - mfKillMonsterCDStart > 2.0f)
        {
            mKillMonster.SetActive(false);
            bStartKillMstTips = false;
        }
    }

    /// <summary>
    /// The per-frame work is only the cooldown and flash update; all other refreshes run in
    /// coroutines or event handlers.
    /// </summary>
    private void Update()
    {
        //更新邪气背景显示
        UpdateBackGroundShow();
        //更新技能CD
        UpdateSkillCDProcess();
    }

    /// <summary>
    /// STARTGO triggers the ready/GO countdown, which in turn calls StartGoALL to begin tracking.
    /// </summary>
    private void onGameStateChange(GameState gameState)
    {
        m_GameState = gameState;
        if (gameState == GameState.STARTGO)
        {
            //动画提示开始
            CountDownShow();
        }
    }

    /// <summary>
    /// Crashing in mode 1 zeroes the cooldown timing and the mask, and UpdateSkillCDProcess then
    /// stays frozen while in that state.
    /// </summary>
    private void onMainStateChange(MainState mainState)
    {        
        m_MainState = mainState;
        if (mainState == MainState.Crash && bCurGameModel == 1)
        {
            m_SkillCDTiming = 0;
            m_SkillCDSlider.fillAmount = 0;
        }
    }

    private void onRoadPriseCollect(int priseCount)
    {
        m_RoadPriseCollect.SetPriseCount(priseCount);
    }

    /// <summary>
    /// Attaches the HUD handlers to the master controller's events, both Knife handlers to the same
    /// hit event, and the game state handlers. The state manager is fetched from BaseStateManager
    /// the first time. If no master or controller exists yet when the object is enabled, none of
    /// the controller events are wired.
    /// </summary>
    private void OnEnable()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (null == master)
        {
            return;
        }

        m_MasterGC = master.GetController() as MasterGameController;
        if (null == m_MasterGC)
        {
            Debug.LogError(String.Format("-----MasterGameController is null"));
            return;
        }

        //成功摄取和获得金币
        m_MasterGC.onScoreUpdate += UpdateRoleScore;
        m_MasterGC.onGoldUpdate += UpdateGold;

        //使用道具
        m_MasterGC.onItemUpdate += UpdateItem;
        //邪气技能
        m_MasterGC.onQumoAoYi += updateSkillQumoAoyi;
        //灵魂觉醒
        m_MasterGC.onLinHunJueXing += updateSkillSpeedUp;
        //贪婪之心
        m_MasterGC.onTanLanZhiXin += updateSkillIncomeDouble;
        //战鱼跳跃
        m_MasterGC.onZheZhao += UpdateZheZhao;
        //花火通知
        m_MasterGC.onKillBossTip += UpdateKillBossTip;

        m_MasterGC.onKillMonsterTip += onKillMonsterTip;
        m_MasterGC.onKillMonsterScore += onKillMonsterScore;
        m_MasterGC.onDistanceTips += onDistanceTips;
        m_MasterGC.onUpdateAfoul += onUpdateAfoul;

        //主状态监听
        m_MasterGC.onMainStateChange += onMainStateChange;

        //击杀
        if (m_Knife != null)
        {
            m_Knife.onKnifHit += onKnifHit;
            m_Knife.onKnifHit += onKnifBigHit;
        }

        //游戏状态
        if (m_GameStateManager != null)
        {
            //通用游戏状态
            m_GameStateManager.onGameStateChange += onGameStateChange;
            m_GameStateManager.onRoadPriseCollect += onRoadPriseCollect;
        }
        else
        {
            m_GameStateManager = BaseStateManager.Instance() as GameStateManager;
            if (m_GameStateManager != null)
            {
                //通用游戏状态
                m_GameStateManager.onGameStateChange += onGameStateChange;
                m_GameStateManager.onRoadPriseCollect += onRoadPriseCollect;
            }
        }
    }

    /// <summary>
    /// Detaches every handler that OnEnable, UIInit, InitPlayerPinPList and InitPlayerLoad
    /// attached. OnEnable attaches the controller, knife and state handlers again on the next
    /// enable; the task and player handlers are only attached again by UIInit, InitPlayerPinPList
    /// and InitPlayerLoad.
    /// </summary>
    private void OnDisable()
    {
        
        if (null != m_MasterGC)
        {
            //成功摄取和获得金币
            m_MasterGC.onScoreUpdate -= UpdateRoleScore;
            m_MasterGC.onGoldUpdate -= UpdateGold;

            //使用道具
            m_MasterGC.onItemUpdate -= UpdateItem;
            //邪气技能
            m_MasterGC.onQumoAoYi -= updateSkillQumoAoyi; 
            //灵魂觉醒
            m_MasterGC.onLinHunJueXing -= updateSkillSpeedUp;
            //贪婪之心
            m_MasterGC.onTanLanZhiXin -= updateSkillIncomeDouble;
            //战鱼跳跃
            m_MasterGC.onZheZhao -= UpdateZheZhao;
            //花火通知
            m_MasterGC.onKillBossTip -= UpdateKillBossTip;

            m_MasterGC.onKillMonsterTip -= onKillMonsterTip;
            m_MasterGC.onKillMonsterScore -= onKillMonsterScore;
            m_MasterGC.onDistanceTips -= onDistanceTips;
            m_MasterGC.onUpdateAfoul -= onUpdateAfoul;

            //主状态监听
            m_MasterGC.onMainStateChange -= onMainStateChange;
        }

        //击杀
        if (m_Knife != null)
        {
            m_Knife.onKnifHit -= onKnifHit;
            m_Knife.onKnifHit -= onKnifBigHit;
        }

        if (mTaskMgr != null)
        {
            mTaskMgr.RandomTaskCompleteEvent -= RandomTaskCompleteEvent;
        }

        //游戏状态
        if (m_GameStateManager != null)
        {
            //通用游戏状态
            m_GameStateManager.onGameStateChange -= onGameStateChange;
            m_GameStateManager.onRoadPriseCollect -= onRoadPriseCollect;
        }

        if (mCharacterMgr != null)
        {
            Dictionary<uint, Player> mList = mCharacterMgr.GetPlayers();
            foreach (KeyValuePair<uint, Player> iter in mList)
            {
                iter.Value.OnCharacterSkidChange -= OnCharacterSkidChange;
                iter.Value.PlayerLoadOkEvent -= UpdatePlayerLoad;
            }
        }
    }
}
