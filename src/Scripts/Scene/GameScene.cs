/*
 * Runs a race scene in two phases. Create shows the loading UI, has RoadManager prepare and load
 * the first two roads for the master's game mode, and starts the music. When an object finishes
 * loading, OnObjectLoadCompleted places the characters and builds the race UI. Placement reads six
 * named start joints from the first road into m_StartRunTransforms, which GetStartPos must fill
 * before SetPlayerPos can use a track index. CharacterBorn activates each character and adds the
 * controller for its type; when no master exists, FakeMaster builds one so the scene can still
 * run.
 */
using UnityEngine;
using System.Collections.Generic;


/************************************************************************/
/* GameScene : class
 * brief : Manager Game Scene
		  1. load game map
		  2. born character
		  3. set show char model
                                                                        */
/************************************************************************/

public class GameScene : Scene
{
    //String configuration
    static string[] s_strStartRunJoints = { "Start1", "Start2", "Start3", "Start4", "Start5", "Start6" };

    //UI
    private GameObject m_GameUI = null;
    private GameObject m_GameStatisticsUI = null;
    private GameObject m_GameStatisticsSingleUI = null;
    private GameObject m_GuideUI = null;

    //GameObject
    private Transform[] m_StartRunTransforms = new Transform[s_strStartRunJoints.Length];

    //Preafab Configuration
    private string s_strGameUIPreafab = "UI/Prefabs/GameUI";
    private string s_strGameStatisticsUIPreafab = "UI/Prefabs/GameStatistics";
    private string s_strGameStatisticsSingleUIPreafab = "UI/Prefabs/GameStatisticsSingle";
    private string s_strGameTutorialPreafab = "UI/Prefabs/TutorialUI";

	/// <summary>
	/// Only prepares roads, sky and audio; characters are placed later in OnObjectLoadCompleted,
	/// after loading completes.
	/// </summary>
	public override void Create()
	{
		base.Create ();

        // show loading UI
        SceneManager.Instance().ShowLoadingUI(true);

        Master masterModel = CharacterManager.Instance().GetMaster();
        // With no master, fakeGameTest creates one whose nGameMode is set to 65, and then prize
        // roads 0 and 1 are loaded as in single-speed mode.
        if(null == masterModel)
        {
            // fake game
            fakeGameTest();

				RoadManager.Instance().LoadPriseRoad(0);
				RoadManager.Instance().LoadPriseRoad(1);
        }
        else if(masterModel.nGameMode == (byte)GameMode.GAME_MODE_GUIDE)
        {
            // Guide mode picks its road IDs from the guide step the player has reached rather than
            // loading prize roads.
            string stepName = GuideManager.Instance().m_CurrentStep;
            RoadManager.Instance().SetGuidIDs(stepName);
        }
        else if(masterModel.nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE)
        {
				RoadManager.Instance().LoadPriseRoad(0);
				RoadManager.Instance().LoadPriseRoad(1);
        }
        // first load road 
        // load the first road and second road
        RoadManager.Instance().LoadRoad(0);
        RoadManager.Instance().LoadRoad(1);
        BaseCameraManager.Instance().SetSky(RoadManager.Instance().GetGameSceneStyle());

        // audio
        InitAudio();
	}

    /// <summary>
    /// Guide setup: builds the robot partner, fixes the mode to guide, picks the roads for the
    /// current step, births the master, then hands both characters to GuideManager and loads the
    /// tutorial UI and the fixed skill set. A null master does nothing.
    /// </summary>
    private void SetGuidMode(Master master)
    {
        if (master)
        {
            // init robot guide
            Robot robotModel = FakeRobot(GuideManager.Instance().PlayerID, "fakePlayer",
                                (byte)2, 1, 0, 0, 0, 0, 0, 0, 57, 0, 113);

            setCharacterCamera(master, "Hero0");
            setCharacterCamera(robotModel, "Hero1");
            master.nGameMode = (byte)GameMode.GAME_MODE_GUIDE;
            //work out the first team of roads for guidence
            string stepName = GuideManager.Instance().m_CurrentStep;
            RoadManager.Instance().SetGuidIDs(stepName);

            //Master birth
            CharacterBorn(master, 0);

            GuideManager.Instance().InitGuide(master, robotModel);
            OnInitGuideUI();

            // set skill configure
            SetSkillInfo();
        }
    }

    /// <summary>
    /// The single-speed master always starts on track 1, not on its own g_nTrackIndex.
    /// </summary>
    private void SetSingleMode(Master master)
    {
        if (master)
        {
            // Masetr born
            CharacterBorn(master, 0);
            SetPlayerPos(master, 1);
        }
    }

    /// <summary>
    /// Multiplayer setup: the master goes to its server-given track, then every other player is
    /// loaded onto its own track.
    /// </summary>
    private void SetOtherMode(Master master)
    {
        if (master)
        {
            // Masetr born
            CharacterBorn(master, 0);
            SetPlayerPos(master, master.g_nTrackIndex);

            // load player
            LoadPlayers();
        }
    }

    // Get start position / 2014-4-28
    private void GetStartPos()
    {
        // If the first road is missing, this returns early and the slots keep their earlier
        // values, which are null on a first run; a missing joint is replaced by an empty child of
        // the road, so after a normal run no slot is null.
        GameObject firstRoad = RoadManager.Instance().GetFirstRoad();
        if (null == firstRoad)
        {
            Debug.LogError("Don't find first road in GameScene:GetStartPos()");
            return;
        }

        for (int i = 0; i < s_strStartRunJoints.Length; ++i)
        {
            m_StartRunTransforms[i] = Utility.FindChildFromRoot(firstRoad.transform, s_strStartRunJoints[i]);
            if (null == m_StartRunTransforms[i])
            {
                m_StartRunTransforms[i] = new GameObject(s_strStartRunJoints[i]).transform;
                m_StartRunTransforms[i].parent = firstRoad.transform;
                Debug.LogError("Can't find born object[" + i + "] in game map!");
            }
        }
    }

	/// <summary>
	/// Gets the guide start position.
	/// </summary>
	/// <returns>The guide start position.</returns>
    Vector3 GetGuideStartPos()
    {
        GameObject firstRoad = RoadManager.Instance().GetFirstRoad();

        // Reads the position of whichever object carries the "StepBorn" tag.
        Vector3 born = GameObject.FindWithTag("StepBorn").transform.position;
        return born;
    }

    // Set player born position in game scene / 2014-4-28
    private void SetPlayerPos(Character character, byte nPos)
    {
        // Guards the array index: with six joints, a track index of 6 or more is logged and the
        // character is not moved.
        if (nPos >= m_StartRunTransforms.Length)
        {
            Debug.LogError("Raning[" + nPos + "] is over start run transform number!");
            return;
        }
        Transform startPosTransform = m_StartRunTransforms[nPos];
        if (null == startPosTransform)
        {
            Debug.LogError("Can't find track[" + nPos + "] in game scene!");
            return ;
        }
        if (character)
        {
            // Copies world position and rotation only; scale is left as it is.
            character.gameObject.transform.position = startPosTransform.position;
            character.gameObject.transform.rotation = startPosTransform.rotation;
        }
    }

    // Load all player have loaded all thing in the game
    private void LoadPlayers()
    {
        // Each player is born at position 0 first, then SetPlayerPos moves it to its own track; a
        // null entry in the dictionary is skipped.
        Dictionary<uint, Player> players = CharacterManager.Instance().GetPlayers();
        foreach (uint id in players.Keys)
        {
            Player p = players[id];
            if (p != null)
            {
                CharacterBorn(p, 0);
                SetPlayerPos(p, p.g_nTrackIndex);
            }
        }
    }

    /// <summary>
    /// Sends the loading-ready message named in the log text, made of the account ID then the room
    /// ID. It expects a master to exist, since GetMaster is used without a null check.
    /// </summary>
    private void SendLoadReady()
    {
        uint nRoomId = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
        // A room ID of 0 means the message is not sent and only an error is logged; FakeMaster
        // sets room 1, so a locally built master passes this check.
        if (nRoomId > 0)
        {
            SocketMessage.SendBegin("login", 20035u);
            SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
            SocketMessage.SendUint(nRoomId);
            SocketMessage.SendEnd();
        }
        else
        {
            Debug.LogError(" send CS_LODING_READY failed roomid[" + nRoomId + "]");
        }
    }

    // Audio Play for Game Scene
    private void InitAudio()
    {
        AudioMgr.Instance().PlayBackGroundMusic(AudioType.AD_BACKGROUND);
        AudioMgr.Instance().SetSilverIsBegin();
    }

    // Character born
    public override void CharacterBorn(Character character, byte nPos)
    {
        // Each call adds one more controller component, because AddComponent does not look for an
        // existing one.
        base.CharacterBorn(character, nPos);

        if (null != character)
        {
            //show character
            character.gameObject.SetActive(true);

            switch (character.GetCharaterType())
            {
                case CharacterType.MASTER:
                    //controller
                    MasterGameController controller = character.gameObject.AddComponent<MasterGameController>();
                    break;
                case CharacterType.PLAYER:
                    //controller
                    character.gameObject.AddComponent<PlayerGameController>();
                    break;
                case CharacterType.ROBOT:
                    //controller
                    RobotGameController rController = character.gameObject.AddComponent<RobotGameController>();
                    if (rController)
                    {
                        Master master = CharacterManager.Instance().GetMaster();
                        // A robot runs in guide behaviour only when the master is flagged as being
                        // in its first multi-player game.
                        if (master && true == master.isFristMutiPeopleGame)
                        {
                            rController.SetIsGuide(true);
                        }
                    }
                    break;
            }
        }
        else
        {
            Debug.LogError("CharacterBorn: character == null");
        }
    }

    public override void Destroy()
    {
        base.Destroy();

        // Clears RoadLoader after the base teardown and then hides the loading UI that Create
        // showed.
        RoadLoader.Clear();

        SceneManager.Instance().ShowLoadingUI(false);
    }
    
    /// <summary>
    /// Builds a master locally from item template IDs. A part ID above 0 is turned into a model ID
    /// by ItemTemplateMgr, and 0 stays 0. For example, nWeapon 0 leaves nWeaponID 0 and sets the
    /// weapon type to SWORD.
    /// </summary>
    private Master FakeMaster(uint nAccountID, string strRoleName, byte nSex, byte nLevel,
                              uint nCloth/*衣服*/,
                              uint nTrousers/*裤子*/,
                              uint nHair/*发型*/,
                              uint nFace/*脸型*/,
                              uint nWing/*翅膀*/,
                              uint nTail/*尾巴*/,
                              uint nWeapon/*武器*/,
                              uint nSprite/*小精灵*/,
                              uint nWholeDress/*整套装*/)
    {
        MasterData data = new MasterData();
        data.nAccountID = nAccountID;
        data.eSex = (SEX)nSex;
        data.nClothID = nCloth;
        data.nFaceID = nFace;
        data.nHairID = nHair;
        data.nTrousersID = nTrousers;
        data.nTailID = nTail;
        data.nWeaponID = nWeapon;
        data.nWingID = nWing;
        data.strName = strRoleName;
        data.nSpriteID = nSprite;
        data.nLevel = nLevel;
        data.nSuitID = nWholeDress;

        if (nCloth > 0)
        {
            data.nClothID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nCloth);
        }
        if (nFace > 0)
        {
            data.nFaceID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nFace);
        }
        if (nHair > 0)
        {
            data.nHairID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nHair);
        }
        if (nTrousers > 0)
        {
            data.nTrousersID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nTrousers);
        }
        if (nTail > 0)
        {
            data.nTailID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nTail);
        }
        if (nWeapon > 0)
        {
            data.nWeaponID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWeapon);

            data.eWeaponType = (WeaponType)ItemTemplateMgr.Instance().GetWeaponTypeByTemplateID(nWeapon);
        }
        else
        {
            data.eWeaponType = WeaponType.SWORD;
        }
        if (nWing > 0)
        {
            data.nWingID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWing);
        }

        if (nSprite > 0)
        {
            data.nSpriteID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nSprite);
        }

        if (nWholeDress > 0)
        {
            data.nSuitID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWholeDress);
        }

        Master master = CharacterManager.Instance().CreateCharacter(true, data) as Master;
        if (master != null)
        {
            master.SetMaterLayer("Hero0");
            //set tags
            master.gameObject.transform.tag = "Master";
            // Room ID 1 lets SendLoadReady pass its room check, and nGameMode is set to 2 here;
            // callers overwrite it afterwards.
            master.SetCurRoomID(1);//fake currentroom id

            master.nGameMode = 2;
        }
        return master;
    }

    /// <summary>
    /// Same template-to-model conversion as FakeMaster, but builds PlayerData with its m-prefixed
    /// fields and position zeroed and byBornPos 1. It then puts the result on layer "Hero1" and
    /// births it at once, so callers must not birth the robot a second time.
    /// </summary>
    private Robot FakeRobot(uint nAccountID, string strRoleName, byte nSex, byte nLevel,
                              uint nCloth/*衣服*/,
                              uint nTrousers/*裤子*/,
                              uint nHair/*发型*/,
                              uint nFace/*脸型*/,
                              uint nWing/*翅膀*/,
                              uint nTail/*尾巴*/,
                              uint nWeapon/*武器*/,
                              uint nSprite/*小精灵*/,
                              uint nWholeDress/*整套装*/)
    {
        PlayerData data = new PlayerData();
        data.nAccountID = nAccountID;
        data.eSex = (SEX) nSex;
        data.nClothID = nCloth;
        data.nFaceID = nFace;
        data.nHairID = nHair;
        data.nTrousersID = nTrousers;
        data.nTailID = nTail;
        data.nWeaponID = nWeapon;
        data.nWingID = nWing;
        data.strName = strRoleName;
        data.byBornPos = 0x01;
        data.nSuitID = nWholeDress;
        data.nSpriteID = nSprite;
        data.nLevel = nLevel;
        data.fx = 0.0f;
        data.fy = 0.0f;
        data.fz = 0.0f;
        data.mClothID = 0;
        data.mFaceID = 0;
        data.mHairID = 0;
        data.mTrousersID = 0;
        data.mTailID = 0;
        data.mWeaponID = 0;
        data.mWingID = 0;
        data.mSpriteID = 0;
        data.mSuitID = 0;

        if (nCloth > 0)
        {
            data.nClothID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nCloth);
        }
        if (nFace > 0)
        {
            data.nFaceID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nFace);
        }
        if (nHair > 0)
        {
            data.nHairID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nHair);
        }
        if (nTrousers > 0)
        {
            data.nTrousersID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nTrousers);
        }
        if (nTail > 0)
        {
            data.nTailID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nTail);
        }
        if (nWeapon > 0)
        {
            data.nWeaponID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWeapon);

            data.eWeaponType = (WeaponType)ItemTemplateMgr.Instance().GetWeaponTypeByTemplateID(nWeapon);
        }
        else
        {
            data.eWeaponType = WeaponType.SWORD;
        }

        if (nWing > 0)
        {
            data.nWingID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWing);
        }

        if (nSprite > 0)
        {
            data.nSpriteID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nSprite);
        }

        if (nWholeDress > 0)
        {
            data.nSuitID = ItemTemplateMgr.Instance().GetModelIDbyTemplateID(nWholeDress);
        }


        Character character = CharacterManager.Instance().CreateCharacter(false, data);
        Robot robot = character as Robot;
        if (robot != null)
        {
            string player_layer = "Hero1";

            robot.SetPlayerLayer(player_layer);
        }

        CharacterBorn(robot, 0);
        return robot;
    }

	/// <summary>
	/// Raises the init game UI event.
	/// </summary>
	/// <param name="bGameMode">B game mode.</param>
    public void OnInitGameUI(byte bGameMode)
	{
        // Only these five modes get the race UI; any other mode value, including the 65 that
        // fakeGameTest sets, creates none.
        if ((byte)GameMode.GAME_MODE_SPEED_ONE == bGameMode || (byte)GameMode.GAME_MODE_SPEED_MULTI == bGameMode ||
            (byte)GameMode.GAME_MODE_ITEM_MULTI == bGameMode || (byte)GameMode.GAME_MODE_GUIDE == bGameMode || (byte)GameMode.GAME_MODE_TEST == bGameMode)
        {
            m_GameUI = Utility.CreateGameObjectFromPrefab(s_strGameUIPreafab);
            if (m_GameUI != null)
            {
                GameUIModel gameui = m_GameUI.GetComponent<GameUIModel>();
                if (gameui != null)
                {
                    gameui.OnInitData(bGameMode);
                }
                else
                {
                    Debug.LogError("GameUIModel is null");
                }

                // Guide UI
                if ((byte)GameMode.GAME_MODE_GUIDE == bGameMode)
                {
                    // In guide mode the race UI is created but hidden straight away, so the
                    // tutorial UI can show it when needed.
                    m_GameUI.SetActive(false);
                }
            }
        }
	}

    public void OnInitGuideUI()
    {
        m_GuideUI = Utility.CreateGameObjectFromPrefab(s_strGameTutorialPreafab);
    }
    
    /// <summary>
    /// Raises the init game over UI event.
    /// </summary>
    public void OnInitGameOverUI(uint nOne, uint nCard1,
		uint nTwo, uint nCard2,
		uint nThree, uint nCard3,
		uint nFour, uint nCard4,
		uint nScore, uint nGold, uint nExp ,uint nBestScore,uint nFristWinGold,uint nFristWinExp)
    {
        //单人匹配时弹出经过单人游戏结算界面，多人匹配游戏以及其他情况下弹出经过轮盘方式的结算界面
        if (CharacterManager.Instance().IsSingleMode())
        {
            // The single result screen takes only card 1, score, gold, exp and best score; the
            // other ranks and the first-win bonuses are not passed on.
            m_GameStatisticsSingleUI = Utility.CreateGameObjectFromPrefab(s_strGameStatisticsSingleUIPreafab);
            if (m_GameStatisticsSingleUI != null)
            {
                GameStatisticsSingleUI gamestatus = m_GameStatisticsSingleUI.GetComponent<GameStatisticsSingleUI>();
                if (gamestatus != null)
                {
                    gamestatus.OnInitGameResult(nCard1, nScore, nGold, nExp,nBestScore);
                }
                else
                {
                    Debug.LogError("GameUIModel is null");
                }
            }
        }
        else
        {
            // Each call creates a new statistics object and overwrites the field, so a second call
            // leaves the first screen in place.
            m_GameStatisticsUI = Utility.CreateGameObjectFromPrefab(s_strGameStatisticsUIPreafab);
            if (m_GameStatisticsUI != null)
            {
                GameStatisticsUI gamestatus = m_GameStatisticsUI.GetComponent<GameStatisticsUI>();
                if (gamestatus != null)
                {
                    gamestatus.OnInitGameResult(nOne, nCard1,
                        nTwo, nCard2,
                        nThree, nCard3,
                        nFour, nCard4,
                        nScore, nGold, nExp, nFristWinGold,nFristWinExp);
                }
                else
                {
                    Debug.LogError("GameUIModel is null");
                }
            }
        }
    }


    /// <summary>
    /// Raises the close game UI event.
    /// </summary>
    public void OnCloseGameUI()
    {
        if (m_GameUI != null)
        {
            // Hides the race UI without destroying it, so the same object can be shown again.
            m_GameUI.SetActive(false);
        }
    }


    //for test----------------------------
    void fakeGuideTest()
    {
        // init master
        Master masterModel = FakeMaster(GuideManager.Instance().MasterID, "fakeMaster",
                            (byte)1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0);

        // init robot guide
        Robot robotModel = FakeRobot(GuideManager.Instance().PlayerID, "fakePlayer",
                            (byte)2, 1, 90, 91, 81, 38, 0, 0, 57, 0, 0);

        setCharacterCamera(masterModel, "Hero0");
        setCharacterCamera(robotModel, "Hero1");
        masterModel.nGameMode = (byte)GameMode.GAME_MODE_GUIDE;

        //work out the first team of roads for guidence
        GuideManager.Instance().m_CurrentStep = "0_1";
        string stepName = GuideManager.Instance().m_CurrentStep;
        RoadManager.Instance().SetGuidIDs(stepName);

        //Master birth
        CharacterBorn(masterModel, 0);

        GuideManager.Instance().InitGuide(masterModel, robotModel);
        OnInitGuideUI();

        // set skill configure
        SetSkillInfo();

        //UI
        OnInitGameUI(masterModel.nGameMode);
    }

    void fakeGameTest()
    {
        // init master
        Master masterModel = FakeMaster(GuideManager.Instance().MasterID, "fakeMaster",
                            (byte)1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0);

        setCharacterCamera(masterModel, "Hero0");
        // Uses the literal 65 instead of a GameMode member, then asks RoadManager to make the road
        // IDs for a single match.
        masterModel.nGameMode = 65;//single match game

        //! FakeSingleData to road manager
        RoadManager.Instance().GenerateSingleMatchRoadIDs();
    }

    void setCharacterCamera(Character character, string layer)
    {
        // Turns the character's photo camera off.
        character.ShowCharacterPhotoCamera(false);
    }

    void SetSkillInfo()
    {
        // set skill configure
        ushort[] temp_skillids = new ushort[3] { 1, 11, 21 };
        // The skill IDs 1, 11 and 21 and accuracy 1 are fixed values passed to SkillManager.
        int temp_accuracy = 1;
        SkillManager.Instance().SetSkillIDs(temp_skillids, temp_accuracy);
    }

    //for test----------------------------

    public override void OnObjectLoadCompleted(string type, MonoBehaviour script)
    {
        // The mode decides placement. Guide mode does its own birth; single-speed and other modes
        // read the start joints, place the characters and report loading-ready to the server; test
        // mode places the master on track 1 and starts the WAIT state locally, with no message
        // sent.
        base.OnObjectLoadCompleted(type, script);
        Master masterModel = CharacterManager.Instance().GetMaster();
        if (null != masterModel)
        {
            if (masterModel.nGameMode == (byte)GameMode.GAME_MODE_GUIDE)
            {
                SetGuidMode(masterModel);
            }
            else if (masterModel.nGameMode == (byte)GameMode.GAME_MODE_SPEED_ONE)
            {
                GetStartPos();
                SetSingleMode(masterModel);
                SendLoadReady();
            }
            else if(masterModel.nGameMode == (byte)GameMode.GAME_MODE_TEST)
            {
                GetStartPos();
                CharacterBorn(masterModel, 0);
                SetPlayerPos(masterModel, 1);
                BaseStateManager.Instance().DoGameStateStart((byte)GameState.WAIT);
            }
            else
            {
                GetStartPos();
                SetOtherMode(masterModel);
                SendLoadReady();
            }
                

            // The UI is built after placement and only when a master exists, but the loading UI is
            // released below in every case.
            OnInitGameUI(masterModel.nGameMode);
        }

        // close loading UI
        SceneManager.Instance().UnShowLoadingUIWhenAssetBundleLoaded();
    }
}
