using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests.Utils
{
	/// <summary>
	/// A SOAP server on 127.0.0.1 for one client: it reads one request and answers it with the
	/// given response text.
	/// </summary>
	public class LoopbackSoapServer
	{
		private TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
		private string m_Response;

		public LoopbackSoapServer(string response)
		{
			m_Response = response;
			m_Listener.Start();

			Thread thread = new Thread(new ThreadStart(Serve));
			thread.IsBackground = true;
			thread.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
		}

		public void Stop()
		{
			m_Listener.Stop();
		}

		/// <summary>
		/// Sends the request to the port and returns what comes back until the peer closes.
		/// </summary>
		public static string Exchange(int port, string request)
		{
			TcpClient client = new TcpClient("127.0.0.1", port);
			NetworkStream stream = client.GetStream();
			byte[] requestBytes = Encoding.UTF8.GetBytes(request);
			stream.Write(requestBytes, 0, requestBytes.Length);

			StringBuilder response = new StringBuilder();
			byte[] buffer = new byte[4096];
			int count = stream.Read(buffer, 0, buffer.Length);

			while(count > 0)
			{
				response.Append(Encoding.UTF8.GetString(buffer, 0, count));
				count = stream.Read(buffer, 0, buffer.Length);
			}

			client.Close();
			return response.ToString();
		}

		private void Serve()
		{
			try
			{
				Socket socket = m_Listener.AcceptSocket();
				SoapRequest request = new SoapRequest();
				byte[] buffer = new byte[1];

				while(socket.Receive(buffer) > 0 && !request.AddByte(buffer[0]))
				{
				}

				socket.Send(Encoding.UTF8.GetBytes(m_Response));
				socket.Shutdown(SocketShutdown.Both);
				socket.Close();
			}
			catch(SocketException)
			{
			}
		}
	}
}
