using System;
using System.Net;
using WinPcap;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Passes the TCP packets sent to or from one server address and port. Addresses are compared
	/// as text, so an address that does not parse simply matches nothing.
	/// </summary>
	public class TcpPacketFilter
	{
		public TcpPacketFilter(string serverIPAddress, int serverPort)
		{
			m_ServerIPAddress = serverIPAddress;
			m_ServerPort = serverPort;
		}

		/// <summary>
		/// Returns the TCP packet inside an Ethernet frame, or null when the frame holds no TCP
		/// packet or the packet is neither to nor from the server.
		/// </summary>
		public TcpPacket GetTcpPacket(Packet packet)
		{
			TcpPacket tcpPacket = TcpPacket.GetTcpPacket(packet);

			if (tcpPacket != null && !IsMatch(tcpPacket))
			{
				tcpPacket = null;
			}

			return tcpPacket;
		}

		/// <summary>
		/// Tells whether the packet's source or destination is the server.
		/// </summary>
		public bool IsMatch(TcpPacket packet)
		{
			return IsServer(packet.SourceAddress) || IsServer(packet.DestinationAddress);
		}

		/// <summary>
		/// Tells whether the endpoint is the server's address and port.
		/// </summary>
		public bool IsServer(IPEndPoint endPoint)
		{
			return endPoint.Port == m_ServerPort && endPoint.Address.ToString() == m_ServerIPAddress;
		}

		private string m_ServerIPAddress;
		private int m_ServerPort;
	}
}
