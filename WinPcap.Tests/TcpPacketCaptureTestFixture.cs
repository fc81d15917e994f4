/*
 * Captures live TCP traffic on a real interface. SetUp picks the interface whose Description
 * equals the deviceDescription setting. Each test filters on the configured server port, opens the
 * interface, connects to that server and waits up to 15 seconds for PacketReceived. Both handlers
 * signal one AutoResetEvent that WaitForPacket blocks on.
 */
using System.ComponentModel;
using System.Net.Sockets;
using System.Threading;
using NUnit.Framework;

using WinPcap.Tests.Configuration;

namespace WinPcap.Tests
{
	[TestFixture]
	public class TcpPacketCaptureTestFixture
	{

		#region Setup/Teardown methods

		[SetUp]
		public void Init()
		{

			// Find the device that we want to test

			NetworkInterfaceCollection networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
			string deviceDescription = TestConfig.TcpPacketCaptureTestNetworkInterfaceDescription;

			for ( int i = 0; i < networkInterfaces.Count; i++ )
			{
				NetworkInterface networkInterface = networkInterfaces[ i ];
				// There is no break, so when several interfaces share the description the last one
				// is used.
				if ( networkInterface.Description == deviceDescription )
				{
					m_NetworkInterface = networkInterface;
				}
			}

			Assert.IsNotNull( m_NetworkInterface, "Unable to determine network interface to use for packet capture." );

		}

		#endregion

		#region Test methods

		[Test]
		public void Connect()
		{

			m_NetworkInterface.PacketReceived += new PacketReceivedEventHandler(OnPacketReceived);
			// The filter text comes from the port setting; for example, port 7002 gives "tcp port
			// 7002".
			m_NetworkInterface.PacketFilter = "tcp port " + TestConfig.RemoteServerPort.ToString();
			m_NetworkInterface.Open();

			try
			{
				Assert.AreEqual( DataLinkLayerType.Ethernet10Mb, m_NetworkInterface.DataLinkLayerType, "Unexpected data link type." );

				// Connect to a remote device.
				using ( TcpClient client = new TcpClient() )
				{
					client.Connect( TestConfig.RemoteServerIPAddress, TestConfig.RemoteServerPort);

					// Wait for a packet to arrive
					Assert.IsTrue( WaitForPacket( 15000 ), "No packet captured." );
				}
			}
			finally
			{
				m_NetworkInterface.Close();
			}

		}

		[Test]
		public void CloseFromPacketHandler()
		{

			// The handler closes the interface on the capture thread, then signals.
			m_PacketArrivedEvent.Reset();
			m_NetworkInterface.PacketReceived += new PacketReceivedEventHandler(OnPacketReceivedClose);
			m_NetworkInterface.PacketFilter = "tcp port " + TestConfig.RemoteServerPort.ToString();
			m_NetworkInterface.Open();

			try
			{
				using ( TcpClient client = new TcpClient() )
				{
					client.Connect( TestConfig.RemoteServerIPAddress, TestConfig.RemoteServerPort);

					Assert.IsTrue( WaitForPacket( 15000 ), "Close did not return in the packet handler." );
				}
			}
			finally
			{
				// This usually runs after the handler has already closed the interface, so a
				// repeated Close must not throw.
				m_NetworkInterface.Close();
			}

		}

		#endregion

		#region Local methods

		bool WaitForPacket( int timeout )
		{

			// Returns false if no Set arrives within timeout milliseconds; a successful wait
			// resets the event automatically.
			return m_PacketArrivedEvent.WaitOne( timeout, true );

		}

		void OnPacketReceived( object sender, PacketReceivedEventArgs e )
		{

			m_PacketArrivedEvent.Set();

		}

		void OnPacketReceivedClose( object sender, PacketReceivedEventArgs e )
		{

			m_NetworkInterface.Close();
			m_PacketArrivedEvent.Set();

		}

		#endregion

		#region Local methods objects

		private NetworkInterface m_NetworkInterface;
		private AutoResetEvent m_PacketArrivedEvent = new AutoResetEvent( false );

		#endregion

	}

} // namespace
