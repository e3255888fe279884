/*
 * Moves the match through its game states. These cover the start delay, passing the final, the
 * server-forced game over with its splash screen and end stage, and the bonus prize road entered
 * after three prizes. Entry to and exit from the prize road are chained through iTween camera
 * fades. Their oncomplete callbacks call FadeOutEnter, FadeOutExit and FadeIn by name on this
 * object. Game over runs in three steps: OnGameOver sets SHOW at once, the splash fade-waiting
 * event builds the end stage, and fade-finish sets END.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GameStateManager : BaseStateManager 
{
	private SplashScreen m_Splash;

    public float SpaceTime = 1.0f;
    /// <summary>
    /// Non-zero account IDs in the order OnGameOver receives them. Index i maps to stage slot
    /// End(i+1).
    /// </summary>
    private List<UInt32> m_PlayerIds = new List<UInt32>();
    /// <summary>
    /// Off-field spot where the end stage is placed.
    /// </summary>
    private Vector3 m_EndShowPos = new Vector3(-10.0f, -10.0f, -10.0f);
    private Camera m_mainCamera;
    /// <summary>
    /// Master position saved on entering the prize road and restored on exit.
    /// </summary>
    private Vector3 m_EnterPrisePos;
    private int _nPriseCount;
	private MasterGameController m_MasterGameController;

    public event RoadDataEvent<int> onRoadPriseCollect;

    /// <summary>
    /// The setter raises onRoadPriseCollect with the new value, so increments and the reset to 0
    /// both notify listeners. Awake writes the backing field directly without an event.
    /// </summary>
    public int nPriseCount
    {
        get
        {
            return _nPriseCount;
        }
        set
        {
            _nPriseCount = value;
            if (onRoadPriseCollect != null)
            {
                onRoadPriseCollect(value);
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
		m_mainCamera = Camera.main;
        _nPriseCount = 0;
    }

    public override void DoGameStateStart(byte gamemode)
    {
        base.DoGameStateStart(gamemode); 

        // Guide mode skips the countdown and starts gaming at once.
        if (gamemode == (byte)GameMode.GAME_MODE_GUIDE)
        {
            m_GameState = GameState.GAMING;
        }
        else
        {
            StartCoroutine(OnGameStateStart(gamemode));
        }
    }

    IEnumerator OnGameStateStart(byte gamemode)
    {
        m_GameState = GameState.STARTGO;

        //延迟进入游戏
        float waitTime = 2.5f;
        // Milliseconds since the server start time, as unsigned values. If the local server time
        // is earlier, the result wraps to a large value and the full wait applies.
        UInt32 ntransferTime = TimeManager.Instance().LocalTime2ServerTime() - TimeManager.Instance().m_StartTime;
        float transferTime = (float)ntransferTime / 1000.0f;
        // Example: 400 ms elapsed gives 0.4 s, so the wait is 0.6 s. At 0 or at one second and
        // over, the wait stays 2.5 s.
        if (transferTime < 1.0f && transferTime > 0.0f)
        {
            waitTime = (1.0f - transferTime); 
        }

        yield return new WaitForSeconds(waitTime);
        m_GameState = GameState.GAMING;

        // Time sync starts only once the state is GAMING.
        TimeManager.Instance().StartSync();
    }

    public override void OnFirstPlayerGameWin(uint uAccountID)
    {
        m_FirstId = uAccountID;
        // GameCamera runs its final and boss behaviour under PASSFINAL.
        m_GameState = GameState.PASSFINAL;

        RoadManager.Instance().LoadLastRoad();
    }

    //服务器强制结算
    public override void OnGameOver(uint nOne, uint nCard1, uint nTwo, uint nCard2, uint nThree, uint nCard3, uint nFour, uint nCard4, 
        uint nScore, uint nGold, uint nExp, uint nBestScore, uint nFristWinGold, uint nFristWinExp)
    {
        m_GameState = GameState.GAMEOVER;
		
		GameObject splash = Utility.CreateGameObjectFromPrefab("UI/SplashScreen");
		if (splash == null)
		{
			Debug.LogError("Prefab 'UI/SplashScreen' is not exist!");
			// A missing splash leaves the state at GAMEOVER, with no end UI or stage.
			return;
		}
		m_Splash = splash.GetComponent<SplashScreen>();
		if (m_Splash == null)
		{
			Debug.LogError("Prefab 'UI/SplashScreen' don't have 'SplashScreen' script!");
			return;
		}
		// The fade events drive the rest of the sequence: building the stage on waiting, and END
		// on finish.
		m_Splash.FadeWaitingEvent += OnFadeWaiting;
		m_Splash.FadeFinishEvent += OnFadeFinish;

		GameScene gs = SceneManager.Instance().GetCurScene() as GameScene;
		if (gs != null)
		{
			gs.OnCloseGameUI();
		}
		StartCoroutine(ShowStaticUI(nOne, nCard1, nTwo, nCard2, nThree, nCard3, nFour, nCard4, nScore, nGold, nExp, nBestScore, nFristWinGold, nFristWinExp));
		
        // Zero IDs are empty places. Skipping them keeps the list in order, so a player's index
        // picks their stage slot.
        if (nOne > 0)
        {
            m_PlayerIds.Add(nOne);
        }
        if (nTwo > 0)
        {
            m_PlayerIds.Add(nTwo);
        }
        if (nThree > 0)
        {
            m_PlayerIds.Add(nThree);
        }
        if (nFour > 0)
        {
            m_PlayerIds.Add(nFour);
        }
		// The first ID is treated as the winner when the poses are chosen.
		m_FirstId = nOne;

        if (GuideManager.Instance().m_CurrentStep == "11_4_OneVOneStart")
        {
            GuideManager.Instance().m_CurrentStep = "12_2_OneVOneModeExit";
        }

		// SHOW is set before the delayed UI and the fade callbacks run.
		m_GameState = GameState.SHOW;
    }
	
	IEnumerator ShowStaticUI(uint nOne, uint nCard1, uint nTwo, uint nCard2, uint nThree, uint nCard3, uint nFour, uint nCard4, 
        uint nScore, uint nGold, uint nExp, uint nBestScore, uint nFristWinGold, uint nFristWinExp)
	{
		// The result UI appears after 0.3 s in single mode and after 3 s otherwise.
		if (CharacterManager.Instance().IsSingleMode())
		{
			yield return new WaitForSeconds(0.3f);
		}
		else
		{
			yield return new WaitForSeconds(3.0f);
		}
		GameScene gs = SceneManager.Instance().GetCurScene() as GameScene;
		if (gs != null)
		{
			gs.OnInitGameOverUI(nOne, nCard1, nTwo, nCard2, nThree, nCard3, nFour, nCard4, nScore, nGold, nExp, nBestScore, nFristWinGold, nFristWinExp);
		}
	}

	private void OnFadeWaiting(object sender, EventArgs e)
    {
		// The end stage is built only in multiplayer and only when the current scene is a
		// GameScene.
		if (!CharacterManager.Instance().IsSingleMode())
		{
			GameScene gs = SceneManager.Instance().GetCurScene() as GameScene;
			if (gs != null)
			{
                SetCharacters();
			}
		}
    }

    private void OnFadeFinish(object sender, EventArgs e)
    {
        m_GameState = GameState.END;
    }

    public override void SetCharacters()
    {
		GameObject playerStage = Utility.CreateGameObjectFromPrefab("Scene/Prefabs/EndShowStage");
		if (playerStage == null)
		{
			Debug.LogError("EndShowStage is null!");
			return;
		}
        playerStage.transform.position = m_EndShowPos;
        GameObject p1 = playerStage.transform.FindChild("End1").gameObject;
        GameObject p2 = playerStage.transform.FindChild("End2").gameObject;
        GameObject p3 = playerStage.transform.FindChild("End3").gameObject;
        GameObject p4 = playerStage.transform.FindChild("End4").gameObject;
        GameObject[] posArry = new GameObject[4] 
            { p1, p2, p3, p4 };

        // Each found player is placed on its slot, has the weapon joint and bend turned off, and
        // gets the win pose if it matches m_FirstId or the lose pose otherwise.
        for (int i = 0; i < m_PlayerIds.Count; i++)
        {
            Player p = CharacterManager.Instance().GetCharacter(m_PlayerIds[i]) as Player;
            if (p != null)
            {
                //游戏结束，角色卸下武器
                p.transform.position = posArry[i].transform.position;
                p.transform.rotation = posArry[i].transform.rotation;
                p.SwitchWeaponJoint(false);
                p.BendRunner(false);
                if (m_PlayerIds[i] == (uint)(m_FirstId))
                {
                    p.SetCharacterWin(true);
                }
                else
                {
                    p.SetCharacterLose(true);
                }
            }
        }
		Master master = CharacterManager.Instance().GetMaster();
		if (master != null)
		{
			if (m_FirstId == master.GetAccountID())
			{
				// The local master hears the win or lose voice matching its sex.
				AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GAME_WIN, (SEX)(master.GetSex()));
			}
			else
			{
				AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GAME_LOSE, (SEX)(master.GetSex()));
			}
		}
        
		GameObject showCamera = playerStage.transform.FindChild("ShowCamera").gameObject;
		if (showCamera == null)
		{
			Debug.LogError("no final show camera");
			return;
		}
		if(showCamera)
		{
			showCamera.SetActive(true);
		}
		// Hides the game cameras so the stage's show camera is the one rendering.
		if (BaseCameraManager.Instance().gameObject != null)
		{
			BaseCameraManager.Instance().gameObject.SetActive(false);
		}
		if (m_mainCamera != null)
		{
			m_mainCamera.gameObject.SetActive(false);
		}
    }

    public void GetRoadPrise()
    {
        nPriseCount++;
        // Entry happens only when the count reaches exactly 3. The count is reset in
        // ExitPriseRoad, so further prizes before exit do not re-enter.
        if (nPriseCount == 3)
        {
            EnterPriseRoad();
        }
    }

    //进入奖励关卡
    private void EnterPriseRoad()
    {
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            m_MasterGameController = master.GetController() as MasterGameController;
            if (m_MasterGameController != null)
            {
                // The controller gets EnterPriseRoad(false) before the fade and
                // EnterPriseRoad(true) after the teleport. A missing master or controller returns
                // before any fade.
                m_MasterGameController.EnterPriseRoad(false);
            }
            else
            {
                Debug.LogError("GameStateManager EnterPriseRoad MasterGameController null");
                return;
            }
        }
        else
        {
            Debug.LogError("GameStateManager EnterPriseRoad Master null");
            return;
        }
        iTween.CameraFadeTo(iTween.Hash("amount", 0.5f, "time", 1.0f, "oncompletetarget", gameObject, "oncomplete", "FadeOutEnter"));
    }
    private void FadeOutEnter()
    {
        GameObject road = RoadManager.Instance().m_PriseRoadStart;
        // The teleport target is the start node under the prize road's start object.
        Transform player = road.transform.FindChild("Map/Node/Start2(Clone)");

        if (m_MasterGameController != null)
        {
            m_EnterPrisePos = m_MasterGameController.transform.position;
            // A falling master has its downward velocity zeroed and is placed 5 units above the
            // start node instead of on it.
            if (m_MasterGameController.m_vecDirection.y < 0)
            {
                m_MasterGameController.m_vecDirection.y = 0;
                m_MasterGameController.transform.position = player.position + Vector3.up * 5.0f;
            }
            else
            {
                m_MasterGameController.transform.position = player.position;
            }

            m_MasterGameController.EnterPriseRoad(true);
        }
        
        // The state, sky and camera switch while the screen is half faded; the fade then returns
        // to 0.
        m_GameState = GameState.PRISEROAD;
        BaseCameraManager.Instance().SetSky(GameSceneStyle.PRISE);
        BaseCameraManager.Instance().AttatchToMaster();

        iTween.CameraFadeTo(iTween.Hash("amount", 0.0f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeIn"));
    }
    private void FadeIn()
    {
    }

    protected override void FadeOutChangeRoadStyle()
    {
        base.FadeOutChangeRoadStyle();
        // The sky is set to the next road style after the base change, then the screen fades back
        // in.
        BaseCameraManager.Instance().SetSky(RoadManager.Instance().m_nextRoadStyle);
        iTween.CameraFadeTo(iTween.Hash("amount", 0.0f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeIn"));
    }
   
    //退出奖励关卡
    public void ExitPriseRoad()
    {
        iTween.CameraFadeTo(iTween.Hash("amount", 0.5f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOutExit"));
        // Resetting fires onRoadPriseCollect with 0.
        nPriseCount = 0;
    }
    private void FadeOutExit()
    {
        if (m_MasterGameController != null)
        {
            // Restores the position saved in FadeOutEnter before the controller leaves the prize
            // road.
            m_MasterGameController.transform.position = m_EnterPrisePos; 
        }

        m_GameState = GameState.GAMING;

        if (null != m_MasterGameController)
        {
            m_MasterGameController.ExitPriseRoad();
        }
        else
        {
            Debug.LogError("GameStateManager FadeOutExit MasterGameController null");
            return;
        }

        BaseCameraManager.Instance().SetSky(RoadManager.Instance().m_nextRoadStyle);
        BaseCameraManager.Instance().AttatchToMaster();

        iTween.CameraFadeTo(iTween.Hash("amount", 0.0f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeIn"));
        // The prize road is cleared after the sky, camera and fade-in are set up.
        RoadManager.Instance().PriseRoadClear();
    }
}
