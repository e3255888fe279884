/// <summary>
/// Plain data record for one Boos entry: numeric life, movement and attack-timing stats, plus
/// model, image, name and description strings, with no behaviour.
/// </summary>
public class StageBoosInfo
{
    public ushort nBoosID;
    public uint nBoosLife;
    public uint nBoosMove;
    public uint nBoosDodgeAttack;
    public uint nBoosAttackTime;
    public uint nBoosOneAttackCount;
    public uint nBoosOneAttackInterval;
    public uint nBoosThrowItem;
    public uint nBoosThrowID1;
    public uint nBoosThrowID2;
    public uint nBoosSecindKillID;
    public uint nBoosSize;
    public byte nBoosBloodCount;

    public string strBoosModelID;
    public string strBoosImgID;
    public string strBoosName;
    public string strBoosDesc;
}
