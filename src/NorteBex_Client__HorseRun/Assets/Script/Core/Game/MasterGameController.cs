/*
 * Drives the locally controlled runner. It turns swipes and keyboard keys into lateral (X) and
 * vertical (Y) queue items. It scores coin pickups and monster kills from triggers and collisions,
 * and starts or stops effects as buffers begin and end. Progress is reported through SocketMessage
 * packets that carry the master and room IDs. Initialize must run first, because it caches the
 * IDs, game mode and score config and hooks up input and the Knife. Per-road counters build up in
 * m_RoadData until SendRoadData sends and clears them. Crash handling then branches by game mode:
 * a local crash and relive prompt, a guide respawn, or a crash report to the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MasterGameController : CharGameController
{
    /// <summary>
    /// Offset from the respawn point that GuideReset tweens the camera to, so the camera ends up in
    /// the same place relative to the character as before.
    /// </summary>
    private Vector3 m_CameraVector = new Vector3(0.0f, 2.7f, -2.88f);
    private BaseCameraManager m_GameCamera;
    private Knife m_Knife;
    /// <summary>
    /// Account ID of the local master, read in Initialize. Every outgoing packet starts with it,
    /// and a value of 0 stops road and item sends.
    /// </summary>
    private uint nMasterID;
    /// <summary>
    /// Zero means the player is not in a room; most Send methods do nothing while it is zero.
    /// </summary>
    private uint nRoomID;
    /// <summary>
    /// Relive dialog created by OnSingleFinal; OnReliveOk destroys it once the relive request has
    /// been sent.
    /// </summary>
    private GameObject mReliveUI;

    /// <summary>
    /// Replaced in Initialize with the config from ItemTemplateMgr. Coin and kill scores and the
    /// relive cost are all read from it.
    /// </summary>
    private ScoreConfig m_ScoreConfig = new ScoreConfig();
    // skillID
    private ushort m_SkillID = 1;

    /// <summary>
    /// Allows one swipe per touch. It becomes Start on finger down and Checked once a swipe is
    /// recognised mid-drag, so the Ended phase does not fire a second swipe. Finger up sets it to
    /// End unless it is already Checked.
    /// </summary>
    private SwipCheckState m_bSwipeState;
    /// <summary>
    /// True while BUF_MAGNET is active. The Y key also toggles it in Normal state.
    /// </summary>
    public bool m_bXiJin;
    private Vector2 m_StartPos;
    private float m_AverageMove;
    private float m_AveragePixMove;
    private int m_SwipCount;
    /// <summary>
    /// Mask of directions that guide mode accepts. CheckSwipDirection lets a swipe through only if
    /// all of its bits are inside this mask.
    /// </summary>
    private FingerGestures.SwipeDirection m_ToleranceDirection;
    /// <summary>
    /// True during BUF_ROLLBACK. It flips the sign of every swipe and key input, so left becomes
    /// right and jump becomes roll.
    /// </summary>
    private bool m_Oppersite;
    /// <summary>
    /// Flat bonus, read once in Initialize, added to every monster kill score on top of the base
    /// score times the multiplier.
    /// </summary>
    private int FuwenTanlan;
    /// <summary>
    /// Sent as the flag byte in the road data packet; SendRoadData is called on both sides of the
    /// change so each batch carries the right flag.
    /// </summary>
    private bool bISUsingSkillQUMOAOYI;
    /// <summary>
    /// Guide-mode respawn point. It starts as this transform and is replaced whenever a StepBorn
    /// trigger is entered.
    /// </summary>
    private Transform m_currentBorn;
    private byte m_nGameMode;
    /// <summary>
    /// In guide mode, swipes are discarded unless this is true; the guide sets it through
    /// SetGuideAllowMove.
    /// </summary>
    private bool m_GuideAllowMoveInput;
    private byte m_crashType;
    private Vector3 m_crashStartPos;
    /// <summary>
    /// Remembered so that DoRelive can tell a bridge or collapse trap, which calls TriggerSpring,
    /// from other crashes, which return straight to Normal.
    /// </summary>
    private CrashType m_SingleCrashType;
    private byte m_CurSpeedUp;
    /// <summary>
    /// 0.7071068 is 1/√2, so a swipe maps to a direction only if it lies within 45° of an axis.
    /// Example: a move of (3,4) has length 5 and threshold 3.54; y = 4 ≥ 3.54, so it is Up.
    /// </summary>
    private float m_tolerance = 0.7071068f;
    public float m_lessTolerance = 0.5f;
    /// <summary>
    /// Distances in centimetres. A drag longer than m_MaxDistance fires while the finger is still
    /// moving; on release, any unrecognised drag longer than m_MinDistance is still tried.
    /// </summary>
    public float m_MinDistance = 0.1f;
    public float m_MaxDistance = 0.3f;
    /// <summary>
    /// Coin multiplier while BUF_SKILL_TANLANZHIXIN runs, otherwise 1.
    /// </summary>
    private int nSkillScoreRatio = 1;
    /// <summary>
    /// Monster-score multiplier while BUF_SKILL_QUMOAOYI runs, otherwise 1.
    /// </summary>
    private int nSkillScoreRatiomst = 1;
    private ComboSpeedupData m_ComboSpeedup = new ComboSpeedupData();
    /// <summary>
    /// Seconds OnSingleFinal waits after a single-mode crash before offering a relive or ending the
    /// run.
    /// </summary>
    private float resetAfterCrashTimeSingle = 1.5f;
    /// <summary>
    /// Seconds SetCrashBackState waits before the guide-mode reset.
    /// </summary>
    public float resetAfterGuideCrashTime = 0.8f;

    /// <summary>
    /// Static, so it is shared by every instance. Buffer start and stop set and clear it, and
    /// OnTriggerEnemy reads it to choose the kill effect.
    /// </summary>
    public static bool s_bIsUsingSkillTanLanZhiXin = false;
    /// <summary>
    /// Scales applied to the coins currently on the road when the coin skill starts (big) and stops
    /// (normal).
    /// </summary>
    public static Vector3 s_CoinNormalScale = new Vector3(1.0f, 1.0f, 1.0f);
    public static Vector3 s_CoinBigScale = new Vector3(1.6f, 1.6f, 1.6f);

    /// <summary>
    /// Counters for one road: coins and kills of each monster kind. SendRoadData sends them as
    /// shorts and then zeroes them. nMapIndex is filled in at send time.
    /// </summary>
    public struct RoadData
    {
        public ushort nGold;
        public ushort nStandSkillmst;
        public ushort nJumpSkillmst;
        public ushort nRollSkillmst;
        public ushort nMoveSkillmst;
        public ushort nWudiSkillmst;
        public uint nMapIndex;
        /// <summary>
        /// Extra coins gained from the multiplier. Each coin adds the ratio minus 1, so a ratio of
        /// 3 adds 2 per coin.
        /// </summary>
        public ushort nSkillGold;
    }

    private enum SwipCheckState
    {
        End = 0,
        Start = 1,
        Checked = 2,
    }

    public event RoadDataEvent<int> onScoreUpdate;
    public event RoadDataEvent<int> onGoldUpdate;
    public event RoadDataEvent<bool> onQumoAoYi;
    public event RoadDataEvent<bool> onLinHunJueXing;
    public event RoadDataEvent<bool> onTanLanZhiXin;
    public event RoadDataEvent<bool> onZheZhao;
    public event RoadDataEvent<bool> onKillBossTip;
    public event RoadDataEvent<int> onDistanceTips;
    /// <summary>
    /// Receives a score and a world position whenever points are awarded at a spot, through
    /// UpdateScoreTips.
    /// </summary>
    public event onUpdateAfoulEvent onUpdateAfoul;
    public event RoadDataEvent<int> onKillMonsterTip;
    public event RoadDataEvent<int> onKillMonsterScore;

    private RoadData m_RoadData;
    /// <summary>
    /// Holds the main-road counters while a prize road is played. EnterPriseRoad saves them here
    /// and ExitPriseRoad copies them back.
    /// </summary>
    private RoadData m_TempRoadData;
    private int _nTotalScore;
    private int _nTotalGold;
    /// <summary>
    /// Every set, including each += in this class, raises onScoreUpdate with the new total, so
    /// listeners see every increment.
    /// </summary>
    public int nTotalScore
    {
        get { return _nTotalScore; }
        set
        {
            _nTotalScore = value;
            if (onScoreUpdate != null)
            {
                onScoreUpdate(value);
            }
        }
    }

    /// <summary>
    /// Every set raises onGoldUpdate with the new total.
    /// </summary>
    public int nTotalGold
    {
        get { return _nTotalGold; }
        set
        {
            _nTotalGold = value;
            if (onGoldUpdate != null)
            {
                onGoldUpdate(value);
            }
        }
    }

    // 总共击杀怪物数量
    private int nTotalKillMonster;
    public int GetTotalKillMonster()
    {
        return nTotalKillMonster;
    }

    /// <summary>
    /// Adds to the running kill count, then asks ItemTemplateMgr whether the new total earns an
    /// award. When it returns true, the award goes into the score and onKillMonsterScore.
    /// onKillMonsterTip fires on every call with the running total.
    /// </summary>
    public void UpdateTotalKillMonster(int nAddValue)
    {
        nTotalKillMonster += nAddValue;

        int nScoreAward = 0;
        if (ItemTemplateMgr.Instance().UpdataKillMonsterScoreAward(nTotalKillMonster, ref nScoreAward))   
        {
            nTotalScore += nScoreAward;
            if (onKillMonsterScore != null)
            {
                onKillMonsterScore(nScoreAward);
            }
        }

        if (onKillMonsterTip != null)
        {
            onKillMonsterTip(nTotalKillMonster);
        }
    }

    /// <summary>
    /// Applies an item only while the state is GAMING. It records the item for SendUseItem and
    /// plays the effect for the item type. In speed-one and guide modes it sends the item at once
    /// and adds a local magnet or moto buffer.
    /// </summary>
    public void AddOneRandomItem(uint nItemID)
    {
        if (m_GameState != GameState.GAMING)
        {
            return;
        }

        // Must be set before SendUseItem, which reads it and then clears it to 0.
        m_CurItemID = nItemID;
        ItemTemplate item = ItemTemplateMgr.Instance().GetItemData(nItemID);
        if (item == null)
        {
            Debug.LogError("buffer null ID[" + nItemID + "]");
            return;
        }

        EItemType type = item.GetItemType();

        switch (type)
        {
            case EItemType.IT_ITEM_ROLLBACK:
                if (m_Effect)
                {
                    m_Effect.StartEffect(3);
                }
                break;
            case EItemType.IT_ITEM_FROZEN:
                if (m_Effect)
                {
                    m_Effect.StartEffect(12);
                }
                break;
            case EItemType.IT_ITEM_CRASH:
                if (m_Effect)
                {
                    m_Effect.StartEffect(13);
                }
                break;
            case EItemType.IT_ITEM_SLOW:
                if (m_Effect)
                {
                    m_Effect.StartEffect(10);
                }
                break;
            case EItemType.IT_ITEM_ZHEZHAO:
                if (m_Effect)
                {
                    m_Effect.StartEffect(19);
                }
                break;
            default:
                break;
        }

        // Only speed-one and guide modes use the item immediately. In other modes m_CurItemID
        // stays pending until a tap calls SendUseItem.
        Master master = m_Character as Master;
        if (master != null)
        {
            if (master.nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE ||
                master.nGameMode == (byte)GameMode.GAME_MODE_GUIDE)
            {
                // nSoulRatio is treated as milliseconds and added to the item duration; negative
                // values count as 0. Example: a 5 s magnet with nSoulRatio 500 lasts 5.5 s.
                float nDelayTime = ((float)master.nSoulRatio);
                if (nDelayTime < 0.0f)
                {
                    nDelayTime = 0.0f;
                }

                float nBufferTime = 0;

                SendUseItem();


                // add client buffer
                switch (type)
                {
                    case EItemType.IT_ITEM_MAGNET:
                        Magnet magnet = new Magnet();
                        magnet.nBuffImgID = item.GetImageID();
                        nBufferTime = item.GetTimeSeconds() + nDelayTime / 1000.0f;
                        magnet.SetTime(nBufferTime);
                        AddBuffer(magnet.GetBufferType(),magnet);
                        break;
                    case EItemType.IT_ITEM_MOTO:
                        Moto moto = new Moto();
                        moto.nBuffImgID = item.GetImageID();
                        moto.SetSpeedChange(item.GetAddSpeed());
                        nBufferTime = item.GetTimeSeconds() + nDelayTime / 1000.0f;
                        moto.SetTime(nBufferTime);
                        AddBuffer(moto.GetBufferType(), moto);
                        break;
                    default:
                        break;
                }
            }
        }

    }

    public void SendUseItem()
    {
        // Needs a pending item and a room. Without a room, nothing is sent and m_CurItemID stays
        // set, so the sound and task updates are skipped too.
        if (m_CurItemID > 0 && nRoomID > 0)
        {
            // Sends one packet per target. An empty list sends nothing, but the item is still
            // cleared below.
            List<uint> targetList = GetTargetPlayer(m_CurItemID);

            foreach (uint targetID in targetList)
            {
                uint nTime = TimeManager.Instance().LocalTime2ServerTime();
                SocketMessage.SendBegin("login", 20021);
                SocketMessage.SendUint(nMasterID);
                SocketMessage.SendUint(nRoomID);
                SocketMessage.SendUint(m_CurItemID);
                SocketMessage.SendUint(targetID);
                SocketMessage.SendUint(nTime);
                SocketMessage.SendEnd();
            }
                
                m_CurItemID = 0;

                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_ITEM_USE);    

                TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_USEITEM, 1);
                TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_NOTUSE_ITEM, 1);

        }
    }
    /// <summary>
    /// MINE targets the local master; FRONT targets the nearest player ahead by z; ALL targets
    /// every player in CharacterManager; any other scope returns an empty list.
    /// </summary>
    private List<uint> GetTargetPlayer(uint curItemID)
    {
        List<uint> list = new List<uint>();
        ItemScopeType targetType = ItemTemplateMgr.Instance().GetItemScopeType(curItemID);
        switch (targetType)
        {
            case ItemScopeType.ITEM_SCOPE_MINE:
                list.Add(nMasterID);
                break;
            case ItemScopeType.ITEM_SCOPE_FRONT:
                {
                    Dictionary<uint, Player> playerDic = CharacterManager.Instance().GetPlayers();
                    // Target 0 is kept when no player has a greater z than this one.
                    list.Add(0);
                    // Example: with players 5 and 12 units ahead, the one at +5 is chosen. A
                    // player more than 10000 units ahead is never picked.
                    float fDistance = 10000.0f;
                    foreach (uint fAccountID in playerDic.Keys)
                    {
                        Player player = playerDic[fAccountID];
                        if (player != null)
                        {
                            float fDis = player.transform.position.z - transform.position.z;
                            if (fDis > 0.0f)
                            {
                                if (fDis < fDistance)
                                {
                                    fDistance = fDis;
                                    list[0] = fAccountID;
                                }
                            }
                        }
                    }
                }
                break;
            case ItemScopeType.ITEM_ALL:
                {
                    Dictionary<uint, Player> playerDic = CharacterManager.Instance().GetPlayers();
                    foreach (uint fAccountID in playerDic.Keys)
                    {
                        list.Add(fAccountID);
                    }
                }
                break;
            default:
                break;
        }

        return list;
    }

    /// <summary>
    /// Leaves nMapIndex alone, because SendRoadData overwrites it before each use.
    /// </summary>
    void ResetRoadData()
    {
        m_RoadData.nGold = 0;
        m_RoadData.nStandSkillmst = 0;
        m_RoadData.nJumpSkillmst = 0;
        m_RoadData.nRollSkillmst = 0;
        m_RoadData.nMoveSkillmst = 0;
        m_RoadData.nWudiSkillmst = 0;
        m_RoadData.nSkillGold = 0;
    }

    /// <summary>
    /// Caches the master IDs and game mode, resets scores, loads config and subscribes to finger
    /// detectors, the camera manager and the Knife. It must run before any send method, since those
    /// rely on the cached IDs.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        // unique id had equipd by create
        nMasterID = CharacterManager.Instance().GetMaster().GetAccountID();
        nRoomID = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
        m_nGameMode = CharacterManager.Instance().GetMaster().nGameMode;

        // single room no send
        if (nRoomID == 0 && m_nGameMode != (byte)GameMode.GAME_MODE_GUIDE)
        {
            Debug.LogError("RoomID = [" + nRoomID + "]");
            return;
        }

        m_Character.gameObject.transform.tag = "Master";

        // road data
        ResetRoadData();

        // score data
        nTotalScore = 0;

        // total monster data
        nTotalKillMonster = 0;

        // skill data
        SkillConfig skillConfig = SkillManager.Instance().GetEquipSkill();
        m_SkillID = skillConfig.cfg_SkillID;
        

        m_ScoreConfig = ItemTemplateMgr.Instance().GetScoreConfig();
        m_ComboSpeedup = ItemTemplateMgr.Instance().GetComboSpeedupData();

        // guide born
        if (m_nGameMode == (byte)GameMode.GAME_MODE_GUIDE)
        {
            // Guide mode respawns at the start position until the first StepBorn trigger replaces
            // it.
            m_currentBorn = transform;
        }
		
		// The detectors live on the object tagged FingerMotion. Any component that is absent
		// simply leaves its handler unhooked.
		GameObject obj = GameObject.FindWithTag("FingerMotion");
		if (obj)
		{
			FingerMotionDetector motion = obj.GetComponent<FingerMotionDetector>();
            if (motion)
            {
                motion.OnFingerMove += OnFingerMove;
            }

            FingerDownDetector down = obj.GetComponent<FingerDownDetector>();
            if (down)
            {
                down.OnFingerDown += OnFingerDown;
            }

            FingerUpDetector up = obj.GetComponent<FingerUpDetector>();
            if (up)
            {
                up.OnFingerUp += OnFingerUp;
            }

            TapRecognizer recognizer = obj.GetComponent<TapRecognizer>();
            if (recognizer)
            {
                recognizer.OnGesture += HandleTapOnGesture;
            }
		}
        m_GameCamera = BaseCameraManager.Instance();
        if (m_GameCamera != null)
        {
            m_GameCamera.SetMasterGameController(this);
        }
        else
        {
            Debug.LogError("MasterGameContorller can't find GameCamera");
        }

        // The Knife on the GameCamera object reports boss hits, which onKnifHit turns into score.
        GameObject cameraObj = GameObject.Find("GameCamera");
        if (cameraObj != null)
        {
            m_Knife = cameraObj.GetComponent<Knife>();
            if (m_Knife != null)
            {
                m_Knife.onKnifHit += onKnifHit;
            }
        }
        else
        {
            Debug.LogError("MasterGameContorller can't find GameCamera obj");
        }

        // This value is fixed for the run and added to every monster kill score.
        FuwenTanlan = SkillManager.Instance().GetCurrentSkillValue(101);
    }

    protected override void HandleInput()
    {
        base.HandleInput();
        // Keyboard keys are read after the base input each frame.
        KeyboardInput();
    }

    /// <summary>
    /// Plays effects, raises UI events and sets multipliers when a buffer starts. The item buffers
    /// in the list at the end also go to RaiseITemEffect with their duration and image.
    /// </summary>
    protected override void OnBufferStart(BufferType bufType, Buffer buf)
    {
        base.OnBufferStart(bufType, buf);
        switch (bufType)
        {
            case BufferType.BUF_COMBO_SPEEDUP:
                if (m_Effect != null)
                {
                    m_Effect.StartEffect(11);
                }
                break;
            case BufferType.BUF_CROSS_SPEEDUP:
                if (m_Effect != null)
                {
                    m_Effect.StartEffect(50);
                }
                break;
            case BufferType.BUF_TOOL_SPEED_TRIGGER:
                if (m_Effect != null && m_TriggerSpeedFlag)
                {
                    m_Effect.StartEffect(50);
                }
                break;
            case BufferType.BUF_SKILL_QUMOAOYI:
                // Flushes the counters before the flag turns on, so kills made before the skill
                // are reported with the flag at 0.
                SendRoadData();
                AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GAME_SKILLCOMBO, (SEX)CharacterManager.Instance().GetMaster().GetSex());
                bISUsingSkillQUMOAOYI = true;
                {
                    SkillBuffer skillBuf = buf as SkillBuffer;
                    // cfg_Value becomes the multiplier for every monster kill score until the
                    // buffer stops.
                    nSkillScoreRatiomst = skillBuf.cfg.cfg_Value;
                }
                if (onQumoAoYi != null)
                {
                    onQumoAoYi(true);
                }
                break;
            case BufferType.BUF_ROLLBACK:
                m_Oppersite = true;
                break;
            case BufferType.BUF_SKILL_LINGHUNJUEXING:
                AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GAME_SKILLSPEED, (SEX)CharacterManager.Instance().GetMaster().GetSex());
                if (onLinHunJueXing != null)
                {
                    onLinHunJueXing(true);
                }
                break;
            case BufferType.BUF_ZHEZHAO:
                if (onZheZhao != null)
                {
                    onZheZhao(true);
                }
                break;
            case BufferType.BUF_SKILL_TANLANZHIXIN:
                AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GAME_SKILLGOLD, (SEX)CharacterManager.Instance().GetMaster().GetSex());
                {
                    SkillBuffer skillBuf = buf as SkillBuffer;
                    // Each coin now adds this many gold; see OnXiCoin.
                    nSkillScoreRatio = skillBuf.cfg.cfg_Value;
                }
                if (onTanLanZhiXin != null)
                {
                    onTanLanZhiXin(true);
                }
                // Only coins that are already in use and active are enlarged here.
                s_bIsUsingSkillTanLanZhiXin = true;                
                List <GameObject> coinList = RoadLoader.GetUsingCoins();
                for (int i = 0; i < coinList.Count; ++i)
                {
                    if(coinList[i] != null && coinList[i].activeSelf)
                    {
                        coinList[i].transform.localScale = s_CoinBigScale;
                    }
                }
                break;
            case BufferType.BUF_MAGNET:
                m_bXiJin = true;
                if (m_Effect != null)
                {
                    m_Effect.StartEffect(38);
                }
                break;
            default:
                break;
        }

        // OnBufferStop calls RaiseITemEffect for the same list with zero time and image.
        if (bufType == BufferType.BUF_ROLLBACK || 
            bufType == BufferType.BUF_QUMO || 
            bufType == BufferType.BUF_CHARM || 
            bufType == BufferType.BUF_TIMESTOP ||
            bufType == BufferType.BUF_ZHEZHAO ||
            bufType == BufferType.BUF_MOTO ||
            bufType == BufferType.BUF_MAGNET ||
            bufType == BufferType.BUF_PVEWEAPON)
        {
            RaiseITemEffect(bufType, buf.GetTime(), buf.nBuffImgID);
        }
    }

    /// <summary>
    /// Undoes what OnBufferStart set for each buffer type and resets both multipliers to 1.
    /// </summary>
    protected override void OnBufferStop(BufferType bufType)
    {
        base.OnBufferStop(bufType);
        switch (bufType)
        {
            case BufferType.BUF_COMBO_SPEEDUP:
                if (m_Effect != null)
                {
                    m_Effect.EndEffect(11);
                }
                break;
            case BufferType.BUF_SKILL_QUMOAOYI:
                // Flushes while the flag is still true, so kills made during the skill are
                // reported with flag 1.
                SendRoadData();
                bISUsingSkillQUMOAOYI = false;
                nSkillScoreRatiomst = 1;
                if (onQumoAoYi != null)
                {
                    onQumoAoYi(false);
                }
                break;
            case BufferType.BUF_SKILL_LINGHUNJUEXING:
                if (onLinHunJueXing != null)
                {
                    onLinHunJueXing(false);
                }
                break;
            case BufferType.BUF_ZHEZHAO:
                if (onZheZhao != null)
                {
                    onZheZhao(false);
                }
                break;
            case BufferType.BUF_ROLLBACK:
                m_Oppersite = false;
                break;
            case BufferType.BUF_QUMO:
                // The camera shakes when BUF_QUMO ends, not when it starts.
                if(m_GameCamera)
                {
                    m_GameCamera.CrashBackShake();
                }
                break;
            case BufferType.BUF_SKILL_TANLANZHIXIN:
                nSkillScoreRatio = 1;
                if (onTanLanZhiXin != null)
                {
                    onTanLanZhiXin(false);
                }
                s_bIsUsingSkillTanLanZhiXin = false;
                List<GameObject> coinList = RoadLoader.GetUsingCoins();
                for (int i = 0; i < coinList.Count; ++i)
                {
                    if (coinList[i] != null && coinList[i].activeSelf)
                    {
                        coinList[i].transform.localScale = s_CoinNormalScale;
                    }
                }
                break;
            case BufferType.BUF_MAGNET:
                    m_bXiJin = false;
                    if(m_Effect != null)
                    {
                        m_Effect.EndEffect(38);
                    }
                break;
           
            default:
                break;
        }


        if (bufType == BufferType.BUF_ROLLBACK || 
            bufType == BufferType.BUF_QUMO || 
            bufType == BufferType.BUF_CHARM || 
            bufType == BufferType.BUF_TIMESTOP ||
            bufType == BufferType.BUF_ZHEZHAO ||
            bufType == BufferType.BUF_MOTO ||
            bufType == BufferType.BUF_MAGNET ||
            bufType == BufferType.BUF_PVEWEAPON)
        {
            RaiseITemEffect(bufType, 0.0f, 0);
        }
    }

    void SendComboSpeedup()
    {
    }

    //collider
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.collider.tag == "RoadBlock")
        {
            // find up obj the front tag
            CrashType type = CrashType.Ground;
            if (hit.collider.transform.parent != null)
            {
                //RoadTrap
                if (hit.collider.transform.parent.tag == "RoadTrapBridge")
                {
                    type = CrashType.TrapBridge;
                }
                else if (hit.collider.transform.parent.tag == "RoadTrapNail")
                {
                    type = CrashType.TrapNail;
                }
                else if (hit.collider.transform.parent.tag == "RoadTrapCollapse")
                {
                    type = CrashType.TrapCollapse;
                }
            }

            // A block crashes only in Normal state, when not invincible and not already in a crash
            // range.
            if (m_MainState == MainState.Normal && !m_IsWudi &&!m_IsCrashRange)
            {
                // While moto-bumping, an obstacle with ObjectAfoul is destroyed for score. Without
                // that component it is an ordinary crash.
                if (m_bIsMotoBump)
                {
                    ObjectAfoul OAfoul = hit.gameObject.GetComponent<ObjectAfoul>();
                    if (OAfoul != null)
                    {
                        m_RoadData.nWudiSkillmst++;
                        // Example: cfg_WudiMonster 10, multiplier 2 and FuwenTanlan 3 give 23.
                        // Speed-one mode then adds nSpeedOneKillScore.
                        int nScore = m_ScoreConfig.cfg_WudiMonster * nSkillScoreRatiomst + FuwenTanlan;
                        if (m_nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE)
                        {
                            nScore += (int)m_Character.nSpeedOneKillScore;
                        }
                        nTotalScore += nScore;
                        UpdateTotalKillMonster(1);
                        m_Effect.StartEffect(39);
                        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_MOTO_IMPACT);
                        OAfoul.Excute();
                        
                        // Snaps to the road centre only when there is no lateral movement at the
                        // time of the hit.
                        if (m_CharXSpeed == 0)
                        {
                            transform.position = forceRoadCenter(transform.position);
                        }
                        UpdateScoreTips(nScore,hit.collider.transform.position);
                    }
                    else
                    {
                        CrashThings(type);
                    }
                }
                else
                {
                    CrashThings(type);
                }

       
            }
        }
        else if (hit.collider.tag == "RoadWall")
        {
            // Queues a move opposite to the current lateral speed, so a speed of 1 into a wall
            // becomes -1.
            QueueItem queueItem = new QueueItem();
            queueItem.speed = m_CharXSpeed * -1;
            queueItem.postion = transform.position;
            XInput(queueItem);
            AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_IMPACT_DIE);
        }
        else if (hit.collider.tag == "RoadEnemyBoss")
        {
            Debug.Log("RoadEnemyBoss");
            // The boss phase is entered at once; SetFinalBossStateLater finishes it after 3
            // seconds.
            m_MainState = MainState.InBoss;
            StartCoroutine(SetFinalBossStateLater());
        }
    }

    //server message
    public override void onServerCrash(byte nLapseType, Vector3 s, uint nTime)
    {
        // Adopts the position the server reports and runs the crash state with the server's lapse
        // type and time.
        transform.position = s;
        StartCoroutine(SetCrashState(nLapseType, s, nTime));
    }

    /// <summary>
    /// Undoes any lateral move, finds the ground point under the character and then branches by
    /// mode. Speed-one crashes locally with a relive path, guide resets, item-multi crashes
    /// locally, and other modes report the crash with SendCrash.
    /// </summary>
    protected override void CrashThings(CrashType crashType)
    {
        base.CrashThings(crashType);

        if (m_CharXSpeed != 0)
        {
            QueueItem queueItem = new QueueItem();
            queueItem.speed = m_CharXSpeed * -1;
            queueItem.postion = transform.position;
            XInput(queueItem);
        }

        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_IMPACT_DIE);

        Vector3 s = transform.position;
        RaycastHit m_HitInfo;
        // Casts down 50 units on the Terrain layer to find the ground. When nothing is hit, the
        // current position is kept.
        if (Physics.Raycast(transform.position, Vector3.down, out m_HitInfo, 50.0f, 1 << LayerMask.NameToLayer("Terrain")))
        {
            s = m_HitInfo.point;
        }

        // x is snapped to a lane: targetXPos is clamped to -1..1 and multiplied by XUnit, so lane
        // 1 with an XUnit of 2 gives x = 2. y is lifted 0.2 above the ground.
        s.x = Mathf.Clamp(targetXPos, -1, 1) * XUnit;
        s.y += 0.2f;

        TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_DIE_LESS_EQUAL, 1);


        if (m_nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE)
        {
            if (m_Effect != null)
            {
                m_Effect.StartEffect(5);
            }
            StartCoroutine(OnSingleFinal(crashType));

            m_crashStartPos = s;
            m_crashType = (byte)crashType;
            if(m_GameCamera)
            {
                m_GameCamera.SingleCrashShake();
            }
        }
        else if (m_nGameMode == (byte)GameMode.GAME_MODE_GUIDE)
        {
            if (m_Effect)
            {
                m_Effect.StartEffect(5);
            }
            StartCoroutine(SetCrashBackState());
            
            if(m_GameCamera)
            {
                m_GameCamera.CrashBackShake();
            }
        }
        else if (m_nGameMode == (byte)GameMode.GAME_MODE_ITEM_MULTI)
        {
            if (m_Effect)
            {
                m_Effect.StartEffect(5);
            }
            StartCoroutine(SetCrashState((byte)crashType, s, 0));

            if(m_GameCamera)
            {
                m_GameCamera.CrashShake();
            }
        }
        else
        {
            if (m_Effect)
            {
                m_Effect.StartEffect(26);
            }           

            if(m_GameCamera)
            {
                m_GameCamera.CrashShake();
            }

            // In these modes only the effect and shake run locally; the crash state itself is not
            // started here, only reported.
            SendCrash((byte)crashType, s);
        }
    }

    /// <summary>
    /// Sets the crash-back flag for one frame and clears it, so the animator sees a single pulse.
    /// After the guide delay it resets through GuideLevelRest.
    /// </summary>
    IEnumerator SetCrashBackState()
    {
        m_Character.SetCharacterCrashBack(true);
        yield return 0;
        m_Character.SetCharacterCrashBack(false);

        yield return new WaitForSeconds(resetAfterGuideCrashTime);

        GuideLevelRest();
    }

    //single the logic
    IEnumerator OnSingleFinal(CrashType crashType)
    {
        m_SingleCrashType = crashType;
        m_vecDirection.y = -5.0f;
        switch (crashType)
        {
            //撞地
            case CrashType.Ground:
                m_Character.SetCharacterSingleCrash(true);
                yield return 0;
                m_Character.SetCharacterSingleCrash(false);
                break;
            case CrashType.TrapNail:
                m_Character.SetCharacterSingleCrash(true);
                yield return 0;
                m_Character.SetCharacterSingleCrash(false);
                break;
            case CrashType.TrapCollapse:
                m_Character.SetCharacterSingleCrash(true);
                yield return 0;
                m_Character.SetCharacterSingleCrash(false);
                break;
            case CrashType.TrapBridge:
                m_Character.SetCharacterSingleCrash(true);
                
                yield return 0;
                m_Character.SetCharacterSingleCrash(false);
                break;
            default:
                break;

        }
        yield return new WaitForSeconds(resetAfterCrashTimeSingle);
        m_vecDirection.y = 0.0f;

        // relive
        if (CharacterManager.Instance().GetMaster().nSingleRelive == 0
            && GuideManager.Instance().m_CurrentStep != "10_2_OnePModeShow")
        {
            mReliveUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/ReliveUI");
            if (mReliveUI != null)
            {
                ReliveUIModel messagebox = mReliveUI.GetComponent<ReliveUIModel>();
                if (messagebox != null)
                {
                    string mes = m_ScoreConfig.mReliveCost.ToString();
                    messagebox.SetMessageBox(mes);
                    messagebox.OnOkPressed += OnReliveOk;
                    messagebox.OnNoPressed += OnReliveNO;
                }
            }
        }
        else
        {
            FinalSend();
        }

        
    }
    
    /// <summary>
    /// If the cost is more than the master's balance, a pay prompt opens and the relive dialog
    /// stays open. Otherwise the relive request is sent and the dialog destroyed; the result comes
    /// back through OnReliveSuccess.
    /// </summary>
    void OnReliveOk()
    {
        if (m_ScoreConfig.mReliveCost > CharacterManager.Instance().GetMaster().GetMasterRmb())
        {
             GameObject obj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
             if (obj != null)
             {
                 MessageBoxUI messagebox = obj.GetComponent<MessageBoxUI>();
                 if (messagebox != null)
                 {
                     string mes = StringManager.Instance().Get(28);
                     messagebox.SetMessageBox(mes);
                     messagebox.OnOkPressed += OnPayOK;
                 }
             }
        }
        else
        {
            SocketMessage.SendBegin("login", 20130);
            SocketMessage.SendUint(nMasterID);
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendEnd();

            Destroy(mReliveUI);
        }
    }

    void OnReliveNO()
    {
        FinalSend();
    }
    
    void OnPayOK()
    {
        PayMgr.Instance().OpenPayUI();
    }

    /// <summary>
    /// Result 0 counts the relive, which stops OnSingleFinal from offering another, and runs
    /// DoRelive. Result 1 prompts payment. Result 2 shows a message whose OK ends the run. Any
    /// other value does nothing.
    /// </summary>
    public void OnReliveSuccess(byte bResult)
    {
        Debug.Log("Relive success=========================");
        if (bResult == 0)
        {
            Master master = CharacterManager.Instance().GetMaster();
            byte nBytes = master.nSingleRelive;
            nBytes ++;
            master.nSingleRelive = nBytes;

            StartCoroutine(DoRelive());

        }
        else if (bResult == 1)
        {
            GameObject obj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI2");
            if (obj != null)
            {
                MessageBoxUI messagebox = obj.GetComponent<MessageBoxUI>();
                if (messagebox != null)
                {
                    string mes = StringManager.Instance().Get(28);
                    messagebox.SetMessageBox(mes);
                    // Removing before adding keeps OnPayOK subscribed at most once on this box.
                    messagebox.OnOkPressed -= OnPayOK;
                    messagebox.OnOkPressed += OnPayOK;
                }
            }
        }
        else if (bResult == 2)
        {
            GameObject obj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/MessageBoxUI1");
            if (obj != null)
            {
                MessageBoxUI messagebox = obj.transform.GetComponent<MessageBoxUI>();
                if (messagebox != null)
                {
                    messagebox.SetMessageBox(StringManager.Instance().Get(199));
                    messagebox.OnOkPressed += OnReliveFail;
                }
            }
        }
    }

    void OnReliveFail()
    {
        FinalSend();
    }

    /// <summary>
    /// Clears the Y state and the X queue, pulses the stand animation for one frame, restores speed
    /// 2 and grants item 68. The next frame it either springs out of a bridge or collapse trap or
    /// returns to Normal.
    /// </summary>
    IEnumerator DoRelive()
    {
        SetYRunState();
        m_XQuene.Clear();

        m_Character.Idle();

        m_Character.SetCharacterStand(true);

        yield return 0;

        m_Character.SetCharacterStand(false);

        m_Character.SetCharacterSpeed(2.0f);
        AddOneRandomItem(68);

        // In a Unity coroutine, yielding any value that is not a yield instruction waits one
        // frame, just as yield return 0 does.
        yield return 1;
        if (m_SingleCrashType == CrashType.TrapBridge ||
            m_SingleCrashType == CrashType.TrapCollapse)
        {
            TriggerSpring();
        }
        else
        {
            m_MainState = MainState.Normal;
        }
    }

    /// <summary>
    /// Counts one coin in road data but adds the multiplier to gold. Score gets only cfg_GoldScore
    /// whatever the multiplier. Example with ratio 2: gold +2, nSkillGold +1, score +cfg_GoldScore.
    /// </summary>
    public void OnXiCoin(Vector3 pos)
    {
        AudioMgr.Instance().PlaySilverEffectMusic(Time.time);
        {
            m_RoadData.nGold++;
            nTotalGold += nSkillScoreRatio;
            m_RoadData.nSkillGold += (ushort)(nSkillScoreRatio - 1);

            // update score
            nTotalScore += m_ScoreConfig.cfg_GoldScore;
            UpdateScoreTips(m_ScoreConfig.cfg_GoldScore,pos);
            TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_GOLD, nSkillScoreRatio);
            TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_GOLD_LESS_EQUAL, nSkillScoreRatio);
            // The score tasks receive the running total, not the increase.
            TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_SCORE, nTotalScore);
            TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_BEYOND_MYSELF, nTotalScore);
            SendComboSpeedup();
            if (m_Effect != null)
            {
                m_Effect.StartEffect(21);
            }
        }
    }

    /// <summary>
    /// Coins are hidden and then scored. Each enemy tag adds its own road counter and score, and
    /// the boss only gets an effect and sound. Guide triggers advance steps or move the respawn
    /// point, and RoadChangeStyle switches the road style.
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (other.tag == "RoadGold")
        {
            // The coin is hidden first, so the same trigger cannot count it twice.
            other.gameObject.SetActive(false);
            
            OnXiCoin(other.transform.position);
        }
        else if (other.tag == "RoadEnemy")
        {
            m_RoadData.nStandSkillmst++;
            int nScore = m_ScoreConfig.cfg_StandMonster * nSkillScoreRatiomst + FuwenTanlan;
            OnTriggerEnemy(other,nScore);
        }
        else if (other.tag == "RoadEnemyUp")
        {
            m_RoadData.nJumpSkillmst++;
            int nScore = m_ScoreConfig.cfg_UpMonster * nSkillScoreRatiomst + FuwenTanlan;
            OnTriggerEnemy(other, nScore); 
        }
        else if (other.tag == "RoadEnemyDown")
        {
            m_RoadData.nRollSkillmst++;
            int nScore = m_ScoreConfig.cfg_DownMonster * nSkillScoreRatiomst + FuwenTanlan;
            OnTriggerEnemy(other, nScore);
        }
        else if (other.tag == "RoadEnemyBoss")
        {           
            MonsterEffect.Instance().NewEffect(2,other.gameObject.transform);
            AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_KILL);
        }
        else if( other.tag == "StepEvent")
        {
            GuideManager.Instance().OnTouchEventPoint(other.name);
            other.gameObject.SetActive(false);
        }
        else if (other.tag == "StepBorn")
        {
            m_currentBorn = other.transform;
        }
        else if (other.tag == "RoadEnemyMoveMonster")
        {
            m_RoadData.nMoveSkillmst++;
            int nScore = m_ScoreConfig.cfg_MoveMonster * nSkillScoreRatiomst + FuwenTanlan;
            OnTriggerEnemy(other,nScore, true);
        }
        else if (other.tag == "RoadChangeStyle")
        {
            m_GameStateManager.ChangeRoadStyle();
        }

    }

    /// <summary>
    /// Adds the speed-one bonus, shows the score tip and plays an attack that fits the Y state. It
    /// hides non-moving monsters, then adds the score and one kill, which may also add a kill
    /// award.
    /// </summary>
    private void OnTriggerEnemy(Collider other, int score, bool bMovemst = false)
    {
        if (m_nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE)
        {
            score += (int)m_Character.nSpeedOneKillScore;
        }

        UpdateScoreTips(score, other.transform.position);

        // A jump plays only an effect, with no attack coroutine; Down uses the low attack.
        if (m_CharYState == CharYState.Run || m_CharYState == CharYState.SlideDown)
        {
            StartCoroutine(DoAttack());
        }
        else if (m_CharYState == CharYState.Down)
        {
            StartCoroutine(DoDownAttack());
        }
        else if (m_CharYState == CharYState.Jump)
        {
            if (m_Effect != null)
            {
                m_Effect.StartEffect(22);
            }
        }
        else
        {
            StartCoroutine(DoAttack());
        }
        // 打怪时候播放的动作


        if (s_bIsUsingSkillTanLanZhiXin)
        {
            MonsterEffect.Instance().NewEffect(1, other.gameObject.transform);
        }
        else
        {
            MonsterEffect.Instance().NewEffect(2, other.gameObject.transform);
        }

        // Moving monsters stay active after the hit.
        if (!bMovemst)
        {
            other.gameObject.SetActive(false);
        }
        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_KILL);
        nTotalScore += score;
        UpdateTotalKillMonster(1);
    }

    private void UpdateScoreTips(int nScore, Vector3 pos)
    {
        if(onUpdateAfoul != null)
        {
            onUpdateAfoul(nScore, pos);
        }
    }

    protected override void GetOneDistanceTip(int distance)
    {
        base.GetOneDistanceTip(distance);
        // Distance tips reach listeners only in speed-one mode.
        if (m_nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE && onDistanceTips != null)
        {
            onDistanceTips(distance);
        }
    }

    //path
    protected override void OnPassRoadEnd()
    {
        // Speed-one records the road index locally and takes the road speed-up used by
        // GetAddRatio. Non-guide multiplayer records the road per master. Every mode then flushes
        // the road counters.
        base.OnPassRoadEnd();

        if (m_nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE)
        {
            if (nMasterID > 0)
            {
                RoadManager.Instance().SetCharacterRoadSingle(nCurrentRoadIndex);
            }
            nSingleRoadSpeedUp = RoadManager.Instance().m_SingleRoadSpeedUp;
        }
        else  if (m_nGameMode != (byte)GameMode.GAME_MODE_GUIDE)
        {
            if (nMasterID > 0)
            {
                RoadManager.Instance().SetCharacterRoad(nMasterID, nCurrentRoadIndex);
            }
        }
        SendRoadData();
    }


    protected override void OnPassPriseRoadEnd()
    {
        base.OnPassPriseRoadEnd();
        // Loads the prize road after the current one and flushes that road's counters.
        RoadManager.Instance().LoadPriseRoad(nCurrentPriseRoadIndex + 1);
        SendRoadData();
    }

    protected override void OnPassPriseRoadFinal()
    {
        base.OnPassPriseRoadFinal();
        GameStateManager gameStateMgr = BaseStateManager.Instance() as GameStateManager;
        // Flushes before leaving, so the last prize road's counters are sent with the prize road's
        // map index.
        SendRoadData();
        if (gameStateMgr != null)
        {
            gameStateMgr.ExitPriseRoad();
        }
    }

    #region 死亡逻辑
    public override void GameOverDoClear()
    {
        // Stops time sync. Speed-one stops the character after 0.3 s; other modes stop at once,
        // end any slide and set the guide flag.
        base.GameOverDoClear();
        TimeManager.Instance().StopSync();

        // single road local game lose do
        if (m_nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE)
        {
            StartCoroutine(SingleStopStandLater());
        }
        else
        {
            SetStopState();
            EndCrashSlide();
            GuideManager.Instance().m_GameStaticFlag = true;
        }
    }

    private IEnumerator SingleStopStandLater()
    {
        yield return new WaitForSeconds(0.3f);
        SetStopState();
    }

    protected override void OnPassRoadFinal()
    {
        // Reaching the final road sends the last counters and the arrive-end packet. In item-multi
        // mode it also reports this player as the first winner.
        base.OnPassRoadFinal();

        TimeManager.Instance().StopSync();
        FinalSend();

        if (m_nGameMode == (byte)GameMode.GAME_MODE_ITEM_MULTI)
        {
            BaseStateManager.Instance().OnFirstPlayerGameWin(m_Character.GetAccountID());
        }
    }

    void FinalSend()
    {
        // Road data is sent before arrive-end.
        SendRoadData();
        SendArriveEnd();
    }

    /// <summary>
    /// Takes the map index from the last prize road or the last road. It sends only with a room, a
    /// master and a map index, and never in guide mode; a map index of 0 logs an error. Counters
    /// are cleared afterwards even when nothing was sent.
    /// </summary>
    void SendRoadData()
    {
        if (m_GameState == GameState.PRISEROAD)
        {
            m_RoadData.nMapIndex = RoadManager.Instance().m_masterLastPriseRoadId;
        }
        else
        {
            m_RoadData.nMapIndex = RoadManager.Instance().m_masterLastRoadId;
        }

        if (nRoomID > 0 && nMasterID > 0 &&
            m_RoadData.nMapIndex > 0 && m_nGameMode != (byte)GameMode.GAME_MODE_GUIDE)
        {
            SocketMessage.SendBegin("login", 20019);
            SocketMessage.SendUint(nMasterID);
            SocketMessage.SendUint(nRoomID);
            // Each counter goes out as a short, so a value above 32767 arrives negative.
            SocketMessage.SendShort((short)m_RoadData.nGold);
            SocketMessage.SendShort((short)m_RoadData.nStandSkillmst);
            SocketMessage.SendShort((short)m_RoadData.nJumpSkillmst);
            SocketMessage.SendShort((short)m_RoadData.nRollSkillmst);
            SocketMessage.SendShort(0);
            SocketMessage.SendUint(m_RoadData.nMapIndex);
            // The z position is truncated to a whole number.
            SocketMessage.SendUint((uint)transform.position.z);
            SocketMessage.SendShort((short)m_RoadData.nMoveSkillmst);
            SocketMessage.SendShort((short)m_RoadData.nWudiSkillmst);
            if (bISUsingSkillQUMOAOYI)
            {
                SocketMessage.SendByte(1);
            }
            else
            {
                SocketMessage.SendByte(0);
            }

            SocketMessage.SendShort((short)m_RoadData.nSkillGold);

            SocketMessage.SendEnd();
        }
        else if (m_RoadData.nMapIndex == 0)
        {
            Debug.LogError(string.Format("-----Gold[{0}] nMapIndex[{1}] skillGold[{2}] nMasterID[{3}] nRoomID[{4}]",
                m_RoadData.nGold, m_RoadData.nMapIndex, m_RoadData.nSkillGold, nMasterID, nRoomID));
        }
        ResetRoadData();
    }

    //server message
    void SendArriveEnd()
    {
        if (nRoomID > 0 && m_nGameMode != (byte)GameMode.GAME_MODE_GUIDE)
        {
            // The arrival score is the z position rounded to the nearest integer.
            uint nScore = (uint)Mathf.RoundToInt(transform.position.z);

            SocketMessage.SendBegin("login", 20027);
            SocketMessage.SendUint(nMasterID);
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendByte(0);
            SocketMessage.SendUint(nScore);
            SocketMessage.SendEnd();
        }
    }
    #endregion

    #region 输入相关
    void OnFingerDown(FingerDownEvent e)
    {
        // Reset swipe state
        m_bSwipeState = SwipCheckState.Start;
    }

    void OnFingerUp(FingerUpEvent e)
    {
        // A recognised swipe stays Checked until the next finger down, so a release cannot set it
        // to End.
        if (m_bSwipeState != SwipCheckState.Checked)
        {
            m_bSwipeState = SwipCheckState.End;
        }
    }

    // 拖拽动作的监听
    void OnFingerMove(FingerMotionEvent e)
    {

        if (e.Phase == FingerMotionPhase.Started)
        {
            // we only care about the first touch swipe
            if (m_bSwipeState == SwipCheckState.Start)
            {
                m_StartPos = e.Position;
                m_SwipCount++;
            }            
        }
        else if (e.Phase == FingerMotionPhase.Updated)
        {
            // Make sure start tracking swipe
            if (m_bSwipeState == SwipCheckState.Start)
            {
                Vector2 totalMove = e.Position - m_StartPos;

                // Check swipe
                float inch = FingerGestures.Convert(totalMove.magnitude, DistanceUnit.Pixels, DistanceUnit.Centimeters);
                if (inch > m_MaxDistance && CheckMoveDirection(totalMove))
                {
                    m_bSwipeState = SwipCheckState.Checked;
                }
            }
        }
        else if (e.Phase == FingerMotionPhase.Ended && m_bSwipeState != SwipCheckState.Checked)
        {
            Vector2 totalMove = e.Position - m_StartPos;
            float inch = FingerGestures.Convert(totalMove.magnitude, DistanceUnit.Pixels, DistanceUnit.Centimeters);
            if (inch > m_MinDistance)
            {
                CheckMoveDirection(totalMove);
            }
        }
    }

    /// <summary>
    /// Returns true only when a direction was accepted and dispatched; on false, Updated keeps
    /// tracking the drag.
    /// </summary>
    private bool CheckMoveDirection(Vector2 move)
    {
        FingerGestures.SwipeDirection direct = CheckSwipDirection(move);
        if (direct != FingerGestures.SwipeDirection.None)
        {
            OnFingerSwipe(direct);
            return true;
        }

        return false;
    }

    //使用道具
    void HandleTapOnGesture(TapGesture gesture)
    {
        // A tap sends whatever item AddOneRandomItem left pending.
        SendUseItem();
    }

    public void SetTolerant(FingerGestures.SwipeDirection changeDirection)
    {
        m_ToleranceDirection = changeDirection;

    }

    // 滑动方向
    private FingerGestures.SwipeDirection CheckSwipDirection(Vector2 move)
    {
        float distance = move.magnitude; // distance (thumb points might not be moving together and in the same direction !)
        float minVectorLength = distance * m_tolerance; // consider the distance for the tolerance or you might not detect swipes with high tolerance values
        FingerGestures.SwipeDirection direction = FingerGestures.SwipeDirection.None;

        if (move.y >= minVectorLength)
            direction |= FingerGestures.SwipeDirection.Up;
        else if (move.y <= -minVectorLength)
            direction |= FingerGestures.SwipeDirection.Down;
        else if (move.x >= minVectorLength)
            direction |= FingerGestures.SwipeDirection.Right;
        else if (move.x <= -minVectorLength)
            direction |= FingerGestures.SwipeDirection.Left;

        if (m_nGameMode == (byte)GameMode.GAME_MODE_GUIDE)
        {
            // A None direction passes this mask test too, so OnMasterInput also runs when no
            // direction was found and input is allowed.
            if ((m_ToleranceDirection & direction) == direction && m_GuideAllowMoveInput)
            {
                GuideManager.Instance().OnMasterInput();
                return direction;
            }
            else
            {
                return FingerGestures.SwipeDirection.None;
            }
        }
        else
        {
            return direction;
        }
    }

    // 处理滑动
    void OnFingerSwipe(FingerGestures.SwipeDirection direction)
    {
        QueueItem info;
        info.postion = transform.position;

        //录制的数据不变, 提供给服务端
        int revertSpeed = 1;
        if (m_Oppersite)
        {
            revertSpeed = -1;
        }

        //转换成为int方向
        int nDirection = (int)direction;

        if (m_MainState == MainState.Normal)
        {
            switch (nDirection)
            {
                case 1:
                    info.speed = revertSpeed * 1;
                    XInput(info);

                    AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_RIGHT);
                    break;
                case 2:
                    info.speed = revertSpeed * -1;
                    XInput(info);

                    AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LEFT);
                    break;
                case 4:
                    info.speed = revertSpeed * 1;
                    YInput(info);

                    AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_JUMP);
                    break;
                case 8:
                    info.speed = revertSpeed * -1;
                    YInput(info);

                    AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_ROLL);
                    break;
                default:
                    break;

            }
        }
        else if (m_MainState == MainState.SpringFly || m_MainState == MainState.RocketFly)
        {
            switch (nDirection)
            {
                case 1:
                    info.speed = revertSpeed * 1;
                    XInput(info);
                    AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_RIGHT);
                    break;
                case 2:
                    info.speed = revertSpeed * -1;
                    XInput(info);

                    AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LEFT);
                    break;
                default:
                    break;
            }
        }

    }

    // 处理按键盘
    void KeyboardInput()
    {
        QueueItem info;
        info.postion = transform.position;

        int revertSpeed = 1;
        if (m_Oppersite)
        {
            revertSpeed = -1;
        }

        if (m_MainState == MainState.Normal)
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                info.speed = revertSpeed * -1;
                XInput(info);
                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LEFT);
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                info.speed = revertSpeed * 1;
                XInput(info);
                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_RIGHT);
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                info.speed = revertSpeed * 1;
                YInput(info);
                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_JUMP);
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                info.speed = revertSpeed * -1;
                YInput(info);

                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_ROLL);
            }
            if (Input.GetKeyDown(KeyCode.I))
            {
                SocketMessage.SendBegin("login", 20020);
                SocketMessage.SendUint(nMasterID);
                SocketMessage.SendUint(nRoomID);
                SocketMessage.SendUint(2);
                SocketMessage.SendEnd();
            }
            if (Input.GetKeyDown(KeyCode.Y))
            {
                m_bXiJin = !m_bXiJin;
            }
        }
        else if (m_MainState == MainState.SpringFly || m_MainState == MainState.RocketFly)
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                info.speed = revertSpeed * -1;
                XInput(info);
                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LEFT);
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                info.speed = revertSpeed * 1;
                XInput(info);
                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_RIGHT);
            }
        }



    }
    #endregion

    #region 
    /// <summary>
    /// 执行X方向的队列
    /// </summary>
    /// <param name="item"></param>
    protected override void DoXItem(QueueItem item)
    {
        base.DoXItem(item);
        if (item.speed == -1)
        {
            SendRange(3);
        }
        if (item.speed == 1)
        {
            SendRange(4);
        }

    }
    /// <summary>
    /// 执行Y方向的队列
    /// </summary>
    /// <param name="item"></param>
    protected override void DoYItem(QueueItem item)
    {
        base.DoYItem(item);
        if (item.speed == 1)
        {
            SendRange(1);
            TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_JUMP, 1);
        }
        if (item.speed == -1)
        {
            SendRange(2);
            TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_ROLL, 1);
        }

    }

    /// <summary>
    /// 输入上下状态
    /// </summary>
    /// <param name="item"></param>
    protected override void YInput(QueueItem item)
    {
        if (m_IsCrashRange)
        {
            return;
        }

        if (m_MainState != 0)
        {
            if ((int)item.speed == (int)m_CharYState)
            {
                if (m_CharYState != CharYState.Jump || m_vecDirection.y < 0.0f)
                {
                    m_YQuene.Enqueue(item);
                }
            }
            else
            {
                m_YQuene.Clear();
                DoYItem(item);
            }
        }
    }

    // 发送自己上下滑的辅助方法
    void SendRange(byte actionType)
    {
        float nPosX = transform.position.x;
        float nPosY = transform.position.y;
        float nPosZ = transform.position.z;
        uint nTime = TimeManager.Instance().LocalTime2ServerTime();

        if (nRoomID > 0 && m_nGameMode != (byte)GameMode.GAME_MODE_GUIDE &&
            m_nGameMode != (byte)GameMode.GAME_MODE_SPEED_ONE)
        {
            SocketMessage.SendBegin("login", 20015);
            SocketMessage.SendUint(nMasterID);
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendFloat(nPosX);
            SocketMessage.SendFloat(nPosY);
            SocketMessage.SendFloat(nPosZ);
            SocketMessage.SendByte(actionType);
            SocketMessage.SendShort((short)nCurrentRoadIndex);
            SocketMessage.SendUint(nTime);
            SocketMessage.SendEnd();
        }
    }
    /// <summary>
    /// Reports a crash at the given ground position with its type, the road index and server time.
    /// </summary>
    void SendCrash(byte nLapseType, Vector3 StartPos)
    {
        float nPosX = StartPos.x;
        float nPosY = StartPos.y;
        float nPosZ = StartPos.z;
        uint nTime = TimeManager.Instance().LocalTime2ServerTime();
        if (nRoomID > 0 && m_nGameMode != (byte)GameMode.GAME_MODE_GUIDE)
        {
            SocketMessage.SendBegin("login", 20017);
            SocketMessage.SendUint(nMasterID);
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendFloat(nPosX);
            SocketMessage.SendFloat(nPosY);
            SocketMessage.SendFloat(nPosZ);
            SocketMessage.SendByte(nLapseType);
            SocketMessage.SendShort((short)nCurrentRoadIndex);
            SocketMessage.SendUint(nTime);
            SocketMessage.SendEnd();
        }
    }

    // 发送同步信息
    public void SendCoordSync()
    {
        float nPosX = transform.position.x;
        float nPosY = transform.position.y;
        float nPosZ = transform.position.z;

        uint nTime = TimeManager.Instance().LocalTime2ServerTime();

        if (nRoomID > 0 && m_nGameMode != (byte)GameMode.GAME_MODE_GUIDE)
        {
            SocketMessage.SendBegin("login", 20023);
            SocketMessage.SendUint(nMasterID);
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendFloat(nPosX);
            SocketMessage.SendFloat(nPosY);
            SocketMessage.SendFloat(nPosZ);
            SocketMessage.SendShort((short)nCurrentRoadIndex);
            SocketMessage.SendUint(nTime);
            SocketMessage.SendEnd();
        }
    }
    #endregion

    #region 引导
    /// <summary>
    /// Guide mode only. At step "7_1" the z position jumps to the respawn point and play restarts
    /// at once; at any other step the run state resets and the character tweens back.
    /// </summary>
    public void GuideLevelRest()
    {
        if (m_nGameMode == (byte)GameMode.GAME_MODE_GUIDE)
        {
            if (GuideManager.Instance().m_CurrentStep == "7_1")
            {
                Vector3 pos;
                pos.x = m_Character.transform.position.x;
                pos.y = m_Character.transform.position.y;
                pos.z = m_currentBorn.position.z;
                m_Character.transform.position = pos;
                GuideStartGo();
            }
            else
            {
                SetYRunState();
                GuideReset();
            }
        }
    }

    public override void LevelReset()
    {
        base.LevelReset();
        AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_REBIRTH);
    }

    /// <summary>
    /// 引导重置
    /// </summary>
    private void GuideReset()
    {
        collider.enabled = false;

        // Only logged. Example: 30 units ahead gives ceil(2.5) = 3.
        float nDis = Mathf.Ceil((transform.position.z - m_currentBorn.position.z) / 12.0f);
        Debug.Log(nDis);
        iTween.MoveTo(gameObject, iTween.Hash("position", m_currentBorn.position, "speed", 12.0f, "easetype", iTween.EaseType.easeInOutQuad,
            "oncomplete", "GuideStartGo"));
        iTween.MoveTo(m_GameCamera.gameObject, iTween.Hash("position", m_currentBorn.position + m_CameraVector, "speed" ,12.0f, "easetype", iTween.EaseType.easeInOutQuad));
    }

    /// <summary>
    /// iTween calls this by name when the tween completes, so renaming it breaks the guide reset.
    /// It restores Normal state, speed 2 and the collider.
    /// </summary>
    private void GuideStartGo()
    {
        m_MainState = MainState.Normal;
        m_Character.SetCharacterSpeed(2.0f);
        collider.enabled = true;
    }
    #endregion

    //发送结束撞墙协议
    private void SendCrashOver()
    {
        if (nRoomID > 0 && m_nGameMode != (byte)GameMode.GAME_MODE_GUIDE)
        {
            SocketMessage.SendBegin("login", 20038);
            SocketMessage.SendUint(nMasterID);
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendEnd();
        }
    }

    /// <summary>
    /// Runs 3 s after the boss collision. It turns off boss touch on the Knife and stops its hit
    /// events before entering the final boss state.
    /// </summary>
    IEnumerator SetFinalBossStateLater()
    {
        yield return new WaitForSeconds(3);
        if(m_Knife != null)
        {
            m_Knife.onTouchBoss(false);
            m_Knife.onKnifHit -= onKnifHit;
        }
         SetFinalBossState();
    }

    /// <summary>
    /// The first hit hides the boss tip. Each hit adds 5 points, so 4 hits add 20, and the score
    /// tasks then receive the running total.
    /// </summary>
    private void onKnifHit(int hits, Vector2  pos, Vector2  direction, Vector3 knifePos)
    {
        if (onKillBossTip != null && hits == 1)
        {
            onKillBossTip(false);
        }

        nTotalScore += hits * 5;
        TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_SCORE, nTotalScore);
        TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_BEYOND_MYSELF, nTotalScore);
    }
    protected override void SetFinalBossState()
    {
        base.SetFinalBossState();
        if(onKillBossTip != null)
        {
            onKillBossTip(false);
        }
    }

    /// <summary>
    /// Shows the boss tip and turns on the Knife's boss touch, so its hits reach onKnifHit.
    /// </summary>
    public override void SetKillBossState()
    {
        base.SetKillBossState();
        if (onKillBossTip != null )
        {
            onKillBossTip(true);
        }
        if(m_Knife != null)
        {
            m_Knife.onTouchBoss(true);
        }
    }

    /// <summary>
    /// Speed-one sums its own speed terms, including the road speed-up from OnPassRoadEnd. Other
    /// modes use the base calculation.
    /// </summary>
    protected override int GetAddRatio()
    {
        int nAddratio;
        if (m_nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE)
        {
            nAddratio = nSingleRoadSpeedUp + nSkillSpeedUp + m_iSpeedDown + m_iMotoAddSpeed + nTriggerChangeSpeed + nFlySpeedUP;
        }
        else
        {
            nAddratio = base.GetAddRatio();
        }

        return nAddratio;
    }

    #region
    public void GuideAddCombo(short nCombo)
    {
        if (m_nGameMode == (byte)GameMode.GAME_MODE_GUIDE)
        {
            ComboSpeedupData data = ItemTemplateMgr.Instance().GetComboSpeedupData();
            // Integer division gives whole combo steps. Example: combo 25, OnceCombo 10, AddSpeed
            // 3 gives (25/10)*3 = 6; the byte cast keeps only the low 8 bits.
            byte nIncress = (byte)((nCombo / data.cfg_OnceCombo) * data.cfg_AddSpeed);
            ComboSpeedup combo = new ComboSpeedup();
            combo.SetComboSpeedup(nIncress);
            combo.SetTime(data.cfg_SpeedTime);
            AddBuffer(combo.GetBufferType(), combo);
        }
    }

    public void GuideGetItem()
    {
        // get holy
        if (m_nGameMode == (byte)GameMode.GAME_MODE_GUIDE)
        {
            AddOneRandomItem(3);
        }
    }

    public void SetGuideAllowMove(bool flag)
    {
        m_GuideAllowMoveInput = flag;
    }
    /// <summary>
    /// Saves the main-road counters and zeroes them for the prize road. false freezes the character
    /// and its animation, and true resumes them.
    /// </summary>
    public void EnterPriseRoad(bool isEntered)
    {
        m_TempRoadData = m_RoadData;
        ResetRoadData();
        if (isEntered == false)
        {
            m_Character.SetAnimatorSpeed(0);
            m_IsFrozen = true;
        }
        else
        {
            m_Character.SetAnimatorSpeed(1.0f);
            m_IsFrozen = false;
        }
    }

    /// <summary>
    /// Restores the counters saved by EnterPriseRoad, replacing whatever is in m_RoadData now. It
    /// also resets the prize index and grants item 68.
    /// </summary>
    public void ExitPriseRoad()
    {
        nCurrentPriseRoadIndex = 0;
        AddOneRandomItem(68);
        m_RoadData = m_TempRoadData;
    }
    #endregion
}
