/// <summary>
/// Per-player ranking entry; isElimination starts false for every new node.
/// </summary>
public class PlayerRankNode
{
    public uint AccountID;
    public float fDistance;
    public byte DisConnectIndex;
    public bool isElimination = false;
}
