/*
 * Replays a packet log in which the client sends a request and the server replies, and checks what
 * the TcpPacketMonitor reports for the reply. Init subscribes OnBytesTransferred before feeding
 * each loaded entry's packet to ProcessPacket, so traffic in both directions passes through the
 * same handler. Two bytes-transferred events are expected. Because the handler overwrites
 * EventArgsReceived each time, the endpoint and payload tests see only the second event, the one
 * from server to client.
 */
using System.IO;
using System.Text;

using NUnit.Framework;

using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests.TcpPacketMonitoring
{
	[TestFixture]
	public class ServerRespondsToClientTestFixture
	{
		/// <summary>
		/// Shared by all tests and filled by the single replay in Init.
		/// </summary>
		private TcpPacketMonitor Monitor;

		/// <summary>
		/// Total events across both directions of traffic in the log.
		/// </summary>
		private int BytesTransferredEvent;
		/// <summary>
		/// Ends up holding the second event's arguments, because each event replaces the previous
		/// value.
		/// </summary>
		private TcpCommunicationEventArgs EventArgsReceived;

		[TestFixtureSetUp]
		public void Init()
		{
			// Initialize the monitor
			BytesTransferredEvent = 0;
			// Constructed with the server address and port that also appear as filter attributes
			// on each Packet element.
			Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			// Subscribed before replay so that both the request and the reply events are caught.
			Monitor.BytesTransferred += new TcpCommunicationEventHandler(OnBytesTransferred);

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
		public void ReceivedTwoBytesTransferredEvent()
		{
			// One event per direction in this log. If the count changes, the remaining tests may
			// be checking a different event than intended.
			Assert.AreEqual(2, BytesTransferredEvent, "Expecting two sets of bytes.");
		}

		[Test]
		public void SourceIPAddress()
		{
			// Source and destination are swapped relative to the client-send fixtures, showing
			// that the last event ran from the server's port back to the client's.
			Assert.AreEqual("209.171.52.99:80", EventArgsReceived.SourceAddress.ToString(), "Unexpected source IP address.");
		}

		[Test]
		public void DestinationIPAddress()
		{
			Assert.AreEqual("192.168.1.3:1692", EventArgsReceived.DestinationAddress.ToString(), "Unexpected destination IP address.");
		}

		[Test]
		public void BytesTransferred()
		{
			// Only the interim reply headers are expected, ending at the blank line. The last
			// event therefore must not contain any of the earlier request bytes.
			string expectedResult =
				"HTTP/1.1 100 Continue\r\n" +
				"Server: Microsoft-IIS/5.0\r\n" +
				"Date: Mon, 31 Jan 2005 18:43:10 GMT\r\n" +
				"X-Powered-By: ASP.NET\r\n\r\n";
			// Exact UTF-8 comparison of the last event's payload; any trailing or leading bytes
			// fail it.
			string actualResult = Encoding.UTF8.GetString(EventArgsReceived.GetBytes());

			Assert.AreEqual(expectedResult, actualResult, "Unexpected message received.");
		}

		/// <summary>
		/// Overwrites rather than collects, which is why the assertions depend on the order in
		/// which events are raised.
		/// </summary>
		private void OnBytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			BytesTransferredEvent++;
			EventArgsReceived = e;
		}

		/// <summary>
		/// The first four Packet elements match the client-send fixtures; one more element follows
		/// them, whose payload the BytesTransferred test expects as the final event.
		/// </summary>
		private string GetPacketXml()
		{
			return "<Packets>\r\n" +
				"  <Packet Time=\"2005-01-31 18:49:34.77\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 4B 02 40 00 80 06 E8 0B C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AB 7F 00 00 00 00 70 02 FF FF 4B 4F 00 00 02 04 05 B4 01 01 04 02 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-01-31 18:49:34.83\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 1A EA 40 00 67 06 31 24 D1 AB 34 63 C0 A8 01 03 00 50 06 9C 6F C1 EF C4 BD AA AB 80 70 12 FF FF EB DF 00 00 02 04 05 8C 01 01 04 02 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-01-31 18:49:34.88\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 4B 03 40 00 80 06 E8 12 C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AB 80 6F C1 EF C5 50 10 FF FF 18 7C 00 00 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-01-31 18:49:34.93\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 01 7F 4B 04 40 00 80 06 E6 BA C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AB 80 6F C1 EF C5 50 18 FF FF F2 8F 00 00 50 4F 53 54 20 2F 77 65 62 73 65 72 76 69 63 65 73 2F 6C 61 74 65 73 74 2E 61 73 6D 78 20 48 54 54 50 2F 31 2E 31 0D 0A 55 73 65 72 2D 41 67 65 6E 74 3A 20 4D 6F 7A 69 6C 6C 61 2F 34 2E 30 20 28 63 6F 6D 70 61 74 69 62 6C 65 3B 20 4D 53 49 45 20 36 2E 30 3B 20 4D 53 20 57 65 62 20 53 65 72 76 69 63 65 73 20 43 6C 69 65 6E 74 20 50 72 6F 74 6F 63 6F 6C 20 31 2E 31 2E 34 33 32 32 2E 35 37 33 29 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 78 6D 6C 3B 20 63 68 61 72 73 65 74 3D 75 74 66 2D 38 0D 0A 53 4F 41 50 41 63 74 69 6F 6E 3A 20 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 47 65 74 4D 61 78 43 6F 6D 6D 65 6E 74 4C 69 73 74 4C 65 6E 67 74 68 22 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 33 31 37 0D 0A 45 78 70 65 63 74 3A 20 31 30 30 2D 63 6F 6E 74 69 6E 75 65 0D 0A 43 6F 6E 6E 65 63 74 69 6F 6E 3A 20 4B 65 65 70 2D 41 6C 69 76 65 0D 0A 48 6F 73 74 3A 20 77 77 77 2E 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 0D 0A 0D 0A </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-01-31 18:49:35.48\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 98 1A FE 40 00 67 06 30 A8 D1 AB 34 63 C0 A8 01 03 00 50 06 9C 6F C1 EF C5 BD AA AC D7 50 18 FE A8 1F C6 00 00 48 54 54 50 2F 31 2E 31 20 31 30 30 20 43 6F 6E 74 69 6E 75 65 0D 0A 53 65 72 76 65 72 3A 20 4D 69 63 72 6F 73 6F 66 74 2D 49 49 53 2F 35 2E 30 0D 0A 44 61 74 65 3A 20 4D 6F 6E 2C 20 33 31 20 4A 61 6E 20 32 30 30 35 20 31 38 3A 34 33 3A 31 30 20 47 4D 54 0D 0A 58 2D 50 6F 77 65 72 65 64 2D 42 79 3A 20 41 53 50 2E 4E 45 54 0D 0A 0D 0A </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"</Packets>";
		}
	}
}
