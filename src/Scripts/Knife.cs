/*
 * Turns finger drags into a knife trail and counted slash hits, but only while the boss
 * slow-camera mode is on. Awake finds the FingerMotionDetector by tag and prebuilds a hidden front
 * object. OnEnable and OnDisable attach and detach OnFingerMove on that detector's move event.
 * Each move event is mapped to a world point in front of the main camera, then spawns, drags or
 * destroys the trail and its front. The accumulated drag length goes to SendKnifHit, which raises
 * onKnifHit each time enough new length is covered. onTouchBoss switches the mode, and switching
 * it off sends a score built from the hit count.
 */
using UnityEngine;

public class Knife : MonoBehaviour
{
    public event KnifHitEvent onKnifHit;
    /// <summary>
    /// The z of 4 is the depth ScreenToWorldPoint uses, so touches map onto a plane 4 units in
    /// front of the main camera; each touch overwrites x and y.
    /// </summary>
    private Vector3 m_TouchPos = 4.0f * Vector3.forward;
    /// <summary>
    /// Drag length in world units needed for one hit.
    /// </summary>
    private float CheckDis = 4f;

    private GameObject m_Knife;
    private GameObject m_KnifeFront;
    public GameObject prefab;
    public GameObject prefabFront;
    private Vector3 m_curPosition = Vector3.zero;
    private Vector3 m_lastMove = Vector3.zero;
    /// <summary>
    /// True while a trail object exists, so an Updated event can still start a trail if the Started
    /// event was missed.
    /// </summary>
    private bool m_Switch;
    private Vector2 m_lastTouchPos = Vector2.zero;
    private float m_Distance;
    private bool isInSlowCamera;

    private FingerMotionDetector m_Motion;

    /// <summary>
    /// Total drag length as of the previous SendKnifHit call.
    /// </summary>
    private float m_hisDis;
    /// <summary>
    /// Drag length gathered since the last hit.
    /// </summary>
    private float m_checkDis;
    private int m_hits;

    void Awake()
    {
        GameObject MotionObj = GameObject.FindWithTag("FingerMotion");
        if (MotionObj)
        {
            m_Motion = MotionObj.GetComponent<FingerMotionDetector>();
        }

        if (prefabFront != null)
        {
            m_KnifeFront = Instantiate(prefabFront, m_curPosition, Quaternion.identity) as GameObject;
        }

        if (MotionObj == null || m_Motion == null || m_KnifeFront == null)
        {
            Debug.LogError("Knife  null error");
        }

		m_hisDis = 0;
        m_KnifeFront.SetActive(false);
    }
    void OnEnable()
    {
        if (m_Motion != null)
        {
            m_Motion.OnFingerMove += OnFingerMove;
        }
		
    }
    void OnDisable()
    {
        if (m_Motion != null)
        {
            m_Motion.OnFingerMove -= OnFingerMove;
        }
    }

    private void OnFingerMove(FingerMotionEvent e)
    {
        // Touches outside the slow-camera mode neither move the knife nor count toward hits.
        if (!isInSlowCamera)
        {
            return;
        }
        m_TouchPos.x = e.Position.x;
        m_TouchPos.y = e.Position.y;
        m_curPosition = Camera.main.ScreenToWorldPoint(m_TouchPos);

        if (e.Phase == FingerMotionPhase.Started)
        {
            m_Switch = true;
            m_Knife = Instantiate(prefab, m_curPosition, Quaternion.identity) as GameObject;

            m_KnifeFront.transform.position = m_curPosition;
            m_KnifeFront.transform.rotation = Quaternion.identity;
            m_KnifeFront.SetActive(true);
        }
        else if (e.Phase == FingerMotionPhase.Updated)
        {
            if (!m_Switch)
            {
                m_Switch = true;
                m_Knife = Instantiate(prefab, m_curPosition, Quaternion.identity) as GameObject;

                m_KnifeFront.transform.position = m_curPosition;
                m_KnifeFront.transform.rotation = Quaternion.identity;
                m_KnifeFront.SetActive(true);
            }
            else
            {
                // Measured against the trail's lagging position rather than the previous touch, so
                // each event adds the gap that is still left.
                m_lastMove = (m_curPosition - m_Knife.transform.position);

                m_Distance += m_lastMove.magnitude;

                // The trail and the front ease toward the finger by 10 × frame time per event
                // instead of snapping to it.
                m_Knife.transform.position = Vector3.Lerp(m_Knife.transform.position, m_curPosition, 10f * Time.smoothDeltaTime);

                m_KnifeFront.transform.position = Vector3.Lerp(m_KnifeFront.transform.position, m_curPosition, 10f * Time.smoothDeltaTime);

                // Faces along the camera's view with the up axis along the stroke, and the front
                // turns toward that twice as fast as it moves.
                Quaternion tmp = Quaternion.LookRotation(Camera.main.transform.forward, m_lastMove);
                m_KnifeFront.transform.rotation = Quaternion.Lerp(m_KnifeFront.transform.rotation, tmp, 20f * Time.smoothDeltaTime);

            }

        }
        else
        {
            // Any other phase ends the stroke by destroying the trail and hiding the front.
            if (m_Switch)
            {
                m_Switch = false;
                Destroy(m_Knife);

                m_KnifeFront.SetActive(false);
            }
        }

        // Runs for every event, including the first and last of a stroke.
        SendKnifHit(m_Distance, e.Position, m_lastTouchPos, m_KnifeFront.transform.position);
        m_lastTouchPos = e.Position;
    }


    private void SendKnifHit(float dis, Vector2 pos, Vector2 lastPos, Vector3 knifePosition)
    {

        // Only the growth since the last call counts. For example, totals of 1.5, 3.0 and 5.0 give
        // 1.5, 3.0 and 5.0 here; the third is over 4, so it fires hit 1 and resets to 0.
        m_checkDis += (dis - m_hisDis);
		
        // Screen-space step since the previous event, passed on as the slash direction.
        Vector2 vec = pos - lastPos;

		m_hisDis = dis;

		if ( m_checkDis > CheckDis )
        {
			m_hits++;
			
            if(onKnifHit!=null)
            {
				onKnifHit(m_hits, pos, vec, knifePosition);
            }
			
			m_checkDis = 0;
		}
       
    }

    /// <summary>
    /// Called with true on entering the boss mode, which resets the counters, and with false on
    /// leaving it.
    /// </summary>
    public void onTouchBoss(bool state)
    {
        isInSlowCamera = state;
        if (state)
        {
            m_Distance = 0;
            m_hisDis = 0;
            m_hits = 0;
        }
        else
        {
            // Leaving the mode destroys the trail of any stroke still in progress.
            if (m_Switch)
            {
                m_Switch = false;
                Destroy(m_Knife);
            }

            Master master = CharacterManager.Instance().GetMaster();
            if (master == null)
            {
                Debug.LogError("master null");
                return;
            }

            uint accountId = master.GetAccountID();
            uint roomId = master.GetMasterCurRoomID();
            // Each hit is worth 5 more than the one before. For example, 3 hits give 5 × (4 × 3) /
            // 2 = 30.
            uint score = (uint)(5*((m_hits+1)*m_hits)/2);
            if (accountId > 0 && roomId > 0)
            {
                // Sends account, score and room under message id 20138 on the "login" channel, and
                // only when both ids are non-zero.
                SocketMessage.SendBegin("login", 20138);
                SocketMessage.SendUint(accountId);
                SocketMessage.SendUint(score);
                SocketMessage.SendUint(roomId);
                SocketMessage.SendEnd();
            }
        }
    }

}
