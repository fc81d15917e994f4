using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Listens for clients and connects each one to the remote server, passing the bytes both
	/// ways unchanged. Each complete request and response is raised as an event, with one
	/// ClientId per client connection.
	/// </summary>
	public class ProxyServer
	{
		public ProxyServer()
		{
		}

		/// <summary>
		/// Raised, on the connection's thread, for each complete request a client sends.
		/// </summary>
		public event SoapRequestMessageReceivedEventHandler SoapRequestMessageReceived;

		/// <summary>
		/// Raised, on the connection's thread, for each complete response the server sends.
		/// </summary>
		public event SoapResponseMessageReceivedEventHandler SoapResponseMessageReceived;

		/// <summary>
		/// Starts listening on the port; throws SocketException when it cannot, for example when
		/// the port is in use. A remote server that cannot be reached is logged as an error when a
		/// client connects, and that client is closed.
		/// </summary>
		public void Start(int listeningPort, string remoteServer, int remoteServerPort)
		{
			m_RemoteServer = remoteServer;
			m_RemoteServerPort = remoteServerPort;

			m_Listener = new TcpListener(IPAddress.Any, listeningPort);
			m_Listener.Start();

			Thread thread = new Thread(new ParameterizedThreadStart(AcceptClients));
			thread.IsBackground = true;
			thread.Start(m_Listener);
		}

		/// <summary>
		/// Stops listening and closes every open connection.
		/// </summary>
		public void Stop()
		{
			if (m_Listener != null)
			{
				m_Listener.Stop();
				m_Listener = null;
			}

			lock (m_Connections)
			{
				foreach (ProxyConnection connection in m_Connections)
				{
					connection.Close();
				}

				m_Connections.Clear();
			}
		}

		private void AcceptClients(object state)
		{
			TcpListener listener = (TcpListener)state;

			try
			{
				while (true)
				{
					Socket client = listener.AcceptSocket();

					Thread thread = new Thread(new ParameterizedThreadStart(ConnectClient));
					thread.IsBackground = true;
					thread.Start(client);
				}
			}
			catch (SocketException)
			{
				// The listener was stopped.
			}
			catch (ObjectDisposedException)
			{
			}
		}

		/// <summary>
		/// Connects the client to the remote server, then passes responses back on this thread
		/// and requests on to the server on a second one.
		/// </summary>
		private void ConnectClient(object state)
		{
			Socket client = (Socket)state;
			Socket server = null;

			try
			{
				TcpClient tcpClient = new TcpClient(m_RemoteServer, m_RemoteServerPort);
				server = tcpClient.Client;
			}
			catch (SocketException ex)
			{
				Logger.LogError("Unable to connect to the remote server " + m_RemoteServer + ":" +
					m_RemoteServerPort.ToString() + ".  " + ex.Message);
				client.Close();
				return;
			}

			ProxyConnection connection = new ProxyConnection(this, client, server);

			lock (m_Connections)
			{
				m_Connections.Add(connection);
			}

			Thread thread = new Thread(new ThreadStart(connection.PassRequests));
			thread.IsBackground = true;
			thread.Start();

			connection.PassResponses();
		}

		private void OnSoapRequestMessageReceived(SoapRequestReceivedEventArgs e)
		{
			if (SoapRequestMessageReceived != null)
			{
				SoapRequestMessageReceived(this, e);
			}
		}

		private void OnSoapResponseMessageReceived(SoapResponseReceivedEventArgs e)
		{
			if (SoapResponseMessageReceived != null)
			{
				SoapResponseMessageReceived(this, e);
			}
		}

		private void RemoveConnection(ProxyConnection connection)
		{
			lock (m_Connections)
			{
				m_Connections.Remove(connection);
			}
		}

		private TcpListener m_Listener;
		private string m_RemoteServer = String.Empty;
		private int m_RemoteServerPort;
		private ArrayList m_Connections = new ArrayList();

		/// <summary>
		/// One client connection and its connection to the remote server.
		/// </summary>
		private class ProxyConnection
		{
			public ProxyConnection(ProxyServer proxyServer, Socket client, Socket server)
			{
				m_ProxyServer = proxyServer;
				m_Client = client;
				m_Server = server;
				m_Source = client.RemoteEndPoint.ToString();
			}

			/// <summary>
			/// Passes the client's bytes to the server, raising each complete request.
			/// </summary>
			public void PassRequests()
			{
				SoapRequest request = new SoapRequest();
				byte[] buffer = new byte[4096];

				try
				{
					int count = m_Client.Receive(buffer);

					while (count > 0)
					{
						// The events are raised before the bytes go on, so a request is always
						// reported before its response.
						for (int i = 0; i < count; ++i)
						{
							if (request.AddByte(buffer[i]))
							{
								request.Source = m_Source;
								m_ProxyServer.OnSoapRequestMessageReceived(new SoapRequestReceivedEventArgs(m_ClientId, request));
								request = new SoapRequest();
							}
						}

						m_Server.Send(buffer, count, SocketFlags.None);
						count = m_Client.Receive(buffer);
					}

					// The client has finished sending; the server may still answer.
					m_Server.Shutdown(SocketShutdown.Send);
				}
				catch (SocketException)
				{
					Close();
				}
				catch (ObjectDisposedException)
				{
				}

				Finished();
			}

			/// <summary>
			/// Passes the server's bytes to the client, raising each complete response.
			/// </summary>
			public void PassResponses()
			{
				SoapResponse response = new SoapResponse();
				byte[] buffer = new byte[4096];

				try
				{
					int count = m_Server.Receive(buffer);

					while (count > 0)
					{
						for (int i = 0; i < count; ++i)
						{
							if (response.AddByte(buffer[i]))
							{
								// An interim "100 Continue" is not the answer to the request.
								if (!response.IsContinue)
								{
									response.Source = m_Source;
									m_ProxyServer.OnSoapResponseMessageReceived(new SoapResponseReceivedEventArgs(m_ClientId, response));
								}

								response = new SoapResponse();
							}
						}

						m_Client.Send(buffer, count, SocketFlags.None);
						count = m_Server.Receive(buffer);
					}

					m_Client.Shutdown(SocketShutdown.Send);
				}
				catch (SocketException)
				{
					Close();
				}
				catch (ObjectDisposedException)
				{
				}

				Finished();
			}

			public void Close()
			{
				m_Client.Close();
				m_Server.Close();
			}


			/// <summary>
			/// Closes both sockets once both directions have finished.
			/// </summary>
			private void Finished()
			{
				bool isClosed = false;

				lock (this)
				{
					++m_FinishedCount;
					isClosed = (m_FinishedCount == 2);
				}

				if (isClosed)
				{
					Close();
					m_ProxyServer.RemoveConnection(this);
				}
			}

			private ProxyServer m_ProxyServer;
			private Socket m_Client;
			private Socket m_Server;
			private ClientId m_ClientId = new ClientId();
			private string m_Source;
			private int m_FinishedCount;
		}
	}
}
