using System;
using System.Threading;
using NUnit.Framework;
using SoapTrace.Core.Communication;
using SoapTrace.Tests.Utils;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Captures a request and its response sent to a server on this machine with the raw-sockets
	/// monitor (needs root).
	/// </summary>
	[TestFixture]
	public class RawSocketSoapPacketMonitorTestFixture
	{
		private SoapRequestReceivedEventArgs m_RequestEventArgs;
		private SoapResponseReceivedEventArgs m_ResponseEventArgs;
		private ManualResetEvent m_ResponseReceived = new ManualResetEvent(false);

		[Test]
		public void RequestAndResponseCaptured()
		{
			LoopbackSoapServer server = new LoopbackSoapServer(ProxyServerTestFixture.Response);
			RawSocketSoapPacketMonitor monitor = new RawSocketSoapPacketMonitor();
			monitor.SoapRequestMessageReceived += new SoapRequestMessageReceivedEventHandler(MonitorSoapRequestMessageReceived);
			monitor.SoapResponseMessageReceived += new SoapResponseMessageReceivedEventHandler(MonitorSoapResponseMessageReceived);
			// Watches "lo" for traffic to the loopback server's address and port.
			monitor.Start("lo", "127.0.0.1", server.Port);

			try
			{
				// The returned response is not checked here; only the monitor's events are.
				LoopbackSoapServer.Exchange(server.Port, ProxyServerTestFixture.Request);
				Assert.IsTrue(m_ResponseReceived.WaitOne(2000, false), "No response event.");
			}
			finally
			{
				// Stops both even when the wait fails, so neither thread outlives the test.
				monitor.Stop();
				server.Stop();
			}

			// These checks come after the finally block, so the monitor is already stopped.
			Assert.AreEqual(ProxyServerTestFixture.Request, m_RequestEventArgs.Request.Header + m_RequestEventArgs.Request.Message);
			Assert.AreEqual(ProxyServerTestFixture.Response, m_ResponseEventArgs.Response.Header + m_ResponseEventArgs.Response.Message);
			Assert.AreSame(m_RequestEventArgs.ClientId, m_ResponseEventArgs.ClientId);
		}

		private void MonitorSoapRequestMessageReceived(object sender, SoapRequestReceivedEventArgs e)
		{
			m_RequestEventArgs = e;
		}

		private void MonitorSoapResponseMessageReceived(object sender, SoapResponseReceivedEventArgs e)
		{
			m_ResponseEventArgs = e;
			m_ResponseReceived.Set();
		}
	}
}
