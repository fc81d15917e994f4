/*
 * Replays captured packet logs through a TcpPacketMonitor and checks which ClientDisconnected
 * events it raises. Each fixture loads XML, in which each packet is a line of hex bytes, through
 * PacketLogFile.Load, then feeds every packet to ProcessPacket in file order. All of this happens
 * once, in the setup method, and the event handler counts the events and keeps the arguments of
 * the latest one. Two of the fixtures replay only the closing packets of another fixture's log,
 * and their tests expect no event, so the expected event depends on packets seen earlier by the
 * same monitor instance.
 */
namespace SoapTrace.Tests.TcpPacketMonitoring
{
	using System.IO;
	using NUnit.Framework;
	using SoapTrace.Core.Communication;
	using SoapTrace.Core.Diagnostics;

	/// <summary>
	/// Expects exactly one disconnect from the full log, with the server endpoint given to the
	/// constructor as the event's destination.
	/// </summary>
	[TestFixture]
	public class ConnectionResetTestFixture
	{
		/// <summary>
		/// One monitor per fixture; it is built and fed in Init, and every test reads the results
		/// it left behind.
		/// </summary>
		private TcpPacketMonitor Monitor;
		/// <summary>
		/// Counts ClientDisconnected events. It is reset to zero in Init before any packet is
		/// processed, so the count covers only this fixture's log.
		/// </summary>
		private int DisconnectCount;
		/// <summary>
		/// Arguments of the most recent disconnect event. If more than one event fired, earlier
		/// arguments are overwritten, and it stays null when no event fires.
		/// </summary>
		private TcpCommunicationEventArgs EventArgsReceived;

		/// <summary>
		/// NUnit runs this once before any test in the fixture, so all tests share one replay and
		/// none of them feeds packets itself.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			this.DisconnectCount = 0;
			// The address and port match the ServerFilter and PortFilter attributes written on
			// every packet in the log below.
			this.Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			// The handler must be attached before the loop, because events raised while packets
			// are processed are not recorded afterwards.
			this.Monitor.ClientDisconnected += new TcpCommunicationEventHandler(this.OnClientDisconnected);

			// The log comes from an in-memory string rather than a file, so the fixture has no
			// disk dependency.
			StringReader stringReader = new StringReader(this.GetPacketXml());
			PacketLogEntryCollection packetList = PacketLogFile.Load(stringReader);
			// Packets are processed one at a time in the order they appear in the XML. The
			// monitor's later decisions can rest on state built by earlier packets, so the order
			// matters.
			foreach (PacketLogEntry packet in packetList)
			{
				this.Monitor.ProcessPacket(packet.Packet);
			}
		}

		/// <summary>
		/// Passes only if the replay raised exactly one event. A second event would also make the
		/// address tests below check only the last one.
		/// </summary>
		[Test]
		public void OneDisconnectEventReceived()
		{
			Assert.AreEqual(1, this.DisconnectCount, "Expected one disconnection event.");
		}

		[Test]
		public void SourceIPAddress()
		{
			// Compares the endpoint's string form, host and port joined by a colon. The expected
			// source is the endpoint that is not the server. If no event fired, EventArgsReceived
			// is null and this test throws rather than failing the assertion.
			Assert.AreEqual("192.168.1.3:1692", this.EventArgsReceived.SourceAddress.ToString(), "Unexpected source IP address.");
		}

		[Test]
		public void DestinationIPAddress()
		{
			// The destination is expected to be the server endpoint the monitor was constructed
			// with.
			Assert.AreEqual("209.171.52.99:80", this.EventArgsReceived.DestinationAddress.ToString(), "Unexpected destination IP address.");
		}

		/// <summary>
		/// Records each event. Storing e after incrementing means EventArgsReceived always belongs
		/// to the latest event counted.
		/// </summary>
		private void OnClientDisconnected(object sender, TcpCommunicationEventArgs e)
		{
			this.DisconnectCount++;
			this.EventArgsReceived = e;
		}

		/// <summary>
		/// Returns the captured log. Each Bytes element is a space-separated hex dump of one whole
		/// captured frame, and the Time attributes give capture order.
		/// </summary>
		private string GetPacketXml()
		{
			// The final packet here is byte-for-byte the single packet replayed by
			// ResetWithNoConnectionTestFixture, so the two fixtures together show that packet
			// alone is not enough to raise the event.
			return @"<Packets>
  <Packet Time=""2005-01-31 18:49:34.77"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 4B 02 40 00 80 06 E8 0B C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AB 7F 00 00 00 00 70 02 FF FF 4B 4F 00 00 02 04 05 B4 01 01 04 02 </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:34.83"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 1A EA 40 00 67 06 31 24 D1 AB 34 63 C0 A8 01 03 00 50 06 9C 6F C1 EF C4 BD AA AB 80 70 12 FF FF EB DF 00 00 02 04 05 8C 01 01 04 02 </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:34.88"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 4B 03 40 00 80 06 E8 12 C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AB 80 6F C1 EF C5 50 10 FF FF 18 7C 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:34.93"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 01 7F 4B 04 40 00 80 06 E6 BA C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AB 80 6F C1 EF C5 50 18 FF FF F2 8F 00 00 50 4F 53 54 20 2F 77 65 62 73 65 72 76 69 63 65 73 2F 6C 61 74 65 73 74 2E 61 73 6D 78 20 48 54 54 50 2F 31 2E 31 0D 0A 55 73 65 72 2D 41 67 65 6E 74 3A 20 4D 6F 7A 69 6C 6C 61 2F 34 2E 30 20 28 63 6F 6D 70 61 74 69 62 6C 65 3B 20 4D 53 49 45 20 36 2E 30 3B 20 4D 53 20 57 65 62 20 53 65 72 76 69 63 65 73 20 43 6C 69 65 6E 74 20 50 72 6F 74 6F 63 6F 6C 20 31 2E 31 2E 34 33 32 32 2E 35 37 33 29 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 78 6D 6C 3B 20 63 68 61 72 73 65 74 3D 75 74 66 2D 38 0D 0A 53 4F 41 50 41 63 74 69 6F 6E 3A 20 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 47 65 74 4D 61 78 43 6F 6D 6D 65 6E 74 4C 69 73 74 4C 65 6E 67 74 68 22 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 33 31 37 0D 0A 45 78 70 65 63 74 3A 20 31 30 30 2D 63 6F 6E 74 69 6E 75 65 0D 0A 43 6F 6E 6E 65 63 74 69 6F 6E 3A 20 4B 65 65 70 2D 41 6C 69 76 65 0D 0A 48 6F 73 74 3A 20 77 77 77 2E 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 0D 0A 0D 0A </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:35.48"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 98 1A FE 40 00 67 06 30 A8 D1 AB 34 63 C0 A8 01 03 00 50 06 9C 6F C1 EF C5 BD AA AC D7 50 18 FE A8 1F C6 00 00 48 54 54 50 2F 31 2E 31 20 31 30 30 20 43 6F 6E 74 69 6E 75 65 0D 0A 53 65 72 76 65 72 3A 20 4D 69 63 72 6F 73 6F 66 74 2D 49 49 53 2F 35 2E 30 0D 0A 44 61 74 65 3A 20 4D 6F 6E 2C 20 33 31 20 4A 61 6E 20 32 30 30 35 20 31 38 3A 34 33 3A 31 30 20 47 4D 54 0D 0A 58 2D 50 6F 77 65 72 65 64 2D 42 79 3A 20 41 53 50 2E 4E 45 54 0D 0A 0D 0A </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:35.53"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 01 65 4B 05 40 00 80 06 E6 D3 C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AC D7 6F C1 F0 35 50 18 FF 8F 48 2A 00 00 3C 3F 78 6D 6C 20 76 65 72 73 69 6F 6E 3D 22 31 2E 30 22 20 65 6E 63 6F 64 69 6E 67 3D 22 75 74 66 2D 38 22 3F 3E 3C 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 20 78 6D 6C 6E 73 3A 73 6F 61 70 3D 22 68 74 74 70 3A 2F 2F 73 63 68 65 6D 61 73 2E 78 6D 6C 73 6F 61 70 2E 6F 72 67 2F 73 6F 61 70 2F 65 6E 76 65 6C 6F 70 65 2F 22 20 78 6D 6C 6E 73 3A 78 73 69 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 2D 69 6E 73 74 61 6E 63 65 22 20 78 6D 6C 6E 73 3A 78 73 64 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 22 3E 3C 73 6F 61 70 3A 42 6F 64 79 3E 3C 47 65 74 4D 61 78 43 6F 6D 6D 65 6E 74 4C 69 73 74 4C 65 6E 67 74 68 20 78 6D 6C 6E 73 3D 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 22 20 2F 3E 3C 2F 73 6F 61 70 3A 42 6F 64 79 3E 3C 2F 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 3E </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:35.59"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 1B 24 40 00 67 06 30 F2 D1 AB 34 63 C0 A8 01 03 00 50 06 9C 6F C1 F0 35 BD AA AE 14 50 10 FD 6B 18 0C 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:35.64"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 01 22 1B 3B 40 00 67 06 2F E1 D1 AB 34 63 C0 A8 01 03 00 50 06 9C 6F C1 F0 35 BD AA AE 14 50 18 FD 6B 48 73 00 00 48 54 54 50 2F 31 2E 31 20 32 30 30 20 4F 4B 0D 0A 53 65 72 76 65 72 3A 20 4D 69 63 72 6F 73 6F 66 74 2D 49 49 53 2F 35 2E 30 0D 0A 44 61 74 65 3A 20 4D 6F 6E 2C 20 33 31 20 4A 61 6E 20 32 30 30 35 20 31 38 3A 34 33 3A 31 31 20 47 4D 54 0D 0A 58 2D 50 6F 77 65 72 65 64 2D 42 79 3A 20 41 53 50 2E 4E 45 54 0D 0A 58 2D 41 73 70 4E 65 74 2D 56 65 72 73 69 6F 6E 3A 20 31 2E 31 2E 34 33 32 32 0D 0A 43 61 63 68 65 2D 43 6F 6E 74 72 6F 6C 3A 20 6E 6F 2D 63 61 63 68 65 0D 0A 50 72 61 67 6D 61 3A 20 6E 6F 2D 63 61 63 68 65 0D 0A 45 78 70 69 72 65 73 3A 20 2D 31 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 78 6D 6C 3B 20 63 68 61 72 73 65 74 3D 75 74 66 2D 38 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 34 32 32 0D 0A 0D 0A </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:36.19"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 4B 06 40 00 80 06 E8 0F C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AE 14 6F C1 F1 2F 50 10 FE 95 15 E8 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:36.24"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 01 CE 1B 51 40 00 67 06 2F 1F D1 AB 34 63 C0 A8 01 03 00 50 06 9C 6F C1 F1 2F BD AA AE 14 50 18 FD 6B 4F BE 00 00 3C 3F 78 6D 6C 20 76 65 72 73 69 6F 6E 3D 22 31 2E 30 22 20 65 6E 63 6F 64 69 6E 67 3D 22 75 74 66 2D 38 22 3F 3E 3C 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 20 78 6D 6C 6E 73 3A 73 6F 61 70 3D 22 68 74 74 70 3A 2F 2F 73 63 68 65 6D 61 73 2E 78 6D 6C 73 6F 61 70 2E 6F 72 67 2F 73 6F 61 70 2F 65 6E 76 65 6C 6F 70 65 2F 22 20 78 6D 6C 6E 73 3A 78 73 69 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 2D 69 6E 73 74 61 6E 63 65 22 20 78 6D 6C 6E 73 3A 78 73 64 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 22 3E 3C 73 6F 61 70 3A 42 6F 64 79 3E 3C 47 65 74 4D 61 78 43 6F 6D 6D 65 6E 74 4C 69 73 74 4C 65 6E 67 74 68 52 65 73 70 6F 6E 73 65 20 78 6D 6C 6E 73 3D 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 22 3E 3C 47 65 74 4D 61 78 43 6F 6D 6D 65 6E 74 4C 69 73 74 4C 65 6E 67 74 68 52 65 73 75 6C 74 3E 31 30 3C 2F 47 65 74 4D 61 78 43 6F 6D 6D 65 6E 74 4C 69 73 74 4C 65 6E 67 74 68 52 65 73 75 6C 74 3E 3C 2F 47 65 74 4D 61 78 43 6F 6D 6D 65 6E 74 4C 69 73 74 4C 65 6E 67 74 68 52 65 73 70 6F 6E 73 65 3E 3C 2F 73 6F 61 70 3A 42 6F 64 79 3E 3C 2F 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 3E </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:36.29"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 4B 07 40 00 80 06 E8 0E C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AE 14 6F C1 F2 D5 50 10 FC EF 15 E8 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:41.80"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 4B 08 40 00 80 06 E8 0D C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AE 14 6F C1 F2 D5 50 14 00 00 12 D4 00 00 </Bytes>
  </Packet>
</Packets>";
		}
	}

	/// <summary>
	/// Replays only the last packet of the previous fixture's log against a fresh monitor and
	/// expects no disconnect event.
	/// </summary>
	[TestFixture]
	public class ResetWithNoConnectionTestFixture
	{
		private TcpPacketMonitor Monitor;
		private int DisconnectCount;
		private TcpCommunicationEventArgs EventArgsReceived;

		/// <summary>
		/// Same one-time setup as the other fixtures. A fresh monitor here means no earlier packets
		/// can have built up state.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			this.DisconnectCount = 0;
			// Uses the same server address and port as the previous fixture, so the only
			// difference between the two fixtures is the packets replayed.
			this.Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			this.Monitor.ClientDisconnected += new TcpCommunicationEventHandler(this.OnClientDisconnected);

			StringReader stringReader = new StringReader(this.GetPacketXml());
			PacketLogEntryCollection packetList = PacketLogFile.Load(stringReader);
			foreach (PacketLogEntry packet in packetList)
			{
				// Only one iteration occurs, because the log holds a single packet.
				this.Monitor.ProcessPacket(packet.Packet);
			}
		}

		/// <summary>
		/// Only the count is checked. EventArgsReceived is expected to stay null, so no address
		/// assertions are possible here.
		/// </summary>
		[Test]
		public void NoDisconnectEventReceived()
		{
			// Zero is expected even though the same packet raised an event when it came after the
			// rest of the log in the previous fixture.
			Assert.AreEqual(0, this.DisconnectCount, "Expected no disconnect event.");
		}


		/// <summary>
		/// Same recording logic as the other fixtures, so a count of zero here means the handler
		/// never ran.
		/// </summary>
		private void OnClientDisconnected(object sender, TcpCommunicationEventArgs e)
		{
			this.DisconnectCount++;
			this.EventArgsReceived = e;
		}

		/// <summary>
		/// Holds one packet entry copied unchanged from the end of the previous fixture's log.
		/// </summary>
		private string GetPacketXml()
		{
			return @"<Packets>
  <Packet Time=""2005-01-31 18:49:41.80"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 4B 08 40 00 80 06 E8 0D C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AE 14 6F C1 F2 D5 50 14 00 00 12 D4 00 00 </Bytes>
  </Packet>
</Packets>";
		}
	}

	/// <summary>
	/// Expects exactly one disconnect from a second captured session, with the server endpoint as
	/// the event's source this time.
	/// </summary>
	[TestFixture]
	public class ServerClosedConnectionTestFixture
	{
		private TcpPacketMonitor Monitor;
		private int DisconnectCount;
		private TcpCommunicationEventArgs EventArgsReceived;

		/// <summary>
		/// Same replay steps as the first fixture. Only the packet log and the expected endpoints
		/// differ.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			this.DisconnectCount = 0;
			this.Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			this.Monitor.ClientDisconnected += new TcpCommunicationEventHandler(this.OnClientDisconnected);

			StringReader stringReader = new StringReader(this.GetPacketXml());
			PacketLogEntryCollection packetList = PacketLogFile.Load(stringReader);
			foreach (PacketLogEntry packet in packetList)
			{
				this.Monitor.ProcessPacket(packet.Packet);
			}
		}

		/// <summary>
		/// Exactly one event is expected across the whole log, although the log contains more than
		/// one packet after the connection is set up.
		/// </summary>
		[Test]
		public void OneDisconnectEventReceived()
		{
			Assert.AreEqual(1, this.DisconnectCount, "Expected one disconnection event.");
		}

		[Test]
		public void SourceIPAddress()
		{
			// Unlike ConnectionResetTestFixture, the expected source is the server endpoint passed
			// to the constructor, so the event's direction follows whichever side's packet the
			// monitor treats as the disconnect.
			Assert.AreEqual("209.171.52.99:80", this.EventArgsReceived.SourceAddress.ToString(), "Unexpected source IP address.");
		}

		[Test]
		public void DestinationIPAddress()
		{
			// The destination is the non-server endpoint. Its port differs from the first
			// fixture's, which shows the two logs come from separate connections.
			Assert.AreEqual("192.168.1.3:1254", this.EventArgsReceived.DestinationAddress.ToString(), "Unexpected destination IP address.");
		}

		/// <summary>
		/// Keeps the latest event's arguments for the two address tests above.
		/// </summary>
		private void OnClientDisconnected(object sender, TcpCommunicationEventArgs e)
		{
			this.DisconnectCount++;
			this.EventArgsReceived = e;
		}

		/// <summary>
		/// Returns the second session's log, which uses the same filter attributes as the first.
		/// </summary>
		private string GetPacketXml()
		{
			// The last four packets of this log are repeated unchanged in
			// ServerDisconnectWithNoConnectTestFixture, where they are replayed without the
			// earlier packets.
			return @"<Packets>
  <Packet Time=""2005-02-03 13:59:53.40"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 20 31 40 00 80 06 12 DD C0 A8 01 03 D1 AB 34 63 04 E6 00 50 E0 04 65 3D 00 00 00 00 70 02 FF FF 70 ED 00 00 02 04 05 B4 01 01 04 02 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:53.55"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 E0 6A 40 00 66 06 6C A3 D1 AB 34 63 C0 A8 01 03 00 50 04 E6 78 2A 11 14 E0 04 65 3E 70 12 FF FF E7 C5 00 00 02 04 05 8C 01 01 04 02 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:53.60"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 20 32 40 00 80 06 12 E4 C0 A8 01 03 D1 AB 34 63 04 E6 00 50 E0 04 65 3E 78 2A 11 15 50 10 FF FF 14 62 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:58.00"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 2A 20 33 40 00 80 06 12 E1 C0 A8 01 03 D1 AB 34 63 04 E6 00 50 E0 04 65 3E 78 2A 11 15 50 18 FF FF 07 4E 00 00 0D 0A </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:58.55"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 E3 1C 40 00 66 06 69 F9 D1 AB 34 63 C0 A8 01 03 00 50 04 E6 78 2A 11 15 E0 04 65 40 50 10 FF FD 14 62 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:58.61"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 2A 20 34 40 00 80 06 12 E0 C0 A8 01 03 D1 AB 34 63 04 E6 00 50 E0 04 65 40 78 2A 11 15 50 18 FF FF 07 4C 00 00 0D 0A </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:59.16"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 01 08 E3 45 40 00 66 06 68 F0 D1 AB 34 63 C0 A8 01 03 00 50 04 E6 78 2A 11 15 E0 04 65 42 50 18 FF FB FF 0F 00 00 48 54 54 50 2F 31 2E 31 20 34 30 30 20 42 61 64 20 52 65 71 75 65 73 74 0D 0A 53 65 72 76 65 72 3A 20 4D 69 63 72 6F 73 6F 66 74 2D 49 49 53 2F 35 2E 30 0D 0A 44 61 74 65 3A 20 54 68 75 2C 20 30 33 20 46 65 62 20 32 30 30 35 20 31 33 3A 35 32 3A 33 31 20 47 4D 54 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 68 74 6D 6C 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 38 37 0D 0A 0D 0A 3C 68 74 6D 6C 3E 3C 68 65 61 64 3E 3C 74 69 74 6C 65 3E 45 72 72 6F 72 3C 2F 74 69 74 6C 65 3E 3C 2F 68 65 61 64 3E 3C 62 6F 64 79 3E 54 68 65 20 70 61 72 61 6D 65 74 65 72 20 69 73 20 69 6E 63 6F 72 72 65 63 74 2E 20 3C 2F 62 6F 64 79 3E 3C 2F 68 74 6D 6C 3E </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:59.22"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 E3 46 40 00 66 06 69 CF D1 AB 34 63 C0 A8 01 03 00 50 04 E6 78 2A 11 F5 E0 04 65 42 50 11 FF FB 13 81 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:59.27"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 20 35 40 00 80 06 12 E1 C0 A8 01 03 D1 AB 34 63 04 E6 00 50 E0 04 65 42 78 2A 11 F6 50 10 FF 1F 14 5D 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:59.32"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 20 36 40 00 80 06 12 E0 C0 A8 01 03 D1 AB 34 63 04 E6 00 50 E0 04 65 42 78 2A 11 F6 50 11 FF 1F 14 5C 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:59.37"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 E3 5A 40 00 66 06 69 BB D1 AB 34 63 C0 A8 01 03 00 50 04 E6 78 2A 11 F6 E0 04 65 43 50 10 FF FB 13 80 00 00 </Bytes>
  </Packet>
</Packets>";
		}
	}

	/// <summary>
	/// Replays only the closing packets of the ServerClosedConnection log against a fresh monitor
	/// and expects no disconnect event.
	/// </summary>
	[TestFixture]
	public class ServerDisconnectWithNoConnectTestFixture
	{
		private TcpPacketMonitor Monitor;
		private int DisconnectCount;
		private TcpCommunicationEventArgs EventArgsReceived;

		/// <summary>
		/// The setup matches the other fixtures, so any difference in the result comes only from
		/// the shorter packet list.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			this.DisconnectCount = 0;
			this.Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			this.Monitor.ClientDisconnected += new TcpCommunicationEventHandler(this.OnClientDisconnected);

			StringReader stringReader = new StringReader(this.GetPacketXml());
			PacketLogEntryCollection packetList = PacketLogFile.Load(stringReader);
			foreach (PacketLogEntry packet in packetList)
			{
				this.Monitor.ProcessPacket(packet.Packet);
			}
		}

		/// <summary>
		/// Checks only the count, as in the other no-event fixture.
		/// </summary>
		[Test]
		public void NoDisconnectEventReceived()
		{
			// Zero is expected because the packets that came before these four in the full log are
			// never seen by this monitor.
			Assert.AreEqual(0, this.DisconnectCount, "Expected no disconnect events.");
		}		

		/// <summary>
		/// Records events the same way as the other fixtures, so the test above can detect any
		/// unexpected event.
		/// </summary>
		private void OnClientDisconnected(object sender, TcpCommunicationEventArgs e)
		{
			this.DisconnectCount++;
			this.EventArgsReceived = e;
		}

		/// <summary>
		/// Returns the four packets taken from the end of the ServerClosedConnection log.
		/// </summary>
		private string GetPacketXml()
		{
			// Packets appear in the same relative order as in the full log, so the only change is
			// the missing prefix.
			return @"<Packets>
  <Packet Time=""2005-02-03 13:59:59.22"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 E3 46 40 00 66 06 69 CF D1 AB 34 63 C0 A8 01 03 00 50 04 E6 78 2A 11 F5 E0 04 65 42 50 11 FF FB 13 81 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:59.27"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 20 35 40 00 80 06 12 E1 C0 A8 01 03 D1 AB 34 63 04 E6 00 50 E0 04 65 42 78 2A 11 F6 50 10 FF 1F 14 5D 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:59.32"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 20 36 40 00 80 06 12 E0 C0 A8 01 03 D1 AB 34 63 04 E6 00 50 E0 04 65 42 78 2A 11 F6 50 11 FF 1F 14 5C 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-02-03 13:59:59.37"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 E3 5A 40 00 66 06 69 BB D1 AB 34 63 C0 A8 01 03 00 50 04 E6 78 2A 11 F6 E0 04 65 43 50 10 FF FB 13 80 00 00 </Bytes>
  </Packet>
</Packets>";
		}
	}
}
