/*
 * Tests the connection state of a WebServiceClient subclass whose socket and host lookup are
 * replaced by a MockTcpSocket and a fixed address, so no network is touched.
 */
using System.Net;
using System.Net.Sockets;
using NUnit.Framework;
using System.Threading;
using SoapTrace.Core.Communication;
using SoapTrace.Tests.Utils;

namespace SoapTrace.Tests.MessagePlayback
{
	[TestFixture]
	public class DisconnectTestFixture : WebServiceClient
	{
		[Test]
		public void ConnectedState()
		{
			this.Connect("200.1.1.1", 80);
			Assert.IsTrue(this.IsConnected, "Should be connected.");
		}

		[Test]
		public void DisconnectedState()
		{
			this.Connect("200.1.1.1", 80);
			this.Shutdown();
			Assert.IsFalse(this.IsConnected, "Should be disconnected.");
		}

		[Test]
		public void DisconnectedDuringProcessing()
		{
			// No read bytes are set on this mock, so its Receive returns 0. After the send, the
			// test waits 10 ms and expects the client to report itself disconnected.
			this.Connect("200.1.1.1", 80);
			this.Send(new SoapRequest());
			System.Threading.Thread.Sleep(10);
			Assert.IsFalse(this.IsConnected, "Should be disconnected.");
		}

		[TestFixtureTearDown]
		public void TearDown()
		{
			this.Shutdown();
		}

		protected override ISocket CreateSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
		{
			return new MockTcpSocket();
		}

		protected override System.Net.IPHostEntry ResolveAddress(string address)
		{
			IPHostEntry hostEntry = new IPHostEntry();
			hostEntry.AddressList = new IPAddress[] {IPAddress.Parse("200.1.1.1")};
			return hostEntry;
		}
	}
}
