/*
 * Runs the client side of a timed race: it counts down the race clock, keeps a ranking of the
 * local runner and the other connected players by forward z position, and starts an elimination
 * countdown when the local runner falls a configured distance behind the rank head. Server
 * notifications (eliminations, disconnects, speed changes, timeout, results) come in through
 * public methods that update the ranking and the shared m_GameState. After the local runner is
 * eliminated, the state goes to ELIMINATION and, three seconds later, to VIEW, where the camera
 * follows the rank head. Results pass through a splash-screen fade whose events stage the final
 * four and then set END.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class RaceGameStateManager : BaseStateManager
{
	/// <summary>
	/// Highest speed level, derived in Awake by integer division of max bonus by per-level bonus,
	/// e.g. 500 / 100 = 5 and 450 / 100 = 4.
	/// </summary>
	private ushort m_addSpeedLevelMax;
	/// <summary>
	/// This default and the ones below are overwritten from config in Awake.
	/// </summary>
	private float m_totalTime = 300f;  //比赛总时间
	private float m_countdownTime = 10f; //淘汰倒计时
    /// <summary>
    /// Threshold for the gap "rank head z minus master z"; a gap at or above it starts the
    /// elimination countdown.
    /// </summary>
    private uint m_beforeDistance = 50; //倒计时前距离最后一名的距离
	private uint m_addSpeedOne = 100;
	private uint m_addSpeedMax = 500;
	private Master	m_master;                             //场景中的主角对象
	private MasterGameController m_MasterGameController;  //主角身上的controller
	private uint m_viewID;                                //观看对象的账号ID
	private Player m_viewPlayer;                          //当前的观看对象
	private List<PlayerRankNode> m_rankList = new List<PlayerRankNode>();
	/// <summary>
	/// Next disconnect order to hand out; each disconnect takes the current value and increments
	/// it, and the sort puts lower indices first.
	/// </summary>
	private byte m_disConnectIndex = (byte)DisConnectIndex.DISCONNECT_INDEX_ONE;
	private bool m_isCountdown = false;                   //是否开始倒计时
	/// <summary>
	/// Filled in finish order by ShowResultUI; SetCharacters puts entry i on stage slot End(i+1).
	/// </summary>
	private List<uint> m_PlayerIds = new List<uint>();    //存储最终比赛里4个玩家的ID（从第一名到第四名排序）
	private SplashScreen m_Splash = null;                 //游戏表现层割接画面
	private UnityEngine.Camera m_mainCamera = null;
	private RaceGameScene m_gameScene = null;
	private bool m_isUsedSkill = false;                   //道具有没有使用过
	private uint m_crossSumNum = 0;                       //过珠子的总数
	private uint m_crossRelayMax = 0;                     //最大连击数
	private ushort m_crossRelayCurrent = 0;               //当前连击数
	/// <summary>
	/// World position where the end-show stage prefab is placed.
	/// </summary>
	private Vector3 m_EndShowPos = new Vector3(-10, -10, -10);

	public RaceGameStateManager ()
	{
    }

	protected override void Awake()
    {
        base.Awake();
		// Cached so SetCharacters can switch this camera off when the end stage camera takes over.
		m_mainCamera = Camera.main;
		//读配置时，m_raceGameTime是秒为单位
		m_totalTime = (float)GameInfoCfgMgr.Instance().m_raceGameTime;
		m_countdownTime = (float)GameInfoCfgMgr.Instance().m_eliminationtimeout;
		m_beforeDistance = GameInfoCfgMgr.Instance().m_beforeDistance;
		m_addSpeedOne = GameInfoCfgMgr.Instance().m_crossAddSpeedOne;
		m_addSpeedMax = GameInfoCfgMgr.Instance().m_crossAddSpeedMax;
		m_addSpeedLevelMax = (ushort)(m_addSpeedMax / m_addSpeedOne);
        // Init runs after the config values are loaded.
        Init();
	}

	public void Init()
	{
		Debug.Log("--------------Init is run------------------");
		m_master = CharacterManager.Instance().GetMaster();
		// Clears the view target; VIEW-state updates refuse to run until OnChangeViewObject sets
		// it again.
		m_viewID = 0;
		if (null == m_master)
		{
			// Without a master the rank list stays empty, and Update returns early on the null
			// m_master.
			Debug.LogError("DoGameStateStart 函数执行时，找不到master");
			return;
		}
		InitRankList();
	}

    public override void DoGameStateStart(byte gamemode)
    {
        Debug.Log("-----DoGameStateStart-------");
        base.DoGameStateStart(gamemode);
		// Uses m_master from Init, so Awake must have run first; on any failure below, the state
		// is left unchanged and the start coroutine never begins.
		m_MasterGameController = m_master.GetController() as MasterGameController;
		if (null == m_MasterGameController)
		{
			Debug.LogError("DoGameStateStart 函数执行时，找不到MasterGameController");
			return;
		}
		m_gameScene = SceneManager.Instance().GetCurScene() as RaceGameScene;
		if (null == m_gameScene)
		{
			Debug.LogError("DoGameStateStart 函数执行时，找不到m_gameScene");
			return;
		}
		//改变游戏状态
		StartCoroutine(OnGameStateStart(gamemode));
    }

	/// <summary>
	/// Sets STARTGO at once, then switches to GAMING after a delay, but only if nothing else
	/// changed the state while waiting.
	/// </summary>
	private IEnumerator OnGameStateStart(byte gamemode)
	{
		Debug.Log("-----服务器通知游戏开始 OnGameStateStart -------");
		m_GameState = GameState.STARTGO;
		
		float waitTime = 2.5f;
		// Milliseconds since the server's start time, as unsigned math: if local server time is
		// earlier than the start, the result wraps to a huge value and the default wait is kept.
		uint ntransferTime = TimeManager.Instance().LocalTime2ServerTime() - TimeManager.Instance().m_StartTime;
		float transferTime = (float)ntransferTime / 1000.0f;
		if (transferTime < 1f && transferTime > 0f)
		{
			// Shortens the wait to what is left of one second, e.g. 400 ms elapsed gives 0.4 s and
			// a 0.6 s wait; any other elapsed time keeps 2.5 s.
			waitTime = 1f - transferTime;
		}
		yield return new WaitForSeconds(waitTime);
		if (m_GameState == GameState.STARTGO)
		{
			m_GameState = GameState.GAMING;
			// Time sync starts only on entering GAMING.
			TimeManager.Instance().StartSync();	
		}
	}

	/// <summary>
	/// Per frame: the V key switches the view in any state; the race clock ticks only in GAMING,
	/// ELIMINATION and VIEW.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.V))
		{
			TestChangeView();
		}
		if (null == m_master)
			return;
		if(m_GameState == GameState.GAMING)
		{
			//1、判断当前时间，如果时间到了就立即发消息通知客户端比赛时间到
			if (m_totalTime > 0f)
			{
				m_totalTime -= Time.deltaTime;
				// Fires once: after the clock reaches zero, the > 0 guard stops further
				// decrements.
				if (m_totalTime <= 0f)
				{
					OnTimeOut();
				}
			}
			//2、如果排名列表里没有数据，赶紧退出，不执行后续代码
			if (m_rankList.Count < 1)
				return;
			// Refreshes and re-sorts before m_rankList[0] is read as the leader; the sort ignores
			// isElimination, so an eliminated runner can still be the head.
			UpdataRankList();
            //3、判断是否到淘汰倒计时
            if (m_isCountdown)
            {
                //判断是否了前进
                if ((m_rankList[0].fDistance - m_master.transform.position.z) < m_beforeDistance)
                {
                    // Getting back within range cancels the countdown and reloads the full timeout
                    // for next time.
                    m_isCountdown = false;
                    m_countdownTime = (float)GameInfoCfgMgr.Instance().m_eliminationtimeout;
                    m_gameScene.OnShowEliminationCountDown(false, m_isUsedSkill);
                }
                else
                {
                    m_countdownTime -= Time.deltaTime;
                    if (m_countdownTime <= 0f)
                    {
                        //淘汰时，不用立刻将状态复制为ELIMINATION
                        OnElimination();
                        // OnElimination has already set ELIMINATION, so this branch won't run
                        // again.
                        m_gameScene.OnShowEliminationCountDown(false, m_isUsedSkill);
                        m_isCountdown = false;
                    }
                }
            }
            else
            {
                // E.g. head at z 180, master at z 120, threshold 50: gap 60 >= 50 starts the
                // countdown; when the master leads, the gap is 0.
                if ((m_rankList[0].fDistance - m_master.transform.position.z) >= m_beforeDistance)
                {
                    m_isCountdown = true;
                    m_countdownTime = (float)GameInfoCfgMgr.Instance().m_eliminationtimeout;
                    //显示淘汰倒计时
                    m_gameScene.OnShowEliminationCountDown(true, m_isUsedSkill);
                }
            }  
		}
        else if (m_GameState == GameState.ELIMINATION)
        {
            //也要判断时间到没有，因为可能被淘汰时正好比赛时间到
            if (m_totalTime > 0f)
            {
                m_totalTime -= Time.deltaTime;
                if (m_totalTime <= 0f)
                {
                    OnTimeOut();
                }
            }
        }
        else if (m_GameState == GameState.VIEW)
        {
            // 也要判断比赛时间到没到
            if (m_totalTime > 0f)
            {
                m_totalTime -= Time.deltaTime;
                if (m_totalTime <= 0f)
                {
                    OnTimeOut();
                }
            }
            //不用判读buff，因为观看状态时，玩家身上的buff已经都删除了
            //观看状态时，也移动排名表和更新距离
            if (m_rankList.Count < 1)
                return;
            // m_viewID and m_viewPlayer are set together by OnChangeViewObject, which WillView
            // calls when entering VIEW.
            if (m_viewID == 0)
            {
                Debug.LogError("游戏状态为观看时，保存的观看对象ID为0");
                return;
            }
            if (null == m_viewPlayer)
            {
                Debug.LogError("游戏状态为观看时，保存的观看对象为null");
                return;
            }
            UpdataRankList();
        }
	}

	//作用：向排名列表里，添加【自身】和【其他两个玩家】的数据
	private void InitRankList()
	{
		// The master goes first, then every player not flagged disconnected; the master node's
		// DisConnectIndex keeps PlayerRankNode's default.
		m_rankList.Clear();
		m_master = CharacterManager.Instance().GetMaster();
		PlayerRankNode mastertmp = new PlayerRankNode();
        mastertmp.fDistance = m_master.transform.position.z;
        mastertmp.AccountID = m_master.GetAccountID();
		m_rankList.Add(mastertmp);
		Dictionary<uint, Player> tmpPlayerList = CharacterManager.Instance().GetPlayers();
		foreach(uint key in tmpPlayerList.Keys)
		{
			//for test
			Player onetmp = tmpPlayerList[key] as Player;
			if (null != onetmp && !onetmp.isDisConnect)
			{
				Debug.Log("排名列表添加账号 = " + onetmp.GetAccountID());
				mastertmp = new PlayerRankNode();
				mastertmp.fDistance = onetmp.transform.position.z;
				mastertmp.AccountID = onetmp.GetAccountID();
				mastertmp.DisConnectIndex = (byte)DisConnectIndex.NO_DISCONNECT;
				mastertmp.isElimination = false;
				m_rankList.Add(mastertmp);
			}
		}
	}

	//作用：判断账号id是否在排名表里
	private bool isInRankList(uint accountID)
	{
		// Linear scan by account ID; other methods use it to reject IDs the rank list doesn't
		// know.
		for (int i = 0; i < m_rankList.Count; i++)
		{
			if (m_rankList[i].AccountID == accountID)
			{
				return true;
			}
		}
		return false;
	}

	private int GetLivePlayerNum()
	{
		int num = 0;
		for (int i = 0; i < m_rankList.Count; i++)
		{
			// Counts nodes with a non-zero account that have no disconnect index.
			if ((m_rankList[i].AccountID != 0) && (m_rankList[i].DisConnectIndex == 0))
			{
				num++;
			}
		}
		return num;
	}

	//作用：给掉线玩家设置DisConnectIndex，以便排名
	private void OnSetDisconnect(uint accountID)
	{
		if (!isInRankList(accountID))
		{
			Debug.LogError("排名列表里找不到账号对应玩家");
			return;
		}
		for (int i = 0; i < m_rankList.Count; i++)
		{
			if (m_rankList[i].AccountID == accountID)
			{
				// Disconnect indices are only handed out here, so they reflect the order in which
				// disconnects arrived.
				m_rankList[i].DisConnectIndex = m_disConnectIndex;	//第一个掉线的DisConnectIndex是1，第二个是2，第三个是3
				m_disConnectIndex++;
				break;
			}
		}
		// Re-sorts at once so the new index affects the order before the next frame's refresh.
		MaoPaoSort(ref m_rankList);
	}

	//作用：淘汰后，在排名表里设置该账号被淘汰的状态
	private void OnRankPlayerElimination(uint accountID)
	{
		// Only flags the node; its position in the order is unchanged.
		for (int i = 0; i < m_rankList.Count; i++)
		{
			if (m_rankList[i].AccountID == accountID)
			{
				m_rankList[i].isElimination = true;
				break;
			}
		}
	}

	//作用：每帧调用，更新距离，按照距离和掉线的index排序	
	private void UpdataRankList()
	{
		//1、更新距离
		//先更新大家的
		Dictionary<uint, Player> tmpPlayerList = CharacterManager.Instance().GetPlayers();
		// Only players not flagged disconnected get new distances; disconnected players keep their
		// last z, while the DisConnectIndex rule puts them in order.
		foreach(uint key in tmpPlayerList.Keys)
		{
			Player onetmp = tmpPlayerList[key] as Player;
			if (null != onetmp && !onetmp.isDisConnect)
			{
				for (int i = 0; i < m_rankList.Count; i++)
				{
					if (m_rankList[i].AccountID == onetmp.GetAccountID())
					{
						m_rankList[i].fDistance = onetmp.transform.position.z;
					}
				}
			}
		}
		//再更新主角的
		for (int i = 0; i < m_rankList.Count; i++)
		{
			if (m_rankList[i].AccountID == m_master.GetAccountID())
			{
				m_rankList[i].fDistance = m_master.transform.position.z;
			}
		}

		//2、变更排名
		MaoPaoSort(ref m_rankList);
	}

	/// <summary>
	/// Bubble sort with Count-1 passes: lower DisConnectIndex first, and within equal indices
	/// higher fDistance first; strict comparisons leave ties in place. E.g.
	/// (idx0,z50),(idx1,z300),(idx0,z80) becomes (idx0,z80),(idx0,z50),(idx1,z300).
	/// </summary>
	private void MaoPaoSort(ref List<PlayerRankNode> data)
	{
		if (data.Count < 2)
		{
			return;
		}
		for (int j = 1; j < data.Count; j++) 
		{
			for (int i = 0; i < data.Count - 1; i++) 
			{
				//优先判断掉线
				if (data[i].DisConnectIndex > data[i + 1].DisConnectIndex){ //否定大小顺序调换
					PlayerRankNode temp = data[i];
					data[i] = data[i + 1];
					data[i + 1] = temp;
				} else if (data[i].DisConnectIndex == data[i + 1].DisConnectIndex) {
					//在没有掉线或者掉线排名一样的情况下
					if (data[i].fDistance < data[i + 1].fDistance){ //肯定大小顺序调换
						PlayerRankNode temp = data[i];
						data[i] = data[i + 1];
						data[i + 1] = temp;
					}
				}
			}
		}
	}
	
	//客户端游戏结束
	private void OnTimeOut()
	{
		// The local clock ran out; the race result itself arrives later through OnServerResult.
		Debug.Log("客户端比赛时间到，等待服务器发送比赛结束通知");
		if (m_GameState == GameState.GAMEOVER)
		{
			return;
		}
		//不要改变状态，否则玩家被淘汰时，会推出比赛
		//但是要改变状态为passfinal游戏结束，因为此时跳动处于螺旋状态
		m_GameState = GameState.PASSFINAL;
		Debug.Log("等待服务器发送游戏结束通知");
	}

	//作用：主角被淘汰
	private void OnElimination()
	{
		Debug.Log("Master被淘汰出比赛！！！！！");
		//主角播放淘汰表现，然后发给服务器
		if (!isInRankList(m_master.GetAccountID()))
		{
			Debug.LogError("主角被淘汰时，排名表里找不到他");
		}
		OnRankPlayerElimination(m_master.GetAccountID());
		// Leaving GAMING stops both the countdown and the super-speed and bead handlers.
		m_GameState = GameState.ELIMINATION;
		CharGameController gameController = m_master.gameObject.GetComponent<CharController>() as CharGameController;
		if (null == gameController)
		{
			Debug.LogError("玩家自身被淘汰是，身上没有挂controller");
			return;
		}
		//设置淘汰状态
		gameController.SetEliminationState();
		//进入观看状态
		//先让角色掉头面向起点，同时删除所有buff
		CharacterManager.Instance().SetWatchPlayer();
		
		//给服务器发送淘汰信息
		float currentDistance = m_master.transform.position.z;
		// Reports the master's account, room and z position, truncated to uint.
		SocketMessage.SendBegin("login", 20218);
		SocketMessage.SendUint(m_master.GetAccountID());
		SocketMessage.SendUint(m_master.GetMasterCurRoomID());
		SocketMessage.SendUint((uint)currentDistance);
		SocketMessage.SendEnd();
		
		//进入观看状态
		StartCoroutine(WillView());
	}

	public void OnEliminationExitGame()
	{
		uint curRoomId = m_master.GetMasterCurRoomID();
		// Sends the leave-room message only when there is a room ID; unlike OnMasterExitGame, it
		// leaves m_GameState as it is.
		if (curRoomId > 0)
		{
			//发送退出房间的消息
			SocketMessage.SendBegin("login", 20004);
			SocketMessage.SendUint(m_master.GetAccountID());
			SocketMessage.SendUint(m_master.GetMasterCurRoomID());
			SocketMessage.SendEnd();
		}
		else
		{
			Debug.LogError("淘汰玩家退出房间时，获取不到房间号");
		}
	}

	//作用：切换观看对象
	public void OnChangeViewObject(uint accountID)
	{
		Debug.Log("切换观看对象函数被调用accountID = " + accountID);
		// On lookup failure, the current view target and camera stay as they were.
		Player player = CharacterManager.Instance().GetCharacter(accountID) as Player;
		if (null == player)
		{
			Debug.LogError("切换观看对象时，根据id获取player失败！");
			return;
		}
		m_viewID = accountID;
		m_viewPlayer = player;
		ChangeCameraView(player);
		m_gameScene.OnViewOtherPlayer(accountID);
	}

	//作用：在观看别人比赛时，当要观看的玩家被淘汰或掉线，
	//需要切换观看对象
	private void OnViewObjectElimination(bool isDisConnect)
	{
		// If the watched player disconnects, the view jumps to the rank head at once; if they are
		// eliminated, the state drops back to ELIMINATION so WillView returns to VIEW on the rank
		// head after three seconds.
		if (_GameState != GameState.VIEW)
		{
			Debug.LogError("当前观看对象掉线或者淘汰时，游戏状态不是GameState.VIEW！");
			return;
		}
		if (isDisConnect)
		{
			Debug.Log("观看对象掉线，立即切换到观看第一名比赛");
            // OnSetDisconnect has already re-sorted with the new disconnect index, so the head
            // reflects it.
            OnChangeViewObject(m_rankList[0].AccountID);
		}
		else
		{
			Debug.Log("观看对象被淘汰，3秒后自动切换到观看第一名比赛");
			m_GameState = GameState.ELIMINATION;
			StartCoroutine(WillView());
		}
	}

	//作用：服务器通知某个玩家被淘汰
	public void OnServerPlayerElimination(uint accountID)
	{
		Debug.Log("服务器通知，某个玩家被淘汰 accountID = " + accountID);		//for test
		if (!isInRankList(accountID))
		{
			Debug.LogError("排名列表里找不到账号对应玩家");
			return;
		}
		// Flags the player in the ranking; when the watched player is the one eliminated, their
		// controller is not given the elimination state.
		OnRankPlayerElimination(accountID);
		//判断是不是正在观看的玩家
		if ((m_GameState == GameState.VIEW)
			&& (m_viewID == accountID))
		{
			OnViewObjectElimination(false);
		}
		else
		{
			Player player = CharacterManager.Instance().GetCharacter(accountID) as Player;
			if (null == player)
			{
				Debug.LogError("服务器通知玩家被淘汰时，根据accountID 找不到玩家" + accountID);
				return;
			}
			PlayerGameController gameController = player.gameObject.GetComponent<CharController>() as PlayerGameController;
			if (null == gameController)
			{
				Debug.LogError("服务器通知玩家被淘汰时，被淘汰角色身上没有挂controller");
				return;
			}
			//设置淘汰状态
			gameController.SetEliminationState();
		}
	}

	//作用：服务器通知某个玩家改变速度
	public void OnServerPlayerChangeSpeed(uint accountID, ushort speedLevel)
	{
		Player player = CharacterManager.Instance().GetCharacter(accountID) as Player;
		if (null == player)
		{
			Debug.LogError("服务器通知某个玩家速度改变时，根据accountID 找不到玩家" + accountID);
			return;
		}
		PlayerGameController gameController = player.gameObject.GetComponent<CharController>() as PlayerGameController;
		if (null == gameController)
		{
			Debug.LogError("服务器通知某个玩家速度改变时，角色身上没有挂controller");
			return;
		}
		// Clamps the server's level, e.g. 7 with a max of 5 becomes 5; the boost lasts the
		// configured duration.
		if (speedLevel > m_addSpeedLevelMax)
		{
			speedLevel = m_addSpeedLevelMax;
		}
        gameController.RaceCrossAddSpeed(speedLevel, (int)GameInfoCfgMgr.Instance().m_crossAddSpeedTime);
	}

	//作用：服务器通知比赛时间到
	public void OnServerTimeout()
	{
		if (null == m_master)
			return;
		// Reports the master's z truncated to uint, then moves to PASSFINAL, which stops the local
		// clock.
		float pos = m_master.transform.position.z;
		SocketMessage.SendBegin("login", 20217);
		SocketMessage.SendUint(m_master.GetAccountID());
		SocketMessage.SendUint(m_master.GetMasterCurRoomID());
		SocketMessage.SendUint((uint)pos);
		SocketMessage.SendEnd();
		if (m_GameState != GameState.PASSFINAL)
		{
			m_GameState = GameState.PASSFINAL;
		}
	}

	private IEnumerator WillView()
	{
		 yield return new WaitForSeconds(3); 
		 // Only switches if still ELIMINATION, so a results screen or exit during the three-second
		 // wait is not overridden.
		 if (m_GameState == GameState.ELIMINATION)
		 {
			 m_GameState = GameState.VIEW;
			 OnChangeViewObject(m_rankList[0].AccountID);
		 }
	}

	//作用：使用超级加速道具
	public void OnUserSuperAddSpeed()
	{
        //游戏中的部分检测与表现
        if (m_GameState != GameState.GAMING)
            return;
        // Allowed once per race while GAMING; once set, nothing in this class clears the flag, and
        // the flag is also passed to the elimination countdown display.
        if (m_isUsedSkill)
            return;
		//道具数量不够时，不能使用
		if (m_master.nMysticStoneUseNum < 3)
		{
			return;
		}
		// Set before sending, so later calls return early even if the server rejects the request.
		m_isUsedSkill = true;
		//发送充值协议
		SocketMessage.SendBegin("login", 20020);
		SocketMessage.SendUint(m_master.GetAccountID());
		SocketMessage.SendUint(m_master.GetMasterCurRoomID());
		SocketMessage.SendUint(111);
		SocketMessage.SendEnd();
      
		//先获得本地时间
		uint nlocalTime = TimeManager.Instance().LocalTime2ServerTime();
		//发送使用道具的协议
		SocketMessage.SendBegin("login", 20021);
		SocketMessage.SendUint(m_master.GetAccountID());
		SocketMessage.SendUint(m_master.GetMasterCurRoomID());
		SocketMessage.SendUint(GameInfoCfgMgr.Instance().m_superSpeedID);
		SocketMessage.SendUint(m_master.GetAccountID());
		SocketMessage.SendUint(nlocalTime);
		SocketMessage.SendEnd();
		Debug.Log("向服务器发送使用超级加速道具协议");
	}

	//作用：主角通过加速大珠子
	public void OnUserCrossAddSpeed()
	{
        //游戏中的部分检测与表现
        if (m_GameState != GameState.GAMING)
            return;
		if (null == m_MasterGameController)
		{
			return;
		}
		m_crossSumNum++;
		// If the controller's current bead boost is 0 (the previous boost has ended), the combo
		// restarts at 1; otherwise it grows and raises the best combo.
		if (m_MasterGameController.GetCurrentCrossAddSpeed() == 0)
		{
			m_crossRelayCurrent = 1;
		}
		else 
		{
			m_crossRelayCurrent++;
			if (m_crossRelayCurrent > m_crossRelayMax)
			{
				m_crossRelayMax = m_crossRelayCurrent;
			}

		}
		//配置表连击数施加的速度影响没有设置上限，这里重新设置
        ushort nSpeedLevelTmp = 0;
        //准备加速数值为300或者400时
        if (m_crossRelayCurrent > m_addSpeedLevelMax)
            nSpeedLevelTmp = m_addSpeedLevelMax;
        else
            nSpeedLevelTmp = m_crossRelayCurrent;

        // E.g. max level 5 and combo 7: level 5, and the display shows combo 7 with a bonus of 5 *
        // m_addSpeedOne = 500.
        m_MasterGameController.RaceCrossAddSpeed(nSpeedLevelTmp, (int)GameInfoCfgMgr.Instance().m_crossAddSpeedTime);
		//表现
		m_gameScene.OnShowAddSpeed(m_crossRelayCurrent, nSpeedLevelTmp * (int)m_addSpeedOne);
		//将连击数发送给服务器
		SocketMessage.SendBegin("login", 20207);
        SocketMessage.SendUint(m_master.GetAccountID());
        SocketMessage.SendUint(m_master.GetMasterCurRoomID());
		SocketMessage.SendShort((short)m_crossRelayCurrent);
		SocketMessage.SendEnd();
	}

	//作用：获取排名列表
	public List<PlayerRankNode> GetRankList()
	{
		// Returns the live list itself, so callers see later re-sorts and any change they make
		// affects the ranking.
		return m_rankList;
	}

	//获取游戏时间
	public float GetGameTime()
	{
		// Seconds left; it can go slightly below zero on the frame it runs out and then stays
		// there.
		return m_totalTime;
	}

   
    //作用：服务器通知【最终比赛结果】
    public void OnServerResult(uint nOne, uint nCard1, uint nTwo, uint nCard2, uint nThree, uint nCard3, uint nFour, uint nCard4, uint nGold, uint nExp, ushort BestCrossed, ushort crossed,
                                uint fristWinGold, uint fristWinExp)
    {
        Debug.Log("服务器通知比赛结果 crossed = " + crossed);		//for test
        // The GAMEOVER guard ignores repeated results and results after OnMasterExitGame.
        if (m_GameState == GameState.GAMEOVER)
            return;
        m_GameState = GameState.GAMEOVER;
        StartCoroutine(ShowResultUI(nOne, nCard1, nTwo, nCard2, nThree, nCard3, nFour, nCard4, nGold, nExp, BestCrossed, crossed, fristWinGold, fristWinExp));
    }

    private IEnumerator ShowResultUI(uint nOne, uint nCard1, uint nTwo, uint nCard2, uint nThree, uint nCard3, uint nFour, uint nCard4, uint nGold, uint nExp, ushort BestCrossed, ushort crossed,
                                uint fristWinGold, uint fristWinExp)
    {
        //三秒后再弹
        yield return new WaitForSeconds(3f);
		// After a three-second pause, closes the race UI and records finishers 1 to 4; the first
		// ID becomes the winner for SetCharacters.
		m_gameScene.OnCloseGameUI();
		
		m_PlayerIds.Add(nOne);
        m_PlayerIds.Add(nTwo);
        m_PlayerIds.Add(nThree);
        m_PlayerIds.Add(nFour);
        m_FirstId = nOne;

		GameObject Splash = Utility.CreateGameObjectFromPrefab("UI/SplashScreen");
		if (Splash == null)
		{
			Debug.LogError("Prefab 'UI/SplashScreen' is not exist!");
			// If the splash fails, the coroutine ends here and the results UI below is never
			// shown.
			yield break;
		}
		m_Splash = Splash.GetComponent<SplashScreen>();
		if (m_Splash == null)
		{
			Debug.LogError("Prefab 'UI/SplashScreen' don't have 'SplashScreen' script!");
			yield break;
		}
		// The splash's waiting event stages the characters and its finish event sets END.
		m_Splash.FadeWaitingEvent += OnFadeWaiting;
		m_Splash.FadeFinishEvent += OnFadeFinish;

		m_GameState = GameState.SHOW;

		//复位后弹出结算UI
		yield return new WaitForSeconds(3f);
		// Shown three seconds after the splash is created.
		m_gameScene.OnInitGameOverUI(nOne, nCard1, nTwo, nCard2, nThree, nCard3, nFour, nCard4, nGold, nExp, BestCrossed, crossed, fristWinGold, fristWinExp);
    }

	//退出房间的结算
	private IEnumerator ShowMasterResultUI(uint nCard, uint nGold, uint nExp, ushort nBestCross, ushort nCross, byte nRank)
	{
        //三秒后再弹
        yield return new WaitForSeconds(3f);

        // Result for the master alone after leaving early, shown after a three-second delay.
        m_gameScene.OnInitMasterGameOverUI(nCard, nGold, nExp, nBestCross, nCross, nRank);
	}

    private void OnFadeWaiting(System.Object sender, EventArgs e)
    {
        SetCharacters();
    }

    private void OnFadeFinish(System.Object sender, EventArgs e)
    {
        m_GameState = GameState.END;
    }

    //比赛结束，出现表演场景
    public override void SetCharacters()
    {
        // Places the stage, moves each recorded player onto the matching End slot with a win or
        // lose pose, plays the master's win or lose sound, then swaps to the stage's own camera.
        GameObject EndGOStage = Utility.CreateGameObjectFromPrefab("Scene/Prefabs/EndShowStage");
		if (EndGOStage == null)
		{
			 Debug.LogError("EndShowStage is null!");
			 return;
		}
		
		EndGOStage.transform.position = m_EndShowPos;
		GameObject End1 = EndGOStage.transform.FindChild("End1").gameObject;
		GameObject End2 = EndGOStage.transform.FindChild("End2").gameObject;
		GameObject End3 = EndGOStage.transform.FindChild("End3").gameObject;
		GameObject End4 = EndGOStage.transform.FindChild("End4").gameObject;
		GameObject[] EndGO = new GameObject[4];
		EndGO[0] = End1;
		EndGO[1] = End2;
		EndGO[2] = End3;
		EndGO[3] = End4;
		// One result fills four IDs, matching the four slots; IDs with no loaded player are
		// skipped.
		for (int i = 0; i < m_PlayerIds.Count; ++i)
		{
			//只重置位置
			Player player = CharacterManager.Instance().GetCharacter(m_PlayerIds[i]) as Player;
			if (player != null)
			{
				player.transform.position = EndGO[i].transform.position;
                player.transform.rotation = EndGO[i].transform.rotation;
				player.SwitchWeaponJoint(false);
				player.BendRunner(false);
				if (m_PlayerIds[i] == m_FirstId)
				{
					player.SetCharacterWin(true);
				}
				else
				{
					player.SetCharacterLose(true);
				}
			}
		}
        //开场景的时候播放第一个音效
        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
			//停止所有音效
			AudioMgr.Instance().StopAllEffectMusic();
			// Win sound only if the master finished first; any other place plays the lose sound.
			if (m_FirstId == master.GetAccountID())
			{
				AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GAME_WIN, (SEX)master.GetSex());
			}
			else
			{
				AudioMgr.Instance().PlayHeroSoundByAudioType(AudioType.AD_GAME_LOSE, (SEX)master.GetSex());
			}
        }
		GameObject EndShowCamera = EndGOStage.transform.FindChild("ShowCamera").gameObject;
		if (null == EndShowCamera)
		{
			Debug.LogError("no final show camera");
			return;
		}
		if (EndShowCamera)
		{
			EndShowCamera.SetActive(true);
		}

		// The stage camera replaces both the camera manager's camera and the main camera.
		if (BaseCameraManager.Instance().gameObject != null)
		{
			BaseCameraManager.Instance().gameObject.SetActive(false);
		}

        if(m_mainCamera != null)
        {
			m_mainCamera.gameObject.SetActive(false);
		}

    }

	//作用：服务器通知某个玩家掉线
	public void OnPlayerDisConnect(uint accountID)
	{
		Debug.Log("服务器通知，某个玩家掉线 accountID = " + accountID);
		if (!isInRankList(accountID))
		{
			Debug.LogError("根据掉线的accountID，在排名列表里找不到玩家！");
			return;
		}
		// Assigns the disconnect order and re-sorts before deciding whether the view must move.
		OnSetDisconnect(accountID);
		//判断是不是正在观看的玩家
		if ((m_GameState == GameState.VIEW)
			&& (m_viewID == accountID))
		{
			OnViewObjectElimination(true);
		}
		else
		{
			//处理某个其他玩家掉线，要设置不能动，并且删除地图
			Player player = CharacterManager.Instance().GetCharacter(accountID) as Player;
			if (null == player)
			{
				Debug.LogError("处理玩家掉线时，根据accountID 找不到玩家" + accountID);
				return;
			}
			// The flag makes UpdataRankList stop updating this player's distance; the controller
			// is then stopped and its map removed.
			player.isDisConnect = true;
	        PlayerGameController playerController = player.gameObject.GetComponent<CharController>() as PlayerGameController;
	        if (null == playerController)
			{
	            return;
			}
			playerController._MainState = MainState.Stop;
			playerController.RemoveMyMap();
		}
			
	}

	public void OnMasterExitGame()
	{
        // Setting GAMEOVER first stops the clock and makes a later OnServerResult a no-op.
        m_GameState = GameState.GAMEOVER;
		SocketMessage.SendBegin("login", 20004);
		SocketMessage.SendUint(m_master.GetAccountID());
		SocketMessage.SendUint(m_master.GetMasterCurRoomID());
		SocketMessage.SendEnd();
	}

    public void OnServerMasterExitGame(uint nCard, uint nGold, uint nExp, ushort nBestCross, ushort nCross, byte nRank)
    {
        // Unlike ShowResultUI, this path doesn't subscribe to the splash's fade events, so
        // SetCharacters is not triggered from here.
        GameObject Splash = Utility.CreateGameObjectFromPrefab("UI/SplashScreen");
        if (Splash == null)
        {
            Debug.LogError("Prefab 'UI/SplashScreen' is not exist!");
            return;
        }
        m_Splash = Splash.GetComponent<SplashScreen>();
        if (m_Splash == null)
        {
            Debug.LogError("Prefab 'UI/SplashScreen' don't have 'SplashScreen' script!");
            return;
        }
        m_gameScene.OnCloseGameUI();
        StartCoroutine(ShowMasterResultUI(nCard, nGold, nExp, nBestCross, nCross, nRank));
        m_GameState = GameState.SHOW;
    }

	private void TestChangeView()
	{
		Debug.Log("+++改变观看对象按钮V被点击+++");		//for test
		if (m_rankList.Count <= 1)
			return;

		// Picks the first node in rank order that isn't the current target, so with a leader and a
		// runner-up the key toggles between those two.
		for (int i = 0; i < m_rankList.Count; i++)
		{
			if (m_rankList[i].AccountID != m_viewID)
			{
				m_viewID = m_rankList[i].AccountID;
				OnChangeViewObject(m_viewID);
				break;
			}
		}
		
        CharacterManager.Instance().SetWatchPlayer();
	}
}
