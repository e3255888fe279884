/*
 * Drives a multiplayer race scene. Create loads roads 0 and 1, sets the sky, fetches the master
 * and starts music. When loading completes, six start transforms are collected from the first
 * road, the master and every player from CharacterManager are spawned with a controller chosen by
 * character type, and each is placed by its track index. Except in game mode 64, a loading-ready
 * message goes to the server, and then the speed game UI is built. The remaining methods connect
 * the UI and the RaceGameStateManager: some forward UI actions to the state manager and others
 * raise events that UI code subscribes to.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceGameScene : Scene
{
    /// <summary>
    /// Generic event signatures: ShowEliminationCountDown carries show and used flags, ShowAddSpeed
    /// a cross count and rate, and the view events an account ID.
    /// </summary>
    public delegate void MasterValueChange<T1, T2>(T1 v1, T2 v2);
    public event MasterValueChange<bool, bool> ShowEliminationCountDown;
    public event MasterValueChange<int, int> ShowAddSpeed;
    public delegate void ViewChange<T>(T t);
    public event ViewChange<uint> ViewPlayerChange;
    public event ViewChange<uint> Playerelimination;
    public RaceGameScene()
        : base()
    {

    }

    Master m_master;

    GameObject m_GameUIObj = null;
    SpeedGameUI m_GameUI = null;

    GameObject m_GameResultUIObj = null;
    string s_strGameStatisticsUIPreafab = "UI/Prefabs/GameStatisticsSpeed";
    SpeedResultUI m_GameResultUI = null;

    static string[] s_strStartRunJoints = new string[] { "Start1", "Start2", "Start3", "Start4", "Start5", "Start6" };
    /// <summary>
    /// Indexed by a character's track index; the array length follows the joint-name list, so
    /// SetPlayerPos accepts only indexes 0 to 5.
    /// </summary>
    Transform[] m_StartRunTransforms = new Transform[s_strStartRunJoints.Length];





    public override void Create()
    {
        base.Create();
        InitScene();
    }

    public void InitScene()
    {
        SceneManager.Instance().ShowLoadingUI(true);

        InitRoadObj();
        RoadManager.Instance().LoadRoad(0);
		RoadManager.Instance().LoadRoad(1);
        BaseCameraManager.Instance().SetSky(RoadManager.Instance().GetGameSceneStyle());
        

        m_master = CharacterManager.Instance().GetMaster();
        if (m_master == null)
        {
            Debug.LogError("Can't find master in RaceGameScene!");
        }

        InitAudio();
    }

    void InitAudio()
    {
        AudioMgr.Instance().PlayBackGroundMusic(AudioType.AD_BACKGROUND);
        AudioMgr.Instance().SetSilverIsBegin();
    }



    public void OnInitGameUI()
    {
        Debug.Log("-----Start GameUI");
        m_GameUIObj = Utility.CreateGameObjectFromPrefab("UI/Prefabs/SpeedGameUI");
        if (m_GameUIObj == null)
        {
            return;
        }
        m_GameUI = m_GameUIObj.GetComponent<SpeedGameUI>();
        if (m_GameUI == null)
        {
            return;
        }
        bool superSpeedAdd = false;                 //超级加速是否可以使用
        //檢查添加超級加速道具的條件
        if (m_master.nMysticStoneUseNum >= 3)
        {
            superSpeedAdd = true;
        }
        m_GameUI.OnInitData(this, GameInfoCfgMgr.Instance().m_superSpeedID, superSpeedAdd, (int)GameInfoCfgMgr.Instance().m_beforeDistance, (int)GameInfoCfgMgr.Instance().m_eliminationtimeout, (int)GameInfoCfgMgr.Instance().m_crossAddSpeedMax);
    }


    void InitRoadObj()
    {
        GameObject idleObj = GameObject.Find("SceneIdleObjects");
        if (idleObj == null)
        {
            idleObj = new GameObject("SceneIdleObjects");
        }
    }



    void LoadPlayers()
    {
        Dictionary<uint, Player> playerDictionary = CharacterManager.Instance().GetPlayers();
        // Each non-null player is spawned with slot 0, and its real placement comes from
        // g_nTrackIndex.
        foreach (uint key in playerDictionary.Keys)
        {
            Player tempPlayer = playerDictionary[key];
            if (tempPlayer != null)
            {
                CharacterBorn(tempPlayer, 0);
                SetPlayerPos(tempPlayer, tempPlayer.g_nTrackIndex);
            }
        }
    }
    public override void CharacterBorn(Character character, byte nPos)
    {
        base.CharacterBorn(character, nPos);
        if (character != null)
        {
            character.gameObject.SetActive(true);

            switch (character.GetCharaterType())
            {
                // Exactly one controller type is added per character; other character types get
                // none, though they are still activated.
                case CharacterType.MASTER:                  {
                        MasterGameController controller = character.gameObject.AddComponent<MasterGameController>();
                    }
                    break;
                case CharacterType.PLAYER:
                    {
                        PlayerGameController controller = character.gameObject.AddComponent<PlayerGameController>();
                    }
                    break;
                case CharacterType.ROBOT:
                    {
                        RobotGameController robotController = character.gameObject.AddComponent<RobotGameController>();

                        //设置是否是新手引导
                        if (robotController)
                        {
                            Master master = CharacterManager.Instance().GetMaster();
                            if (master && master.isFristMutiPeopleGame)
                            {
                                robotController.SetIsGuide(true);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            Debug.LogError("CharacterBorn: character == null");
        }
    }

    override public void OnObjectLoadCompleted(string type, MonoBehaviour script)
    {
        base.OnObjectLoadCompleted(type, script);
        // GetStartPos must run before any SetPlayerPos call, because it fills
        // m_StartRunTransforms; otherwise the entries are null and placement only logs errors.
        GetStartPos();

        #region old 生成玩家
        CharacterBorn(m_master, 0);
        SetPlayerPos(m_master, m_master.g_nTrackIndex);
        LoadPlayers();
        #endregion

        #region new 生成人
        Master tmpMaster = CharacterManager.Instance().GetMaster();
        if (tmpMaster != null)
        {
            byte m_GameMode = tmpMaster.nGameMode;           
            switch (m_GameMode)
            {
                // Only this mode skips the loading-ready message; every other mode sends it.
                case 64:                //MGT_GUIDE
                    break;
                default:
                    {
                        SendLoadReady();
                    }
                    break;
            }
        }
        #endregion       

        SceneManager.Instance().UnShowLoadingUIWhenAssetBundleLoaded();
        // The game UI is built after the loading UI is released, and it reads the master's stone
        // count.
        OnInitGameUI();
    }

    void SetPlayerPos(Character character, byte nPos)
    {
        // A track index of 6 or more is rejected, and so is a slot that GetStartPos left empty.
        if (nPos >= m_StartRunTransforms.Length)
        {
            Debug.LogError("Raning[" + nPos + "] is over start run transform number!");
            return;
        }
        Transform trans = m_StartRunTransforms[nPos];
        if (trans == null)
        {
            Debug.LogError("Can't find track[" + nPos + "] in game scene!");
            return;
        }
        if (character)
        {
            character.gameObject.transform.position = trans.position;
            character.gameObject.transform.rotation = trans.rotation;
        }
    }




    void GetStartPos()
    {
        GameObject firstRoad = RoadManager.Instance().GetFirstRoad();
        // With no first road the array stays empty, and every later placement fails with a logged
        // error.
        if (firstRoad == null)
        {
            Debug.LogError("Don't find first road in RaceGameScene:GetStartPos()");
            return;
        }
        for (int i = 0; i < s_strStartRunJoints.Length; ++i)
        {
            m_StartRunTransforms[i] = Utility.FindChildFromRoot(firstRoad.transform, s_strStartRunJoints[i]);
            if (m_StartRunTransforms[i] == null)
            {
                // A missing joint is replaced by an empty object parented to the first road;
                // setting parent keeps the world position, so the placeholder sits at the world
                // origin.
                m_StartRunTransforms[i] = new GameObject(s_strStartRunJoints[i]).transform;
                m_StartRunTransforms[i].parent = firstRoad.transform;
                Debug.LogError("Can't find born object[" + i + "] in RaceGame map!");
            }
        }
    }





    void SendLoadReady()
    {
        uint roomID = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
        if (roomID > 0)
        {
            SocketMessage.SendBegin("login", (uint)(PROTOCOL.CS_LODING_READY));
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendUint(roomID);
            SocketMessage.SendEnd();
        }
        else
        {
            Debug.LogError(" send CS_LODING_READY failed roomid[" + roomID + "]");
        }
    }

    public void OnPlayerDisConnect(uint accountID)
    {
        // The state manager is fetched again on each call instead of being cached, and a non-race
        // manager makes the cast null.
        RaceGameStateManager gameStateManager = BaseStateManager.Instance() as RaceGameStateManager;
        if (gameStateManager)
        {
            gameStateManager.OnPlayerDisConnect(accountID);
        }
        else
        {
            Debug.LogError("玩家掉线时，找不到RaceGameStateManager");
        }
    }

    #region UI指令消息
    public void OnInitGameOverUI(uint nOne, uint nCard1, uint nTwo, uint nCard2, uint nThree, uint nCard3, uint nFour, uint nCard4, uint nGold, uint nExp,ushort BestCrossed,ushort crossed,uint fristWinGold,uint fristWinExp)
    {
        // Each call creates a new result object from the same prefab and overwrites the stored
        // references; the master-only variant below does the same.
        m_GameResultUIObj = Utility.CreateGameObjectFromPrefab(s_strGameStatisticsUIPreafab);
        if (m_GameResultUIObj != null)
        {
            m_GameResultUI = m_GameResultUIObj.GetComponent<SpeedResultUI>();
            if (m_GameResultUI != null)
            {
                m_GameResultUI.OnInitGameResult(nOne, nCard1, nTwo, nCard2, nThree, nCard3, nFour, nCard4, nGold, nExp,BestCrossed,crossed,fristWinGold,fristWinExp);
            }
            else
            {
                Debug.LogError("m_GameResult is null");
            }
        }
    }


    public void OnInitMasterGameOverUI(uint nCard, uint nGold, uint nExp, ushort nBestCross,ushort nCross,byte nRank)
    {
        m_GameResultUIObj = Utility.CreateGameObjectFromPrefab(s_strGameStatisticsUIPreafab);
        if (m_GameResultUIObj != null)
        {
            m_GameResultUI = m_GameResultUIObj.GetComponent<SpeedResultUI>();
            if (m_GameResultUI != null)
            {
                m_GameResultUI.OnInitMsterResult(nCard, nGold, nExp, nBestCross,nCross,nRank);
            }
            else
            {
                Debug.LogError("m_GameResult is null");
            }
        }
    }
	
	public void OnShowEliminationCountDown(bool isShow,bool isUsed)
    {
        // Events with no subscribers are null, so every raiser checks before invoking.
        if (ShowEliminationCountDown != null)
        {
            ShowEliminationCountDown(isShow, isUsed);
        }
    }
	
	public void OnShowAddSpeed(int crossNum,int addRate)
    {
        if (ShowAddSpeed != null)
        {
            ShowAddSpeed(crossNum,addRate);
        }
    }

    public void OnUserSuperAddSpeed()
    {
        RaceGameStateManager gameStateManager = BaseStateManager.Instance() as RaceGameStateManager;
        if (gameStateManager)
        {
            gameStateManager.OnUserSuperAddSpeed();
        }
        else
        {
            Debug.LogError("UI通知使用超级加速道具时，找不到RaceGameStateManager");
        }
    }

    public List<PlayerRankNode> GetRankList()
    {
        RaceGameStateManager gameStateManager = BaseStateManager.Instance() as RaceGameStateManager;
        if (gameStateManager)
        {
            return gameStateManager.GetRankList();
        }
        else
        {
            Debug.LogError("UI获取玩家列表时，找不到RaceGameStateManager");
        }
        // Callers get null when no race state manager exists, so they must handle an empty result.
        return null;
    }

    public float GetGameTime()
    {
        RaceGameStateManager gameStateManager = BaseStateManager.Instance() as RaceGameStateManager;
        if (gameStateManager)
        {
            return gameStateManager.GetGameTime();
        }
        else
        {
            Debug.LogError("UI获取总游戏时间时，找不到RaceGameStateManager");
        }
        // −1 signals that no race state manager exists.
        return -1.0f;
    }

    public void OnEliminationExitGame()
    {
        RaceGameStateManager gameStateManager = BaseStateManager.Instance() as RaceGameStateManager;
        if (gameStateManager)
        {
            gameStateManager.OnEliminationExitGame();
        }
        else
        {
            Debug.LogError("UI点击退出按钮时，找不到RaceGameStateManager");
        }
    }

    public void OnChangeViewObject(uint accountID)
    {
        RaceGameStateManager gameStateManager = BaseStateManager.Instance() as RaceGameStateManager;
        if (gameStateManager)
        {
            gameStateManager.OnChangeViewObject(accountID);
        }else
        {
            Debug.LogError("UI通知改变观看对象时,找不到RaceGameStateManager");
        }
    }

    public void OnViewOtherPlayer(uint accountID)
    {
        if (ViewPlayerChange != null)
        {
            ViewPlayerChange(accountID);
        }
    }

    public void OnPlayerElimination(uint accountID)
    {
        if (Playerelimination != null)
        {
            Playerelimination(accountID);
        }
    }

    public void OnMasterExitGame()
    {
        RaceGameStateManager gameStateManager = BaseStateManager.Instance() as RaceGameStateManager;
        if (gameStateManager)
        {
            gameStateManager.OnMasterExitGame();
        }
        else
        {
            Debug.LogError("UI通知玩家点击退出按钮时,找不到RaceGameStateManager");
        }
    }
    public void OnCloseGameUI()
    {
        // m_GameUI is only set after m_GameUIObj was created, so a non-null component means the
        // object exists; the UI is hidden, not destroyed.
        if (m_GameUI != null)
        {
            m_GameUIObj.SetActive(false);
        }
    }
    #endregion

}
