using UnityEngine;

/// <summary>
/// 消息日志: 收发的每条消息打印到日志
/// </summary>
public class DLogView
{
	public static void Log(string strLog)
	{
		Debug.Log(strLog);
	}
}
