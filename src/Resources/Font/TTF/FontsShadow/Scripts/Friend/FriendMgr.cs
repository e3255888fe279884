/*
 * Declares two plain data holders: FriendOnlineAward, one friend's online reward record, and
 * FriendIntimateCfg, one intimacy title with its value and colour.
 */
using UnityEngine;

//线上好友奖励
public class FriendOnlineAward
{
    public uint nHeadID;	//好友头像ID	
    public byte nSex;		//1男2女	       
    public string strName;	//好友名称
    public byte nLevel;	    //好友等级
    public uint nIntimate;	//你和好友的亲密度数值	
    public byte bAwardType;	//0为无奖励，1为金钱奖励，2为性灵奖励
    public uint nAward;	    //好友奖励数量

    public FriendOnlineAward()
    {
    }

}
//亲密度称谓
public class FriendIntimateCfg
{
    public string strName;
    public uint nIntimate;
    public string strColour;
    public FriendIntimateCfg()
    {
    }
}
