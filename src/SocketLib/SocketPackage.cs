/// <summary>
/// A decoded frame's protocol number and payload; received empty payloads leave Data null.
/// </summary>
public class SocketPackage
{
	public uint Protocol;
	public byte[] Data;
}
