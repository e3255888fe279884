/*
 * Sends enter-room and quit-room requests on the "login" socket. It also forwards added-player
 * notices to whatever handler is set on the playerEnterRoom delegate. Start registers this object
 * for enter-room and add-player messages, but only if the login client exists and is connected at
 * that moment.
 */
using UnityEngine;

public class RoomSocket : MonoBehaviour
{
    public delegate void MasterEnterRoom(byte nPos);
    public MasterEnterRoom masterEnterRoom;

    public delegate void PlayerEnterRoom(uint nPlayerID, byte nPos);
    public PlayerEnterRoom playerEnterRoom;

    void Start()
    {
        CommunicationMgr commMgr = CommunicationMgr.Instance();

        SocketClient client = commMgr.GetSocketClient("login");
        if (client != null && client.IsConnected())
        {
            commMgr.RegisterMessageObject(PROTOCOL.SC_ENTER_ROOM, this);
            commMgr.RegisterMessageObject(PROTOCOL.SC_ADD_PLAYER, this);
        }
    }

    //退出房间 暂时也用于 有玩家退出房间
    public void CS_QUIT_ROOM(uint nRoomID)
    {
        uint nRoomIdTemp = nRoomID;
        // A room id of zero, or a missing master, sends nothing. Otherwise the master's account id
        // is sent, followed by the room id.
        if (nRoomIdTemp > 0)
        {
            Master mst = CharacterManager.Instance().GetMaster();
            if (null == mst) return;

            SocketMessage.SendBegin("login", 20004);
            SocketMessage.SendUint(mst.GetAccountID());
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendEnd();
        }
    }

    //进入指定id房间
    public void CS_ENTER_ROOM(uint nRoomID)
    {
        // Uses the same guards and field order as CS_QUIT_ROOM, with a different message id.
        if (nRoomID > 0)
        {
            Master mst = CharacterManager.Instance().GetMaster();
            if (null == mst) return;

            SocketMessage.SendBegin("login", 20026);
            SocketMessage.SendUint(mst.GetAccountID());
            SocketMessage.SendUint(nRoomID);
            SocketMessage.SendEnd();
        }
    }

    public void OnAddPlayer(uint nPlayerID, byte nRoomPos)
    {
        // If no handler is set, the notice is dropped.
        if (playerEnterRoom != null)
            playerEnterRoom(nPlayerID, nRoomPos);
    }

    //房间开始游戏
    public void OnGameStart()
    {
    }

    //处理离开房间的玩家
    public void OnDelPlayer(uint nAccountID)
    {

    }

    //玩家满，自动开始游戏 点击OK 隐藏
    public void OnRoomMerFull()
    {

    }
}
