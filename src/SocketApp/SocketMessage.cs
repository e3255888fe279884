/*
 * Builds outgoing frames and reads incoming payloads through static state, so only one message can
 * be built and one payload read at a time. A send runs SendBegin, then any Send* calls that append
 * host-order BitConverter bytes to m_SendData, then SendEnd, which puts a 4-byte total size and
 * the 4-byte protocol in front and hands the frame to the named SocketClient. A read runs
 * ReceiveBegin on a payload, then Receive* calls that advance one shared offset, then ReceiveEnd.
 * The bytes carry no field types, so readers must call the same types in the same order the sender
 * wrote them.
 */
using System;
using System.Net.Sockets;
using System.Linq;
using System.Text;

/// <summary>
/// 客户端和服务端的Socket消息通信类
/// </summary>
public class SocketMessage
{
	/// <summary>
	/// Set only when SendBegin found a connected client; every Send* call is ignored while it is
	/// null, so values appended after a failed SendBegin are dropped.
	/// </summary>
	static private SocketClient m_SendSocket = null;
	static private byte[] m_SendHead = null;
	static private byte[] m_SendData = null;
	static private byte[] m_ReceiveData = null;
	static private int m_ReceiveOffset = 0;

	//协议号
	static private uint m_nProtocol = 0;

	/// <summary>
	/// An unregistered name or a disconnected client leaves all send state as it was.
	/// </summary>
	public static void SendBegin(string strSocketName, uint nProtocol)
	{
		SocketClient socket = CommunicationMgr.Instance().GetSocketClient(strSocketName);
		if (socket != null && socket.IsConnected())
		{
			m_SendSocket = socket;
			m_SendHead = BitConverter.GetBytes(nProtocol);

			m_nProtocol = nProtocol;
		}
	}

	public static void SendEnd()
	{
		if (m_SendSocket != null)
		{
			uint nDataSize;
			if (m_SendData == null)
				nDataSize = 0;
			else
				nDataSize = (uint)m_SendData.Length;

			// 将协议大小放到协议头的头部
			byte[] arrSendSize = BitConverter.GetBytes(nDataSize + SocketPackageProcess.s_nPackageHeadLength);
			// Example: one SendInt gives 4 data bytes, so the size field is 4 + 8 = 12, counting
			// the header as well as the data, and the frame is size, protocol, int.
			m_SendHead = arrSendSize.Concat(m_SendHead).ToArray();

			DLogView.Log("S msg=" + m_nProtocol + ",time=" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second);
			if (nDataSize == 0)
			{
				m_SendSocket.SendMessage(m_SendHead);
			}
			else
			{
				m_SendSocket.SendMessage(m_SendHead.Concat(m_SendData).ToArray());
			}
		}

		// State is reset whether or not anything was sent, so nothing from this message carries
		// into the next SendBegin.
		m_SendSocket = null;
		m_SendHead = null;
		m_SendData = null;
		m_nProtocol = 0;
	}

	public static void SendShort(short sValue)
	{
		if (m_SendSocket != null)
		{
			if (m_SendData == null)
			{
				m_SendData = BitConverter.GetBytes(sValue);
			}
			else
			{
				m_SendData = m_SendData.Concat<byte>(BitConverter.GetBytes(sValue)).ToArray();
			}
		}
	}

	public static void SendInt(int iValue)
	{
		if (m_SendSocket != null)
		{
			if (m_SendData == null)
			{
				m_SendData = BitConverter.GetBytes(iValue);
			}
			else
			{
				m_SendData = m_SendData.Concat<byte>(BitConverter.GetBytes(iValue)).ToArray();
			}
		}
	}

	public static void SendLong(long lValue)
	{
		if (m_SendSocket != null)
		{
			if (m_SendData == null)
			{
				m_SendData = BitConverter.GetBytes(lValue);
			}
			else
			{
				m_SendData = m_SendData.Concat<byte>(BitConverter.GetBytes(lValue)).ToArray();
			}
		}
	}

	public static void SendUint(uint nValue)
	{
		if (m_SendSocket != null)
		{
			if (m_SendData == null)
			{
				m_SendData = BitConverter.GetBytes(nValue);
			}
			else
			{
				m_SendData = m_SendData.Concat<byte>(BitConverter.GetBytes(nValue)).ToArray();
			}
		}
	}

	public static void SendBool(bool bValue)
	{
		if (m_SendSocket != null)
		{
			if (m_SendData == null)
			{
				m_SendData = BitConverter.GetBytes(bValue);
			}
			else
			{
				m_SendData = m_SendData.Concat<byte>(BitConverter.GetBytes(bValue)).ToArray();
			}
		}
	}

	public static void SendByte(byte btValue)
	{
		if (m_SendSocket != null)
		{
			if (m_SendData == null)
			{
				m_SendData = new byte[] { btValue };
			}
			else
			{
				m_SendData = m_SendData.Concat<byte>(new byte[] { btValue }).ToArray();
			}
		}
	}

	public static void SendDouble(double dValue)
	{
		if (m_SendSocket != null)
		{
			if (m_SendData == null)
			{
				m_SendData = BitConverter.GetBytes(dValue);
			}
			else
			{
				m_SendData = m_SendData.Concat<byte>(BitConverter.GetBytes(dValue)).ToArray();
			}
		}
	}

	public static void SendFloat(float fValue)
	{
		if (m_SendSocket != null)
		{
			if (m_SendData == null)
			{
				m_SendData = BitConverter.GetBytes(fValue);
			}
			else
			{
				m_SendData = m_SendData.Concat<byte>(BitConverter.GetBytes(fValue)).ToArray();
			}
		}
	}

	public static void SendString(string strValue)
	{
		if (m_SendSocket != null)
		{
			// The prefix is the UTF-8 byte count, not the character count; the cast to short keeps
			// 16 bits, so ReceiveString reads back only strings whose encoded size is at most
			// 32767 bytes.
			short sLength = (short)Encoding.UTF8.GetByteCount(strValue);

			if (m_SendData == null)
			{
				m_SendData = BitConverter.GetBytes(sLength);
				m_SendData = m_SendData.Concat<byte>(Encoding.UTF8.GetBytes(strValue)).ToArray();
			}
			else
			{
				m_SendData = m_SendData.Concat<byte>(BitConverter.GetBytes(sLength)).ToArray();
				m_SendData = m_SendData.Concat<byte>(Encoding.UTF8.GetBytes(strValue)).ToArray();
			}
		}
	}

	public static void ReceiveBegin(byte[] data)
	{
		m_ReceiveData = data;
		// Reads start at the first byte of the array given.
		m_ReceiveOffset = 0;
	}

	public static void ReceiveEnd()
	{
		m_ReceiveData = null;
		m_ReceiveOffset = 0;
	}

	public static bool ReceiveBool()
	{
		// Each reader checks that its full width remains; if not, it returns the type's default
		// and leaves the offset where it was, so a short payload yields zeros instead of an
		// exception.
		if (m_ReceiveData == null || m_ReceiveData.Length < m_ReceiveOffset + 1)
		{
			return false;
		}

		// Any nonzero byte reads as true.
		bool bValue = BitConverter.ToBoolean(m_ReceiveData, m_ReceiveOffset);
		m_ReceiveOffset += 1;
		return bValue;
	}

	public static byte ReceiveByte()
	{
		if (m_ReceiveData == null || m_ReceiveData.Length < m_ReceiveOffset + 1)
		{
			return 0;
		}

		byte btValue = m_ReceiveData[m_ReceiveOffset];
		m_ReceiveOffset += 1;
		return btValue;
	}

	public static short ReceiveShort()
	{
		if (m_ReceiveData == null || m_ReceiveData.Length < m_ReceiveOffset + 2)
		{
			return 0;
		}

		short sValue = BitConverter.ToInt16(m_ReceiveData, m_ReceiveOffset);
		m_ReceiveOffset += 2;
		return sValue;
	}

	public static int ReceiveInt()
	{
		if (m_ReceiveData == null || m_ReceiveData.Length < m_ReceiveOffset + 4)
		{
			return 0;
		}

		int iValue = BitConverter.ToInt32(m_ReceiveData, m_ReceiveOffset);
		m_ReceiveOffset += 4;
		return iValue;
	}

	public static long ReceiveLong()
	{
		if (m_ReceiveData == null || m_ReceiveData.Length < m_ReceiveOffset + 8)
		{
			return 0;
		}

		long lValue = BitConverter.ToInt64(m_ReceiveData, m_ReceiveOffset);
		m_ReceiveOffset += 8;
		return lValue;
	}

	public static uint ReceiveUint()
	{
		if (m_ReceiveData == null || m_ReceiveData.Length < m_ReceiveOffset + 4)
		{
			return 0;
		}

		uint nValue = BitConverter.ToUInt32(m_ReceiveData, m_ReceiveOffset);
		m_ReceiveOffset += 4;
		return nValue;
	}

	public static float ReceiveFloat()
	{
		if (m_ReceiveData == null || m_ReceiveData.Length < m_ReceiveOffset + 4)
		{
			return 0f;
		}

		float fValue = BitConverter.ToSingle(m_ReceiveData, m_ReceiveOffset);
		m_ReceiveOffset += 4;
		return fValue;
	}

	public static double ReceiveDouble()
	{
		if (m_ReceiveData == null || m_ReceiveData.Length < m_ReceiveOffset + 8)
		{
			return 0f;
		}

		double dValue = BitConverter.ToDouble(m_ReceiveData, m_ReceiveOffset);
		m_ReceiveOffset += 8;
		return dValue;
	}

	public static string ReceiveString()
	{
		// A length of zero or below returns an empty string after the 2-byte prefix is consumed;
		// if the prefix itself does not fit, ReceiveShort returns 0 and nothing is consumed.
		short sLength = ReceiveShort();
		if (sLength <= 0)
		{
			return string.Empty;
		}

		// If the declared length runs past the payload, the offset stays just after the prefix.
		if (m_ReceiveData.Length < m_ReceiveOffset + sLength)
		{
			return string.Empty;
		}

		// Example: bytes 03 00 61 62 63 on a little-endian machine give length 3, copy three
		// bytes, return "abc" and leave the offset at 5.
		byte[] arrByte = new byte[sLength];
		for (int nIndex = 0; nIndex < sLength; ++nIndex)
		{
			arrByte[nIndex] = m_ReceiveData[m_ReceiveOffset + nIndex];
		}

		m_ReceiveOffset += sLength;

		string strValue = System.Text.Encoding.UTF8.GetString(arrByte);
		return strValue;
	}
}
