using System;
using System.Net;
using System.Net.Sockets;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// The socket calls WebServiceClient makes, as System.Net.Sockets.Socket has them, so that a
	/// test can put a mock in place of the real socket.
	/// </summary>
	public interface ISocket
	{
		void Close();

		void Connect(EndPoint remoteEP);

		bool Poll(int microSeconds, SelectMode mode);

		int Receive(byte[] buffer);

		void Shutdown(SocketShutdown how);

		int Send(byte[] buffer);

		EndPoint RemoteEndPoint
		{
			get;
		}

		EndPoint LocalEndPoint
		{
			get;
		}
	}
}
