/*
 * Starts the movement direction at the object's forward and zeroes m_vecForward; Initialize does
 * not call the base class.
 */
using UnityEngine;

public class PlayerController : CharController {

	public Vector3 m_vecDirection;
	protected Vector3 m_vecForward;

	// PVP
	public float m_WalkSpeed = 1.5f;
	public float m_Gravity = 25.0f;
	
	
	
	protected override void Initialize()
	{		
		m_vecDirection = gameObject.transform.forward;
		m_vecForward = Vector3.zero;
	}
}
