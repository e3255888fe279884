/// <summary>
/// Per-stage progress record; StageItem casts its byte fields to StageState and StageRank.
/// </summary>
public class StageData
{
    public ushort nStageID;
    public byte nStageState;
    public byte nStageStars;
    public byte nStageRank;
}
