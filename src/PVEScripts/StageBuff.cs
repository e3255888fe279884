/// <summary>
/// Plain record pairing a POINT_BUFF with a value, price, description and image.
/// </summary>
public class StageBuffCfg
{
    public POINT_BUFF mStageBuffID;
    public int nPublicValue1;
    public int nBuffPrice;
    public string nBuffDesc;
    public string strBuffImgID;
}
