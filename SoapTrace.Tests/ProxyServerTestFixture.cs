using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NUnit.Framework;
using SoapTrace.Core.Communication;
using SoapTrace.Tests.Utils;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Passes a request and its response through the proxy server in front of a server on this
	/// machine.
	/// </summary>
	[TestFixture]
	public class ProxyServerTestFixture
	{
		/// <summary>
		/// The Content-Length values match the bodies: the envelope is exactly 128 characters, and
		/// the response body of 12 is "&lt;r&gt;3&lt;/r&gt;" (8) plus two CRLFs (4). The raw-socket
		/// fixture reuses both strings.
		/// </summary>
		public static readonly string Request = "POST /Maths.asmx HTTP/1.1\r\nContent-Length: 128\r\n\r\n" +
			"<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><Add><a>1</a></Add></soap:Body></soap:Envelope>";
		public static readonly string Response = "HTTP/1.1 200 OK\r\nContent-Length: 12\r\n\r\n<r>3</r>\r\n\r\n";

		private ProxyServer m_Proxy = new ProxyServer();
		private SoapRequestReceivedEventArgs m_RequestEventArgs;
		private SoapResponseReceivedEventArgs m_ResponseEventArgs;
		/// <summary>
		/// Set by the response handler; the test waits on it for at most two seconds.
		/// </summary>
		private ManualResetEvent m_ResponseReceived = new ManualResetEvent(false);

		[SetUp]
		public void Init()
		{
			m_Proxy.SoapRequestMessageReceived += new SoapRequestMessageReceivedEventHandler(ProxySoapRequestMessageReceived);
			m_Proxy.SoapResponseMessageReceived += new SoapResponseMessageReceivedEventHandler(ProxySoapResponseMessageReceived);
		}

		[TearDown]
		public void TearDown()
		{
			m_Proxy.Stop();
		}

		[Test]
		public void RequestAndResponsePassedUnchanged()
		{
			LoopbackSoapServer server = new LoopbackSoapServer(Response);
			int proxyPort = GetFreePort();
			m_Proxy.Start(proxyPort, "127.0.0.1", server.Port);

			// Exchange reads until the peer closes, so it returns only after the proxy closes the
			// client's connection.
			Assert.AreEqual(Response, LoopbackSoapServer.Exchange(proxyPort, Request));
			Assert.IsTrue(m_ResponseReceived.WaitOne(2000, false), "No response event.");

			// Header plus Message must give back the exact bytes sent, so splitting the message
			// loses nothing.
			Assert.AreEqual(Request, m_RequestEventArgs.Request.Header + m_RequestEventArgs.Request.Message);
			Assert.AreEqual("Add", m_RequestEventArgs.Request.WebMethod);
			Assert.AreEqual(Response, m_ResponseEventArgs.Response.Header + m_ResponseEventArgs.Response.Message);
			// The same ClientId object must pair a request with its response; MainForm keys its
			// pending rows on it.
			Assert.AreSame(m_RequestEventArgs.ClientId, m_ResponseEventArgs.ClientId);
			StringAssert.StartsWith("127.0.0.1:", m_RequestEventArgs.Request.Source);
			server.Stop();
		}

		[Test]
		public void UnreachableServerClosesClient()
		{
			int proxyPort = GetFreePort();
			// The second free port has no listener, so the proxy's connection to the server fails.
			m_Proxy.Start(proxyPort, "127.0.0.1", GetFreePort());

			TcpClient client = new TcpClient("127.0.0.1", proxyPort);
			// With this timeout, Read throws instead of hanging if the proxy keeps the client
			// open.
			client.ReceiveTimeout = 2000;

			// Read returns 0 once the peer has closed the connection.
			Assert.AreEqual(0, client.GetStream().Read(new byte[1], 0, 1), "The proxy should close the client.");
			client.Close();
		}

		[Test]
		[ExpectedException(typeof(SocketException))]
		public void ListeningPortInUse()
		{
			// Port 0 lets the system choose a port, and the listener holds it so that the proxy's
			// Start meets a port already in use.
			TcpListener listener = new TcpListener(IPAddress.Any, 0);
			listener.Start();

			try
			{
				m_Proxy.Start(((IPEndPoint)listener.LocalEndpoint).Port, "127.0.0.1", 80);
			}
			finally
			{
				// Runs even when the expected SocketException is thrown, so the port is released.
				listener.Stop();
			}
		}

		public static int GetFreePort()
		{
			// Binds to port 0, reads the port the system chose, then releases it for the caller.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private void ProxySoapRequestMessageReceived(object sender, SoapRequestReceivedEventArgs e)
		{
			m_RequestEventArgs = e;
		}

		private void ProxySoapResponseMessageReceived(object sender, SoapResponseReceivedEventArgs e)
		{
			m_ResponseEventArgs = e;
			// The arguments are stored before the signal, so the waiting test sees them once
			// WaitOne returns.
			m_ResponseReceived.Set();
		}
	}
}
