/*
 * Walks a character around a room toward a destination and plays idle animations. StartRange sets
 * a target flattened to the character's height and a direction; StopRange halts. Unless IsReady is
 * set, each Controll call turns the body toward the travel direction (PreRange), moves and checks
 * for arrival (Range), then turns toward the requested facing (PostRange). A stand timer starts a
 * random rest animation after more than 4 seconds without moving or resting.
 */
using UnityEngine;
using System.Collections;

public class PlayerRoomController : PlayerController
{
    /// <summary>
    /// While true, Controll and StartRange do nothing, so the character neither moves nor idles.
    /// </summary>
    public bool IsReady = false;
    private bool m_bIsMoving = false;
    private float m_fLastStandTime;
    Vector3 m_vecTargetPosition = Vector3.zero;

    protected override void Initialize()
    {
        base.Initialize();
        m_fLastStandTime = Time.time;
    }

    protected override void Controll()
    {
        base.Controll();

        if (IsReady == true)
        {
            return;
        }

        PreRange(); 
        Range();
        PostRange();
        if (m_Character != null)
        {
            if (m_Character.IsCurrentRest())
            {
                m_fLastStandTime = Time.time;
            }

            if (Time.time - m_fLastStandTime > 4.0f)
            {
                StartCoroutine(StartRest());
            }
        }
    }

    /// <summary>
    /// Resets the timer first, so the next rest needs another 4 seconds. Then it sets one of two
    /// rest flags, picked at even odds, for one frame.
    /// </summary>
    IEnumerator StartRest()
    {
        m_fLastStandTime = Time.time;

        if (Random.Range(0, 2) == 0)
        {
            m_Character.SetCharacterRest1(true);
            yield return 1;
            m_Character.SetCharacterRest1(false);
        }
        else
        {
            m_Character.SetCharacterRest2(true);
            yield return 1;
            m_Character.SetCharacterRest2(false);
        }
    }
    
    public void StartRange(Vector3 vecDestination, Vector3 vecForward)
    {
        if (IsReady == true)
        {
            return;
        }
        
	    m_vecTargetPosition = vecDestination;
	    // The target is flattened to the character's height so the walk stays horizontal.
	    m_vecTargetPosition.y = transform.position.y;
	    m_vecForward = vecForward.normalized;
        m_vecDirection = m_vecTargetPosition - transform.position;
        m_vecDirection.Normalize();
        if (m_Character != null)
        {
            m_Character.SetCharacterSpeed(m_WalkSpeed);
        }
		m_bIsMoving = true;
    }

    public void StopRange()
    {
        if (m_Character != null)
        {
            m_Character.SetCharacterSpeed(0);
        }
        m_bIsMoving = false;
    }
    
    protected virtual void PreRange()
    {
        if (m_vecDirection != transform.forward)
        {
            // Turns at most 500 degrees per second.
            transform.forward = Vector3.RotateTowards(transform.forward, m_vecDirection, 500.0f * Mathf.Deg2Rad * Time.smoothDeltaTime, 1000.0f);
        }

        if (transform.FindChild("Name/Panel/HeroName") != null)
        {
            Transform nameTransform = transform.FindChild("Name");
            Vector3 vecForward = Vector3.back;
            // Turns the name plate so its right axis points along world +z.
            nameTransform.right = Vector3.RotateTowards(nameTransform.right, -vecForward, 500.0f * Mathf.Deg2Rad * Time.smoothDeltaTime, 1000.0f);
        }
    }
    
    protected virtual void PostRange()
    {
        if (m_vecForward != Vector3.zero && m_vecForward != transform.forward)
        {
            transform.forward = Vector3.RotateTowards(transform.forward, m_vecForward, 500.0f * Mathf.Deg2Rad * Time.smoothDeltaTime, 1000.0f);
        }
    }

	virtual protected void Reach()
	{
	}

    void Range()
    {
        Vector3 moveVec = m_vecDirection;
        if (m_bIsMoving == true)
        {
        	moveVec = m_vecDirection;
		}
		else
		{
			moveVec = Vector3.zero;
		}
        
        // Gravity applies even when not moving, so an ungrounded character still falls.
        if (!m_CharController.isGrounded)
        {
            moveVec.y -= m_Gravity * Time.smoothDeltaTime;
        }
        
        if (moveVec != Vector3.zero)
        {
            m_CharController.Move(moveVec * Time.smoothDeltaTime * m_WalkSpeed);
            
        }
        
		if (m_bIsMoving == true)
		{
            m_fLastStandTime = Time.time;
	        Vector3 vecTargetPosition = m_vecTargetPosition;
        	vecTargetPosition.y = transform.position.y;
        
        	Vector3 direction = (vecTargetPosition - transform.position).normalized;

        	// Arrival is detected when the direction to the target turns against the travel
        	// direction. Moving +x toward x 5, at x 5.1 the direction is -x and the dot product is
        	// -1, so the move stops and Reach runs.
        	float fDotValue = Vector3.Dot(direction, m_vecDirection);
	        if (fDotValue < 0)
	        {
	        	StopRange();
				Reach();
	        }
		}
    }
    
    void OnControllerColliderHit(ControllerColliderHit hit)
	{
			// Hitting a wall ends the move without calling Reach.
			if (hit.collider.tag.Equals("RoadWall") == true)
			{
				StopRange();
			}
	}
}
