using System;
using System.Collections;
using System.Net;
using System.Text;
using WinPcap;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Rebuilds SOAP requests and responses from the TCP packets to and from one server. Each
	/// client has at most one request and one response in progress; a message starts only where
	/// a packet's data starts with an HTTP start line, and each complete message is raised with
	/// the ClientId of its client.
	/// </summary>
	public class SoapPacketMonitorBase
	{
		public SoapPacketMonitorBase()
		{
		}

		public event SoapRequestMessageReceivedEventHandler SoapRequestMessageReceived;

		public event SoapResponseMessageReceivedEventHandler SoapResponseMessageReceived;

		/// <summary>
		/// Raises SoapRequestMessageReceived.
		/// </summary>
		protected virtual void OnSoapRequestReceived(object sender, SoapRequestReceivedEventArgs e)
		{
			if (SoapRequestMessageReceived != null)
			{
				SoapRequestMessageReceived(sender, e);
			}
		}

		/// <summary>
		/// Raises SoapResponseMessageReceived.
		/// </summary>
		protected virtual void OnSoapResponseReceived(object sender, SoapResponseReceivedEventArgs e)
		{
			if (SoapResponseMessageReceived != null)
			{
				SoapResponseMessageReceived(sender, e);
			}
		}

		/// <summary>
		/// Forgets every client and its messages in progress.
		/// </summary>
		protected void ClearClients()
		{
			m_ClientIds.Clear();
			m_Requests.Clear();
			m_Responses.Clear();
		}

		/// <summary>
		/// Follows the TCP traffic to and from this server address and port from now on.
		/// </summary>
		protected void SetFilter(string serverIPAddress, int serverPort)
		{
			m_Filter = new TcpPacketFilter(serverIPAddress, serverPort);

			m_TcpPacketMonitor = new TcpPacketMonitor(serverIPAddress, serverPort);
			m_TcpPacketMonitor.BytesTransferred += new TcpCommunicationEventHandler(BytesTransferred);
			m_TcpPacketMonitor.MissedConnectionBytesTransferred += new TcpCommunicationEventHandler(MissedConnectionBytesTransferred);
			m_TcpPacketMonitor.ClientDisconnected += new TcpCommunicationEventHandler(ClientDisconnected);
			m_TcpPacketMonitor.MissedConnectionDisconnected += new TcpCommunicationEventHandler(ClientDisconnected);
		}

		/// <summary>
		/// Processes an Ethernet frame.
		/// </summary>
		protected void ProcessPacket(Packet packet)
		{
			m_TcpPacketMonitor.ProcessPacket(packet);
		}

		/// <summary>
		/// Processes an IP packet, without an Ethernet header.
		/// </summary>
		protected void ProcessIPPacket(IPPacket packet)
		{
			m_TcpPacketMonitor.ProcessTcpPacket(packet.InnerPacket as TcpPacket);
		}

		protected void BytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			if (m_Filter.IsServer(e.SourceAddress))
			{
				ProcessResponseBytes(e.DestinationAddress.ToString(), e.GetBytes());
			}
			else
			{
				ProcessRequestBytes(e.SourceAddress.ToString(), e.GetBytes());
			}
		}

		/// <summary>
		/// Data of a connection whose start was not seen is handled as any other.
		/// </summary>
		protected void MissedConnectionBytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			BytesTransferred(sender, e);
		}

		private void ClientDisconnected(object sender, TcpCommunicationEventArgs e)
		{
			string client = e.SourceAddress.ToString();

			if (m_Filter.IsServer(e.SourceAddress))
			{
				client = e.DestinationAddress.ToString();
			}

			m_ClientIds.Remove(client);
			m_Requests.Remove(client);
			m_Responses.Remove(client);
		}

		private void ProcessRequestBytes(string client, byte[] bytes)
		{
			int index = 0;

			while (index < bytes.Length)
			{
				SoapRequest request = (SoapRequest)m_Requests[client];

				if (request == null)
				{
					if (!IsRequestStart(bytes, index))
					{
						break;
					}

					request = new SoapRequest();
					request.Source = client;
					m_Requests[client] = request;
				}

				if (request.AddByte(bytes[index]))
				{
					m_Requests.Remove(client);
					OnSoapRequestReceived(this, new SoapRequestReceivedEventArgs(GetClientId(client), request));
				}

				index++;
			}
		}

		private void ProcessResponseBytes(string client, byte[] bytes)
		{
			int index = 0;

			while (index < bytes.Length)
			{
				SoapResponse response = (SoapResponse)m_Responses[client];

				if (response == null)
				{
					if (!IsResponseStart(bytes, index))
					{
						break;
					}

					response = new SoapResponse();
					response.Source = client;
					m_Responses[client] = response;
				}

				if (response.AddByte(bytes[index]))
				{
					m_Responses.Remove(client);

					// A 100 Continue only tells the client to send its body; the real response
					// follows.
					if (!response.IsContinue)
					{
						OnSoapResponseReceived(this, new SoapResponseReceivedEventArgs(GetClientId(client), response));
					}
				}

				index++;
			}
		}

		private ClientId GetClientId(string client)
		{
			ClientId clientId = (ClientId)m_ClientIds[client];

			if (clientId == null)
			{
				clientId = new ClientId();
				m_ClientIds[client] = clientId;
			}

			return clientId;
		}

		/// <summary>
		/// Tells whether the bytes from index start with a complete HTTP request line.
		/// </summary>
		private static bool IsRequestStart(byte[] bytes, int index)
		{
			bool result = false;
			int end = Array.IndexOf(bytes, (byte)'\n', index);

			if (end >= 0)
			{
				byte[] line = new byte[end - index + 1];
				Array.Copy(bytes, index, line, 0, line.Length);
				result = SoapHeader.IsHttpStartLine(line);
			}

			return result;
		}

		/// <summary>
		/// Tells whether the bytes from index start with "HTTP/", as a status line does.
		/// </summary>
		private static bool IsResponseStart(byte[] bytes, int index)
		{
			int length = Math.Min(HttpVersionPrefix.Length, bytes.Length - index);
			return Encoding.ASCII.GetString(bytes, index, length) == HttpVersionPrefix;
		}


		private static readonly string HttpVersionPrefix = "HTTP/";

		private TcpPacketFilter m_Filter;
		private TcpPacketMonitor m_TcpPacketMonitor;

		/// <summary>
		/// ClientId, request in progress and response in progress, each by the client's endpoint
		/// text.
		/// </summary>
		private Hashtable m_ClientIds = new Hashtable();
		private Hashtable m_Requests = new Hashtable();
		private Hashtable m_Responses = new Hashtable();
	}
}
