/// <summary>
/// Stand is 0, so an uninitialized PVEBossState reads as Stand.
/// </summary>
public enum PVEBossState
{
    Stand,      //默认状态
    MoveX,      //移动

}
