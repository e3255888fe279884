/*
 * Holds the current game state as a scene singleton and raises onGameStateChange whenever the
 * m_GameState property changes it; BaseCameraManager listens to that event. Awake adds a white
 * iTween camera fade, and ChangeRoadStyle fades it to half over 0.5 s before calling
 * FadeOutChangeRoadStyle. ChangeCameraView points the camera rig at a player's controller. The
 * empty virtual methods are hooks for subclasses to override.
 */
using UnityEngine;

public class BaseStateManager : MonoBehaviour {
	
	private static BaseStateManager s_Instance = null;

	
    public GameState m_GameState
    {
        get { return _GameState; }
        set
        {
            // Assigning the current value does nothing and raises no event.
            if (_GameState == value)
                return;
            _GameState = value;
            if (onGameStateChange != null)
                onGameStateChange(value);
        }
    }
	/// <summary>
	/// Writing this field directly changes the state without raising onGameStateChange.
	/// </summary>
	public GameState _GameState;
    public delegate void GameDataEvent<T>(T v);
    public event GameDataEvent<GameState> onGameStateChange;
    public uint m_FirstId { get; set; }
	

    public static BaseStateManager Instance()
    {
        if (null == s_Instance)
        {
            s_Instance = FindObjectOfType(typeof(BaseStateManager)) as BaseStateManager;
        }
        return s_Instance;
    }
	
	protected virtual void Awake() {
		Texture2D texture = iTween.CameraTexture( Color.white );
		iTween.CameraFadeAdd( texture );
	}
	
    public virtual void DoGameStateStart(byte gamemode)
    {
    }
	
	public virtual void OnFirstPlayerGameWin(uint uAccountID)
    {
    }
	
	public virtual void OnGameOver(uint nOne, uint nCard1, uint nTwo, uint nCard2, uint nThree, uint nCard3, uint nFour, uint nCard4,
	                        uint nScore, uint nGold, uint nExp, uint nBestScore, uint nFristWinGold, uint nFristWinExp)
	{
	}
	
	public virtual void SetCharacters()
	{
	}
	
	public void ChangeCameraView( Player player ){
		
		Debug.Log ("BaseStateManager 调整摄像机位置函数被调用");
		
		
		// The as cast yields null when the player's controller is not a CharGameController, which
		// is caught just below.
		CharGameController cgc = (player.gameObject.GetComponent<CharController>() as CharGameController);
		
		if( cgc == null ){
			Debug.LogError( "BaseStateManager -> ChangeCameraView 函数中，根据传入player 获取 的控制器PlayerGameController 为 NULL" );
			return ;
		}
		
		BaseCameraManager.Instance().SetMasterGameController( cgc );
		
		
	}
	
	public void ChangeRoadStyle () {
		// When the fade completes, iTween calls FadeOutChangeRoadStyle by name on this gameObject,
		// so subclasses override that method to act once the fade ends.
		iTween.CameraFadeTo (iTween.Hash ("amount", 0.5f, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "FadeOutChangeRoadStyle"));
	}
	
	protected virtual void FadeOutChangeRoadStyle () {
	}
	
	void FadeIn () {
	}
}
