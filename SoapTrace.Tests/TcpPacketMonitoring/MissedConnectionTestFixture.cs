/*
 * Replays a stored packet capture through a TcpPacketMonitor filtered on one server address and
 * port, listening only to its missed-connection events. Setup parses the inline XML log with
 * PacketLogFile.Load and hands each entry's Packet to ProcessPacket in document order.
 * OnBytesTransferred sorts each payload by its source endpoint into client or server text, and
 * OnDisconnect sets a flag. The tests then compare the collected client and server text with the
 * expected request and responses, and check the flag. They therefore depend on setup having run
 * first.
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
	public class MissedConnectionTestFixture
	{
		/// <summary>
		/// Created once in setup; its events are the only way captured data reaches this fixture's
		/// fields.
		/// </summary>
		private TcpPacketMonitor Monitor;
		/// <summary>
		/// Collects every client payload in arrival order, so the test compares the joined text and
		/// ignores how it was split across packets.
		/// </summary>
		private StringBuilder ClientMessage;
		/// <summary>
		/// Same as ClientMessage, but for payloads whose source is the server endpoint.
		/// </summary>
		private StringBuilder ServerMessage;

		/// <summary>
		/// Starts false and is only ever set to true, by OnDisconnect.
		/// </summary>
		private bool Disconnected;

		/// <summary>
		/// Runs once before the tests, which only read the state it leaves behind; nothing is reset
		/// between tests.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			// The builders must exist before ProcessPacket runs, because the handlers append to
			// them during the loop.
			ClientMessage = new StringBuilder();
			ServerMessage = new StringBuilder();

			// This is connection to web services site for codeproject.
			this.Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			// Handlers are attached before any packet is processed; events raised earlier would be
			// lost and the builders would come up short.
			Monitor.MissedConnectionBytesTransferred += new TcpCommunicationEventHandler(OnBytesTransferred);
			Monitor.MissedConnectionDisconnected += new TcpCommunicationEventHandler(OnDisconnect);

			StringReader sr = new StringReader(this.GetPacketXml());
			// Load turns the XML string into log entries, and each entry's Packet is what the
			// monitor consumes.
			PacketLogEntryCollection packets = PacketLogFile.Load(sr);

			foreach (PacketLogEntry entry in packets)
			{
				// Packets are fed in document order; reordering the XML changes the order in which
				// text is appended.
				Monitor.ProcessPacket(entry.Packet);
			}
		}

		[Test]
		public void ClientMessageSent()
		{
			// The expected client text is the complete request, header then SOAP body, even though
			// the handler may receive it over several events.
			string ExpectedTestMessage = @"POST /webservices/latest.asmx HTTP/1.1
User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)
Content-Type: text/xml; charset=utf-8
SOAPAction: ""http://codeproject.com/webservices/GetMaxCommentListLength""
Content-Length: 317
Expect: 100-continue
Connection: Keep-Alive
Host: www.codeproject.com

<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema""><soap:Body><GetMaxCommentListLength xmlns=""http://codeproject.com/webservices/"" /></soap:Body></soap:Envelope>";

			Assert.AreEqual(
				ExpectedTestMessage,
				this.ClientMessage.ToString(),
				"Unexpected message received."
			);
		}

		/// <summary>
		/// Reads ServerMessage as filled during setup, which holds every server payload from the
		/// whole replay.
		/// </summary>
		[Test]
		public void ServerMessageReceived()
		{
			// The server side includes an interim 100 Continue response before the 200 OK, so both
			// header blocks and the body appear joined in arrival order.
			string ExpectedTestMessage = @"HTTP/1.1 100 Continue
Server: Microsoft-IIS/5.0
Date: Mon, 31 Jan 2005 18:43:10 GMT
X-Powered-By: ASP.NET

HTTP/1.1 200 OK
Server: Microsoft-IIS/5.0
Date: Mon, 31 Jan 2005 18:43:11 GMT
X-Powered-By: ASP.NET
X-AspNet-Version: 1.1.4322
Cache-Control: no-cache
Pragma: no-cache
Expires: -1
Content-Type: text/xml; charset=utf-8
Content-Length: 422

<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema""><soap:Body><GetMaxCommentListLengthResponse xmlns=""http://codeproject.com/webservices/""><GetMaxCommentListLengthResult>10</GetMaxCommentListLengthResult></GetMaxCommentListLengthResponse></soap:Body></soap:Envelope>";

			Assert.AreEqual(
				ExpectedTestMessage,
				this.ServerMessage.ToString(),
				"Unexpected message received."
			);
		}

		[Test]
		public void DisconnectionEventReceived()
		{
			// Passes only if at least one MissedConnectionDisconnected event was raised while the
			// packets were processed.
			Assert.IsTrue(this.Disconnected, "Should have received the disconnection event.");
		}

		private void OnBytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			// The source endpoint's string form is compared with the server address and port.
			// Every other source, even the same host on another port, counts as client.
			if ("209.171.52.99:80" == e.SourceAddress.ToString())
			{
				// Each event's bytes are decoded on their own and appended with no separator. The
				// expected strings therefore rely on the payloads' own line breaks and blank lines
				// to separate header blocks.
				this.ServerMessage.Append(Encoding.UTF8.GetString(e.GetBytes()));
			}
			else
			{
				this.ClientMessage.Append(Encoding.UTF8.GetString(e.GetBytes()));
			}
		}

		private void OnDisconnect(object sender, TcpCommunicationEventArgs e)
		{
			// Does not look at which side closed; any missed-connection disconnect sets the flag.
			this.Disconnected = true;
		}

		/// <summary>
		/// Returns the packet log as an inline XML string, so the fixture needs no file on disk.
		/// </summary>
		private string GetPacketXml()
		{
			// Each Packet element carries a Time, the server and port filter it was recorded with,
			// and its packet bytes in Bytes as space-separated hex pairs.
			return @"<Packets>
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

}
