/*
 * Replays a recorded packet log through a TcpPacketMonitor and checks that exactly one
 * client-disconnect event is raised and which endpoints it reports. Init runs once for the whole
 * fixture. It loads the XML from GetPacketXml with PacketLogFile.Load and feeds each entry's
 * packet to ProcessPacket in the order the collection yields them. OnClientDisconnected is
 * subscribed before the replay; it counts events and keeps the last event arguments, which the
 * three tests then read.
 */
using System.IO;

using NUnit.Framework;

using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests.TcpPacketMonitoring
{
	[TestFixture]
	public class ClientClosedConnectionTestFixture
	{
		/// <summary>
		/// Built once in Init and shared by every test; the tests only read the state left behind
		/// by the replay.
		/// </summary>
		private TcpPacketMonitor Monitor;

		/// <summary>
		/// Incremented by OnClientDisconnected and reset to zero in Init, so the count covers only
		/// this fixture's replay.
		/// </summary>
		private int DisconnectCount;
		/// <summary>
		/// Holds the arguments of the most recent disconnect event. If no event fires it stays
		/// null, and the address tests then throw instead of failing with their messages.
		/// </summary>
		private TcpCommunicationEventArgs EventArgsReceived;

		[TestFixtureSetUp]
		public void Init()
		{
			// Initialize the monitor
			DisconnectCount = 0;
			Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			// The handler must be attached before any packet is processed, or events raised inside
			// the replay loop are missed. Nothing waits after the loop, so the tests assume events
			// fire within ProcessPacket itself.
			Monitor.ClientDisconnected += new TcpCommunicationEventHandler(OnClientDisconnected);

			// Create our Xml string reader
			StringReader reader = new StringReader(GetPacketXml());

			// Now create our log file data
			PacketLogEntryCollection logEntries = PacketLogFile.Load(reader);
			foreach (PacketLogEntry entry in logEntries)
			{
				Monitor.ProcessPacket(entry.Packet);
			}
		}

		[Test]
		public void OneDisconnectEventReceived()
		{
			// Exactly one event is expected for the whole log, so a monitor that reported the
			// close more than once would fail here.
			Assert.AreEqual(1, DisconnectCount, "Expected one disconnection event.");
		}

		[Test]
		public void SourceIPAddress()
		{
			// Endpoints are expected to render as address, colon, port, with the client side
			// reported as the source of the disconnect.
			Assert.AreEqual("192.168.1.3:1357", EventArgsReceived.SourceAddress.ToString(), "Unexpected source IP address.");
		}

		[Test]
		public void DestinationIPAddress()
		{
			Assert.AreEqual("209.171.52.99:80", EventArgsReceived.DestinationAddress.ToString(), "Unexpected destination IP address.");
		}

		/// <summary>
		/// Keeps only the latest arguments, so if more than one event fired the address tests would
		/// check the last one.
		/// </summary>
		private void OnClientDisconnected(object sender, TcpCommunicationEventArgs e)
		{
			DisconnectCount++;
			EventArgsReceived = e;
		}

		/// <summary>
		/// Packet log in the layout PacketLogFile.Load reads: a Packets root with one Packet
		/// element per capture, each holding its bytes as space-separated hex pairs.
		/// </summary>
		private string GetPacketXml()
		{
			return "<Packets>\r\n" +
				"  <Packet Time=\"2005-02-03 14:38:03.39\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 2A 24 40 00 80 06 08 EA C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 88 00 00 00 00 70 02 FF FF 87 2F 00 00 02 04 05 B4 01 01 04 02 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-03 14:38:03.44\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 86 D0 40 00 66 06 C6 3D D1 AB 34 63 C0 A8 01 03 00 50 05 4D 59 89 85 1D 47 10 E7 89 70 12 FF FF A8 9F 00 00 02 04 05 8C 01 01 04 02 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-03 14:38:03.49\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 25 40 00 80 06 08 F1 C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 89 59 89 85 1E 50 10 FF FF D5 3B 00 00 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-03 14:38:05.69\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 26 40 00 80 06 08 F0 C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 89 59 89 85 1E 50 11 FF FF D5 3A 00 00 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-03 14:38:06.24\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 A4 A5 40 00 66 06 A8 70 D1 AB 34 63 C0 A8 01 03 00 50 05 4D 59 89 85 1E 47 10 E7 8A 50 10 FF FF D5 3A 00 00 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-03 14:38:06.29\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 A4 A6 40 00 66 06 A8 6F D1 AB 34 63 C0 A8 01 03 00 50 05 4D 59 89 85 1E 47 10 E7 8A 50 11 FF FF D5 39 00 00 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-03 14:38:06.34\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 27 40 00 80 06 08 EF C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 8A 59 89 85 1F 50 10 FF FF D5 39 00 00 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"</Packets>";
		}
	}
}
