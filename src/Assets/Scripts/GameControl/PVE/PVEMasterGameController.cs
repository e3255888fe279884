/*
 * Drives the player's own runner in PVE mode. It turns swipes and WASD keys into lateral (XInput)
 * and vertical (YInput) moves, handles enemy triggers and road collisions, and starts or stops
 * item buffers. Initialize reads the account and room IDs; when both are nonzero it hooks the
 * finger detectors, registers with the PVEGameCamera and loads the weapon config. Swipes pass
 * through a small state machine: FingerDown arms it, FingerMove measures travel from the start
 * point and classifies the first long-enough move, and FingerUp disarms it. Swipe and key input is
 * ignored unless m_MainState is Normal, so OnFirstPlayerGameWin setting Final ends control.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PVEMasterGameController : CharGameController 
{
	// gamecamera update
	private PVEGameCamera m_GameCamera = null;

	/// <summary>
	/// Raised with true when BUF_ZHEZHAO starts and with false when it stops.
	/// </summary>
	public event RoadDataEvent<bool> onZheZhao = null;
	
	private bool m_bSwipe = false;
	public bool m_bXiJin = false;
	
	/// <summary>
	/// Swipe thresholds in centimetres. A move longer than m_MaxDistance is classified while the
	/// finger is still moving; on release, m_MinDistance is enough.
	/// </summary>
	public float m_MinDistance = 0.1f;
	public float m_MaxDistance = 0.3f;
	/// <summary>
	/// About 1/sqrt(2): a component must reach roughly 70.7% of the move length, so the move lies
	/// within 45 degrees of that axis.
	/// </summary>
	private float m_tolerance = 0.7071068f;
	public float m_lessTolerance = 0.5f;
	
	private Vector2 m_StartPos = Vector2.zero;
	private float m_AverageMove = 0.0f;
	private int m_SwipCount = 0;
	
	private enum SwipCheckState
	{
		End = 0,
	 	Start,
		Checked,
	}
	
	/// <summary>
	/// End means not tracking, Start means armed by a press, and Checked means a swipe was already
	/// taken for this press, so at most one swipe fires per press.
	/// </summary>
	private SwipCheckState m_bSwipeState = SwipCheckState.End;	
	
	private FingerGestures.SwipeDirection m_ToleranceDirection = FingerGestures.SwipeDirection.None;
	
	public delegate void MasterDead();
	/// <summary>
	/// Raised from CrashThings each time the runner crashes into a road block.
	/// </summary>
	public event MasterDead onMasterDead;
	
	private uint nMasterID = 0;
	private uint nRoomID = 0;
	/// <summary>
	/// True while BUF_ROLLBACK is active; it negates every swipe and key direction.
	/// </summary>
	private bool m_Oppersite = false;
	
	/// <summary>
	/// Weapon settings keyed by the buffer's nAffectID, used to find the fire effect to show.
	/// </summary>
	private Dictionary<int, WeaponCfg> m_weaponCfgConfig;
	/// <summary>
	/// Fire effect currently playing for BUF_PVEWEAPON, kept so OnBufferStop can end it; 0 means
	/// none.
	/// </summary>
	private int m_currentAttckEffectId;
	
	static Dictionary<string,int> jn = null;
	
	override protected void Initialize()
	{
		base.Initialize();
		m_Character.gameObject.transform.tag = "Master";
		
		nMasterID = CharacterManager.Instance().GetMaster().GetAccountID();
		nRoomID = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
		
		// Returning here on a zero ID leaves the finger hooks, the camera link and the weapon
		// config unset, so swipes never reach this controller.
		if(nMasterID == 0)
		{
			Debug.LogError("nMasterID = [" + nMasterID + "]");
			return;
		}
		
		if(nRoomID == 0)
		{
			Debug.LogError("RoomID = [" + nRoomID + "]");
			return;
		}
		
		GameObject FingerTouchObject = GameObject.FindWithTag("FingerMotion");		
		if( FingerTouchObject )
		{
			FingerMotionDetector MotionDetector = FingerTouchObject.GetComponent<FingerMotionDetector>();
			if( MotionDetector )
			{
				MotionDetector.OnFingerMove += OnFingerMove;
			}
			FingerDownDetector DownDetector = FingerTouchObject.GetComponent<FingerDownDetector>();
			if( DownDetector )
			{
				DownDetector.OnFingerDown += OnFingerDown;
			}
			FingerUpDetector UpDetector = FingerTouchObject.GetComponent<FingerUpDetector>();
			if( UpDetector )
			{
				UpDetector.OnFingerUp += OnFingerUp;
			}
			
			TapRecognizer TapObj = FingerTouchObject.GetComponent<TapRecognizer>();
			if( TapObj )
			{
				TapObj.OnGesture += HandleTapOnGesture;
			}
		}
		
		m_GameCamera = BaseCameraManager.Instance() as PVEGameCamera;
		if(m_GameCamera != null)
		{
			m_GameCamera.SetMasterGameController(this);
		}
		else
		{
			Debug.LogError("PVEMasterGameContorller can't find GameCamera");
		}

		// Ensures a SceneIdleObjects object exists, creating an empty one when the scene lacks it.
		GameObject sceneObj = GameObject.Find("SceneIdleObjects");
		if(sceneObj == null)
		{
			sceneObj = new GameObject("SceneIdleObjects");
		}
		
		m_weaponCfgConfig = StageMgr.Instance().GetWeaponCfgDic();
	}
	
	override protected void Controll()
	{
		base.Controll();
		
		// During PVETIMEOUT the runner keeps advancing through Range while in Normal state.
		if(m_GameState == GameState.PVETIMEOUT)
		{
			if(m_MainState == MainState.Normal)
			{
				Range();
			}
		}
	}
	
	override protected void OnTriggerEnter(Collider other)
	{
		switch(other.tag)
		{
			case "RoadEnemy":
			case "RoadEnemyUp":
			case "RoadEnemyDown":
			{
				OnTriggerEnemy(other);
				break;
			}
			default:
			{
				break;
			}
		}
	}
	
	
	private void OnTriggerEnemy(Collider other)
	{		
		// The attack animation follows the vertical state: running or sliding uses DoAttack,
		// ducking uses DoDownAttack, and jumping only plays effect 22. In every case the enemy is
		// then hidden and the kill effect and sound play.
		if(m_CharYState == CharYState.Run || m_CharYState == CharYState.SlideDown)
		{
			StartCoroutine(DoAttack());
		}
		else if(m_CharYState == CharYState.Down)
		{
			StartCoroutine(DoDownAttack());
		}
		else if(m_CharYState == CharYState.Jump)
		{
			if(null != m_Effect)
			{
				m_Effect.StartEffect(22);
			}
		}
		
		other.gameObject.SetActive(false);
		
		// monster effect
		{
			MonsterEffect.Instance().NewEffect(2, other.gameObject.transform);		
		}
		
		AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_KILL);
	}
	
	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if(hit.collider.tag == "RoadBlock")
		{
			// The parent's tag picks the trap type; blocks without a recognised parent count as
			// Ground.
			CrashType ctype = CrashType.Ground;
			if(hit.collider.transform.parent != null)
			{
				if(hit.collider.transform.parent.tag == "RoadTrapBridge")
				{
					ctype = CrashType.TrapBridge;
				}
				else if(hit.collider.transform.parent.tag == "RoadTrapNail")
				{
					ctype = CrashType.TrapNail;
				}
				else if(hit.collider.transform.parent.tag == "RoadTrapCollapse")
				{
					ctype = CrashType.TrapCollapse;
				}
			}
			
			// Only crashes in Normal state, so a hit during another main state has no effect.
			if(m_MainState == MainState.Normal)
			{
				CrashThings(ctype);
			}
			
		}
		else if(hit.collider.tag == "RoadWall")
		{
			QueueItem item;
			// Hitting a side wall reverses the current lateral speed, pushing the runner back the
			// way it came.
			item.speed = -1 * m_CharXSpeed;
			item.postion = transform.position;
			XInput(item);
			
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_IMPACT_DIE);
		}
	}
	
	override protected void CrashThings(CrashType crashtype)
	{
		base.CrashThings(crashtype);
		
		// With a lateral speed of 1 the queued bounce is -1; with no lateral speed there is no
		// bounce.
		if(m_CharXSpeed != 0)
		{
			// 反弹
			QueueItem item;
			item.speed = -1 * m_CharXSpeed;
			item.postion = transform.position;
			XInput(item);
		}
		
		AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_IMPACT_DIE);
		
		if(m_Effect != null)
		{
			switch(crashtype)
			{
				case CrashType.Ground:
				{
					break;
				}
				case CrashType.TrapNail:
				{
					break;
				}
				case CrashType.TrapCollapse:
				{
					break;		
				}
				case CrashType.TrapBridge:
				{
					break;
				}
			}
			
			m_Effect.StartEffect(5);			
			
		}
		
		// Visual drop and camera shake run alongside the death notice, which is raised last.
		StartCoroutine(OnSingleFinal());
		
		if(m_GameCamera)
		{
			m_GameCamera.SingleCrashShake();
		}
		
		if(onMasterDead != null)
		{
			onMasterDead();
		}
	}
	
	private IEnumerator OnSingleFinal()
	{
		// Pushes the runner down at -5 and pulses the crash flag for exactly one frame, then
		// restores vertical motion to 0 after 1.5 seconds.
		m_vecDirection.y = -5.0f;
		m_Character.SetCharacterSingleCrash(true);
		yield return null;
		m_Character.SetCharacterSingleCrash(false);
		
		yield return new WaitForSeconds(1.5f);
		{
			m_vecDirection.y = 0.0f;
		}
	}
	
	override protected int GetAddRatio()
	{
		// Grows linearly with progress: on road index 3 with nSingleRoadSpeedUp 2 the ratio is 6.
		int add = nCurrentRoadIndex * nSingleRoadSpeedUp;
		return add;
	}
	
	// finger
	private void OnFingerDown( FingerDownEvent e )
	{
		m_bSwipeState = SwipCheckState.Start;
	}
	
	private void OnFingerUp( FingerUpEvent e )
	{
		// A press that already produced a swipe stays Checked until the next FingerDown sets
		// Start.
		if(m_bSwipeState != SwipCheckState.Checked )
		{
			m_bSwipeState = SwipCheckState.End;
		}
	}
	
	private void OnFingerMove( FingerMotionEvent e )
	{
		FingerMotionPhase phase = e.Phase;
		if(phase == FingerMotionPhase.Started)
		{
			// The start point is only recorded for a press that armed the state machine.
			if(m_bSwipeState == SwipCheckState.Start)
			{
				m_StartPos = e.Position;
				++m_SwipCount;
			}
		}
		else if(phase == FingerMotionPhase.Updated)
		{
			if(m_bSwipeState == SwipCheckState.Start)
			{
				Vector2 cur = e.Position - m_StartPos;
				float distance = FingerGestures.Convert(cur.magnitude, DistanceUnit.Pixels, DistanceUnit.Centimeters);
				
				// Classifies mid-drag once travel exceeds m_MaxDistance; if no direction fits, the
				// state stays Start and later updates keep trying.
				if( distance > m_MaxDistance)
				{
					if(CheckMoveDirection(cur))
					{
						m_bSwipeState = SwipCheckState.Checked;
					}
				}
			}
		}
		else if(phase == FingerMotionPhase.Ended)
		{
			// 基本不可能
			if(m_bSwipeState != SwipCheckState.Checked)
			{
				Vector2 cur = e.Position - m_StartPos;
				float distance = FingerGestures.Convert(cur.magnitude, DistanceUnit.Pixels, DistanceUnit.Centimeters);				
				if( distance > m_MinDistance)
				{
					CheckMoveDirection(cur);
				}
			}
		}
	}
	
	private bool CheckMoveDirection(Vector2 move)
	{
		FingerGestures.SwipeDirection direction = CheckSwipDirection(move);
		if(direction != FingerGestures.SwipeDirection.None)
		{
			// Only a recognised direction is acted on and reported as handled.
			OnFingerSwipe(direction);
			return true;
		}
		return false;
	}
	
	// gesture events
	void HandleTapOnGesture(TapGesture gesture)
	{	
	}
	
	public void SetTolerant(FingerGestures.SwipeDirection changeDirection)
	{
		m_ToleranceDirection = changeDirection;
	}
		
	private FingerGestures.SwipeDirection CheckSwipDirection(Vector2 move)
	{
		float magnitude = move.magnitude;
		float Scalemagnitude = magnitude * m_tolerance;
		FingerGestures.SwipeDirection direction = FingerGestures.SwipeDirection.None;
		
		// Vertical is tested first, so a move exactly on a diagonal reads as Up or Down. For a
		// move of (30, 40) the length is 50 and the bar is about 35.36: y passes, giving Up; for
		// (40, 30) y fails and x passes, giving Right. A zero vector would pass the first test and
		// read as Up, but both callers pass only moves longer than a distance threshold.
		if(move.y >= Scalemagnitude)
		{
			direction = FingerGestures.SwipeDirection.Up;
		}
		else if(move.y <= -Scalemagnitude)
		{
			direction = FingerGestures.SwipeDirection.Down;
		}
		else if(move.x >= Scalemagnitude)
		{
			direction = FingerGestures.SwipeDirection.Right;	
		}
		else if(move.x <= -Scalemagnitude)
		{
			direction = FingerGestures.SwipeDirection.Left;
		}
		
		return direction;
	}
	
	private void OnFingerSwipe(FingerGestures.SwipeDirection direction)
	{	
		if(m_MainState != MainState.Normal)
			return;
		
		QueueItem item;
		item.postion = transform.position;
		
		int forward = 1;
		// Under rollback every direction is negated, so a right swipe moves left and an up swipe
		// rolls. The sound still follows the swipe, not the resulting move.
		if(m_Oppersite)
		{
			forward = -1;
		}
		
		switch(direction)
		{
			case FingerGestures.SwipeDirection.Right:
			{
				item.speed = forward * 1;
				XInput(item);
				AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_RIGHT);
				break;
			}
			case FingerGestures.SwipeDirection.Left:
			{
				item.speed = forward * -1;
				XInput(item);
				AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LEFT);
				break;
			}
			case FingerGestures.SwipeDirection.Up:
			{
				item.speed = forward * 1;
				YInput(item);
				AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_JUMP);
				break;
			}
			case FingerGestures.SwipeDirection.Down:
			{
				item.speed = forward * -1;
				YInput(item);
				AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_ROLL);
				break;
			}
			default:
			{
				
				break;
			}
		}
	}
	
	override protected void HandleInput()
	{
		base.HandleInput();
		
		KeyboardInput();
	}
	
	private void KeyboardInput()
	{
		if(m_MainState != MainState.Normal)
			return;
		
		QueueItem item;
		item.postion = transform.position;
		int forward = 1;
		if(m_Oppersite)
		{
			forward = -1;
		}
		#region FPIUXC		
		// WASD mirrors the four swipe directions with the same rollback inversion and sounds;
		// several keys pressed in one frame each queue a move.
		if(Input.GetKeyDown(KeyCode.A))
		{
			item.speed = forward * -1;
			XInput(item);
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_LEFT);
		}
		
		if(Input.GetKeyDown(KeyCode.D))
		{
			item.speed = forward * 1;
			XInput(item);
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_RIGHT);
		}
		
		if(Input.GetKeyDown(KeyCode.W))
		{
			item.speed = forward * 1;
			YInput(item);
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_JUMP);
		}
		
		if(Input.GetKeyDown(KeyCode.S))
		{
			item.speed = forward * -1;
			YInput(item);
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_ROLL);
		}
		
		#endregion
		#region question
		// add for test 
		if(Input.GetKeyDown(KeyCode.I))
		{
			// Goes through AddOneRandomItem, so these keys act only while GAMING.
			AddOneRandomItem(87u);
		}
		if(Input.GetKeyDown(KeyCode.O))
		{
			AddOneRandomItem(86u);
		}
		
		if(Input.GetKeyDown(KeyCode.P))
		{
			AddOneRandomItem(85u);
		}
		#endregion
	}
	
	override protected void DoXItem(QueueItem item)
	{
		base.DoXItem(item);
	}
	
	override protected void DoYItem(QueueItem item)
	{
		base.DoYItem(item);
	}
	
	override protected void YInput(QueueItem item)
	{
		// Vertical input is accepted only when the main state differs from the enum's default
		// value.
		if(m_MainState != default(MainState))
		{
			// A request whose speed equals the numeric value of the current vertical state is
			// queued to run later, except that it is dropped while jumping with vertical speed
			// still at or above 0. Any other request clears the queue and is applied at once.
			if( item.speed == (int)m_CharYState )
			{
				if((m_CharYState == CharYState.Jump ) && ( m_vecDirection.y >= 0 ))
				{
				}
				else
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
	
	// passroad 
	override protected void OnPassRoadEnd()
	{
		base.OnPassRoadEnd();
		// Once the runner reaches half the loaded roads (integer division, so index 5 of 10), more
		// road data is requested on each road end from then on.
		if( nCurrentRoadIndex >= RoadManager.Instance().GetRoadCount()/2)
		{
			SendRequestRoad();
		}
		RoadManager.Instance().SetCharacterRoadPVE(nCurrentRoadIndex);
	}
	
	private void SendRequestRoad()
	{
		if(nMasterID == 0)
			return;
		if(nRoomID == 0)
			return;
		
		// Road request: account ID, then room ID.
		SocketMessage.SendBegin("login", 20089u);
		SocketMessage.SendUint(nMasterID);
		SocketMessage.SendUint(nRoomID);
		SocketMessage.SendEnd();
	}
	
	override public void GameOverDoClear()
	{
		base.GameOverDoClear();
		
		// Stops the runner and the time sync after the base class clears its state.
		SetStopState();
		TimeManager.Instance().StopSync();
	}
	
	public void AddOneRandomItem(uint nItemID)
	{
		if(m_GameState != GameState.GAMING)
		{
			return;
		}
		
		// The current item ID is recorded before lookup, so it is set even when the template is
		// missing.
		m_CurItemID = nItemID;
		ItemTemplate itemData = ItemTemplateMgr.Instance().GetItemData(nItemID);
		if(null == itemData)
		{
			Debug.LogError("buffer null ID[" + nItemID + "]");
			return;
		}
		
		// Attack effect types 1, 2 and 3 play their own pickup sounds; any other value plays the
		// generic item sound.
		switch(itemData.GetAttackEffectType())
		{
		case 1:
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_FIRE_UP);
			break;
		case 2:
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_LEI_UP);
			break;
		case 3:
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_STAGE_WIND_UP);
			break;
		default:
			AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_ITEM);
			break;
		}
		
		EItemType ntype = itemData.GetItemType();
		
		Master master = m_Character as Master;
		// A buffer is added only in game mode 8 for IT_ITEM_PVEGUN items; every other item plays
		// its sound and does nothing more here.
		if(master != null && master.nGameMode == 8)
		{
			switch(ntype)
			{
				case EItemType.IT_ITEM_PVEGUN:
				{
					PVEWeaponBuf buf = new PVEWeaponBuf();
					buf.nBuffImgID = itemData.GetImageID();
					buf.SetTime(itemData.GetTimeSeconds());
					buf.nAffectID = itemData.GetAttackEffectType();
					AddBuffer(buf.GetBufferType(),buf);
				}
				break;
				default:
					break;
			}
		}
	}
	
	override protected void OnBufferStart(BufferType bufType, Buffer buf)
	{
		base.OnBufferStart(bufType,buf);
		switch(bufType)
		{
			case BufferType.BUF_COMBO_SPEEDUP:
			{
				if(m_Effect != null)
				{
					m_Effect.StartEffect(11);
				}
				break;
			}
			case BufferType.BUF_MAGNET:
			{
				m_bXiJin = true;
				if(m_Effect != null)
				{
					m_Effect.StartEffect(38);	
				}
				break;
			}
			case BufferType.BUF_ROLLBACK:
			{
				m_Oppersite = true;
				break;
			}
			case BufferType.BUF_ZHEZHAO:
			{
				if(null != onZheZhao)
				{
					onZheZhao(true);
				}
				break;
			}
			case BufferType.BUF_PVEWEAPON:
			{
				// Starts the weapon, and starts its fire effect only when the config holds an
				// entry for nAffectID; otherwise m_currentAttckEffectId keeps its old value.
				PVEWeaponManager.Instance().fire(buf.nAffectID,true);
				if((null != m_Effect) && (null != m_weaponCfgConfig) && (m_weaponCfgConfig.ContainsKey(buf.nAffectID)))
				{
					m_currentAttckEffectId = m_weaponCfgConfig[buf.nAffectID].cfg_FireEffect;
					m_Effect.StartEffect((uint)m_currentAttckEffectId);
				}
			}
			break;
		}
		
		// Only these buffer types are reported to the scene, with their duration and image ID;
		// OnBufferStop reports the same set with zeros.
		if(bufType == BufferType.BUF_ROLLBACK || bufType == BufferType.BUF_QUMO ||
			bufType == BufferType.BUF_CHARM || bufType == BufferType.BUF_TIMESTOP ||
			bufType == BufferType.BUF_ZHEZHAO || bufType == BufferType.BUF_MOTO ||
			bufType == BufferType.BUF_MAGNET || bufType == BufferType.BUF_PVEWEAPON)
		{
			RaiseITemEffect(bufType, buf.GetTime(), buf.nBuffImgID);
		}		
	}
	
	override protected void OnBufferStop(BufferType bufType)
	{
		base.OnBufferStop(bufType);
		switch(bufType)
		{
			case BufferType.BUF_COMBO_SPEEDUP:
			{
				if(m_Effect != null)
				{
					m_Effect.EndEffect(11);	
				}
				break;
			}				
			case BufferType.BUF_QUMO:
			{
				if(m_GameCamera)
				{
					m_GameCamera.CrashBackShake();
				}
				break;
			}
			case BufferType.BUF_MAGNET:
			{	
				m_bXiJin = false;
				if(m_Effect != null)
				{
					m_Effect.EndEffect(38);	
				}
				break;
			}
			case BufferType.BUF_ZHEZHAO:
			{
				if(null != onZheZhao)
				{
					onZheZhao(false);
				}
				break;
			}
			
			case BufferType.BUF_ROLLBACK:
			{
				m_Oppersite = false;
				break;
			}
		
			case BufferType.BUF_PVEWEAPON:
			{
				// Stops the weapon and ends the stored fire effect once, then resets the ID to 0
				// so a second stop does nothing.
				PVEWeaponManager.Instance().fire(0,false);
				if(null != m_Effect)
				{
					if(m_currentAttckEffectId > 0)
					{
						m_Effect.EndEffect((uint)m_currentAttckEffectId);
						m_currentAttckEffectId = 0;
					}
				}
			}
			break;
		}
		
		// scene inform
		if(bufType == BufferType.BUF_ROLLBACK || bufType == BufferType.BUF_QUMO ||
			bufType == BufferType.BUF_CHARM || bufType == BufferType.BUF_TIMESTOP ||
			bufType == BufferType.BUF_ZHEZHAO || bufType == BufferType.BUF_MOTO ||
			bufType == BufferType.BUF_MAGNET || bufType == BufferType.BUF_PVEWEAPON)
		{
			RaiseITemEffect(bufType, 0, 0);
		}
	}
	
	override public void OnFirstPlayerGameWin()
	{
		m_isWin = true;
		// set final state
		m_MainState = MainState.Final;
		// move camera
		if(m_GameCamera != null)
		{
			m_GameCamera.MoveSkyToBossCloseMainCamera();
		}
	}	
}
