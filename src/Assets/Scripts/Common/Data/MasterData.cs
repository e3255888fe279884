/// <summary>
/// 主角数据
/// </summary>
public class MasterData : PlayerData
{

}
