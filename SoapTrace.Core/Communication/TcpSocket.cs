/*
 * Wraps a System.Net.Sockets.Socket behind ISocket, so that WebServiceClient.CreateSocket can
 * return a real socket while a subclass can return a different ISocket; each member forwards to
 * the wrapped socket and keeps no state of its own.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// An ISocket that passes each call on to a System.Net.Sockets.Socket.
	/// </summary>
	public class TcpSocket : ISocket
	{
		public TcpSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
		{
			// The socket starts unconnected, so Connect must come before Send or Receive.
			m_Socket = new Socket(addressFamily, socketType, protocolType);
		}

		public void Close()
		{
			m_Socket.Close();
		}

		public void Connect(EndPoint remoteEP)
		{
			m_Socket.Connect(remoteEP);
		}

		public bool Poll(int microSeconds, SelectMode mode)
		{
			return m_Socket.Poll(microSeconds, mode);
		}

		public int Receive(byte[] buffer)
		{
			// Blocks until data arrives; a return of 0 means the peer closed its side, which ends
			// WebServiceClient's read loop.
			return m_Socket.Receive(buffer);
		}

		public void Shutdown(SocketShutdown how)
		{
			m_Socket.Shutdown(how);
		}

		public int Send(byte[] buffer)
		{
			return m_Socket.Send(buffer);
		}

		public EndPoint RemoteEndPoint
		{
			get { return m_Socket.RemoteEndPoint; }
		}

		public EndPoint LocalEndPoint
		{
			get { return m_Socket.LocalEndPoint; }
		}

		private Socket m_Socket;
	}
}
