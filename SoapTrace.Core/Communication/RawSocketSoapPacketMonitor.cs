using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using WinPcap;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Captures the SOAP messages to and from one server with a raw socket, which receives every
	/// TCP packet of this host with its IP header.
	/// </summary>
	public class RawSocketSoapPacketMonitor : SoapPacketMonitorBase
	{
		public RawSocketSoapPacketMonitor()
		{
		}

		/// <summary>
		/// Opens the raw socket and receives on a background thread. The socket listens on all
		/// interfaces, so the interface name is not used.
		/// </summary>
		public void Start(string networkInterfaceName, string serverIPAddress, int serverPort)
		{
			ClearClients();
			SetFilter(serverIPAddress, serverPort);

			m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Tcp);
			m_Socket.Bind(new IPEndPoint(IPAddress.Any, 0));

			Thread thread = new Thread(new ThreadStart(ReceivePackets));
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Closes the raw socket, which ends the receiving thread.
		/// </summary>
		public void Stop()
		{
			if (m_Socket != null)
			{
				m_Socket.Close();
				m_Socket = null;
			}
		}

		private void ReceivePackets()
		{
			Socket socket = m_Socket;
			byte[] buffer = new byte[65536];

			try
			{
				while (true)
				{
					int length = socket.Receive(buffer);
					ProcessIPPacket(new IPPacket(buffer, 0, length));
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private Socket m_Socket;
	}
}
