/*
 * Replays a short packet trace through a TcpPacketMonitor whose address and port match the trace,
 * and gathers every BytesTransferred payload into one UTF-8 string. The single test compares that
 * string with a complete HTTP request. It passes only if the monitor hands over the payload
 * segments in stream order, with nothing lost or repeated. Setup runs once per fixture, and the
 * assertion reads what setup built.
 */
using System;
using System.IO;
using System.Text;
using NUnit.Framework;
using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests.TcpPacketMonitoring
{
	/// <summary>
	/// Asserts that packets are sorted in the correct order where they cross
	/// the boundary of a sequence number rollover.
	/// </summary>
	[TestFixture]
	public class SequenceNumberRolloverTestFixture
	{
		/// <summary>
		/// The monitor under test, created in Init with the counting-free handler attached so that
		/// every data event appends to ClientMessage.
		/// </summary>
		private TcpPacketMonitor Monitor = null;
		/// <summary>
		/// Holds the text of every transferred payload, in the order the monitor raised the events.
		/// </summary>
		private StringBuilder ClientMessage = null;
		private StringBuilder ServerMessage = null;

		/// <summary>
		/// This runs once before the test. The trace is replayed a single time, and the assertion
		/// reads the text accumulated here.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			ClientMessage = new StringBuilder();
			ServerMessage = new StringBuilder();
			
			// The address and port passed here match the ServerFilter and PortFilter attributes in
			// the trace, so its packets pass the filter and reach reassembly.
			Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			Monitor.BytesTransferred += new TcpCommunicationEventHandler(OnBytesTransferred);
            
			// The handler was attached above, before any packet is processed, so every payload the
			// monitor releases during the replay is captured.
			StringReader TraceFile = new StringReader(this.GetPacketXml());
			PacketLogEntryCollection Trace = PacketLogFile.Load(TraceFile);
			foreach (PacketLogEntry Entry in Trace)
			{
				// Packets are fed in log order. The monitor has to put their payloads in sequence
				// order itself before raising BytesTransferred.
				this.Monitor.ProcessPacket(Entry.Packet);
			}
			
		}
		
		[Test]
		public void ClientMessageSent()
		{
			// This is the request headers followed by the SOAP envelope. Any reordering, loss or
			// duplication of the transferred segments changes the concatenated text and fails the
			// comparison.
			string ExpectedMessage = 
				"POST /webservices/latest.asmx HTTP/1.1\r\n" + 
				"User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)\r\n" + 
				"Content-Type: text/xml; charset=utf-8\r\n" + 
				"SOAPAction: \"http://codeproject.com/webservices/GetMaxCommentListLength\"\r\n" + 
				"Content-Length: 317\r\n" + 
				"Expect: 100-continue\r\n" + 
				"Connection: Keep-Alive\r\n" + 
				"Host: www.codeproject.com\r\n\r\n" + 
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><GetMaxCommentListLength xmlns=\"http://codeproject.com/webservices/\" /></soap:Body></soap:Envelope>";
				
			Assert.AreEqual(ExpectedMessage, this.ClientMessage.ToString(), "Unexpected message received.");
		}
		
		/// <summary>
		/// Decodes the event's bytes as UTF-8 and appends them, whichever direction the data
		/// travelled. The result is the concatenation of all payloads in the order the events were
		/// raised, which is the ordering the test checks.
		/// </summary>
		private void OnBytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			this.ClientMessage.Append(Encoding.UTF8.GetString(e.GetBytes()));
		}
		
		/// <summary>
		/// Returns trace XML in the same format as the other fixture. The hex frames are the input
		/// under test and must stay byte-exact, because the expected request text depends on their
		/// payloads and order.
		/// </summary>
		private string GetPacketXml()
		{
			return @"<Packets>
  <Packet Time=""2005-01-31 18:49:34.77"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 4B 02 40 00 80 06 E8 0B C0 A8 01 03 D1 AB 34 63 06 9C 00 50 FF FF FF F1 00 00 00 00 70 02 FF FF 4B 4F 00 00 02 04 05 B4 01 01 04 02 </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:34.83"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 1A EA 40 00 67 06 31 24 D1 AB 34 63 C0 A8 01 03 00 50 06 9C 6F C1 EF C4 FF FF FF F2 70 12 FF FF EB DF 00 00 02 04 05 8C 01 01 04 02 </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:34.88"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 4B 03 40 00 80 06 E8 12 C0 A8 01 03 D1 AB 34 63 06 9C 00 50 FF FF FF F2 6F C1 EF C5 50 10 FF FF 18 7C 00 00 </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:34.93"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 01 7F 4B 04 40 00 80 06 E6 BA C0 A8 01 03 D1 AB 34 63 06 9C 00 50 FF FF FF F2 6F C1 EF C5 50 18 FF FF F2 8F 00 00 50 4F 53 54 20 2F 77 65 62 73 65 72 76 69 63 65 73 2F 6C 61 74 65 73 74 2E 61 73 6D 78 20 48 54 54 50 2F 31 2E 31 0D 0A 55 73 65 72 2D 41 67 65 6E 74 3A 20 4D 6F 7A 69 6C 6C 61 2F 34 2E 30 20 28 63 6F 6D 70 61 74 69 62 6C 65 3B 20 4D 53 49 45 20 36 2E 30 3B 20 4D 53 20 57 65 62 20 53 65 72 76 69 63 65 73 20 43 6C 69 65 6E 74 20 50 72 6F 74 6F 63 6F 6C 20 31 2E 31 2E 34 33 32 32 2E 35 37 33 29 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 78 6D 6C 3B 20 63 68 61 72 73 65 74 3D 75 74 66 2D 38 0D 0A 53 4F 41 50 41 63 74 69 6F 6E 3A 20 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 47 65 74 4D 61 78 43 6F 6D 6D 65 6E 74 4C 69 73 74 4C 65 6E 67 74 68 22 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 33 31 37 0D 0A 45 78 70 65 63 74 3A 20 31 30 30 2D 63 6F 6E 74 69 6E 75 65 0D 0A 43 6F 6E 6E 65 63 74 69 6F 6E 3A 20 4B 65 65 70 2D 41 6C 69 76 65 0D 0A 48 6F 73 74 3A 20 77 77 77 2E 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 0D 0A 0D 0A </Bytes>
  </Packet>
  <Packet Time=""2005-01-31 18:49:35.53"" ServerFilter=""209.171.52.99"" PortFilter=""80"">
    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 01 65 4B 05 40 00 80 06 E6 D3 C0 A8 01 03 D1 AB 34 63 06 9C 00 50 00 00 01 49 6F C1 F0 35 50 18 FF 8F 48 2A 00 00 3C 3F 78 6D 6C 20 76 65 72 73 69 6F 6E 3D 22 31 2E 30 22 20 65 6E 63 6F 64 69 6E 67 3D 22 75 74 66 2D 38 22 3F 3E 3C 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 20 78 6D 6C 6E 73 3A 73 6F 61 70 3D 22 68 74 74 70 3A 2F 2F 73 63 68 65 6D 61 73 2E 78 6D 6C 73 6F 61 70 2E 6F 72 67 2F 73 6F 61 70 2F 65 6E 76 65 6C 6F 70 65 2F 22 20 78 6D 6C 6E 73 3A 78 73 69 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 2D 69 6E 73 74 61 6E 63 65 22 20 78 6D 6C 6E 73 3A 78 73 64 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 22 3E 3C 73 6F 61 70 3A 42 6F 64 79 3E 3C 47 65 74 4D 61 78 43 6F 6D 6D 65 6E 74 4C 69 73 74 4C 65 6E 67 74 68 20 78 6D 6C 6E 73 3D 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 22 20 2F 3E 3C 2F 73 6F 61 70 3A 42 6F 64 79 3E 3C 2F 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 3E </Bytes>
  </Packet>
</Packets>";
		}
	}
}
