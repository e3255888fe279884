/*
 * Carries a SocketError code to SocketErrorOccuredEvent handlers.
 */
using System;
using System.Net.Sockets;

public class SocketErrorEventArgs : EventArgs
{
	public SocketError SocketError
	{
		get;
		set;
	}
}
