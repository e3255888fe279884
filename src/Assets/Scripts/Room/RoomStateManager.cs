/*
 * Runs the room's last phase before a match. It records which players take part and plays a show
 * sequence behind one splash fade. After a short pause it loads the match scene behind a second
 * fade. Prepare must be called first: it creates the first splash, subscribes to its fade events
 * and sets the state to SHOW. That splash's waiting event places the characters and its finish
 * event starts the timer. Once SpaceTime has passed, Update creates a second splash and switches
 * to PLAY, whose waiting event loads RaceGame or Game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-player data for the show. bIsNeedShow marks a player who is posed at show position 0 and
/// gets the charm display.
/// </summary>
public class PlayerRoadInfo
{
    public uint nAccountID;
    public byte nTrackIndex;
    public bool bIsNeedShow;
}

/// <summary>
/// room state, it is third state after loaded new room scene,  the four state is during HallScene and washed 
/// </summary>
public class RoomStateManager : MonoBehaviour
{
    /// <summary>
    /// Keyed by account id, so each player has one entry. AddPlayer fills it and OnShowWaiting
    /// reads it.
    /// </summary>
    private Dictionary<uint, PlayerRoadInfo> m_players = new Dictionary<uint, PlayerRoadInfo>();

    /// <summary>
    /// Seconds between the end of the first fade and the creation of the second splash.
    /// </summary>
    public float SpaceTime = 1.0f;

    /// <summary>
    /// Set by OnFadeFinish in SHOW and cleared when Update moves to PLAY. Update does nothing while
    /// it is false.
    /// </summary>
    private bool m_bIsStartSpaceTime = false;
    private float m_CurSpaceTime = 0.0f;

    private SplashScreen m_Splash = null;
    private GameObject m_CameraObj = null;

    private RoomState m_State;
    
    private ShowCharm mShowCharmModel = null;

    /// <summary>
    /// AccountID would enter the room la
    /// </summary>
    /// <param name="nAccountID"></param>
    /// <param name="nTrackIndex"></param>
    /// <param name="bIsNeedShow"></param>
    public void AddPlayer(uint nAccountID, byte nTrackIndex, bool bIsNeedShow)
    {
        // A second call for the same account updates its track and show flag instead of adding
        // another entry.
        if (m_players.ContainsKey(nAccountID))
        {
            m_players[nAccountID].nTrackIndex = nTrackIndex;
            m_players[nAccountID].bIsNeedShow = bIsNeedShow;
        }
        else
        {
            PlayerRoadInfo info = new PlayerRoadInfo();
            info.nAccountID = nAccountID;
            info.nTrackIndex = nTrackIndex;
            info.bIsNeedShow = bIsNeedShow;

            m_players.Add(nAccountID, info);
        }
        
        // If the character already exists, its PlayerRoomController is marked ready; an unknown id
        // is only recorded.
        Character chara = CharacterManager.Instance().GetCharacter( nAccountID );
        if (chara != null)
        {
            PlayerRoomController prc = chara.gameObject.GetComponent<PlayerRoomController>();
            if (prc != null)
                prc.IsReady = true;
        }
    }

	/// <summary>
	/// set show camera and splash, the puppy put there life line, then animator the puppy and wait to play the story and game
	/// </summary>
	public void Prepare()	//-----------2-进入房間第二阶段  2 - 开始
	{
		//prepare the splash UI for next state
        GameObject splashObj = Utility.CreateGameObjectFromPrefab("UI/SplashScreen");
        if (splashObj == null)
        {
            Debug.LogError("Prefab 'UI/SplashScreen' is not exist!");
            return;
        }
        m_Splash = splashObj.GetComponent<SplashScreen>();
        if (m_Splash == null)
        {
            Debug.LogError("Prefab 'UI/SplashScreen' don't have 'SplashScreen' script!");
            return;
        }
        // These handlers drive the rest of the sequence, so a missing prefab or script above stops
        // everything after this point.
        m_Splash.FadeWaitingEvent += OnFadeWaiting;
        m_Splash.FadeFinishEvent += OnFadeFinish;

        //RoomScene
        m_CameraObj = GameObject.Find("RoomCamera");
        if (m_CameraObj != null)
        {
            RoomCamera rc = m_CameraObj.GetComponent<RoomCamera>();
            if (rc != null)
                rc.IsReadyStart = true;
        }
        else
        {
            Debug.LogError("RoomStateManager can't find RoomCamera");
        }

        //open three animation camera by show
        RoomScene rs = SceneManager.Instance().GetCurScene() as RoomScene;
        if (rs != null)
        {
            rs.OnSWITCHRoomUI(false);
            rs.ActiveShowCamera();
        }
		
		// Advances the tutorial only when it is exactly at the prepare step.
		if(GuideManager.Instance().m_CurrentStep == "11_3_OneVOnePrepare")
		{
			GuideManager.Instance().m_CurrentStep = "11_4_OneVOneStart";
		}

        // Set last, so that the splash's waiting event runs OnShowWaiting.
        m_State = RoomState.SHOW;
    }

    private void OnFadeWaiting(object sender, System.EventArgs e)			//-----------3-
    {
        // Both splashes share these handlers, and m_State decides which step runs.
        switch (m_State)
        {
            case RoomState.SHOW:
                OnShowWaiting();
                break;

            case RoomState.PLAY:
                OnPlayWaiting();
                break;
        }
    }

    /// <summary>
    /// puppy animation and star, text
    /// </summary>
    void OnShowWaiting()
    {
		//-------taobao animation---change
		GameObject obj = Utility.CreateGameObjectFromPrefab( "UI/Prefabs/Show" );
        if(obj != null)
		{
			mShowCharmModel = obj.GetComponent<ShowCharm>();
			if(mShowCharmModel != null)
			{
				mShowCharmModel.InitData();
			}
			else
			{
				Debug.LogError(string.Format("mShowCharmModel is null"));
			}
		}
		//--------------
		
		RoomScene rs = SceneManager.Instance().GetCurScene() as RoomScene;
        if (rs == null)
        {
            Debug.LogError("null room scene on 'OnFadeWaiting'!");
            return;
        }
        

        // Show position 0 is reserved for players flagged bIsNeedShow. All other players take
        // positions 1, 2, 3 and so on in dictionary order.
        int show_index = 1;
        Transform showPos;
        Character chara;

        foreach (uint id in m_players.Keys)		// 处理自己
        {
            chara = CharacterManager.Instance().GetCharacter( m_players[id].nAccountID );
            if (chara == null)
            {
                Debug.LogError("Can't find character[" + m_players[id].nAccountID + "]!");
                continue;
            }

            // A flagged player is posed at position 0, gets the charm display when it is a Player,
            // and plays CharacterShow. Unflagged players only idle.
            if (m_players[id].bIsNeedShow) //== master
            {
                showPos = rs.GetShowPosTranform(0);
                if (showPos == null)
                {
                    Debug.LogError("Can't find ShowPos0 in room scene!");
                    continue;
                }

                chara.gameObject.transform.position = showPos.position;
                chara.gameObject.transform.rotation = showPos.rotation;

				//-------taobao silver
				Player p = chara as Player;
				if(mShowCharmModel != null && p != null)
				{
					mShowCharmModel.ShowPlayerCharm(p.GetSex(), p.GetName(), p.GetPlayerUserCP());
				}
				else
				{
					Debug.LogError(string.Format("-----mShowCharmModel or Player null"));
				}
				//--------------
				
                StartCoroutine(CharacterShow(chara));
            }		//---------------
            else
            {
                showPos = rs.GetShowPosTranform(show_index);
                // When a position is missing, the index is not advanced, so the next player tries
                // the same slot.
                if (showPos == null)
                {
                    Debug.LogError("Can't find ShowPos" + show_index + "] in room scene!");
                    continue;
                }
                show_index++;
                chara.gameObject.transform.position = showPos.position;
                chara.gameObject.transform.rotation = showPos.rotation;

                chara.Idle();
            }
			// name of face to back
            Transform nameTransform = chara.gameObject.transform.FindChild("Name");
            Transform showCameraTransform = rs.GetShowCameraTransform();
            if (nameTransform != null && showCameraTransform != null)
            {
                // Sets the name label's forward opposite the show camera's forward and its right
                // to the camera's right, keeping the label parallel to the camera view.
                nameTransform.forward = -showCameraTransform.forward;
				nameTransform.right = showCameraTransform.right;
            }
        }
    }

    IEnumerator CharacterShow(Character character)			// 开始--如羽毛槽等东西获取
    {
        if (character == null)
            yield break;
        character.Idle();

        character.SetCharacterShow(true);

        // The show flag stays on for half a second and is then cleared.
        yield return new WaitForSeconds(0.5f);

        character.SetCharacterShow(false);
    }

    /// <summary>
    /// load Game or RaceGame Scene
    /// </summary>
    void OnPlayWaiting()
    {
        // Multi-race mode loads RaceGame; anything else loads Game.
        if (CharacterManager.Instance().IsMultiRaceMode())
            SceneManager.Instance().SwitchScene("RaceGame");
        else
            SceneManager.Instance().SwitchScene("Game");
    }

    void OnFadeFinish(object sender, System.EventArgs e)
    {
        switch (m_State)
        {
            case RoomState.SHOW:
                {
                    // Only the SHOW fade starts the pause timer. The PLAY fade finish does
                    // nothing, because the scene switch was already requested on that splash's
                    // waiting event.
                    m_CurSpaceTime = 0.0f;
                    m_bIsStartSpaceTime = true;
                }
                break;

            case RoomState.PLAY:
                break;
        }
    }

    void Update()
    {
        if (!m_bIsStartSpaceTime)
            return;

        switch (m_State)
        {
            case RoomState.SHOW:
                {
                    // Example: with SpaceTime 1.0 at 60 frames per second, this fires after about
                    // 60 frames.
                    m_CurSpaceTime += Time.deltaTime;
                    if (m_CurSpaceTime >= SpaceTime)
                    {
                        GameObject splashObj = Utility.CreateGameObjectFromPrefab("UI/SplashScreen");
                        // If the splash cannot be created, the method returns without clearing the
                        // timer flag, so creation is tried again on the next frame.
                        if (splashObj == null)
                        {
                            Debug.LogError("Prefab 'UI/SplashScreen' is not exist!");
                            return;
                        }
                        m_Splash = splashObj.GetComponent<SplashScreen>();
                        if (m_Splash == null)
                        {
                            Debug.LogError("Prefab 'UI/SplashScreen' don't have 'SplashScreen' script!");
                            return;
                        }
                        m_Splash.FadeWaitingEvent += OnFadeWaiting;
                        m_Splash.FadeFinishEvent += OnFadeFinish;

                        // Stopping the timer and moving to PLAY means the new splash's waiting
                        // event runs OnPlayWaiting.
                        m_bIsStartSpaceTime = false;
                        m_State = RoomState.PLAY;
                    }
                }
                break;
        }
    }
}
