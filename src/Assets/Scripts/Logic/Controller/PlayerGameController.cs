/*
 * Drives another player's runner from server messages and keeps it in step with the local master
 * character. Range, crash and coordinate messages arrive through onServerRange, onServerCrash and
 * SetCoordSync. While the player is watched, the Later coroutines replay them after a delay;
 * otherwise the Do methods apply them at once. SetOutSightState compares the player's z with the
 * master's z to set m_IsOutOfSight, which then gates collision effects, enemy attacks and how much
 * of a server position is taken. Initialize subscribes to the manager's watched-player event and
 * Uninitialize removes it, so the two must stay paired.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlayerGameController : CharGameController
{
    private uint nRoomID;
    private Transform m_masterTransform;
    /// <summary>
    /// Set true by the manager's watched-player event and reset only in Initialize. While true,
    /// server messages are delayed and server positions are taken whole.
    /// </summary>
    private bool m_IsWatched = false;
    private CharacterManager m_charManager;
    /// <summary>
    /// Base delay in seconds, added to each message's time offset when the player is watched.
    /// </summary>
    private float m_DelayTime = 0.5f;

    /// <summary>
    /// Being watched forces the player into sight. Otherwise the player is out of sight when more
    /// than 40 units ahead of the master or more than 3 behind: with the master at z 100, z 150
    /// (diff 50) and z 96 (diff -4) are out, while z 98 is in. If no master is found, the flag
    /// keeps its last value.
    /// </summary>
    private void SetOutSightState(float playerPositionZ)
    {
		if (m_IsWatched)
		{
			m_IsOutOfSight = false;
			return;
		}
		
		if (m_MainState == MainState.Final || m_MainState == MainState.FinalBoss)
		{
			// in final don't set outside
			m_IsOutOfSight = false;
		}
		else
		{
	        // Retries the master lookup in case Initialize found no master.
	        if (m_masterTransform == null)
	        {
	            Master master = CharacterManager.Instance().GetMaster();
	            if (master != null)
	            {
	                m_masterTransform = master.transform;
	            }
	            else
	            {
	                Debug.LogError("SetOutSightState master null");
	                return;
	            }
	        }
	
	        float playerZ = m_masterTransform.position.z;
	
	        m_IsOutOfSight = (playerPositionZ - playerZ > 40.0f || playerPositionZ - playerZ < -3.0f);
        }

        // An out-of-sight player is put back into the running Y state.
        if (m_IsOutOfSight)
        {
            SetYRunState();
        }
    }

    protected override void Initialize()
    {
        base.Initialize();

        // The shadow is hidden while this controller is active and shown again in Uninitialize.
        Transform shadowTransform = Utility.FindChildFromRoot(this.gameObject.transform, "Shadow");
        if (shadowTransform != null)
        {
            shadowTransform.gameObject.SetActive(false);
        }

        Master master = CharacterManager.Instance().GetMaster();
        if (master != null)
        {
            m_masterTransform = master.transform;
            nRoomID = master.GetMasterCurRoomID();
        }
        
        m_charManager = CharacterManager.Instance();
        if (m_charManager != null)
        {
        	// Removed again in Uninitialize, so the manager stops calling this controller after
        	// teardown.
        	m_charManager.OnWatchedPlayerChange += OnWatchedPlayerChange;
		}
        m_IsWatched = false;
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();
        Transform shadowTransform = Utility.FindChildFromRoot(this.gameObject.transform, "Shadow");
        if (shadowTransform != null)
        {
            shadowTransform.gameObject.SetActive(true);
        }

		if (m_charManager != null)
        {
        	m_charManager.OnWatchedPlayerChange -= OnWatchedPlayerChange;
		}
	}

	void OnWatchedPlayerChange()
	{
		m_IsWatched = true;
	}
	
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.collider.tag == "RoadEnemyBoss")
        {
            SetFinalBossState();
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        SetOutSightState(this.transform.position.z);

        // Gold flashes show only for out-of-sight players; m_IsOutOfSight was just refreshed from
        // the current z.
        if (other.tag == "RoadGold" && m_IsOutOfSight)
        {
            if (m_Effect != null)
            {
                m_Effect.StartEffect((uint)BufferType.BUF_GOLD_FLASH);
            }
        }

        if (other.tag == "RoadItem")
        {
            if (m_Effect != null)
            {
                m_Effect.StartEffect((uint)BufferType.BUF_ITEM_FLASH);
            }
        }

        if (other.tag == "RoadEnemy" || other.tag == "RoadEnemyDown" || other.tag == "RoadEnemyUp")
        {
            // Ordinary enemies are attacked only when the player is out of sight.
            if (m_IsOutOfSight)
            {
                OnTriggerEnemy(other);
            }
        }

        if (other.tag == "RoadEnemyBoss")
        {
            // The boss is hit only when this player is more than 0.1 units ahead of the master.
            // The boss is then hidden and the kill sound plays.
            if (m_masterTransform.position.z + 0.1f < this.transform.position.z)
            {
                OnTriggerEnemy(other);

                // set the monster hides
                other.gameObject.SetActive(false);
                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_KILL);
            }
        }
    }

    /// <summary>
    /// Shows the hit effect at the enemy. The Run and SlideDown states then play the running attack
    /// and the Down state plays the down attack; any other Y state gets only the effect.
    /// </summary>
    void OnTriggerEnemy(Collider other)
    {
        MonsterEffect.Instance().NewEffect(2, other.gameObject.transform);

        if ((CharYState.Run == m_CharYState) || (CharYState.SlideDown == m_CharYState))
        {
            StartCoroutine(DoAttack());
        }

        if ((CharYState.Down == m_CharYState))
        {
            StartCoroutine(DoDownAttack());
        }
    }

    protected override void OnPassRoadEnd()
    {
        base.OnPassRoadEnd();

        // The road index is recorded only for a positive player ID.
        if (m_playerId > 0)
        {
            RoadManager.Instance().SetCharacterRoad(m_playerId, nCurrentRoadIndex);
        }
    }

    public void onServerRange(byte actionType, Vector3 position, uint nTime)
    {
		// The coordinate sync runs first, so the position is set, or scheduled from the same
		// timestamp, before the action.
		SetCoordSync(position, nTime);

		if (m_IsWatched)
		{
			StartCoroutine(DoServerRangeLater(actionType, position, nTime));
		}
		else
		{
			DoServerRange(actionType, position);
		}
    }
    
    /// <summary>
    /// Maps the action code to an input: 4 and 3 go to XInput with speed 1 and -1, and 1 and 2 go
    /// to YInput with speed 1 and -1. Any other code is ignored.
    /// </summary>
    void DoServerRange(byte actionType, Vector3 position)
    {
		QueueItem item = new QueueItem();
		
		item.postion = position;

		switch (actionType)
        {
        case 4:
        	item.speed   = 1;
            XInput(item);
            break;
        case 3:
        	item.speed   = -1;
            XInput(item);
            break;
        case 1:
        	item.speed   = 1;
            YInput(item);
            break;
        case 2:
        	item.speed   = -1;
            YInput(item);
            break;
        default:
            break;
        }
	}

    public override void Range()
    {
        base.Range();

        SetOutSightState(this.transform.position.z);
    }

    /// <summary>
    /// Ignored during a crash and in the Stop state. An item whose speed equals the current Y state
    /// as an int is queued; any other item clears the queue and is applied at once.
    /// </summary>
    protected override void YInput(QueueItem item)
    {
        if (m_IsCrashRange)
        {
            return;
        }

        if (m_MainState != MainState.Stop)
        {
            if (item.speed == (int)m_CharYState)
            {
                m_YQuene.Enqueue(item);
            }
            else
            {
                m_YQuene.Clear();

                DoYItem(item);
            }
        }
    }

    public override void GameOverDoClear()
    {
        base.GameOverDoClear();
        // After the base cleanup, puts the runner into the stop state and ends any crash slide.
        SetStopState();
        EndCrashSlide();
    }

    public void SetCoordSync(Vector3 position, uint nTime)
    {
		if (m_IsWatched)
		{
			StartCoroutine(DoCoordSyncLater(position, nTime));
		}
		else
		{
			DoCoordSync(position);
		}
    }
    
	/// <summary>
	/// Starts from the current position. The server position replaces it only when that position is
	/// ahead and past z 60: at z 50, a server z of 70 jumps to 70, but 55 does not. When out of
	/// sight, the server x and y are taken and z is kept; when watched, the whole server position
	/// is used.
	/// </summary>
	void DoCoordSync(Vector3 position)
	{
        SetOutSightState(position.z);

		Vector3 tempPos = this.transform.position;

        if ((position.z > tempPos.z) && (position.z > 60.0f))
        {
            tempPos = position;
        }

        if (m_IsOutOfSight)
        {
            tempPos.x = position.x;
            tempPos.y = position.y;
        }
        
        if (m_IsWatched)
        {
        	tempPos = position;
		}

        this.transform.position = tempPos;
	}

    protected override void CrashThings(CrashType type)
    {
        base.CrashThings(type);
        // add effect
        if (m_Effect)
        {
            m_Effect.StartEffect((uint)BufferType.BUF_OBSTACLE_CRASH);
        }
    }

    public override void onServerCrash(byte nLapseType, Vector3 position, uint nTime)
    {
		if (m_IsWatched)
		{
			StartCoroutine(DoServerCrashLater(nLapseType, position, nTime));
		}
		else
		{
			DoServerCrash(nLapseType, position, nTime);
		}
    }
    
	/// <summary>
	/// Crashes apply only in the Normal state. The player snaps to the server position before the
	/// crash effects and the crash-state coroutine start.
	/// </summary>
	void DoServerCrash(byte nLapseType, Vector3 position, uint nTime)
	{
		if (MainState.Normal == m_MainState)
        {
            this.transform.position = position;
            CrashThings((CrashType)nLapseType);
            StartCoroutine(SetCrashState(nLapseType, position, nTime));
        }
	}
	
	/// <summary>
	/// Waits m_DelayTime plus the message's time offset in seconds. A message stamped 200 ms before
	/// server now waits 0.5 - 0.2 = 0.3 s; one stamped more than 0.5 s earlier gets a negative wait
	/// and runs at once.
	/// </summary>
	IEnumerator DoServerRangeLater(byte actionType, Vector3 position, uint nTime)
	{
		float timeToFlow = ((float)nTime - (float)TimeManager.Instance().LocalTime2ServerTime())/1000;

		float waitTime = m_DelayTime + timeToFlow;
		if (waitTime >= 0)
		{
			yield return new WaitForSeconds(waitTime);
	        DoServerRange(actionType, position);
		}
        else
        {
        	DoServerRange(actionType, position);
			yield break;
		}
	}
	
	IEnumerator DoCoordSyncLater(Vector3 position, uint nTime)
	{
		float timeToFlow = ((float)nTime - (float)TimeManager.Instance().LocalTime2ServerTime())/1000;
		float waitTime = m_DelayTime + timeToFlow;
		if (waitTime >= 0)
		{
			yield return new WaitForSeconds(waitTime);
	        DoCoordSync(position);
		}
        else
        {
        	DoCoordSync(position);
			yield break;
		}
	}
	
	IEnumerator DoServerCrashLater(byte nLapseType, Vector3 position, uint nTime)
	{
		float timeToFlow = ((float)nTime - (float)TimeManager.Instance().LocalTime2ServerTime())/1000;
		float waitTime = m_DelayTime + timeToFlow;
		if (waitTime >= 0)
		{
			yield return new WaitForSeconds(waitTime);
			// The crash is replayed with the current server time, not the message's nTime.
			DoServerCrash(nLapseType, position, TimeManager.Instance().LocalTime2ServerTime());
		}
        else
        {
        	DoServerCrash(nLapseType, position, TimeManager.Instance().LocalTime2ServerTime());
			yield break;
		}
	}
}
