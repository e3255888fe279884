/*
 * Carries one received SocketPackage to NewMessageEvent handlers.
 */
using System;

public class NewSocketMessageEventArgs : EventArgs
{
	public SocketPackage Message
	{
		get;
		set;
	}
}
