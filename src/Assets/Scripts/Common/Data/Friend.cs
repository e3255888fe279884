/// <summary>
/// 好友信息
/// </summary>
public class Friend
{
    /// <summary>
    /// Plain data holder. nSex, nLevel and bIsOnline are bytes, so level can only range from 0 to
    /// 255.
    /// </summary>
    public uint nHeadID;                 //玩家头像
    public byte nSex;                    //玩家性别
    public string strName;               //玩家姓名
    public byte nLevel;                  //玩家等级
    public string strSign;               //玩家个性签名
    public byte bIsOnline;               //玩家是否在线
    public uint nQinMiDu;            //亲密度
}
