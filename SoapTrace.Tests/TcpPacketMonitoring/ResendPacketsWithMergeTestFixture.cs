/*
 * Feeds a captured packet log through a TcpPacketMonitor and checks the text it reports through
 * its MissedConnectionBytesTransferred event. SetUp runs before each test: it builds a fresh
 * monitor filtered to one server address and port, loads the log from an in-memory XML string with
 * PacketLogFile.Load, and passes every packet to ProcessPacket in file order. The event handler
 * sorts each reported chunk into a client or a server buffer by its source address. The two tests
 * then compare those buffers with the full expected messages.
 */
using System;
using System.Text;
using System.IO;
using NUnit.Framework;
using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests.TcpPacketMonitoring
{
	[TestFixture]
	public class ResendPacketsWithMergeTestFixture
	{
		/// <summary>
		/// Recreated in SetUp, so state from one test's run never carries into the other.
		/// </summary>
		private TcpPacketMonitor Monitor;
		/// <summary>
		/// Accumulate decoded text from every event, in arrival order, for each direction.
		/// </summary>
		private StringBuilder ClientMessage;
		private StringBuilder ServerMessage;

		[SetUp]
		public void Init()
		{
			ClientMessage = new StringBuilder();
			ServerMessage = new StringBuilder();

			// The handler's server check uses this same address and port as text, so changing one
			// requires changing the other.
			Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			Monitor.MissedConnectionBytesTransferred += new TcpCommunicationEventHandler(OnBytesTransferred);
			// PacketLogFile.Load reads through a TextReader, so the inline XML can be read from a
			// StringReader without a file on disk.
			TextReader reader = new StringReader(GetPacketXml());
			PacketLogEntryCollection entries = PacketLogFile.Load(reader);
			foreach(PacketLogEntry entry in entries)
			{
				// Order matters: the packets are processed exactly as listed, and the text
				// reported for each direction is built from this sequence.
				Monitor.ProcessPacket(entry.Packet);
			}
		}

		[Test]
		public void ClientMessageSent()
		{
			string message = 
				"POST /webservices/latest.asmx HTTP/1.1\r\n" +
				"User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)\r\n" +
				"Content-Type: text/xml; charset=utf-8\r\n" +
				"SOAPAction: \"http://codeproject.com/webservices/GetMaxArticleListLength\"\r\n" +
				"Content-Length: 317\r\n" +
				"Expect: 100-continue\r\n" +
				"Host: www.codeproject.com\r\n" +
				"\r\n" +
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><GetMaxArticleListLength xmlns=\"http://codeproject.com/webservices/\" /></soap:Body></soap:Envelope>";
			// Bytes are appended for every event, so data reported twice would appear twice. The
			// request must therefore come out with its header and body exactly once and in order.
			Assert.AreEqual(message, ClientMessage.ToString(), "Unexpected message received.");
		}

		[Test]
		public void ServerMessageReceived()
		{
			// The server side holds two responses, an interim 100 Continue and then the 200 OK
			// with the body. Both land in the same buffer one after the other, with nothing
			// between them.
			string message =
				"HTTP/1.1 100 Continue\r\n" + 
				"Server: Microsoft-IIS/5.0\r\n" + 
				"Date: Thu, 17 Feb 2005 19:55:12 GMT\r\n" + 
				"X-Powered-By: ASP.NET\r\n" +
				"\r\n" +
				"HTTP/1.1 200 OK\r\n" +
				"Server: Microsoft-IIS/5.0\r\n" +
				"Date: Thu, 17 Feb 2005 19:55:12 GMT\r\n" +
				"X-Powered-By: ASP.NET\r\n" +
				"X-AspNet-Version: 1.1.4322\r\n" +
				"Cache-Control: no-cache\r\n" +
				"Pragma: no-cache\r\n" +
				"Expires: -1\r\n" +
				"Content-Type: text/xml; charset=utf-8\r\n" +
				"Content-Length: 422\r\n" +
				"\r\n" +
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><GetMaxArticleListLengthResponse xmlns=\"http://codeproject.com/webservices/\"><GetMaxArticleListLengthResult>20</GetMaxArticleListLengthResult></GetMaxArticleListLengthResponse></soap:Body></soap:Envelope>";
			Assert.AreEqual(message, ServerMessage.ToString(), "Unexpected message received.");
		}

		private void OnBytesTransferred(object sender, TcpCommunicationEventArgs e)
		{
			// Compares the text form of the source end point with the server's address and port.
			// Every other source, including any other port on that host, is counted as client
			// traffic.
			if("209.171.52.99:80" == e.SourceAddress.ToString())
			{
				// It came from the server.
				ServerMessage.Append(Encoding.UTF8.GetString(e.GetBytes()));
			}
			else
			{
				// It's from the client
				ClientMessage.Append(Encoding.UTF8.GetString(e.GetBytes()));
			}
		}

		/// <summary>
		/// Builds the log in the format PacketLogFile.Load reads: a Packets root with one Packet
		/// element per capture, carrying timing and filter attributes and a Bytes element that
		/// holds the data as space-separated hexadecimal pairs.
		/// </summary>
		private string GetPacketXml()
		{
			return
				"<Packets>\r\n" +
				"  <Packet Time=\"2005-02-17 20:07:18.20\" ServerFilter=\"www.codeproject.com\" PortFilter=\"80\" PacketType=\"Ethernet\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 01 67 83 83 40 00 80 06 AE 52 C0 A8 01 04 D1 AB 34 63 06 9A 00 50 BC 57 C1 21 53 18 66 37 50 18 FF FF 8A C7 00 00 50 4F 53 54 20 2F 77 65 62 73 65 72 76 69 63 65 73 2F 6C 61 74 65 73 74 2E 61 73 6D 78 20 48 54 54 50 2F 31 2E 31 0D 0A 55 73 65 72 2D 41 67 65 6E 74 3A 20 4D 6F 7A 69 6C 6C 61 2F 34 2E 30 20 28 63 6F 6D 70 61 74 69 62 6C 65 3B 20 4D 53 49 45 20 36 2E 30 3B 20 4D 53 20 57 65 62 20 53 65 72 76 69 63 65 73 20 43 6C 69 65 6E 74 20 50 72 6F 74 6F 63 6F 6C 20 31 2E 31 2E 34 33 32 32 2E 35 37 33 29 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 78 6D 6C 3B 20 63 68 61 72 73 65 74 3D 75 74 66 2D 38 0D 0A 53 4F 41 50 41 63 74 69 6F 6E 3A 20 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 47 65 74 4D 61 78 41 72 74 69 63 6C 65 4C 69 73 74 4C 65 6E 67 74 68 22 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 33 31 37 0D 0A 45 78 70 65 63 74 3A 20 31 30 30 2D 63 6F 6E 74 69 6E 75 65 0D 0A 48 6F 73 74 3A 20 77 77 77 2E 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 0D 0A 0D 0A </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-17 20:07:20.40\" ServerFilter=\"www.codeproject.com\" PortFilter=\"80\" PacketType=\"Ethernet\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 02 A4 83 86 40 00 80 06 AD 12 C0 A8 01 04 D1 AB 34 63 06 9A 00 50 BC 57 C1 21 53 18 66 37 50 18 FF FF DF BF 00 00 50 4F 53 54 20 2F 77 65 62 73 65 72 76 69 63 65 73 2F 6C 61 74 65 73 74 2E 61 73 6D 78 20 48 54 54 50 2F 31 2E 31 0D 0A 55 73 65 72 2D 41 67 65 6E 74 3A 20 4D 6F 7A 69 6C 6C 61 2F 34 2E 30 20 28 63 6F 6D 70 61 74 69 62 6C 65 3B 20 4D 53 49 45 20 36 2E 30 3B 20 4D 53 20 57 65 62 20 53 65 72 76 69 63 65 73 20 43 6C 69 65 6E 74 20 50 72 6F 74 6F 63 6F 6C 20 31 2E 31 2E 34 33 32 32 2E 35 37 33 29 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 78 6D 6C 3B 20 63 68 61 72 73 65 74 3D 75 74 66 2D 38 0D 0A 53 4F 41 50 41 63 74 69 6F 6E 3A 20 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 47 65 74 4D 61 78 41 72 74 69 63 6C 65 4C 69 73 74 4C 65 6E 67 74 68 22 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 33 31 37 0D 0A 45 78 70 65 63 74 3A 20 31 30 30 2D 63 6F 6E 74 69 6E 75 65 0D 0A 48 6F 73 74 3A 20 77 77 77 2E 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 0D 0A 0D 0A 3C 3F 78 6D 6C 20 76 65 72 73 69 6F 6E 3D 22 31 2E 30 22 20 65 6E 63 6F 64 69 6E 67 3D 22 75 74 66 2D 38 22 3F 3E 3C 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 20 78 6D 6C 6E 73 3A 73 6F 61 70 3D 22 68 74 74 70 3A 2F 2F 73 63 68 65 6D 61 73 2E 78 6D 6C 73 6F 61 70 2E 6F 72 67 2F 73 6F 61 70 2F 65 6E 76 65 6C 6F 70 65 2F 22 20 78 6D 6C 6E 73 3A 78 73 69 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 2D 69 6E 73 74 61 6E 63 65 22 20 78 6D 6C 6E 73 3A 78 73 64 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 22 3E 3C 73 6F 61 70 3A 42 6F 64 79 3E 3C 47 65 74 4D 61 78 41 72 74 69 63 6C 65 4C 69 73 74 4C 65 6E 67 74 68 20 78 6D 6C 6E 73 3D 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 22 20 2F 3E 3C 2F 73 6F 61 70 3A 42 6F 64 79 3E 3C 2F 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 3E </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-17 20:07:20.45\" ServerFilter=\"www.codeproject.com\" PortFilter=\"80\" PacketType=\"Ethernet\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 98 98 3A 40 00 65 06 B5 6A D1 AB 34 63 C0 A8 01 04 00 50 06 9A 53 18 66 37 BC 57 C3 9D 50 18 FA C0 AC 76 00 00 48 54 54 50 2F 31 2E 31 20 31 30 30 20 43 6F 6E 74 69 6E 75 65 0D 0A 53 65 72 76 65 72 3A 20 4D 69 63 72 6F 73 6F 66 74 2D 49 49 53 2F 35 2E 30 0D 0A 44 61 74 65 3A 20 54 68 75 2C 20 31 37 20 46 65 62 20 32 30 30 35 20 31 39 3A 35 35 3A 31 32 20 47 4D 54 0D 0A 58 2D 50 6F 77 65 72 65 64 2D 42 79 3A 20 41 53 50 2E 4E 45 54 0D 0A 0D 0A </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-17 20:07:21.00\" ServerFilter=\"www.codeproject.com\" PortFilter=\"80\" PacketType=\"Ethernet\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 83 87 40 00 80 06 AF 8D C0 A8 01 04 D1 AB 34 63 06 9A 00 50 BC 57 C3 9D 53 18 66 A7 50 10 FF 8F A7 EA 00 00 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-17 20:07:21.05\" ServerFilter=\"www.codeproject.com\" PortFilter=\"80\" PacketType=\"Ethernet\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 02 C8 98 45 40 00 65 06 B3 2F D1 AB 34 63 C0 A8 01 04 00 50 06 9A 53 18 66 A7 BC 57 C3 9D 50 18 FA C0 34 ED 00 00 48 54 54 50 2F 31 2E 31 20 32 30 30 20 4F 4B 0D 0A 53 65 72 76 65 72 3A 20 4D 69 63 72 6F 73 6F 66 74 2D 49 49 53 2F 35 2E 30 0D 0A 44 61 74 65 3A 20 54 68 75 2C 20 31 37 20 46 65 62 20 32 30 30 35 20 31 39 3A 35 35 3A 31 32 20 47 4D 54 0D 0A 58 2D 50 6F 77 65 72 65 64 2D 42 79 3A 20 41 53 50 2E 4E 45 54 0D 0A 58 2D 41 73 70 4E 65 74 2D 56 65 72 73 69 6F 6E 3A 20 31 2E 31 2E 34 33 32 32 0D 0A 43 61 63 68 65 2D 43 6F 6E 74 72 6F 6C 3A 20 6E 6F 2D 63 61 63 68 65 0D 0A 50 72 61 67 6D 61 3A 20 6E 6F 2D 63 61 63 68 65 0D 0A 45 78 70 69 72 65 73 3A 20 2D 31 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 78 6D 6C 3B 20 63 68 61 72 73 65 74 3D 75 74 66 2D 38 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 34 32 32 0D 0A 0D 0A 3C 3F 78 6D 6C 20 76 65 72 73 69 6F 6E 3D 22 31 2E 30 22 20 65 6E 63 6F 64 69 6E 67 3D 22 75 74 66 2D 38 22 3F 3E 3C 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 20 78 6D 6C 6E 73 3A 73 6F 61 70 3D 22 68 74 74 70 3A 2F 2F 73 63 68 65 6D 61 73 2E 78 6D 6C 73 6F 61 70 2E 6F 72 67 2F 73 6F 61 70 2F 65 6E 76 65 6C 6F 70 65 2F 22 20 78 6D 6C 6E 73 3A 78 73 69 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 2D 69 6E 73 74 61 6E 63 65 22 20 78 6D 6C 6E 73 3A 78 73 64 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 22 3E 3C 73 6F 61 70 3A 42 6F 64 79 3E 3C 47 65 74 4D 61 78 41 72 74 69 63 6C 65 4C 69 73 74 4C 65 6E 67 74 68 52 65 73 70 6F 6E 73 65 20 78 6D 6C 6E 73 3D 22 68 74 74 70 3A 2F 2F 63 6F 64 65 70 72 6F 6A 65 63 74 2E 63 6F 6D 2F 77 65 62 73 65 72 76 69 63 65 73 2F 22 3E 3C 47 65 74 4D 61 78 41 72 74 69 63 6C 65 4C 69 73 74 4C 65 6E 67 74 68 52 65 73 75 6C 74 3E 32 30 3C 2F 47 65 74 4D 61 78 41 72 74 69 63 6C 65 4C 69 73 74 4C 65 6E 67 74 68 52 65 73 75 6C 74 3E 3C 2F 47 65 74 4D 61 78 41 72 74 69 63 6C 65 4C 69 73 74 4C 65 6E 67 74 68 52 65 73 70 6F 6E 73 65 3E 3C 2F 73 6F 61 70 3A 42 6F 64 79 3E 3C 2F 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 3E </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"  <Packet Time=\"2005-02-17 20:07:21.10\" ServerFilter=\"www.codeproject.com\" PortFilter=\"80\" PacketType=\"Ethernet\">\r\n" +
				"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 83 88 40 00 80 06 AF 8C C0 A8 01 04 D1 AB 34 63 06 9A 00 50 BC 57 C3 9D 53 18 69 47 50 10 FC EF A7 EA 00 00 </Bytes>\r\n" +
				"  </Packet>\r\n" +
				"</Packets>";
		}
	}
}
