/*
 * Replays one scripted request and response through a WebServiceClient subclass and checks what
 * its events report. The overridden CreateSocket gives the client a MockTcpSocket preloaded with
 * the response bytes, and ResolveAddress returns a fixed address, so no network or name lookup is
 * used. Init runs once for the fixture: it subscribes to the sent and received events, connects,
 * sends, waits, then shuts down. The handlers copy the event data into fields that every test
 * reads afterwards.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using NUnit.Framework;
using SoapTrace.Core.Communication;
using SoapTrace.Tests.Utils;

namespace SoapTrace.Tests.MessagePlayback
{
	[TestFixture]
	public class SuccessfulReplayTestFixture : WebServiceClient
	{
		private SoapRequest RequestReceived;
		private SoapResponse ResponseReceived;
		private ClientId RequestClientId;
		private ClientId ResponseClientId;
		/// <summary>
		/// Kept so the source tests can compare against the mock's fixed end points.
		/// </summary>
		private MockTcpSocket MockTcpSocket;

		[TestFixtureSetUp]
		public void Init()
		{
			SoapRequest request = CreateSoapRequest(GetRequestMessage());
			this.SoapRequestMessageSent += new SoapRequestMessageReceivedEventHandler(OnSoapRequestSent);
			this.SoapResponseMessageReceived += new SoapResponseMessageReceivedEventHandler(OnSoapResponseReceived);
			this.Connect("200.1.1.1", 80);
			this.Send(request);
			// The 100 ms pause gives the client time to read the mock's response and raise the
			// received event before Shutdown. If the event has not fired by then, ResponseReceived
			// stays null and the response tests throw.
			System.Threading.Thread.Sleep(100);
			this.Shutdown();
		}
		
		[TestFixtureTearDown]
		public void TearDown()
		{
			this.Shutdown();
		}

		[Test]
		public void ResponseMessage()
		{
			// Header plus Message must rebuild the exact text the mock returned, so nothing may be
			// dropped, including the blank line that ends the header.
			Assert.AreEqual(GetResponseMessage(), ResponseReceived.Header + ResponseReceived.Message, "Unexpected response message.");
		}

		[Test]
		public void RequestMessage()
		{
			Assert.AreEqual(GetRequestMessage(), RequestReceived.Header + RequestReceived.Message, "Unexpected request message.");
		}

		[Test]
		public void ClientIds()
		{
			// AreSame demands the very same ClientId object on both events, not merely equal
			// values.
			Assert.AreSame(RequestClientId, ResponseClientId, "Client ids should match.");
		}

		[Test]
		public void RequestSource()
		{
			Assert.AreEqual(MockTcpSocket.LocalEndPoint.ToString(), RequestReceived.Source, "Unexpected request source.");
		}
		
		[Test]
		public void ResponseSource()
		{
			Assert.AreEqual(MockTcpSocket.RemoteEndPoint.ToString(), ResponseReceived.Source, "Unexpected response source.");
		}

		protected override ISocket CreateSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
		{
			// Each socket the client creates replaces the stored mock, and SetReadBytes loads the
			// full response so the first Receive can return it.
			MockTcpSocket = new MockTcpSocket();
			MockTcpSocket.SetReadBytes(Encoding.UTF8.GetBytes(GetResponseMessage()));
			return MockTcpSocket;
		}

		protected override IPHostEntry ResolveAddress(string address)
		{
			IPHostEntry hostEntry = new IPHostEntry();
			hostEntry.AddressList = new IPAddress[] {IPAddress.Parse("200.1.1.1")};
			return hostEntry;
		}

		private void OnSoapRequestSent(object source, SoapRequestReceivedEventArgs e)
		{
			RequestReceived = e.Request;
			RequestClientId = e.ClientId;
		}

		private void OnSoapResponseReceived(object source, SoapResponseReceivedEventArgs e)
		{
			ResponseReceived = e.Response;
			ResponseClientId = e.ClientId;
		}

		private SoapRequest CreateSoapRequest(string message)
		{
			SoapRequest request = new SoapRequest();
			AddMessage(request, message);
			return request;
		}

		/// <summary>
		/// Encodes the text as UTF-8 and feeds it to the message with one AddByte call per byte.
		/// </summary>
		private void AddMessage(SoapMessage message, string messageText)
		{
			byte[] data = Encoding.UTF8.GetBytes(messageText);
			foreach(byte b in data)
			{
				message.AddByte(b);
			}
		}

		private string GetRequestMessage()
		{
			return
				"POST /webservices/latest.asmx HTTP/1.1\r\n" +
				"User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)\r\n" +
				"Content-Type: text/xml; charset=utf-8\r\n" +
				"SOAPAction: \"http://codeproject.com/webservices/GetMaxCommentListLength\"\r\n" +
				"Content-Length: 317\r\n" +
				"Expect: 100-continue\r\n" +
				"Connection: Keep-Alive\r\n" +
				"Host: www.codeproject.com\r\n" +
				"\r\n" +
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><GetMaxCommentListLength xmlns=\"http://codeproject.com/webservices/\" /></soap:Body></soap:Envelope>";
		}

		private string GetResponseMessage()
		{
			return 
				"HTTP/1.1 200 OK\r\n" +
				"Server: Microsoft-IIS/5.0\r\n" +
				"Date: Mon, 31 Jan 2005 18:43:11 GMT\r\n" +
				"X-Powered-By: ASP.NET\r\n" +
				"X-AspNet-Version: 1.1.4322\r\n" +
				"Cache-Control: no-cache\r\n" +
				"Pragma: no-cache\r\n" +
				"Expires: -1\r\n" +
				"Content-Type: text/xml; charset=utf-8\r\n" +
				"Content-Length: 422\r\n" +
				"\r\n" +
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><GetMaxCommentListLengthResponse xmlns=\"http://codeproject.com/webservices/\"><GetMaxCommentListLengthResult>10</GetMaxCommentListLengthResult></GetMaxCommentListLengthResponse></soap:Body></soap:Envelope>";

		}
	}
}
