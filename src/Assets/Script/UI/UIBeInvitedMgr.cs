using UnityEngine;

public class FriendRoomData
{
    public uint nAccount;       //邀请玩家的账号
    public string strName;      //邀请玩家的昵称
    public byte bSex;           //邀请玩家的性别      
    public byte bLevel;         //邀请玩家的等级
    public uint nRoomID;        //邀请玩家所在的房间ID
}

/// <summary>
/// Same invitation as FriendRoomData without sex and level, plus a display countdown.
/// </summary>
public class BeInvitedData
{
    public uint nAccount;       //邀请玩家的账号
    public string strName;      //邀请玩家的昵称
    public uint nRoomID;        //邀请玩家所在的房间ID
    public float fCDTime;       //界面显示的时间
}
