/*
 * Runs a locally simulated rival runner against the master character. OnChangeDirection turns
 * swipe directions, optionally delayed by WaitMove, into X and Y inputs. Crashes, wall bounces,
 * boss fights and guide steps come from local collisions; server range and crash messages only log
 * errors. The robot sends its own server messages: its arrival at the road's end, and item use for
 * each target chosen by GetTargetPlayer. Guide mode and the BUF_ROLLBACK or BUF_ZHEZHAO buffers
 * block swipe input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RobotGameController : CharGameController
{
    Transform m_masterTransform;
    uint m_nRoomID;
    Master m_master;
    bool m_isGuide = false;
    /// <summary>
    /// Set by any StepEvent trigger and never cleared in this class. Afterwards, enemies the robot
    /// touches are hidden.
    /// </summary>
    bool m_isTutorial = false;
    /// <summary>
    /// True between the start and stop of the BUF_ROLLBACK or BUF_ZHEZHAO buffer.
    /// </summary>
    bool m_isItemEffect = false;

    protected override void Initialize()
    {
        base.Initialize();

        Transform shadowTransform = Utility.FindChildFromRoot(this.gameObject.transform, "Shadow");
        // The shadow stays visible during guide step "0_1".
        if (shadowTransform != null && GuideManager.Instance().m_CurrentStep != "0_1")
        {
            shadowTransform.gameObject.SetActive(false);
        }

        m_master = CharacterManager.Instance().GetMaster();
        if (m_master != null)
        {
            m_masterTransform = m_master.transform;
            m_nRoomID = m_master.GetMasterCurRoomID();
        }
        else
        {
            Debug.LogError("init robot the master is null when initialize robot!");
        }
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();

        Transform shadowTransform = Utility.FindChildFromRoot(this.gameObject.transform, "Shadow");
        if (shadowTransform != null)
        {
            shadowTransform.gameObject.SetActive(true);
        }
    }

    public void SetIsGuide(bool isGuide)
    {
        m_isGuide = isGuide;
    }
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Blocks cause a crash whose type comes from the parent's tag, Ground by default.
        if (hit.collider.tag == "RoadBlock")
        {
            CrashType type = CrashType.Ground;
            if (hit.collider.transform.parent != null)
            {
                if (hit.collider.transform.parent.tag == "RoadTrapBridge")
                {
                    type = CrashType.TrapBridge;
                }
                else if (hit.collider.transform.parent.tag == "RoadTrapNail")
                {
                    type = CrashType.TrapNail; 
                }else if (hit.collider.transform.parent.tag == "RoadTrapCollapse")
                {
                    type = CrashType.TrapCollapse;
                }
            }

            // A crash needs the Normal state, no m_IsWudi and no crash already running.
            if ((MainState.Normal == m_MainState) && !m_IsWudi && !m_IsCrashRange)
            {
                CrashThings(type);
                // add effect
                if (m_Effect)
                {

                    m_Effect.StartEffect((uint)BufferType.BUF_OBSTACLE_CRASH);
                }

                Vector3 tempPostion = this.transform.position;

                RaycastHit raycast;
                // The crash point is the terrain up to 50 units below, or the current position if
                // the ray misses. x snaps to the lane: targetXPos 2 clamps to 1, giving x = XUnit.
                // y is then raised by 0.2.
                int ilayerMask = 1 << LayerMask.NameToLayer("Terrain");
                if (Physics.Raycast(this.transform.position, Vector3.down, out raycast, 50.0f, ilayerMask))
                {
                    tempPostion = raycast.point;
                }

                tempPostion.x = Mathf.Clamp(targetXPos, -1, 1) * XUnit;
                tempPostion.y += 0.2f;

                StartCoroutine(SetCrashState((byte)type, tempPostion, 0));
            }            

		}
		else if (hit.collider.tag == "RoadWall")
		{
			// A wall pushes the robot back along X at its current X speed, reversed.
			QueueItem item = new QueueItem();

            item.speed = -1 * m_CharXSpeed;
			item.postion = this.transform.position;
			XInput(item);
		}
        else if (hit.collider.tag == "RoadEnemyBoss")
        {
            SetFinalBossState();
        }
	}

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (other.tag == "RoadGold")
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
            // Unlike the remote player's controller, the robot attacks enemies with no sight
            // check.
            OnTriggerEnemy(other);

            if (m_isTutorial)
            {
                MonsterEffect.Instance().NewEffect(2, other.gameObject.transform);
                other.gameObject.SetActive(false);
            }
        }

        if (other.tag == "RoadEnemyBoss")
        {
            // The boss is hit only when the robot is more than 0.1 units ahead of the master.
            if (m_masterTransform.position.z + 0.1f < this.transform.position.z)
            {
                OnTriggerEnemy(other);

                // set the monster hides
                other.gameObject.SetActive(false);
                AudioMgr.Instance().PlayEffectMusicByAudioType(AudioType.AD_KILL);
            }
        }

        if (other.tag == "StepEvent")
        {
            // Step points, picked by object name, switch the robot into guide states.
            if (other.name == "StepEventPoint2_5(Clone)")
            {
                m_MainState = MainState.GuideNPCStop;
                m_Character.Idle();
                GuideManager.Instance().NPCTouchStep5();
            }
            if (other.name == "StepEventPoint4(Clone)")
            {
                m_MainState = MainState.GuideNPCStop;
                m_Character.Idle();
            }
            m_isTutorial = true;
        }
        if (other.tag == "StepBorn")
        {
            if (other.name == "StepBornPoint2(Clone)")
            {
                Debug.Log("NPC touch 2 born pt");
                m_MainState = MainState.GuideNPCShowRun;
                GuideManager.Instance().NPCTouchBorn2();
            }
        }
    }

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

    protected override void OnPassRoadFinal()
    {
        base.OnPassRoadFinal();

        // Sends the arrival only when no player in the manager has a larger account ID than the
        // master; with no players, it always sends. A master ID of 5 with players 3 and 7 sends
        // nothing, since 5 < 7.
        bool isLastArrived = true;
        Dictionary<uint, Player> dic = CharacterManager.Instance().GetPlayers();
        foreach (Player curPlayer in dic.Values)
        {
            if (m_master.GetAccountID() < curPlayer.GetAccountID())
            {
                isLastArrived = false;
                break;
            }
        }

        if (isLastArrived)
        {
            SendRobortArriveEnd();
        }
    }

    private void SendRobortArriveEnd()
    {
        uint playerID = m_Character.GetAccountID();
        // Nothing is sent unless both the account ID and the room ID are positive.
        if (playerID > 0 && m_nRoomID > 0)
        {
            // The value sent as the use time is the robot's z position, rounded to an integer.
            uint dwUseTime = (uint)Mathf.RoundToInt(this.transform.position.z);
            SocketMessage.SendBegin("login", 20027u);
            SocketMessage.SendUint(playerID);
            SocketMessage.SendUint(m_nRoomID);
            SocketMessage.SendByte(0);
            SocketMessage.SendUint(dwUseTime);
            SocketMessage.SendEnd();

        }
    }

    /// <summary>
    /// The robot is not driven by server range or crash messages; both handlers only log.
    /// </summary>
    public void onServerRange(byte actionType, Vector3 position, uint nTime)
    {
		Debug.LogError("======================= robot recive ServerRange==================");
    }

    public override void onServerCrash(byte nLapseType, Vector3 position, uint nTime)
    {	
		Debug.LogError("======================= robot recive onServerCrash==================");
    }

    /// <summary>
    /// Ignored during a crash or in the Stop state. A speed matching the current Y state is queued;
    /// otherwise the queue is cleared and the item applied at once.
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
        SetStopState();
        EndCrashSlide();
    }

    protected override void CrashThings(CrashType crashtype)
    {
        base.CrashThings(crashtype);
        // add effect
        if (m_Effect)
        {
            m_Effect.StartEffect((uint)BufferType.BUF_OBSTACLE_CRASH);
        }
    }

    /// <summary>
    /// Flags are tested in the order Up, Down, Left, Right, so a direction with both Up and Left
    /// set acts as Up. Up and Down give Y speed 1 and -1; Left and Right give X speed -1 and 1.
    /// </summary>
    public void OnChangeDirection(FingerGestures.SwipeDirection direction)
    {
        if (m_isGuide || m_isItemEffect)
        {
            return;
        }

        QueueItem item = new QueueItem();
        item.postion = this.transform.position;
        if ((direction & FingerGestures.SwipeDirection.Up) == FingerGestures.SwipeDirection.Up)
        {
            item.speed = 1;
            YInput(item);
        }
        else if ((direction & FingerGestures.SwipeDirection.Down) == FingerGestures.SwipeDirection.Down)
        {
            item.speed = -1;
            YInput(item);
        }
        else if ((direction & FingerGestures.SwipeDirection.Left) == FingerGestures.SwipeDirection.Left)
        {
            item.speed = -1;
            XInput(item);
        }
        else if ((direction & FingerGestures.SwipeDirection.Right) == FingerGestures.SwipeDirection.Right)
        {
            item.speed = 1;
            XInput(item);
        }
    }
	
	/// <summary>
	/// Applies a swipe after waitTime seconds.
	/// </summary>
	public IEnumerator WaitMove(float waitTime, FingerGestures.SwipeDirection direction)
	{
		yield return new WaitForSeconds(waitTime);
		OnChangeDirection(direction);
	}
    
    /// <summary>
    /// Works only while GAMING. An unknown item ID logs and stops, and in guide mode only
    /// IT_ITEM_SLOW items pass.
    /// </summary>
    public void AddOneRandomItem(uint nItemID)
    {
        if (m_GameState != GameState.GAMING)
        {
            return;
        }

        ItemTemplate itemTemplate = ItemTemplateMgr.Instance().GetItemData(nItemID);
        if (itemTemplate == null)
        {
            Debug.LogError("buffer null ID[" + nItemID + "]");
            return;
        }

        EItemType curItemType = itemTemplate.GetItemType();
        if (m_isGuide && curItemType != EItemType.IT_ITEM_SLOW)
        {
            return;
        }

        m_CurItemID = nItemID;
        SendUseItem();
    }
    
    public void SendUseItem()
    {
        if (m_nRoomID == 0)
        {
            return;
        }

        if (m_CurItemID == 0)
        {
            return;
        }

        // Sends one message per target, each stamped with the current server time. m_CurItemID is
        // then cleared, so a repeated call sends nothing; an empty target list sends nothing but
        // still clears it.
        List<uint> players = GetTargetPlayer(m_CurItemID);
        foreach (uint curPlayer in players)
        {
            uint curTime = TimeManager.Instance().LocalTime2ServerTime();
            SocketMessage.SendBegin("login", 20021u);
            SocketMessage.SendUint(m_Character.GetAccountID());
            SocketMessage.SendUint(m_nRoomID);
            SocketMessage.SendUint(m_CurItemID);
            SocketMessage.SendUint(curPlayer);
            SocketMessage.SendUint(curTime);
            SocketMessage.SendEnd();
        }
        m_CurItemID = 0;
    }

    /// <summary>
    /// MINE targets the robot itself, FRONT the nearest player or master ahead in z, and ALL every
    /// player except the robot, plus the master. Any other scope gives an empty list.
    /// </summary>
    List<uint> GetTargetPlayer( uint curItemID )
    {
        List<uint> players = new List<uint>();
        ItemScopeType type = ItemTemplateMgr.Instance().GetItemScopeType(curItemID);
        switch (type)
        {
            case ItemScopeType.ITEM_SCOPE_MINE:
                players.Add(m_Character.GetAccountID());
                break;
            case ItemScopeType.ITEM_SCOPE_FRONT:
                {
                    Dictionary<uint, Player> dic = CharacterManager.Instance().GetPlayers();
                    // Slot 0 holds 0 until a closer character ahead within 10000 units replaces
                    // it. With the robot at z 100, a player at 130 and the master at 115, the gaps
                    // are 30 and then 15, so the master is chosen.
                    players.Add(0);
                    float curDistance = 10000;
                    float tempDistance = 0;

                    foreach(uint curID in dic.Keys)
                    {
                        Player curPlayer = dic[curID];
                        if (curPlayer != null && curID != m_Character.GetAccountID())
                        {
                            tempDistance = curPlayer.transform.position.z - this.transform.position.z;
                            if (tempDistance > 0 && tempDistance < curDistance)
                            {
                                curDistance = tempDistance;
                                players[0] = curID;
                            }
                        }
                    }

                    tempDistance = m_master.transform.position.z - this.transform.position.z;
                    if (tempDistance > 0 && tempDistance < curDistance)
                    {
                        curDistance = tempDistance;
                        players[0] = m_master.GetAccountID();
                    }
                }
                break;
            case ItemScopeType.ITEM_ALL:
                Dictionary<uint, Player> dic1 = CharacterManager.Instance().GetPlayers();
                foreach (uint curID in dic1.Keys)
                {
                    if (curID != m_Character.GetAccountID())
                    {
                        players.Add(curID);
                    }
                }

                players.Add(m_master.GetAccountID());
                break;
            default:
                break;
        }

        return players;
    }

    protected override void OnPassRoadEnd()
    {
        base.OnPassRoadEnd();

        if (m_playerId > 0)
        {
            RoadManager.Instance().SetCharacterRoad(m_playerId, nCurrentRoadIndex);
        }
    }

    protected override void OnBufferStart(BufferType bufType, Buffer buf)
    {
        base.OnBufferStart(bufType, buf);
        // These two buffers block swipe input until their stop event.
        if (bufType == BufferType.BUF_ROLLBACK || bufType == BufferType.BUF_ZHEZHAO)
        {
            m_isItemEffect = true;
        }
    }

    protected override void OnBufferStop(BufferType bufType)
    {
        base.OnBufferStop(bufType);
        if (bufType == BufferType.BUF_ROLLBACK || bufType == BufferType.BUF_ZHEZHAO)
        {
            m_isItemEffect = false;
        }
    }
}
