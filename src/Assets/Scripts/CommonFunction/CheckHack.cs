/// <summary>
/// Codes start at 1, so zero matches no reason.
/// </summary>
public enum GEARBOX_REASON
{
    REASON_EXCEPTION = 1, //触发挡板
    REASON_SPEED_UP = 2,  //非法加速
    REASON_SPEED_DOWN = 3,//非法减速
};
