/*
 * Runs one IPv4 TCP connection whose connect and receive complete asynchronously through reusable
 * SocketAsyncEventArgs, while sends block. Received bytes are framed by a SocketPackageProcess on
 * the completion thread and queued under a lock; ProcessMessage, polled by the owner, turns
 * connection changes into events and drains the queue into NewMessageEvent on the polling thread.
 * The receive loop starts only from a successful connect.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

public class SocketClient : IDisposable 
{
	public			event System.EventHandler								ConnectSuccessfulEvent;
	public			event System.EventHandler<SocketErrorEventArgs>			SocketErrorOccuredEvent;
	public			event System.EventHandler<NewSocketMessageEventArgs>	NewMessageEvent;

	private string		m_strIP;
	private int			m_iPort;

	private bool        m_bIsConnected   = false;
	private SocketError m_Error			 = SocketError.Success;

	/// <summary>
	/// Also caps frame size: SocketPackageProcess drops any frame whose total size exceeds this.
	/// </summary>
	public static readonly uint s_nRecvBufferSize	= 8200;
	private        readonly byte[]  m_RecvBuffer	= new byte[s_nRecvBufferSize];
	/// <summary>
	/// Static, so every client instance shares this one lock.
	/// </summary>
	private static readonly object  m_LockObj		= new object();

	private Socket							m_Socket           = null;
	private Queue<SocketPackage>			m_MsgQueue		   = new Queue<SocketPackage>();
	private SocketPackageProcess			m_PackageProcess   = new SocketPackageProcess();

	private SocketAsyncEventArgs			m_ReceiveArgs      = new SocketAsyncEventArgs();
	private SocketAsyncEventArgs			m_ConnectArgs      = new SocketAsyncEventArgs();

	internal SocketClient(string strIP, int iPort)
	{
		m_strIP = strIP;
		m_iPort = iPort;
		m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

		m_ReceiveArgs.Completed += ReceiveArg_Completed;
		m_ReceiveArgs.SetBuffer(m_RecvBuffer, 0, m_RecvBuffer.Length);
		
		m_ConnectArgs.Completed += ConnectArg_Completed;
		// IPAddress.Parse throws on a malformed address, so a bad IP fails here rather than at
		// Connect.
		m_ConnectArgs.RemoteEndPoint = new IPEndPoint(IPAddress.Parse(m_strIP), m_iPort);
	}
	
	#region public interface
	
	public void Dispose()
	{
		Disconnect();

		m_ConnectArgs.Dispose();
		m_ReceiveArgs.Dispose();
		m_MsgQueue.Clear();
		GC.Collect();
	}

	public void Connect()
	{
		if( !m_Socket.Connected)
		{
			// ConnectAsync returns false when it finished synchronously, and then no Completed
			// event fires, so the handler is called directly; every ReceiveAsync call follows the
			// same pattern.
			if (!m_Socket.ConnectAsync(m_ConnectArgs))
				ConnectArg_Completed(this, m_ConnectArgs);
		}
	}
	
	public void Disconnect()
	{
		if( m_Socket.Connected)
		{
			m_Socket.Close();
		}
	}
		
	public bool IsConnected()
	{
		return m_Socket.Connected;
	}

	/// <summary>
	/// 发送消息
	/// </summary>
	public void SendMessage(byte[] buffer)
	{
		m_Socket.Send(buffer);
	}

	public void SendMessage(SocketPackage package)
	{
		byte[] buffer = m_PackageProcess.ProcessPackageToBytes(package);

		SendMessage(buffer);
	}
	
	public void ProcessMessage()
	{
		// m_bIsConnected holds the state seen at the previous poll, so each event fires once per
		// change; a drop reports the last recorded error, which is Success when the peer closed
		// normally.
		if (!m_bIsConnected && IsConnected())
		{
			m_bIsConnected = true;

			if (ConnectSuccessfulEvent != null)
			{
				ConnectSuccessfulEvent(this, new EventArgs());
			}
		}
		else if (m_bIsConnected && !IsConnected())
		{
			m_bIsConnected = false;

			if (SocketErrorOccuredEvent != null)
			{
				SocketErrorOccuredEvent(this, new SocketErrorEventArgs() { SocketError = m_Error });
			}
		}

		// Packages stay queued while NewMessageEvent has no subscribers.
		while (m_MsgQueue.Count != 0 && NewMessageEvent != null)
		{
			SocketPackage package;

			lock (m_LockObj)
			{
				package = m_MsgQueue.Dequeue();
			}

			NewMessageEvent(this, new NewSocketMessageEventArgs() { Message = package });
		}
	}

	#endregion
	
	#region private function
	
	private void SendArg_Completed(object sender, SocketAsyncEventArgs e)
	{
		if (e.SocketError != SocketError.Success)
		{
			UnityEngine.Debug.Log("Socket Error on SendArg_Completed");
			RaiseSocketError(e.SocketError);
			
			// SendArg_Completed fail to close connection
			Disconnect();
		}
	}
	
	private void ReceiveArg_Completed(object sender, SocketAsyncEventArgs e)
	{
		if (e.SocketError == SocketError.Success)
		{
			if (e.BytesTransferred <= 0)
			{
				// Zero bytes on a successful receive is reported through RaiseSocketError with the
				// Success code before the socket is closed.
				UnityEngine.Debug.Log("Socket Error on ReceiveArg_Completed and BytesTransferred = " + e.BytesTransferred);
				RaiseSocketError(e.SocketError);

				// The server has shut down the connection 
				Disconnect();
			}
			else
			{
				SocketPackage[] array = m_PackageProcess.ProcessBytesToPackage(e.Buffer, e.Offset, e.BytesTransferred);

				foreach (SocketPackage package in array)
				{
					lock (m_LockObj)
					{
						m_MsgQueue.Enqueue(package);
					}
				}

				// Re-armed only while connected; a synchronous completion recurses into this
				// handler.
				if (m_Socket.Connected)
				{
					if (!m_Socket.ReceiveAsync(m_ReceiveArgs))
						ReceiveArg_Completed(this, m_ReceiveArgs);
				}
			}
		}
	}

	private void ConnectArg_Completed(object sender, SocketAsyncEventArgs e)
	{
		if (e.SocketError == SocketError.Success)
		{
			StartListen();
		}
		else
		{
			UnityEngine.Debug.Log("Socket Error on ConnectArg_Completed");
			RaiseSocketError(e.SocketError);

			Disconnect();
		}
	}
	
	private void StartListen()
	{
		if (!m_Socket.ReceiveAsync(m_ReceiveArgs))
			ReceiveArg_Completed(this, m_ReceiveArgs);
	}
	
	/// <summary>
	/// Raises the event on the thread that completed the socket operation, not the polling thread,
	/// and records the error for the disconnect report in ProcessMessage.
	/// </summary>
	private void RaiseSocketError(SocketError error)
	{
		m_Error = error;

		if (SocketErrorOccuredEvent != null)
		{
			SocketErrorOccuredEvent(this, new SocketErrorEventArgs() { SocketError = error });
		}
	}
	#endregion
}
