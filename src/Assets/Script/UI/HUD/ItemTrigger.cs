/*
 * Handles picking up an item when a character walks into its trigger collider. When the local
 * master enters, the item hides itself, the pickup is reported to the server and the item is
 * handed to the game controller, depending on the game mode. When a robot enters, only one client
 * in the room sends the report. Each robot's account ID is then remembered so it triggers at most
 * once while the item stays enabled.
 */
using UnityEngine;

public class ItemTrigger : MonoBehaviour {
    public int m_ItemID = 1;
    Master m_Master;
    uint nAccountID;
	uint nRoomID;
	System.Collections.Generic.List<uint> m_triggerList;

    void Awake()
    {
		// Account and room IDs are cached once here; if there is no master, every later trigger is
		// ignored.
		m_Master = CharacterManager.Instance ().GetMaster();
		if( null != m_Master )
		{
        	nAccountID = m_Master.GetAccountID();
        	nRoomID = m_Master.GetMasterCurRoomID();
		}
		m_triggerList = new System.Collections.Generic.List<uint>();
    }

	/// <summary>
	/// Clearing the list lets robots trigger this item again after it is reactivated.
	/// </summary>
	void OnDisable() {
		m_triggerList.Clear ();
	}
    void OnTriggerEnter(Collider other)
    {
		if( null == m_Master )
		{
			return;
		}

        Character pEntity = other.transform.GetComponent<Character>();
		if( m_triggerList.Exists( a => a == pEntity.GetAccountID()) )
		{
			return;
		}
        if (pEntity.GetCharaterType() == CharacterType.MASTER)
        {
			// Hiding the object also runs OnDisable, which empties the robot list.
			gameObject.SetActive( false );
			// In mode 64 the server message and the task update are skipped, but the controller
			// below still receives the item.
			if( m_Master.nGameMode != 64 )
			{
        	if(nRoomID <= 0) 
			{
				Debug.LogError("RoomID == 0!");
				return;
			}
        	SocketMessage.SendBegin("login", 20020);
        	SocketMessage.SendUint(nAccountID);
        	SocketMessage.SendUint(nRoomID);
        	SocketMessage.SendUint((uint)m_ItemID);
				SocketMessage.SendEnd();
				// 捡道具更新随机任务
				TaskMgr.Instance().UpdateRandTask(TaskFinish.TASK_FINISH_PICK_ITEM, 1);
			}
			if( m_Master.nGameMode == 1 || m_Master.nGameMode == 64 || m_Master.nGameMode == 65 )
			{
				MasterGameController p = m_Master.GetController() as MasterGameController;
				if( null != p )
				{
					p.AddOneRandomItem ( (uint) m_ItemID );		
				}
			}
			else if( m_Master.nGameMode == 8)
			{
				PVEMasterGameController p = m_Master.GetController() as PVEMasterGameController;
				if( null != p )
				{
					p.AddOneRandomItem( (uint) m_ItemID );	
				}
			}
			else
			{
				AudioMgr.Instance().PlayEffectMusicByAudioType( AudioType.AD_ITEM );
			}
        }
        else if (pEntity.GetCharaterType() == CharacterType.ROBOT)
        {
			bool bFlag = true;
			System.Collections.Generic.Dictionary<uint, Player> lstPlayers = CharacterManager.Instance().GetPlayers();
			foreach( Player p in lstPlayers.Values)
			{
				// The report is sent only if the master's ID is not below any player's. Example:
				// with master 5 and players 3 and 7, 7 is larger, so this client stays silent.
				if( this.m_Master.GetAccountID() < p.GetAccountID())
				{
					bFlag = false;
					break;
				}
			}
			// 为了减少通信，在房间中自己ID最大时，发一条找到道具的消息。
            if (bFlag)
            {
            	SocketMessage.SendBegin("login", 20020);
                SocketMessage.SendUint(pEntity.GetAccountID());
            	SocketMessage.SendUint(nRoomID);
            	SocketMessage.SendUint((uint)m_ItemID);
            	SocketMessage.SendEnd();
             }
			// The robot is recorded even when this client did not send, so its later entries are
			// ignored on every client.
			m_triggerList.Add( pEntity.GetAccountID() );
        }
    }
}
