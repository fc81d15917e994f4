using System;
using System.Net;
using WinPcap;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Follows the TCP connections seen in captured packets and raises their connect, disconnect
	/// and data events. A connection whose handshake was missed is followed from its first data
	/// packet and reported through the MissedConnection events.
	/// </summary>
	public class TcpPacketMonitor
	{
		/// <summary>
		/// Follows every TCP connection.
		/// </summary>
		public TcpPacketMonitor()
		{
		}

		/// <summary>
		/// Follows only the connections to the given server address and port.
		/// </summary>
		public TcpPacketMonitor(string serverIPAddress, int port)
		{
			m_Filter = new TcpPacketFilter(serverIPAddress, port);
		}

		public event TcpCommunicationEventHandler BytesTransferred;

		public event TcpCommunicationEventHandler ClientConnected;

		public event TcpCommunicationEventHandler ClientDisconnected;

		public event TcpCommunicationEventHandler MissedConnectionBytesTransferred;

		public event TcpCommunicationEventHandler MissedConnectionDisconnected;

		/// <summary>
		/// Processes an Ethernet frame.
		/// </summary>
		public void ProcessPacket(Packet packet)
		{
			ProcessTcpPacket(TcpPacket.GetTcpPacket(packet));
		}

		/// <summary>
		/// Processes a TCP packet; null and packets the filter rejects are ignored.
		/// </summary>
		public void ProcessTcpPacket(TcpPacket packet)
		{
			if (packet != null && (m_Filter == null || m_Filter.IsMatch(packet)))
			{
				TcpConnection connection = m_Connections.FindConnection(packet);

				if (TcpConnection.IsSynPacket(packet))
				{
					// A new handshake replaces whatever was left of an earlier connection on the
					// same ports.
					if (connection != null)
					{
						m_Connections.Remove(connection);
					}

					connection = new TcpConnection(packet.SourceAddress, packet.SequenceNumber, packet.DestinationAddress, 0);
					connection.Connected += new TcpCommunicationEventHandler(OnConnected);
					connection.Disconnected += new TcpCommunicationEventHandler(OnDisconnected);
					connection.BytesTransferred += new TcpCommunicationEventHandler(OnBytesTransferred);
					m_Connections.Add(connection);
				}
				else if (connection == null && packet.GetDataBytes().Length > 0)
				{
					connection = CreateMissedConnection(packet);
				}

				if (connection != null)
				{
					connection.ProcessPacket(packet);
				}
			}
		}

		/// <summary>
		/// Follows a connection from a data packet, as if the handshake had just finished. The
		/// server is the filter's endpoint; without a filter the sender is taken as the client.
		/// </summary>
		private TcpConnection CreateMissedConnection(TcpPacket packet)
		{
			TcpConnection connection;

			if (m_Filter != null && m_Filter.IsServer(packet.SourceAddress))
			{
				connection = new TcpConnection(packet.DestinationAddress, packet.AcknowledgementNumber, packet.SourceAddress, packet.SequenceNumber);
			}
			else
			{
				connection = new TcpConnection(packet.SourceAddress, packet.SequenceNumber, packet.DestinationAddress, packet.AcknowledgementNumber);
			}

			connection.State = TcpState.SynReceived;
			connection.Disconnected += new TcpCommunicationEventHandler(OnMissedConnectionDisconnected);
			connection.BytesTransferred += new TcpCommunicationEventHandler(OnMissedConnectionBytesTransferred);
			m_Connections.Add(connection);

			return connection;
		}

		private void OnConnected(object sender, TcpCommunicationEventArgs e)
		{
			if (ClientConnected != null)
			{
				ClientConnected(this, e);
			}
		}

		private void OnDisconnected(object sender, TcpCommunicationEventArgs e)
		{
			m_Connections.Remove((TcpConnection)sender);

			if (ClientDisconnected != null)
			{
				ClientDisconnected(this, e);
			}
		}

		private void OnBytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			if (BytesTransferred != null)
			{
				BytesTransferred(this, e);
			}
		}

		private void OnMissedConnectionDisconnected(object sender, TcpCommunicationEventArgs e)
		{
			m_Connections.Remove((TcpConnection)sender);

			if (MissedConnectionDisconnected != null)
			{
				MissedConnectionDisconnected(this, e);
			}
		}

		private void OnMissedConnectionBytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			if (MissedConnectionBytesTransferred != null)
			{
				MissedConnectionBytesTransferred(this, e);
			}
		}

		private TcpPacketFilter m_Filter;
		private TcpConnectionCollection m_Connections = new TcpConnectionCollection();
	}
}
