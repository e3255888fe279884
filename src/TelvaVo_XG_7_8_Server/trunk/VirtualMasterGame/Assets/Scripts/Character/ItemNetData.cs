
// 服务器发来的背包道具信息
public class ItemNetData
{
    public uint nTemplateID;    // 模板id
    public uint nBuyTime;       // 购买时间
    public int nExpiryTime;     // 过期时间(-1永久)
    public byte nIsUsing;       // 是否穿戴
    public int nLimitNumber;    // 剩余次数
    public byte nUpLevel;       // 升级等级
}
