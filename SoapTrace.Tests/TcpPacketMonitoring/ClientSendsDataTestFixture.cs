/*
 * Replays a short packet log through a TcpPacketMonitor and checks that it turns the client's
 * request headers into a single bytes-transferred event. Init resets the counter, subscribes
 * OnBytesTransferred, loads the XML from GetPacketXml with PacketLogFile.Load and passes each
 * entry's packet to ProcessPacket. The handler counts events and keeps the last arguments. The
 * tests then compare the count, both endpoints and the UTF-8 decoded payload against fixed values.
 */
using System;
using System.IO;
using System.Text;

using NUnit.Framework;

using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests.TcpPacketMonitoring
{
	[TestFixture]
	public class ClientSendsDataTestFixture
	{
		/// <summary>
		/// Unlike the other fixtures here, this monitor is constructed without the address and port
		/// arguments, so these tests exercise the parameterless constructor on the same kind of
		/// traffic.
		/// </summary>
		private TcpPacketMonitor Monitor;

		/// <summary>
		/// Count of BytesTransferred events seen during the replay. It is reset in Init because
		/// NUnit runs that setup only once per fixture.
		/// </summary>
		private int BytesTransferredEvent;
		/// <summary>
		/// Arguments of the latest event. It is null if none fired, which makes the endpoint and
		/// payload tests throw rather than report their messages.
		/// </summary>
		private TcpCommunicationEventArgs EventArgsReceived;

		[TestFixtureSetUp]
		public void Init()
		{
			// Initialize the monitor
			BytesTransferredEvent = 0;
			Monitor = new TcpPacketMonitor();
			// Subscribing before the replay loop is required, because the events are expected to
			// be raised while ProcessPacket runs.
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
		public void ReceivedSingleBytesTransferredEvent()
		{
			// Exactly one event is expected. Extra events would also change which arguments the
			// later tests inspect, since only the last is kept.
			Assert.AreEqual(1, BytesTransferredEvent, "Did not receive one bytes transferred event.");
		}

		[Test]
		public void SourceIPAddress()
		{
			Assert.AreEqual("192.168.1.3:1692", EventArgsReceived.SourceAddress.ToString(), "Unexpected source IP address.");
		}

		[Test]
		public void DestinationIPAddress()
		{
			Assert.AreEqual("209.171.52.99:80", EventArgsReceived.DestinationAddress.ToString(), "Unexpected destination IP address.");
		}

		[Test]
		public void BytesTransferred()
		{
			// The expected text stops at the blank line that closes the headers, so the event
			// payload must hold exactly these bytes and nothing after them.
			string expectedResult = "POST /webservices/latest.asmx HTTP/1.1\r\n" +
				"User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)\r\n" +
				"Content-Type: text/xml; charset=utf-8\r\n" +
				"SOAPAction: \"http://codeproject.com/webservices/GetMaxCommentListLength\"\r\n" +
				"Content-Length: 317\r\n" +
				"Expect: 100-continue\r\n" +
				"Connection: Keep-Alive\r\n" +
				"Host: www.codeproject.com\r\n\r\n";
			// The payload is decoded as UTF-8 and compared whole. A missing or extra byte, even a
			// lost CR or LF, fails the comparison.
			string actualResult = Encoding.UTF8.GetString(EventArgsReceived.GetBytes());

			Assert.AreEqual(expectedResult, actualResult, "Unexpected message received.");
		}

		/// <summary>
		/// Overwrites EventArgsReceived on every call instead of collecting the arguments, so the
		/// assertions depend on which event came last.
		/// </summary>
		private void OnBytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			BytesTransferredEvent++;
			EventArgsReceived = e;
		}

		/// <summary>
		/// Each Packet element's hex bytes are parsed by PacketLogFile.Load. Entries are replayed
		/// in document order, so reordering the elements changes what the monitor sees.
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
				"</Packets>";
		}
	}
}
