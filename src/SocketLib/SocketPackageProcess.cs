/*
 * Splits a TCP byte stream into frames of 4-byte total size, 4-byte protocol and payload, even
 * when reads split or merge frames, and builds the same layout for sending. Incoming bytes go into
 * a queue; the parser dequeues whole headers and payloads and holds a parsed header in
 * m_nTempProtocol and m_nTempDataSize until its payload has arrived, so one instance must serve
 * one stream in order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;

public class SocketPackageProcess : IDisposable
{
	#region 全局变量================================================================

	/// <summary>
	/// Size field plus protocol field, 4 bytes each.
	/// </summary>
	public static    uint			s_nPackageHeadLength = 8;
	private readonly Queue<byte>	m_ByteQueue			 = new Queue<byte>();

	private uint m_nTempProtocol = 0;
	private uint m_nTempDataSize = 0;
	#endregion

	public SocketPackage[] ProcessBytesToPackage(byte[] buffer, int offset, int count)
	{
		for (int nIndex = offset; nIndex < offset + count; nIndex++)
		{
			m_ByteQueue.Enqueue(buffer[nIndex]);
		}
		
		return ProcessByteQueueToPackage();
	}

	public byte[] ProcessPackageToBytes(SocketPackage package)
	{
		// Needs non-null Data. Example: 3 payload bytes give a total size of 8 + 3 = 11.
		byte[] arrTotalSize = BitConverter.GetBytes(s_nPackageHeadLength + (uint)package.Data.Length);
		byte[] arrProtocol = BitConverter.GetBytes(package.Protocol);

		byte[] arrPackage = arrTotalSize.Concat(arrProtocol).ToArray();
		arrPackage = arrPackage.Concat(package.Data).ToArray(); 

		return arrPackage;
	}

	public void Dispose()
	{
		m_ByteQueue.Clear();
		m_nTempProtocol = 0;
		m_nTempDataSize = 0;
	}
	
	#region 私有接口================================================================

	private void RemoveFromQueue(uint count)
	{
		for (uint nIndex = 0; nIndex < count; ++nIndex)
		{
			m_ByteQueue.Dequeue();
		}
	}
	
	private SocketPackage[] ProcessByteQueueToPackage()
	{
		List<SocketPackage> listPackage = new List<SocketPackage>();

		while (m_ByteQueue.Count != 0)
		{
			byte[] arrByteMsg = m_ByteQueue.ToArray();

			using (MemoryStream msByte = new MemoryStream(arrByteMsg))
			{
				using (BinaryReader brByte = new BinaryReader(msByte))
				{
					// 如果byte的长度小于协议包头的长度，直接返回
					if (m_nTempProtocol == 0 && msByte.Length < s_nPackageHeadLength)
					{
						return listPackage.ToArray();
					}
					// 如果还未读取总的长度和协议号
					else if (m_nTempProtocol == 0)
					{
						// 总长度
						uint totalSize = brByte.ReadUInt32();
						// Unsigned arithmetic: a total below 8 wraps to a huge data size, which
						// the first check below catches because adding 8 wraps it back. Example:
						// total 5 gives 4294967293, plus 8 gives 5, which is below 8.
						m_nTempDataSize = totalSize - s_nPackageHeadLength;
						RemoveFromQueue(sizeof(UInt32));

						// 协议号
						m_nTempProtocol = brByte.ReadUInt32();
						RemoveFromQueue(sizeof(UInt32));

						// 如果总数据长度小于协议头，也就是说总数据是错误的，如果大于Socket接受缓冲区，
						// 也是错误的包，则忽略此数据
						if (m_nTempDataSize + s_nPackageHeadLength < s_nPackageHeadLength)
						{
							UnityEngine.Debug.LogError("Protocol[" + m_nTempProtocol + "]'s total size < head size!");
							// Clearing drops every buffered byte, later frames included, and
							// returns only what was already parsed.
							m_ByteQueue.Clear();
							return listPackage.ToArray();
						}
						if (m_nTempDataSize + s_nPackageHeadLength > SocketClient.s_nRecvBufferSize)
						{
							UnityEngine.Debug.LogError("Protocol[" + m_nTempProtocol + "]'s total size > receive buffer size!");
							m_ByteQueue.Clear();
							return listPackage.ToArray();
						}
					}

					// 如果byte的长度小于协议包头中所表示的长度，直接返回
					if (msByte.Length - msByte.Position < m_nTempDataSize)
					{
						// The header stays consumed and remembered; on the next call Position is
						// 0, so this comparison then measures the queued payload bytes alone.
						return listPackage.ToArray();
					}
					else
					{
						SocketPackage protocal = new SocketPackage();
						protocal.Protocol = m_nTempProtocol;
						if (m_nTempDataSize > 0)
						{
							protocal.Data = new byte[m_nTempDataSize];
							brByte.Read(protocal.Data, 0, protocal.Data.Length);

							RemoveFromQueue(m_nTempDataSize);
						}
						
						// A pending header is recognised only by a nonzero m_nTempProtocol, so
						// resuming a split frame relies on protocol numbers being nonzero.
						m_nTempProtocol = 0;
						m_nTempDataSize = 0;

						listPackage.Add(protocal);
					}
				}
			}
		}

		return listPackage.ToArray();
	}
	
	#endregion
}
