/// <summary>
/// Defines two display modes, activation and upgrade, and a generic single-value callback type.
/// </summary>
public enum ShowTypeEnum
{
    ACTIVE_SHOW_INFO_ACTIVE,   //激活添加   
    ACTIVE_SHOW_INFO_UPDATA,   //添加升级  
}

public delegate void ShopMgrDataEvent<T>(T v);
