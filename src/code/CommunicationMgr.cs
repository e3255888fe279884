/*
 * Unity singleton that owns named SocketClients, polls them every frame and keeps a heartbeat on
 * the most recently registered one. Update calls ProcessMessage on each client, so connection
 * events and packages reach this class on the main thread; each package goes to
 * SocketMessageDispatcher with the script registered for its protocol, or null. A socket error
 * sets a flag that Update handles after the polling loop by removing the "login" client and
 * showing an error message box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommunicationMgr : MonoBehaviour
{	
	#region 事件==========================================================================

	public event System.EventHandler ConnectSuccessfulEvent;
	public event System.EventHandler<SocketErrorEventArgs> SocketErrorOccuredEvent;
	public event System.EventHandler<NewSocketMessageEventArgs> NewMessageEvent;
	
	#endregion

	#region 全局变量==========================================================================

	private static CommunicationMgr		s_Instance 			= null;
	
	private bool 						bSocketISConnect	= false;

	public bool                         bDetectionHeartbeat { get; set; }
	private bool						m_bSocketIsError    = false;
	private int							nHeartBeatSocketErr = 0;
	private int                         nSocketErrType = 0;

	private Dictionary<string, SocketClient>	m_SocketClientArray 		= new Dictionary<string, SocketClient>();
	private Dictionary<PROTOCOL, MonoBehaviour> m_MessageObjects 			= new Dictionary<PROTOCOL, MonoBehaviour>();

	private string mstrSocketName = "";
	private int    mSocketPort=0;
	#endregion

	public static CommunicationMgr Instance()
	{
		if( s_Instance == null )
		{
			s_Instance = KernelManager.Instance().AddKernel<CommunicationMgr>();
		}
		
		return s_Instance;
	}

	public void OnDestroy()
	{
		foreach (string strKey in m_SocketClientArray.Keys)
		{
			m_SocketClientArray[strKey].Dispose();
		}

		m_SocketClientArray.Clear();
	}

	public void Update()
	{
		foreach (string strKey in m_SocketClientArray.Keys)
		{
			m_SocketClientArray[strKey].ProcessMessage();
		}

		// Handled here rather than in the error handler, because removing a client during the loop
		// above would change the dictionary while its Keys are enumerated, which throws.
		if (m_bSocketIsError)
		{
			UnRegisterSocket("login");
			ShowSocketErrorUI(nHeartBeatSocketErr);
			m_bSocketIsError = false;
		}
	}

	public SocketClient RegisterSocket(string strName, string strIP, int iPort)
	{
		// An existing name returns its client unchanged and ignores the new IP and port; only a
		// new name updates mstrSocketName, which the heartbeat targets. No connection starts here.
		if (! m_SocketClientArray.ContainsKey(strName))
		{
			SocketClient newSocket = new SocketClient(strIP, iPort);
			
			newSocket.ConnectSuccessfulEvent	+= OnSocketConnectSuccesssful;
			newSocket.SocketErrorOccuredEvent	+= OnSocketErrorOccured;
			newSocket.NewMessageEvent			+= OnSocketNewMessage;

			m_SocketClientArray.Add(strName, newSocket);
			mstrSocketName = strName;
			mSocketPort = iPort;
		}

		return m_SocketClientArray[strName];
	}
	
	public void UnRegisterSocket(string strName)
	{
		if (m_SocketClientArray.ContainsKey(strName))
		{
			m_SocketClientArray[strName].Dispose();
		}

		// Remove does nothing for an unknown name.
		m_SocketClientArray.Remove(strName);
	}

	public void SocketConnect(string strName)
	{
		if( m_SocketClientArray.ContainsKey(strName))
		{
			m_SocketClientArray[strName].Connect();
		}
	}
	
	public void SocketDisconnect(string strName)
	{
		if( m_SocketClientArray.ContainsKey(strName))
		{
			m_SocketClientArray[strName].Disconnect();
		}
	}

	public SocketClient GetSocketClient(string strSocketName)
	{
		if (!m_SocketClientArray.ContainsKey(strSocketName))
		{
			return null;
		}

		return m_SocketClientArray[strSocketName];
	}

	public void OnSocketConnectSuccesssful(object sender, System.EventArgs e)
	{
		bSocketISConnect    = true;
		bDetectionHeartbeat = false;
		// Stopping by name first keeps reconnects from running two heartbeat loops.
		StopCoroutine("DelaySendHeartbeat");
		StartCoroutine("DelaySendHeartbeat");
	}
	
	public void OnSocketErrorOccured(object sender, SocketErrorEventArgs e)
	{
		Debug.Log(string.Format("----网络连接异常:error[{0}]",e.SocketError));

		nSocketErrType   = (int)e.SocketError.GetTypeCode();
		bSocketISConnect = false;
		m_bSocketIsError    = true;
		bDetectionHeartbeat = false;
	}

	public void OnSocketNewMessage(object sender, NewSocketMessageEventArgs e)
	{
		MonoBehaviour script = null;
		// Protocols without a registered script are still dispatched, with a null script.
		if (m_MessageObjects.ContainsKey((PROTOCOL)e.Message.Protocol))
		{
			script =  m_MessageObjects[(PROTOCOL)e.Message.Protocol];
		}

		SocketMessageDispatcher.Dispatcher(e.Message, script);
	}

	public void RegisterMessageObject(PROTOCOL eProtocol, MonoBehaviour script)
	{
		if( m_MessageObjects.ContainsKey(eProtocol) )
		{
			m_MessageObjects[eProtocol] = script;
		}
		else
		{
			m_MessageObjects.Add(eProtocol, script);
		}
	}
	
	public void UnRegisterMessageObject(PROTOCOL eProtocol)
	{
		if( m_MessageObjects.ContainsKey(eProtocol) )
		{
			m_MessageObjects.Remove(eProtocol);
		}
	}

	public void ShowSocketErrorUI(int nHeartBeatErr)
	{
		string strMessage = StringManager.Instance().Get(141);// 网络错误，请返回重新登录...
		// The argument is not read; the heartbeat error marker is reset for the next failure.
		nHeartBeatSocketErr = 0;

		MessageBoxUIShowMgr.Instance().ShowSocketErrUI( strMessage );
	}

	IEnumerator DelaySendHeartbeat()
	{
		// Every 15 seconds either sends a heartbeat or, if the flag set by the last send is still
		// true, disconnects; bDetectionHeartbeat must be cleared through its public setter within
		// that interval to keep the connection.
		yield return 0;
		while (bSocketISConnect)
		{
			if (bDetectionHeartbeat)
			{
				Debug.Log(string.Format("-----心跳检测断网-----"));
				nHeartBeatSocketErr = 1;
				// The next ProcessMessage reports the drop, and its error handler clears
				// bSocketISConnect, ending this loop.
				SocketDisconnect(mstrSocketName);
			}
			else
			{
				CS_HEARTBEAT();
			}
			yield return new WaitForSeconds(15f);
		}
	}

	void CS_HEARTBEAT()
	{
		SocketMessage.SendBegin(mstrSocketName, 9998u);
		SocketMessage.SendEnd();
		// Set even when SendBegin found no connected client and nothing was sent, so the next tick
		// disconnects.
		bDetectionHeartbeat = true;
	}

	public void ReceiveHeartBeat(bool bReceive)
	{
	}
}
