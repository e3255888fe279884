/*
 * Runs a single-player boss stage. Create shows the loading UI, and InitScene fetches the master,
 * loads roads 0 and 1, sets the sky and looks up the PVE state manager. When loading finishes, the
 * master is placed at Start2, gets a PVE controller, and a loading-ready message goes to the
 * server. The server's stage packet then reaches StartGame, which sets the countdown, spawns the
 * boss and opens the game UI. Update counts the time down while the state is GAMING, and a boss
 * kill or the master's death sends CS_GAME_OVER_PVE; the server's reply is passed on through
 * UpdateStageResult.
 */
using UnityEngine;

public class PVEGameScene : Scene
{
    #region Local Variable
    public PVEGameScene()
        : base()
    {

    }

    GameObject mPVEGameUI = null;

    Master m_master;                                            //玩家
    RoadManager m_roadManager;
    ushort m_CPID;          //副本ID
    uint m_Buffs;//选择的道具编号(通过包传来的道具的临时编号来界定的，临时编号和道具的路径一一对应)
    System.DateTime m_BeginTime = new System.DateTime();        //进度条开始时间
    int m_passTime;                               //boss通关时间
    PVEGameStateManager m_stateManager;                         //游戏状态机

    PVEBossController m_BossController;
    PVEMasterGameController m_PVEMasterController;
    #endregion


    public override void Create()
    {
        base.Create();
        SceneManager.Instance().ShowLoadingUI(true);
        if (GuideManager.Instance().m_CurrentStep == "12_4_PVEStage1Click")
        {
            GuideManager.Instance().ShowGuideUIAfter("12_4_PVEStage1Click", false);
        }
        InitScene();
    }

    public override void Destroy()
    {
        base.Destroy();

        if (m_master != null)
        {
            // Undoes the Dress call with slot value 1 made in OnObjectLoadCompleted and returns
            // the master to idle.
            m_master.Dress(CharacterElement.SPRITE, 0, WeaponType.NULL);
            m_master.Idle();
        }

    }

    string m_strStartPosName = "Start2";

    public int GetSurplusTime()
    {
        return m_surplusTime;
    }

    public void InitScene()
    {
        //初始化角色
        m_master = CharacterManager.Instance().GetMaster();
        if (m_master == null)
        {
            Debug.LogError("PVEGameScene is create but master is null");
            return;
        }
        m_master.nSingleRelive = 0;

        m_roadManager = RoadManager.Instance();
        if (m_roadManager == null)
        {
            Debug.LogError("PVEGameScene is create but RoadManager is null");
            return;
        }
        InitRoadObj();

        //加载清空场景
        RoadManager.Instance().LoadRoad(0);
        RoadManager.Instance().LoadRoad(1);


        //设置场景、冰雪、另外装备
        BaseCameraManager.Instance().SetSky(RoadManager.Instance().GetGameSceneStyle());



        // A state manager of any other type makes the cast yield null, so initialisation is logged
        // and abandoned.
        m_stateManager = BaseStateManager.Instance() as PVEGameStateManager;
        if (m_stateManager == null)
        {
            Debug.LogError("PVEGameScene is create but PVEGameStateManager is null");
            return;
        }
    }

    /// <summary>
    /// Holds 10000 only until StartGame replaces it with the stage's limit.
    /// </summary>
    int m_surplusTime = 10000;                   //剩余时间(单位为毫秒)
    float m_surplusRemainder = 0f;               //不足一毫秒的累计时间

    /// <summary>
    /// 接收关卡信息的包，开始副本倒计时
    /// </summary>
    /// <param name="CPID">副本ID</param>
    /// <param name="buffs">选择的道具编号</param>
    public void StartGame(ushort CPID, uint buffs)
    {
        // StartGame relies on MasterBorn having already run in OnObjectLoadCompleted, because
        // CreateBoss hands m_PVEMasterController to the boss and to the weapon manager.
        m_CPID = CPID;
        m_Buffs = buffs;
        StageCfg currentStage = StageMgr.Instance().GetStageCfgDataByStageID(m_CPID);
        if ( null == currentStage)
        {
            Debug.LogError("根据传入的关卡id获取不到通关最大时间");
            return;
        }
        // The first entry of the stage's score list is used as the countdown in milliseconds;
        // m_passTime keeps the full limit so the time spent can later be derived.
        m_surplusTime = currentStage.mScoreList[0];
        m_passTime = m_surplusTime;//保存boss通关时间
        m_BeginTime = System.DateTime.Now;
        //生成boss
        CreateBoss(currentStage, m_master.transform);
        //打开游戏的UI
        mPVEGameUI = Utility.CreateGameObjectFromPrefab("UI/Prefabs/PVE/PVEGameUI");
        if (mPVEGameUI != null)
        {
            PveGameUI tempGameUI = mPVEGameUI.GetComponent<PveGameUI>();
            if (null != tempGameUI)
            {
                // The UI is bound to whatever CreateBoss left in m_BossController, which is null
                // if that method returned early.
                tempGameUI.InitData(m_BossController);
            }
        }
        // 游戏开始
        BaseStateManager.Instance().DoGameStateStart(m_master.nGameMode);
    }

    void CreateBoss(StageCfg cfg,Transform masterTrans)
    {
        //实例化Boss
        GameObject bossGameObject = Utility.CreateGameObjectFromPrefab("Avatar/Prefabs/PVEBoss");
        if (bossGameObject == null)
        {
            Debug.LogError("bossGameObject null");
            return;
        }

        m_BossController = bossGameObject.GetComponent<PVEBossController>();
        if (m_BossController == null)
        {
            Debug.LogError("bossGameObject controller null");
            return;
        }

        //StageCfg定boss ID,BossInfo定Boss的成长系数，stage定奖励
        StageBoosInfo m_BossInfo = StageMgr.Instance().GetBoosInfoByStageID(cfg.nStageID);
        m_BossController.Initialize(m_BossInfo, m_PVEMasterController, this);

        PVEWeaponManager.Instance().Initialize(m_BossController, m_PVEMasterController);
    }

    //客户端发送客户端结束磁场，以及是否通关选择继续等消息--选择继续前，服务器把通关消息返回
    private void SendGameOverToServer(bool isWin)
    {
        byte result = 0;
        if (isWin)
        {
            result = 1;
        }
        SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_GAME_OVER_PVE);
        SocketMessage.SendUint(m_master.GetAccountID());
        SocketMessage.SendUint(m_master.GetMasterCurRoomID());
        SocketMessage.SendUint(30);
        SocketMessage.SendByte(result);
        SocketMessage.SendEnd();
    }

    void InitAudio()
    {       
        AudioMgr.Instance().PlayBackGroundMusic(AudioType.AD_BACKGROUND);
        AudioMgr.Instance().SetSilverIsBegin();
    }


    void InitRoadObj()
    {
        // Makes sure a root object named SceneIdleObjects exists; GameObject.Find only sees active
        // objects, so an inactive one causes a second object to be created.
        GameObject idleObj = GameObject.Find("SceneIdleObjects");
        if (idleObj == null)
        {
            idleObj = new GameObject("SceneIdleObjects");
        }
    }

    void InitStartPos()
    {
        GameObject firstRoad = RoadManager.Instance().GetFirstRoad();
         // The master takes both the position and the rotation of the Start2 child on the first
         // road; if the child is missing, the master stays where it is.
         Transform startPos = Utility.FindChildFromRoot(firstRoad.transform, m_strStartPosName);
        if (startPos != null)
        {
            m_master.gameObject.transform.position = startPos.position;
            m_master.gameObject.transform.rotation = startPos.rotation;
        }
    }

    public void MasterBorn()
    {

        PlayerController tmpController = m_master.gameObject.GetComponent<PlayerController>();
        if (tmpController != null)
        {
            // DestroyImmediate removes the normal controller in this frame, before the PVE
            // controller is added to the same object; Destroy would only remove it at the end of
            // the frame.
            GameObject.DestroyImmediate(tmpController);
        }
        m_master.gameObject.SetActive(true);

        //生成PVE专用的控制器(附属着CharacterController)
        m_PVEMasterController = m_master.gameObject.AddComponent<PVEMasterGameController>();
        if (m_PVEMasterController != null)
        {
            // Master death is routed to OnMasterDead through this subscription.
            m_PVEMasterController.onMasterDead += OnMasterDead;
        }
        else
        {
            Debug.LogError("m_PVEMasterController null");
        }       
    }



    void SendLoadReady()
    {
        uint roomID = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
        // A room ID of 0 means no room, so nothing is sent and an error is logged.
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

    public void OnMasterDead()
    {
        // Death is reported in GAMING and after a timeout; moving the state to PVECRASH first
        // blocks a second report and stops the countdown in Update. The full m_passTime is sent
        // with result byte 0.
        if (m_stateManager.m_GameState == GameState.GAMING || m_stateManager.m_GameState == GameState.PVETIMEOUT)
        {
            m_stateManager.m_GameState = GameState.PVECRASH;

            SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_GAME_OVER_PVE);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetMasterCurRoomID());
            SocketMessage.SendUint((uint)m_passTime);
            SocketMessage.SendByte((byte)0);
            SocketMessage.SendEnd();
        }
    }


    public void OnKillBoss()
    {
        // A kill counts only while GAMING, so a kill after a timeout or a death sends nothing. The
        // time spent is m_passTime minus what is left, e.g. 60000 − 42500 = 17500 ms, sent with
        // result byte 1.
        if ( m_stateManager.m_GameState == GameState.GAMING)
        {
            m_stateManager.m_GameState = GameState.PASSFINAL;

            //获得通关花费的时间
            int spendTime = m_passTime - m_surplusTime;

            SocketMessage.SendBegin("login", (uint)PROTOCOL.CS_GAME_OVER_PVE);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetMasterCurRoomID());
            SocketMessage.SendUint((uint)spendTime);
            SocketMessage.SendByte(1);
            SocketMessage.SendEnd();
        }

    }

    /// <summary>
    /// 没有讨伐Boss的话，倒计时时间到，发送计时超时();
    /// </summary>
    public void OnTimeOut()
    {
        // The state is set with no check, and because Update only counts in GAMING, this runs once
        // per countdown.
        m_stateManager.m_GameState = GameState.PVETIMEOUT;

        //boss讨伐超时
        if (m_BossController != null)
        {
            m_BossController.onTimeOut();
        }
    }

    public override void Update()
    {
        if (m_stateManager.m_GameState == GameState.GAMING)
        {
            // Fractional milliseconds are carried over between frames, e.g. 16.7 ms gives 16 with
            // 0.7 kept, and the next 16.7 ms frame then gives 17 with 0.4 kept, so over many
            // frames no time is lost to truncation.
            m_surplusRemainder += Time.deltaTime * 1000;
            int elapsed = (int)m_surplusRemainder;
            m_surplusRemainder -= elapsed;
            m_surplusTime -= elapsed;
            if (m_surplusTime <= 0)
            {
                m_surplusTime = 0;
                //发送超时的信息(应该由主玩家发送检查过的消息)
                OnTimeOut();
            }
        }
    }

    //计算花费了多少时间(单位为毫秒)
    int CalculateSpendTimeAsMillisecond(System.DateTime oriTime, System.DateTime endTime)
    {
        // Each field difference is summed, so negative parts cancel: from 1:05.200 to 1:06.050
        // gives 0 min, 1 s and −150 ms, which makes 850 ms.
        int minute = endTime.Minute - oriTime.Minute;
        int second = endTime.Second - oriTime.Second;
        int millisecond = endTime.Millisecond - oriTime.Millisecond;

        int time = minute * 60 * 1000 + second * 1000 + millisecond;
        return time;
    }


    public void UpdateStageResult(uint nTime, byte nStar, byte bResult, ushort nStageID, uint nBuffList, uint nGold, byte bRecond, byte bHistoryStar, uint nBlood)
    {
        m_stateManager.UpdateStageResult(mPVEGameUI, nTime, nStar, bResult, nStageID, nBuffList, nGold, bRecond, bHistoryStar, nBlood);
    }

    public override void OnObjectLoadCompleted(string type, MonoBehaviour script)
    {
        base.OnObjectLoadCompleted(type, script);       
        
        // The order matters: the start position is set before MasterBorn activates the master, and
        // SendLoadReady comes after the controller and dress are in place.
        InitStartPos();
        MasterBorn();

        InitAudio();

        //進入PVE就穿右臂
        m_master.Dress(CharacterElement.SPRITE, 1, WeaponType.NULL);
        SendLoadReady();

        SceneManager.Instance().UnShowLoadingUIWhenAssetBundleLoaded();
    }
}
