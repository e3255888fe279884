/// <summary>
/// One racer's result row: account id, display name and card value.
/// </summary>
public class RaceResultData
{
    public uint accountID;
    public string strName;
    public uint card;

    public RaceResultData()
    {
    }
}
