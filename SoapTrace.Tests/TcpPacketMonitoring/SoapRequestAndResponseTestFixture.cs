/*
 * Replays a full captured SOAP-over-HTTP exchange through a TcpPacketMonitor set to one server
 * endpoint, and checks that the bytes it reports rebuild the client request and the server
 * responses exactly once they are joined per direction. Init creates fresh StringBuilders,
 * attaches OnBytesTransferred, parses the embedded XML log and passes each packet to ProcessPacket
 * in document order. The handler sorts every BytesTransferred event by its source endpoint,
 * appending server-sent text to ServerMessage and everything else to ClientMessage. The two tests
 * compare those joined strings with the expected HTTP text, so they rely on every event having
 * been raised, in order, during setup.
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
	public class SoapRequestAndResponseTestFixture
	{
		/// <summary>
		/// Built anew for each test by Init, so no monitor state carries over from one test's
		/// replay to the next.
		/// </summary>
		private TcpPacketMonitor Monitor;
		/// <summary>
		/// Joins the decoded text of every event whose source is not the server endpoint, in the
		/// order the events are raised.
		/// </summary>
		private StringBuilder ClientMessage;
		/// <summary>
		/// Joins the decoded text of every event raised from the server endpoint. It ends up
		/// holding the interim response followed by the final response.
		/// </summary>
		private StringBuilder ServerMessage;

		/// <summary>
		/// SetUp runs before every test, so the log is replayed once per test. Recreating both
		/// builders here stops text from an earlier replay being appended again, which would double
		/// the strings the tests compare.
		/// </summary>
		[SetUp]
		public void Init()
		{
			ClientMessage = new StringBuilder();
			ServerMessage = new StringBuilder();

			Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			// Attached before any packet is processed, so no event from the replay is missed; a
			// missed event would leave a gap in one of the joined messages.
			Monitor.BytesTransferred += new TcpCommunicationEventHandler(OnBytesTransferred);

			// Reading the log from an in-memory StringReader keeps the fixture independent of
			// files on disk while still going through the same PacketLogFile.Load path.
			StringReader reader = new StringReader(GetPacketXml());
			PacketLogEntryCollection logEntries = PacketLogFile.Load(reader);

			foreach (PacketLogEntry logEntry in logEntries)
			{
				// The builders append text in the order events are raised, so the expected strings
				// assume the packets are processed exactly in log order.
				Monitor.ProcessPacket(logEntry.Packet);
			}
		}

		[Test]
		public void ClientMessageSent()
		{
			// The expected request is the HTTP header block followed directly by the SOAP
			// envelope, with nothing between them, because the handler appends each event's text
			// with no separator. Any extra, repeated or missing event text on the client side
			// shows up as a mismatch here.
			string expectedMessage = "POST /webservices/latest.asmx HTTP/1.1\r\nUser-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)\r\nContent-Type: text/xml; charset=utf-8\r\nSOAPAction: \"http://codeproject.com/webservices/GetMaxCommentListLength\"\r\nContent-Length: 317\r\nExpect: 100-continue\r\nConnection: Keep-Alive\r\nHost: www.codeproject.com\r\n\r\n<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><GetMaxCommentListLength xmlns=\"http://codeproject.com/webservices/\" /></soap:Body></soap:Envelope>";
			// ClientMessage is compared as a whole, so this checks both the content and the order
			// of every client-sourced event, not only the first one.
			Assert.AreEqual(expectedMessage, ClientMessage.ToString(), "Unexpected message received.");
		}

		[Test]
		public void ServerMessageReceived()
		{
			// The expected server text holds two responses back to back: the interim 100 Continue
			// answer to the request's Expect header, then the 200 OK response with the SOAP
			// result. Both appear because ServerMessage accumulates every server-sourced event
			// across the whole connection.
			string expectedMessage = "HTTP/1.1 100 Continue\r\nServer: Microsoft-IIS/5.0\r\nDate: Mon, 31 Jan 2005 18:43:10 GMT\r\nX-Powered-By: ASP.NET\r\n\r\nHTTP/1.1 200 OK\r\nServer: Microsoft-IIS/5.0\r\nDate: Mon, 31 Jan 2005 18:43:11 GMT\r\nX-Powered-By: ASP.NET\r\nX-AspNet-Version: 1.1.4322\r\nCache-Control: no-cache\r\nPragma: no-cache\r\nExpires: -1\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: 422\r\n\r\n<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><GetMaxCommentListLengthResponse xmlns=\"http://codeproject.com/webservices/\"><GetMaxCommentListLengthResult>10</GetMaxCommentListLengthResult></GetMaxCommentListLengthResponse></soap:Body></soap:Envelope>";
			Assert.AreEqual(expectedMessage, ServerMessage.ToString(), "Unexpected message received.");
		}

		#region Helper Methods

		private void OnBytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			// The source endpoint is matched by its string form against the server address and
			// port given to the monitor's constructor. Any other source, which here is the client,
			// falls through to the else branch.
			if ("209.171.52.99:80" == e.SourceAddress.ToString())
			{
				// Each event's bytes are decoded as UTF-8 on their own and appended as they
				// arrive, so the builder's contents follow event order exactly.
				ServerMessage.Append(Encoding.UTF8.GetString(e.GetBytes()));
			}
			else
			{
				ClientMessage.Append(Encoding.UTF8.GetString(e.GetBytes()));
			}
		}

		/// <summary>
		/// Builds the captured exchange as XML in the form PacketLogFile.Load reads: one Packet
		/// element per captured packet, with Time, ServerFilter and PortFilter attributes and the
		/// raw bytes as space-separated hex pairs in Bytes. The Time attributes increase down the
		/// document, so replaying the elements in document order follows capture order, which the
		/// joined messages depend on.
		/// </summary>
		private string GetPacketXml()
		{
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

		#endregion
	}
}
