//掉线顺序：0表示没有掉线，第一个掉线的是1，之后依次加1
public enum DisConnectIndex : byte
{
	/// <summary>
	/// The byte base type limits indices to 0 through 255.
	/// </summary>
	NO_DISCONNECT = 0,
	DISCONNECT_INDEX_ONE = 1,
}
