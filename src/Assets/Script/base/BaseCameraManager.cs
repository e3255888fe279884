/*
 * Moves a camera rig after the player's CharGameController, switches sky objects and fog by scene
 * style, and plays shakes and path moves through iTween. The rig transform follows the character
 * at the offset m_relPos, with the character's x divided by XScale. The child "Main Camera" is
 * rotated and shaken separately from the rig. Update picks start, normal or fly following from the
 * game state, received from BaseStateManager, and the controller's main state. Trigger calls swap
 * the offset and start a half-second rotation blend, and vertical moves of the rig are mirrored on
 * the active sky.
 */
using UnityEngine;

public class BaseCameraManager : MonoBehaviour {
	protected GameObject m_CameraObj;
	
	protected Vector3 m_pos                = Vector3.zero;
	protected Vector3 m_relPos             = Vector3.zero;
	/// <summary>
	/// Rig offsets from the character for each camera mode; onCameraMoveTrigger copies one into
	/// m_relPos, and SpringFlyFollowState uses the spring offset directly.
	/// </summary>
	private static Vector3 m_relOriginCameraPos   = new Vector3( 0f, 2.7f, -2.88f );
	private static Vector3 m_relHoleCameraPos     = new Vector3( 0f, 2.4f, -2.88f );
	private static Vector3 m_relBridgeCameraPos   = new Vector3( 0f, 2.2f, -2.88f );
	private static Vector3 m_relSpringCameraPos   = new Vector3( 0f, 1.0f, -2.88f );
	
	/// <summary>
	/// Target rotations that onCameraMoveTrigger pairs with the bridge, hole and origin offsets.
	/// </summary>
	private Quaternion m_originRotation    = Quaternion.Euler( 26.8018f , 0, 0 );
	private Quaternion m_HoleRotation      = Quaternion.Euler( 21.0f , 0, 0 );
	private Quaternion m_BridgeRotation    = Quaternion.Euler( 0.8018f , 0, 0 );
	
	/// <summary>
	/// Rig position captured in Awake and restored whenever the game state becomes STARTGO.
	/// </summary>
	private Vector3 m_originStart;

	private BaseStateManager m_GameStateManager;
	protected GameState m_GameState;
	
	protected CharGameController m_rc;
	protected MainState m_state;
	
	/// <summary>
	/// The character's x is divided by this before following; for example x = 3.8 gives a rig x of
	/// 2.0.
	/// </summary>
	protected float XScale = 1.9f;
	protected float rotationSmooth = 10.0f;
	protected CameraMoveType m_TriggerMoveType;
	/// <summary>
	/// The follow factors are multiplied by smoothDeltaTime and used as per-frame Lerp fractions;
	/// at 60 fps, 7 gives about 0.117.
	/// </summary>
	private float followSmoothY = 7f;
	/// <summary>
	/// Starts at 0 and only grows, inside startFollowState, so z catch-up begins slowly and then
	/// tightens.
	/// </summary>
	private float followSmoothZ = 0f;
	private float followSmoothAddZ = 3f;
	private float followSmoothX = 7f;
	
	private Quaternion m_QStart    = Quaternion.Euler( 26.8018f, 0, 0 );
	private Quaternion m_QTarget   = Quaternion.Euler( 26.8018f, 0, 0 );
	/// <summary>
	/// Rotation blend progress from 0 to 1 between m_QStart and m_QTarget.
	/// </summary>
	private float m_QLerpT;
	private float rotateMoveTime = 0.5f;
	protected Vector3 m_LerpStart;
	protected Vector3 m_LerpTarget;
	protected float m_LerpT;
	private float restRangeTime = 0.5f;
	private float TweenMoveTime = 2.0f;
	/// <summary>
	/// Offsets that stopTween adds to the character's face point to build a three-point path.
	/// </summary>
	protected Vector3[] m_stopArray = new Vector3[]{ new Vector3(-3,1,0), new Vector3(0,1,3), new Vector3(2,1,2)};
	private Transform m_faceTarget;
	/// <summary>
	/// Incremented for each named shake, so every shake gets a distinct iTween name.
	/// </summary>
	private int m_nameIndex = 0;
	
	private Transform m_CurrentSky;
	private Transform m_Sky_01;
	private Transform m_Sky_02;
	private Transform m_Sky_03;
	private Transform m_Sky_04;
	/// <summary>
	/// Local positions that SetSky restores before showing a sky, which undoes the drift added by
	/// ReverseMoveSkyBox.
	/// </summary>
	private Vector3 m_Sky_01_Init_Pos = new Vector3(0f, -10f, 18f);
	private Vector3 m_Sky_02_Init_Pos = new Vector3(0f, -10f, 18f);
	private Vector3 m_Sky_03_Init_Pos = new Vector3(0f, -13.66159f, 8.674551f);
	private Vector3 m_Sky_04_Init_Pos = new Vector3(0f, -20.87252f, 20.14586f);
	
	private static BaseCameraManager s_Instance = null;
	
	/// <summary>
	/// Finds the instance with FindObjectOfType on the first call and caches it; it returns null
	/// while none exists, and the search runs again on the next call.
	/// </summary>
	public static BaseCameraManager Instance()
    {
        if (null == s_Instance)
        {
            s_Instance = FindObjectOfType(typeof(BaseCameraManager)) as BaseCameraManager;
        }
        return s_Instance;
	}
	
	protected virtual void Awake()
	{
		// sky_01 and sky_02 are required: if either is missing, the setup below is skipped. sky_03
		// and sky_04 are optional.
		m_CameraObj = transform.FindChild("Main Camera").gameObject;
		if ( m_CameraObj == null )
		{
			Debug.LogError("camera object null");
			return;
		}
		
		m_Sky_01 = transform.FindChild("sky_01");
		m_Sky_02 = transform.FindChild("sky_02");
		if ( m_Sky_01 == null || m_Sky_02 == null )
		{
			Debug.LogError("m_Sky_01 || m_Sky_02 null");
			return;
		}
		m_CurrentSky = m_Sky_01;
		
		m_Sky_03 = transform.FindChild("sky_03");
		
		m_Sky_04 = transform.FindChild("sky_04");
	
		// OnEnable repeats this lookup if it is still null at that point.
		m_GameStateManager = BaseStateManager.Instance();
		m_originStart = transform.position;
		m_relPos = m_relOriginCameraPos;
		m_TriggerMoveType = CameraMoveType.None;
	}

	/// <summary>
	/// Unhooks the previous controller before hooking the new one, so one controller never holds
	/// two handlers from here. A null argument is ignored.
	/// </summary>
	public void SetMasterGameController( CharGameController rc )
	{
		if ( rc != null )
		{
			if (m_rc) {
				m_rc.onMainStateChange -= onMasterMainStateChange;
			}
			m_rc = rc;
			m_state = rc.m_MainState;
			// Starts following the new controller in the same frame.
			followState();
			
			rc.onMainStateChange += onMasterMainStateChange;
		}
		
	}
	
	/// <summary>
	/// Unity calls this after Awake; events are hooked here and unhooked in OnDisable, so a
	/// disabled rig does not react to state changes.
	/// </summary>
	void OnEnable()
	{
		if (m_GameStateManager != null) {
			m_GameStateManager.onGameStateChange += onGameStateChange;
		} else {
			m_GameStateManager = BaseStateManager.Instance();
			if ( m_GameStateManager != null ) {
				m_GameStateManager.onGameStateChange += onGameStateChange;
			}
		}
		
		if (m_rc != null)
		{
			m_rc.onMainStateChange += onMasterMainStateChange;
		}
	}
	
	void OnDisable() {
		if (m_GameStateManager != null) {
			m_GameStateManager.onGameStateChange -= onGameStateChange;
		}
		if (m_rc != null) {
			m_rc.onMainStateChange -= onMasterMainStateChange;
		}
	}
	
    protected virtual void onGameStateChange(GameState gameState)
    {
		m_GameState = gameState;
		// On STARTGO the camera is shown and the rig goes back to its starting position.
		if ( gameState == GameState.STARTGO )
        {
			if ( m_CameraObj != null )
			{
				m_CameraObj.SetActive(true);
			}
			transform.position = m_originStart;
        }
    }
	
	protected virtual void onMasterMainStateChange( MainState state ) {
		if( m_state == state ) {
			return;
		}
		
		m_state = state;
	}
	
	protected virtual void Update () {
		if (m_rc == null) {
			return;
		}
		
		// Game states other than STARTGO, GAMING and PRISEROAD leave the rig where it is, as do
		// main states other than Normal, SpringFly and RocketFly.
		if ( m_GameState == GameState.STARTGO ) {
			startFollowState();
		}else if( m_GameState == GameState.GAMING ) {
			switch(m_state) {
				case MainState.Normal:
					followState();
					break;
				case MainState.SpringFly:
				case MainState.RocketFly:
					SpringFlyFollowState();
					break;
				default:
					break;
			}
		} else if( m_GameState == GameState.PRISEROAD ) {
			switch(m_state) {
				case MainState.Normal:
					followState();
					break;
				case MainState.SpringFly:
				case MainState.RocketFly:
					SpringFlyFollowState();
					break;
			}
		}
	}
	
	protected void followState() {
		if (m_rc == null) {
			return;
		}
		
		m_pos = m_rc.gameObject.transform.position;
		m_pos.x /= XScale;// 横向移动靠近中心点
		m_pos.x = Mathf.Lerp(transform.position.x, m_pos.x, followSmoothX * Time.smoothDeltaTime);
		m_pos += m_relPos;
		
		// Holds height while the character is rising (vertical velocity above -jumpSpeed), early
		// in a fall (between -2 and -1 jumpSpeed), or in crash range. With jumpSpeed 10, falling
		// at -15 holds and falling at -25 follows. The sky is moved only on the follow branch.
		if ((m_rc.m_CharYState == CharGameController.CharYState.Jump && m_rc.m_vecDirection.y > -1f * m_rc.jumpSpeed)
			|| (m_rc.m_CharYState == CharGameController.CharYState.Down && m_rc.m_vecDirection.y > -2f * m_rc.jumpSpeed
				&& m_rc.m_vecDirection.y < -1f * m_rc.jumpSpeed)
			|| m_rc.m_IsCrashRange) {
			m_pos.y = transform.position.y ;
		}
		else {			
			m_pos.y = Mathf.Lerp(transform.position.y, m_pos.y, followSmoothY * Time.smoothDeltaTime);
			if (m_TriggerMoveType == CameraMoveType.EnterHole) {
				// Inside a hole, height stays between 1.85 and 2.55.
				m_pos.y = Mathf.Clamp (m_pos.y, 1.85f, 2.55f);
			}	
			ReverseMoveSkyBox(m_pos);
		}
		transform.position = m_pos;
		// Moves the rotation blend forward every normal-follow frame.
		SmoothLookAtRun();
	}
	
	/// <summary>
	/// Places the rig at the offset right away, with no smoothing.
	/// </summary>
	public void AttatchToMaster() {
		if (m_rc == null) {
			return;
		}
		
		m_pos = m_rc.gameObject.transform.position;
		m_pos.x /= XScale;// 横向移动靠近中心点
		m_pos += m_relPos;
		transform.position = m_pos;
	}
	
	private void SpringFlyFollowState() {
		if (m_rc == null) {
			return;
		}
		
		m_pos = m_rc.gameObject.transform.position;
		m_pos.x /= XScale;// 横向移动靠近中心点
		m_pos.x = Mathf.Lerp(transform.position.x, m_pos.x, followSmoothX * Time.smoothDeltaTime);
		// The spring offset is always used here, whatever m_relPos holds. Height follows at factor
		// 15, and no rotation is blended.
		m_pos += m_relSpringCameraPos;
		m_pos.y = Mathf.Lerp(transform.position.y, m_pos.y, 15 * Time.smoothDeltaTime);
		ReverseMoveSkyBox(m_pos);
		transform.position = m_pos;
	}
	
	void ReverseMoveSkyBox(Vector3 cameraTargetPos) {
		
		// The delta is taken before the caller assigns the new position, so it equals this frame's
		// rise. The sky is moved by the opposite amount along its own forward axis; a rise of 0.2
		// moves it -0.2.
		float moveDelta = cameraTargetPos.y - transform.position.y;
		if (m_CurrentSky != null) {
			m_CurrentSky.Translate (-1.0f * moveDelta * Vector3.forward);
		}
	}
	
	void SmoothLookAtRun()
	{
		if (m_CameraObj == null && m_TriggerMoveType == CameraMoveType.None && m_QLerpT == 1.0f ) {
			return;
		}
		
		// Each frame adds dt/0.5, so at 60 fps the blend finishes after 30 frames and then stays
		// at the target rotation.
		m_QLerpT = Mathf.Clamp01( m_QLerpT + Time.smoothDeltaTime / rotateMoveTime );
		m_CameraObj.transform.rotation = Quaternion.Lerp( m_QStart, m_QTarget, m_QLerpT );
	}
	
	/// <summary>
	/// Same x and y rules as followState, but z is also smoothed, and neither the sky nor the
	/// rotation is updated.
	/// </summary>
	protected void startFollowState()
	{
		if (m_rc == null) {
			return;
		}
		
		m_pos = m_rc.gameObject.transform.position;
		m_pos.x /= XScale;// 横向移动靠近中心点
		m_pos.x = Mathf.Lerp(transform.position.x, m_pos.x, followSmoothX * Time.smoothDeltaTime);
		m_pos += m_relPos;
		if ((m_rc.m_CharYState == CharGameController.CharYState.Jump && m_rc.m_vecDirection.y > -1f * m_rc.jumpSpeed)
			|| (m_rc.m_CharYState == CharGameController.CharYState.Down && m_rc.m_vecDirection.y > -2f * m_rc.jumpSpeed
				&& m_rc.m_vecDirection.y < -1f * m_rc.jumpSpeed) || m_rc.m_IsCrashRange) {
			m_pos.y = transform.position.y ;
		}
		else {			
			m_pos.y = Mathf.Lerp(transform.position.y, m_pos.y, followSmoothY * Time.smoothDeltaTime);
		}
		
		// After 1 s followSmoothZ is about 3, so at 60 fps the z Lerp fraction is about 0.05 and
		// keeps rising.
		followSmoothZ += followSmoothAddZ * Time.smoothDeltaTime;
		m_pos.z = Mathf.Lerp(transform.position.z, m_pos.z, followSmoothZ * Time.smoothDeltaTime);
		transform.position = m_pos;
	}
		
	public void onCameraMoveTrigger(CameraMoveType type) {
		
		// The blend starts from the camera's current rotation, so switching modes halfway through
		// a blend does not jump. None still restarts the blend toward the previous target.
		m_QStart = m_CameraObj.transform.rotation;
		m_TriggerMoveType = type;
		m_QLerpT = 0f;
		switch (type) {
			case CameraMoveType.EnterBridge:
				m_relPos = m_relBridgeCameraPos;
				m_QTarget = m_BridgeRotation;
				break;
			case CameraMoveType.EnterHole:
				m_relPos = m_relHoleCameraPos;
				m_QTarget = m_HoleRotation;
				break;
			case CameraMoveType.Exit:
				m_relPos = m_relOriginCameraPos;
				m_QTarget = m_originRotation;
				break;
			case CameraMoveType.None:
				break;
			default:
				break;
		}
	}
//------------------------------------------------------
//  摄像机效果
//------------------------------------------------------
	
	protected void CrashUpState()
	{
		// Blends the rig from m_LerpStart to m_LerpTarget over restRangeTime (0.5 s). CrashUp must
		// be called first to set both ends and reset m_LerpT.
		m_LerpT = Mathf.Clamp01( m_LerpT + Time.smoothDeltaTime / restRangeTime  );
		m_pos = Vector3.Lerp( m_LerpStart, m_LerpTarget, m_LerpT );
		ReverseMoveSkyBox(m_pos);
		transform.position = m_pos;
	}
	
	protected void CrashUp(Vector3 StartPos, Vector3 TargetPos)
	{
		m_LerpStart = transform.position;
		// In a hole, the target is 0.7 above the start position instead of the target position. x
		// is then scaled like the follow code.
		if (m_TriggerMoveType == CameraMoveType.EnterHole) {
			m_LerpTarget = StartPos + m_relPos + 0.7f * Vector3.up;
		}
		else {	
			m_LerpTarget = TargetPos + m_relPos;
		}
		m_LerpTarget.x /= XScale;// 横向移动靠近中心点;
		m_LerpT = 0f;
	}
	
	// 摄像机晃动
	public void CrashShake()
	{
		if (m_CameraObj == null) {
			Debug.LogError("m_CameraObj null");
			return;
		}
		
		// Shake offsets are local to the rig; crash and crash-back shakes are 0.1 for 1 s, the
		// single shake is 0.2 for 0.5 s, and the monster shake is 0.08.
		iTween.ShakePosition( m_CameraObj,iTween.Hash( "x", 0.1, "y", 0.1, "time", 1, "isLocal", true) );
	}
	

	
	// 摄像机晃动
	public void MonsterShake()
	{
		if (m_CameraObj == null) {
			Debug.LogError("m_CameraObj null");
			return;
		}
		
		iTween.ShakePosition( m_CameraObj,iTween.Hash( "x", 0.08, "y", 0.08, "time", 1, "isLocal", true) );
	}
	
	public void SingleCrashShake() {
		if (m_CameraObj == null) {
			Debug.LogError("m_CameraObj null");
			return;
		}
		iTween.ShakePosition( m_CameraObj,iTween.Hash( "x", 0.2, "y", 0.2, "time", 0.5, "isLocal", true) );
	}

	public void CrashBackShake()
	{
		if (m_CameraObj == null) {
			Debug.LogError("m_CameraObj null");
			return;
		}
		
		iTween.ShakePosition( m_CameraObj,iTween.Hash( "x", 0.1, "y", 0.1, "time", 1, "isLocal", true) );
	}
	
	// 摄像机晃动
	public int MonsterShakeByName()
	{
		if (m_CameraObj == null) {
			Debug.LogError("m_CameraObj null");
			// If there is no camera, returns the current index without starting a shake.
			return (m_nameIndex);
		}
		
		m_nameIndex++;
		// Lasts 30 s unless it is stopped by passing the returned index to StopShakeByName.
		iTween.ShakePosition( m_CameraObj,iTween.Hash("x", 0.08, "y", 0.08, "time", 30, "isLocal", true, "name" ,m_nameIndex.ToString()) );
		return (m_nameIndex);
	}
	
	public void StopShakeByName(int index)
	{
		// Stops whichever iTween tweens carry this name.
		iTween.StopByName(index.ToString());
	}
	
	protected void stopTween(Vector3[] finalpath) {
		// m_rc must be set. The path is built relative to the character's Avatar/Bip/Effect01
		// child and must have exactly 3 points.
		m_faceTarget = m_rc.transform.FindChild("Avatar/Bip/Effect01");
		if (m_faceTarget == null) {
			Debug.LogError("m_faceTarget == null");
		}
		
		if( finalpath.Length == 3 ) {
			Vector3[] localpath = new Vector3[3];
			Vector3 charPoint = m_faceTarget.transform.position;
			localpath[0] = charPoint + finalpath[0];
			localpath[1] = charPoint + finalpath[1];
			localpath[2] = charPoint + finalpath[2];
			tweenVec(localpath);
		} else {
			Debug.LogError("finalpath.Length != 3");
		}				
	}
	
	private void tweenVec(Vector3[] inputPath)
	{
		if (inputPath.Length == 0) {
			return;
		}
		
		// With a controller, the camera and the rig move along the same path over 2 s, with the
		// camera turning toward the face point. Without one, only the camera moves, over 5 s,
		// looking at a fixed point.
		if (m_rc != null) {
			iTween.MoveTo( m_CameraObj,iTween.Hash( "path", inputPath, "time", TweenMoveTime, "looktarget",m_faceTarget, "looktime",0.1,"easetype","easeInOutSine") );
			iTween.MoveTo( gameObject,iTween.Hash( "path", inputPath, "time", TweenMoveTime, "easetype","easeInOutSine") );
		} else {
			iTween.MoveTo( m_CameraObj,iTween.Hash( "path", inputPath, "time", 5, "looktarget",new Vector3(0, 2, 15), "looktime",0.1,"easetype","easeOutCubic") );
		}
	}
//------------------------------------------------------
//  天空处理
//------------------------------------------------------	
	public void SetSky(GameSceneStyle eStyle)
	{
		// Every sky is hidden and reset to its initial local position, then the one matching the
		// style is shown. A style with no case leaves all skies hidden and m_CurrentSky unchanged.
		// Fog is applied in either case.
		if ( m_Sky_01 == null && m_Sky_02 == null && m_Sky_03 == null && m_Sky_04 == null) {
			Debug.LogError("all m_Sky_0X null");
			return;
		}
		
		if ( m_Sky_01 != null) {
			m_Sky_01.gameObject.SetActive(false);
			m_Sky_01.localPosition = m_Sky_01_Init_Pos;
		}
		
		if ( m_Sky_02 != null) {
			m_Sky_02.gameObject.SetActive(false);
			m_Sky_02.localPosition = m_Sky_02_Init_Pos;
		}
		
		if ( m_Sky_03 != null) {
			m_Sky_03.gameObject.SetActive(false);
			m_Sky_03.localPosition = m_Sky_03_Init_Pos;
		}
		
		if ( m_Sky_04 != null) {
			m_Sky_04.gameObject.SetActive(false);
			m_Sky_04.localPosition = m_Sky_04_Init_Pos;
		}
		
		switch (eStyle) {
		case GameSceneStyle.SEASTRAND:
		case GameSceneStyle.GUID:
			if( m_Sky_01 != null) {
				m_Sky_01.gameObject.SetActive(true);
				m_CurrentSky = m_Sky_01;
			}
			break;
		case GameSceneStyle.NIGHTCITY:
			if( m_Sky_02 != null) {
				m_Sky_02.gameObject.SetActive(true);
				m_CurrentSky = m_Sky_02;
			}
			break;
		case GameSceneStyle.NIGHTFALL:
			if( m_Sky_03 != null) {
				m_Sky_03.gameObject.SetActive(true);
				m_CurrentSky = m_Sky_03;
			}
			break;
		case GameSceneStyle.PRISE:
			if( m_Sky_04 != null) {
				m_Sky_04.gameObject.SetActive(true);
				m_CurrentSky = m_Sky_04;
			}
			break;
		default:
			break;
		}
		
		SetFog (eStyle);
	}
	
	private void SetFog (GameSceneStyle eStyle) {
		// The fog config is looked up by the style's integer value. A fogMode other than
		// "Exponential" or "Exp2" falls back to Linear.
		FogConfig configFog = SceneManager.Instance().GetFogConfig ((int)eStyle);

		RenderSettings.fog = configFog.fogSwitch;
		RenderSettings.fogColor = new Color(configFog.fogColorR, configFog.fogColorG, configFog.fogColorB, configFog.fogColorA);
		if (configFog.fogMode.Equals ("Exponential")) {
			RenderSettings.fogMode = FogMode.Exponential;
		} else if (configFog.fogMode.Equals ("Exp2")) {
			RenderSettings.fogMode = FogMode.ExponentialSquared;
		} else {
			RenderSettings.fogMode = FogMode.Linear;
		}
		RenderSettings.fogDensity = configFog.fogDensity;
		RenderSettings.fogStartDistance = configFog.fogStart;
		RenderSettings.fogEndDistance = configFog.fogEnd;
		RenderSettings.ambientLight = new Color(configFog.ambientLightR, configFog.ambientLightG, configFog.ambientLightB, configFog.ambientLightA);
	}
}
