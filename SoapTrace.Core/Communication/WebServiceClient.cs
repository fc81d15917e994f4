using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Sends a SOAP request to a web service and reports the request sent and each response
	/// read back. Responses are read on a background thread that starts with the first Send.
	/// </summary>
	public class WebServiceClient
	{
		public WebServiceClient()
		{
		}

		/// <summary>
		/// Raised with a copy of each request sent.
		/// </summary>
		public event SoapRequestMessageReceivedEventHandler SoapRequestMessageSent;

		/// <summary>
		/// Raised, on the reading thread, for each complete response. It carries the same ClientId
		/// as the requests sent over the same connection.
		/// </summary>
		public event SoapResponseMessageReceivedEventHandler SoapResponseMessageReceived;

		/// <summary>
		/// True from Connect until Shutdown, or until the server closes the connection.
		/// </summary>
		public bool IsConnected
		{
			get { return m_IsConnected; }
		}

		/// <summary>
		/// Connects to the web service, first shutting down any earlier connection.
		/// </summary>
		public void Connect(string address, int port)
		{
			Shutdown();

			IPHostEntry hostEntry = ResolveAddress(address);
			IPEndPoint endPoint = new IPEndPoint(hostEntry.AddressList[0], port);

			ISocket socket = CreateSocket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			socket.Connect(endPoint);

			lock (m_Lock)
			{
				m_Socket = socket;
				m_ClientId = new ClientId();
				m_IsReading = false;
				m_IsConnected = true;
			}
		}

		/// <summary>
		/// Writes the request's header and message to the connection, raises
		/// SoapRequestMessageSent, and starts reading responses if not already doing so.
		/// </summary>
		public void Send(SoapRequest request)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(request.Header + request.Message);
			m_Socket.Send(bytes);

			// The event carries a copy so that the caller's request keeps its own source and time.
			string source = m_Socket.LocalEndPoint.ToString();
			SoapRequest sentRequest = new SoapRequest();
			foreach (byte messageByte in bytes)
			{
				sentRequest.AddByte(messageByte);
			}
			sentRequest.Source = source;
			sentRequest.TimeReceived = DateTime.Now;

			OnSoapRequestMessageSent(new SoapRequestReceivedEventArgs(m_ClientId, sentRequest));

			if (!m_IsReading)
			{
				m_IsReading = true;

				Thread thread = new Thread(new ParameterizedThreadStart(ReadResponses));
				thread.IsBackground = true;
				// A response comes from the server, so its source is the remote end.
				thread.Start(new object[] { m_Socket, m_ClientId, m_Socket.RemoteEndPoint.ToString() });
			}
		}

		/// <summary>
		/// Closes the connection. Safe to call when not connected.
		/// </summary>
		public void Shutdown()
		{
			ISocket socket = null;

			lock (m_Lock)
			{
				socket = m_Socket;
				m_Socket = null;
				m_IsConnected = false;
			}

			if (socket != null)
			{
				try
				{
					// Ends a Receive blocked on the reading thread.
					socket.Shutdown(SocketShutdown.Both);
				}
				catch (SocketException)
				{
					// The server already reset the connection.
				}

				socket.Close();
			}
		}

		protected virtual ISocket CreateSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
		{
			return new TcpSocket(addressFamily, socketType, protocolType);
		}

		/// <summary>
		/// Looks up the host name or IP address text. Connect uses the first address.
		/// </summary>
		protected virtual IPHostEntry ResolveAddress(string address)
		{
			IPHostEntry hostEntry = new IPHostEntry();
			hostEntry.AddressList = Dns.GetHostAddresses(address);
			return hostEntry;
		}

		/// <summary>
		/// Reads responses until the server closes the connection or it is shut down.
		/// </summary>
		private void ReadResponses(object state)
		{
			object[] parameters = (object[])state;
			ISocket socket = (ISocket)parameters[0];
			ClientId clientId = (ClientId)parameters[1];
			string source = (string)parameters[2];

			SoapResponse response = new SoapResponse();
			byte[] buffer = new byte[4096];

			try
			{
				int count = socket.Receive(buffer);

				while (count > 0)
				{
					for (int i = 0; i < count; ++i)
					{
						if (response.AddByte(buffer[i]))
						{
							// An interim "100 Continue" is not the answer to the request.
							if (!response.IsContinue)
							{
								response.Source = source;
								OnSoapResponseMessageReceived(new SoapResponseReceivedEventArgs(clientId, response));
							}

							response = new SoapResponse();
						}
					}

					count = socket.Receive(buffer);
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}

			lock (m_Lock)
			{
				// A later Connect may have replaced this socket.
				if (socket == m_Socket)
				{
					m_IsConnected = false;
				}
			}
		}


		private void OnSoapRequestMessageSent(SoapRequestReceivedEventArgs e)
		{
			if (SoapRequestMessageSent != null)
			{
				SoapRequestMessageSent(this, e);
			}
		}

		private void OnSoapResponseMessageReceived(SoapResponseReceivedEventArgs e)
		{
			if (SoapResponseMessageReceived != null)
			{
				SoapResponseMessageReceived(this, e);
			}
		}

		private object m_Lock = new object();
		private ISocket m_Socket;
		private ClientId m_ClientId;
		private bool m_IsReading;
		private volatile bool m_IsConnected;
	}
}
