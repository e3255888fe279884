/*
 * Moves the master character toward the terrain point pressed on screen and reports each
 * destination to the server. A press above the cutoff set by SetCanMoveRange is raycast, and
 * movement to the first Terrain hit starts with StartRange. Message 20007 then carries the account
 * ID, room ID and x, 0, z, but only when the room ID is nonzero. While the finger stays down,
 * Reach re-casts from the stored press position each time a move ends and re-sends if the hit
 * point changed. Releasing the finger clears that flag. IsAnswerTouch gates presses and releases,
 * and IsReady blocks both presses and chained moves.
 */
using UnityEngine;

public class MasterRoomController : PlayerRoomController {
	
	// flag 
	private bool m_bIsTouched = false;
	/// <summary>
	/// Screen position of the last press or release; Reach re-casts from it, and finger movement
	/// does not update it.
	/// </summary>
	private Vector3 m_FingerPos = Vector3.zero;
	
	public bool IsAnswerTouch = true;
	/// <summary>
	/// Ground point, with y forced to 0, of the last destination sent; Reach compares against it so
	/// an unchanged hit is not sent again.
	/// </summary>
	private Vector3 m_LastDestination;
	
	/// <summary>
	/// Divisor for the press cutoff: presses with y below Screen.height / mfCanMoveRange are
	/// ignored.
	/// </summary>
	float mfCanMoveRange;
	
	public void SetCanMoveRange(bool bMax)
	{
		// The screen height cancels out, so the range is 960/212 (about 4.53) when bMax is true
		// and 960/92 (about 10.43) otherwise. On a 960-pixel-high screen this ignores presses
		// below y = 212 or y = 92 respectively.
		float ScreenScale = Screen.height / 960.0f;
		if(bMax)
		{
			mfCanMoveRange = Screen.height / ( 212.0f * ScreenScale);
		}
		else
		{
			mfCanMoveRange = Screen.height / ( 92.0f * ScreenScale);
		}
	}
	
	override protected void Reach()
	{
		base.Reach();
		// Chains a further move only while not ready and the finger is still down since the last
		// press.
		if(false == IsReady)
		{
			if(m_bIsTouched == true)
			{
				Ray ray = Camera.main.ScreenPointToRay(m_FingerPos);
				RaycastHit[] hits = Physics.RaycastAll(ray);
				for (int i=0; i<hits.Length; i++ )
				{
					// 检测到的终点信息
					if( hits[i].collider.tag == "Terrain")
					{
						Vector3 vec = hits[i].point;
						vec.y = 0.0f;
						
						// Unity's Vector3 inequality is approximate, so tiny float differences in
						// the hit point do not trigger a new command.
						if( vec != m_LastDestination )
						{
							m_LastDestination = vec;
							StartRange(hits[i].point,Vector3.zero);
														
							uint nMasterID = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
							if( nMasterID > 0 )
							{
								// 发送移动命令
								SocketMessage.SendBegin("login", 20007u);
								SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
								SocketMessage.SendUint(nMasterID);															
								SocketMessage.SendFloat(hits[i].point.x);
								SocketMessage.SendFloat(0);
								SocketMessage.SendFloat(hits[i].point.z);
								SocketMessage.SendEnd();
							}							
						}
						// Only the first Terrain hit in the array is used; RaycastAll returns hits
						// in no guaranteed distance order.
						break;
					}					
				}				
			}
		}
	}
	
	override protected void Initialize()
	{
		base.Initialize();
		
		GameObject FingerTouchObject = GameObject.FindWithTag("FingerMotion");
		if( FingerTouchObject )
		{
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
		}
		// Starts with the smaller cutoff, so only a thin bottom band ignores presses.
		SetCanMoveRange(false);
	}

	private void OnFingerDown( FingerDownEvent e)
	{
		if(!IsAnswerTouch)
			return;
		if(IsReady)
			return;
		
		if(false == Camera.main)
		{
			Debug.LogError("Main camera is not exist!");
			return;
		}
		
		Vector2 TouchPos = e.Position ;
		
		float ScreenScale = (float)Screen.height / 92;
		// A press in the ignored band returns before m_bIsTouched is set, so Reach keeps whatever
		// state the last release left.
		if(TouchPos.y < Screen.height / mfCanMoveRange)
		{
			return;
		}
		
		m_bIsTouched = true;
		m_FingerPos.x = TouchPos.x;
		m_FingerPos.y = TouchPos.y;
		m_FingerPos.z = 0.0f;
		
		Ray ray = Camera.main.ScreenPointToRay(m_FingerPos);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		for (int i=0; i<hits.Length; i++ )
		{
			// 检测到的终点信息
			if( hits[i].collider.tag == "Terrain")
			{
				StartRange(hits[i].point,Vector3.zero);
				
				m_LastDestination = hits[i].point;
				m_LastDestination.y = 0.0f;
				// player manager
				
				uint nMasterID = CharacterManager.Instance().GetMaster().GetMasterCurRoomID();
				if( nMasterID > 0 )
				{
					// 发送移动命令
					SocketMessage.SendBegin("login", 20007u);
					SocketMessage.SendUint(CharacterManager.Instance().GetMaster().GetAccountID());
					SocketMessage.SendUint(nMasterID);						
					SocketMessage.SendFloat(hits[i].point.x);
					SocketMessage.SendFloat(0);
					SocketMessage.SendFloat(hits[i].point.z);
					SocketMessage.SendEnd();
				}
				break;
			}			
		}
	}
	
	private void OnFingerUp( FingerUpEvent e)
	{
		if(!IsAnswerTouch)
			return;
		Vector2 TouchPos = e.Position ;
		// Clearing the flag stops Reach from issuing further moves after the current one ends.
		m_bIsTouched = false;
		m_FingerPos.x = TouchPos.x;
		m_FingerPos.y = TouchPos.y;
		m_FingerPos.z = 0.0f;
	}
}
