/*
 * Implements ISocket in memory for the tests. Connect, Close and Shutdown do nothing, Poll always
 * reports ready, Send reports the whole buffer as sent without keeping it, and Receive hands out
 * bytes preloaded with SetReadBytes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests.Utils
{
	public class MockTcpSocket : ISocket
	{
		private ByteArray m_ReadBytes = new ByteArray();
		private IPEndPoint m_RemoteEndPoint = new IPEndPoint(IPAddress.Parse("200.1.1.1"), 80);
		private IPEndPoint m_LocalEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 7000);

		public void SetReadBytes(byte[] bytes)
		{
			// Replaces, rather than appends to, any bytes still unread.
			m_ReadBytes = new ByteArray();
			m_ReadBytes.Add(bytes, bytes.Length);
		}

		public void Close()
		{
		}

		public void Connect(EndPoint remoteEP)
		{
		}

		public bool Poll(int microSeconds, SelectMode mode)
		{
			return true;
		}

		/// <summary>
		/// Example: with 10 bytes loaded and a 4-byte buffer, successive calls return 4, 4, 2, then
		/// 0 once nothing is left.
		/// </summary>
		public int Receive(byte[] buffer)
		{
			int ret = 0;
			byte[] readBytes = m_ReadBytes.GetBytes();

			// One read for all the bytes available
			if (readBytes.Length <= buffer.Length)
			{
				readBytes.CopyTo(buffer, 0);
				ret = readBytes.Length;
				m_ReadBytes.Clear();
			}
			else
			{
				Array.Copy(readBytes, buffer, buffer.Length);
				m_ReadBytes.ShiftLeft(buffer.Length);
				ret = buffer.Length;
			}
			return ret;
		}

		public void Shutdown(System.Net.Sockets.SocketShutdown how)
		{
		}

		public System.Net.EndPoint RemoteEndPoint
		{
			get
			{
				return m_RemoteEndPoint;
			}
		}

		public System.Net.EndPoint LocalEndPoint
		{
			get
			{
				return m_LocalEndPoint;
			}
		}

		public int Send(byte[] buffer)
		{
			return buffer.Length;
		}
	}
}
