/*
 * Replays a stored packet log through the SOAP packet monitor base class and checks the request
 * and response messages it reports. Init runs once before the tests: it resets the captured
 * fields, sets up the monitor, parses the XML log built by GetPacketXml, and hands each logged
 * packet's bytes to ProcessIPPacket in log order. The base class reports what it finds through the
 * two overridden handlers, which keep the latest request and response in fields. The two test
 * methods then compare those stored messages with expected text, so both depend on the setup
 * having run first and having produced both messages.
 */
using System;
using System.IO;

using WinPcap;
using NUnit.Framework;

using SoapTrace.Core;
using SoapTrace.Core.Diagnostics;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests.SoapPacketMonitoring
{
	/// <summary>
	/// Test-case of the SoapPacketMonitorBase with a IPPacketRequest object.
	/// </summary>
	[TestFixture]
	public class IPPacketRequestTestFixture : SoapPacketMonitorBase
	{
		/// <summary>
		/// The last received SOAP request.
		/// </summary>
		private SoapRequest Request;

		/// <summary>
		/// The last received SOAP response.
		/// </summary>
		private SoapResponse Response;

		#region Test-Setup

		/// <summary>
		/// Initializes the test-case and receives the single packets.
		/// </summary>
		[TestFixtureSetUp] public void Init()
		{
			// TestFixtureSetUp runs once per fixture, so these fields are cleared a single time
			// before the replay; if the monitor detects no request or no response, the field stays
			// null and the matching test fails with a NullReferenceException on Message rather
			// than with the assertion text.
			Request=null;
			Response=null;

			// Both base-class calls come before any packet is processed, so the monitor is set up
			// before the replay starts; the server and port given here match the ServerFilter and
			// PortFilter attributes on every packet in the log.
			ClearClients();
			SetFilter("192.168.1.3",80);

			// The log is read from an in-memory string through a StringReader, so the fixture
			// needs no file on disk; PacketLogFile.Load returns the whole parsed collection before
			// the loop below starts.
			StringReader reader=new StringReader(GetPacketXml());
			PacketLogEntryCollection packets=PacketLogFile.Load(reader);

			// Each entry's structured packet is turned back into its raw bytes and wrapped in a
			// new IPPacket, so the monitor sees the same input it would get from a live capture.
			foreach(PacketLogEntry entry in packets)
			{
				//Load the IP-Raw-Paket from the structared packet object
				IPPacket ipp=new IPPacket(entry.Packet.GetBytes());
				// Nothing is returned here; any request or response the base class detects arrives
				// through the OnSoapRequestReceived and OnSoapResponseReceived overrides below.
				ProcessIPPacket(ipp);
			}
		}

		#region Test-Cases

		/// <summary>
		/// Tests, if there was a SOAP request detected.
		/// </summary>
		[Test] public void SoapRequestMessage()
		{
			// The expected request keeps its CRLF line breaks and indentation, and the comparison
			// is exact, so any change in how the monitor handles whitespace or line endings makes
			// this test fail.
			string TestString=
				"<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">\r\n  <soap:Body>\r\n    <Test xmlns=\"http://tempuri.org/\">\r\n      <xml>Re</xml>\r\n        <text>Test text here...</text>\r\n    </Test>\r\n  </soap:Body>\r\n</soap:Envelope>";
		
			// Request holds whatever the last request event stored during Init; AreEqual compares
			// the full message string.
			Assert.AreEqual(TestString,Request.Message,"Unexpected message received.");
		}

		/// <summary>
		/// Tests, if there was a SOAP response detected.
		/// </summary>
		[Test] public void SoapResponseMessage()
		{
			// The expected response has no line breaks, and its inner markup stays entity-escaped
			// with &lt; and &gt;, so the monitor must hand over the body text without unescaping
			// or reformatting it.
			string TestString=
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body><TestResponse xmlns=\"http://tempuri.org/\"><TestResult><string>&lt;ticket&gt;&lt;user&gt;tamt&lt;/user&gt;&lt;password&gt;secret&lt;/password&gt;&lt;/ticket&gt;</string><string>C2JIZQAA</string></TestResult></TestResponse></soap:Body></soap:Envelope>";  
		
			// Response holds whatever the last response event stored during Init; the whole
			// message must match exactly.
			Assert.AreEqual(TestString,Response.Message,"Unexpected message received.");
		}
		
		#endregion

		#region Test-Data/-Events

		/// <summary>
		/// Event-Handler executed on SoapRequestReceived event.
		/// </summary>
		/// <param name="sender">Calling Object.</param>
		/// <param name="e">Captured SoapRequestReceivedEventData</param>
		protected override void OnSoapRequestReceived(object sender, SoapRequestReceivedEventArgs e)
		{
			// Each call overwrites the previous value, so if the log held several requests only
			// the last one would be checked by the test.
			Request=e.Request;
		}

		/// <summary>
		/// Event-Handler executed on SoapResponseReceived event.
		/// </summary>
		/// <param name="sender">Calling Object.</param>
		/// <param name="e">Captured OnSoapResponseReceived</param>
		protected override void OnSoapResponseReceived(object sender, SoapResponseReceivedEventArgs e)
		{
			// Each call overwrites the previous value, so only the last detected response is
			// compared by SoapResponseMessage.
			Response=e.Response;
		}

		#endregion

		#region Support Methods

		/// <summary>
		/// Contains the xml-packet-log packed as string.
		/// </summary>
		/// <returns>Xml-String of the test-packet.</returns>
		private string GetPacketXml()
		{
			// Each Packet element holds one IP packet as space-separated hexadecimal bytes in its
			// Bytes element, with time, filter and packet-type attributes; PacketLogFile.Load
			// parses this text in Init, and the leading empty string only starts the
			// concatenation.
			return ""+
			"<Packets>\r\n"+
			"  <Packet Time=\"2005-02-09 15:23:49.31\" ServerFilter=\"192.168.1.3\" PortFilter=\"80\" PacketType=\"IP\">\r\n"+
			"    <Bytes>45 00 00 30 0F C9 40 00 80 06 67 A7 C0 A8 01 04 C0 A8 01 03 05 1F 00 50 3B 3E A5 43 00 00 00 00 70 02 FF FF 19 D7 00 00 02 04 05 B4 01 01 04 02 </Bytes>\r\n"+
			"  </Packet>\r\n"+
			"  <Packet Time=\"2005-02-09 15:23:49.32\" ServerFilter=\"192.168.1.3\" PortFilter=\"80\" PacketType=\"IP\">\r\n"+
			"    <Bytes>45 00 00 28 0F CA 40 00 80 06 67 AE C0 A8 01 04 C0 A8 01 03 05 1F 00 50 3B 3E A5 44 57 3E 79 6A 50 10 FF FF 75 E2 00 00 </Bytes>\r\n"+
			"  </Packet>\r\n"+
			"  <Packet Time=\"2005-02-09 15:23:49.32\" ServerFilter=\"192.168.1.3\" PortFilter=\"80\" PacketType=\"IP\">\r\n"+
			"    <Bytes>45 00 00 30 08 71 40 00 7F 06 6F FF C0 A8 01 03 C0 A8 01 04 00 50 05 1F 57 3E 79 69 3B 3E A5 44 70 12 FF FF 49 46 00 00 02 04 05 8C 01 01 04 02 </Bytes>\r\n"+
			"  </Packet>\r\n"+
			"  <Packet Time=\"2005-02-09 15:23:49.32\" ServerFilter=\"192.168.1.3\" PortFilter=\"80\" PacketType=\"IP\">\r\n"+
			"    <Bytes>45 00 00 F8 0F CB 40 00 80 06 66 DD C0 A8 01 04 C0 A8 01 03 05 1F 00 50 3B 3E A5 44 57 3E 79 6A 50 18 FF FF 45 DA 00 00 50 4F 53 54 20 2F 4D 61 74 68 57 65 62 53 65 72 76 69 63 65 2F 4D 61 74 68 73 2E 61 73 6D 78 20 48 54 54 50 2F 31 2E 31 0D 0A 53 6F 61 70 41 63 74 69 6F 6E 3A 20 22 68 74 74 70 3A 2F 2F 74 65 6D 70 75 72 69 2E 6F 72 67 2F 54 65 73 74 22 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 78 6D 6C 3B 20 63 68 61 72 73 65 74 3D 75 74 66 2D 38 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 33 37 32 0D 0A 45 78 70 65 63 74 3A 20 31 30 30 2D 63 6F 6E 74 69 6E 75 65 0D 0A 43 6F 6E 6E 65 63 74 69 6F 6E 3A 20 4B 65 65 70 2D 41 6C 69 76 65 0D 0A 48 6F 73 74 3A 20 31 39 32 2E 31 36 38 2E 31 2E 33 0D 0A 0D 0A </Bytes>\r\n"+
			"  </Packet>\r\n"+
			"  <Packet Time=\"2005-02-09 15:23:49.32\" ServerFilter=\"192.168.1.3\" PortFilter=\"80\" PacketType=\"IP\">\r\n"+
			"    <Bytes>45 00 00 98 08 72 40 00 7F 06 6F 96 C0 A8 01 03 C0 A8 01 04 00 50 05 1F 57 3E 79 6A 3B 3E A6 14 50 18 FF 2F 89 34 00 00 48 54 54 50 2F 31 2E 31 20 31 30 30 20 43 6F 6E 74 69 6E 75 65 0D 0A 53 65 72 76 65 72 3A 20 4D 69 63 72 6F 73 6F 66 74 2D 49 49 53 2F 35 2E 30 0D 0A 44 61 74 65 3A 20 57 65 64 2C 20 30 39 20 46 65 62 20 32 30 30 35 20 31 35 3A 32 33 3A 32 31 20 47 4D 54 0D 0A 58 2D 50 6F 77 65 72 65 64 2D 42 79 3A 20 41 53 50 2E 4E 45 54 0D 0A 0D 0A </Bytes>\r\n"+
			"  </Packet>\r\n"+
			"  <Packet Time=\"2005-02-09 15:23:49.32\" ServerFilter=\"192.168.1.3\" PortFilter=\"80\" PacketType=\"IP\">\r\n"+
			"    <Bytes>45 00 01 9C 0F CC 40 00 80 06 66 38 C0 A8 01 04 C0 A8 01 03 05 1F 00 50 3B 3E A6 14 57 3E 79 DA 50 18 FF 8F 2A 32 00 00 3C 3F 78 6D 6C 20 76 65 72 73 69 6F 6E 3D 22 31 2E 30 22 20 65 6E 63 6F 64 69 6E 67 3D 22 75 74 66 2D 38 22 3F 3E 0D 0A 3C 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 20 78 6D 6C 6E 73 3A 78 73 69 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 2D 69 6E 73 74 61 6E 63 65 22 20 78 6D 6C 6E 73 3A 78 73 64 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 22 20 78 6D 6C 6E 73 3A 73 6F 61 70 3D 22 68 74 74 70 3A 2F 2F 73 63 68 65 6D 61 73 2E 78 6D 6C 73 6F 61 70 2E 6F 72 67 2F 73 6F 61 70 2F 65 6E 76 65 6C 6F 70 65 2F 22 3E 0D 0A 20 20 3C 73 6F 61 70 3A 42 6F 64 79 3E 0D 0A 20 20 20 20 3C 54 65 73 74 20 78 6D 6C 6E 73 3D 22 68 74 74 70 3A 2F 2F 74 65 6D 70 75 72 69 2E 6F 72 67 2F 22 3E 0D 0A 20 20 20 20 20 20 3C 78 6D 6C 3E 52 65 3C 2F 78 6D 6C 3E 0D 0A 20 20 20 20 20 20 20 20 3C 74 65 78 74 3E 54 65 73 74 20 74 65 78 74 20 68 65 72 65 2E 2E 2E 3C 2F 74 65 78 74 3E 0D 0A 20 20 20 20 3C 2F 54 65 73 74 3E 0D 0A 20 20 3C 2F 73 6F 61 70 3A 42 6F 64 79 3E 0D 0A 3C 2F 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 3E </Bytes>\r\n"+
			"  </Packet>\r\n"+
			"  <Packet Time=\"2005-02-09 15:23:49.33\" ServerFilter=\"192.168.1.3\" PortFilter=\"80\" PacketType=\"IP\">\r\n"+
			"    <Bytes>45 00 02 E0 08 73 40 00 7F 06 6D 4D C0 A8 01 03 C0 A8 01 04 00 50 05 1F 57 3E 79 DA 3B 3E A7 88 50 18 FD BB FB 14 00 00 48 54 54 50 2F 31 2E 31 20 32 30 30 20 4F 4B 0D 0A 53 65 72 76 65 72 3A 20 4D 69 63 72 6F 73 6F 66 74 2D 49 49 53 2F 35 2E 30 0D 0A 44 61 74 65 3A 20 57 65 64 2C 20 30 39 20 46 65 62 20 32 30 30 35 20 31 35 3A 32 33 3A 32 31 20 47 4D 54 0D 0A 58 2D 50 6F 77 65 72 65 64 2D 42 79 3A 20 41 53 50 2E 4E 45 54 0D 0A 58 2D 41 73 70 4E 65 74 2D 56 65 72 73 69 6F 6E 3A 20 31 2E 31 2E 34 33 32 32 0D 0A 43 61 63 68 65 2D 43 6F 6E 74 72 6F 6C 3A 20 70 72 69 76 61 74 65 2C 20 6D 61 78 2D 61 67 65 3D 30 0D 0A 43 6F 6E 74 65 6E 74 2D 54 79 70 65 3A 20 74 65 78 74 2F 78 6D 6C 3B 20 63 68 61 72 73 65 74 3D 75 74 66 2D 38 0D 0A 43 6F 6E 74 65 6E 74 2D 4C 65 6E 67 74 68 3A 20 34 36 37 0D 0A 0D 0A 3C 3F 78 6D 6C 20 76 65 72 73 69 6F 6E 3D 22 31 2E 30 22 20 65 6E 63 6F 64 69 6E 67 3D 22 75 74 66 2D 38 22 3F 3E 3C 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 20 78 6D 6C 6E 73 3A 73 6F 61 70 3D 22 68 74 74 70 3A 2F 2F 73 63 68 65 6D 61 73 2E 78 6D 6C 73 6F 61 70 2E 6F 72 67 2F 73 6F 61 70 2F 65 6E 76 65 6C 6F 70 65 2F 22 20 78 6D 6C 6E 73 3A 78 73 69 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 2D 69 6E 73 74 61 6E 63 65 22 20 78 6D 6C 6E 73 3A 78 73 64 3D 22 68 74 74 70 3A 2F 2F 77 77 77 2E 77 33 2E 6F 72 67 2F 32 30 30 31 2F 58 4D 4C 53 63 68 65 6D 61 22 3E 3C 73 6F 61 70 3A 42 6F 64 79 3E 3C 54 65 73 74 52 65 73 70 6F 6E 73 65 20 78 6D 6C 6E 73 3D 22 68 74 74 70 3A 2F 2F 74 65 6D 70 75 72 69 2E 6F 72 67 2F 22 3E 3C 54 65 73 74 52 65 73 75 6C 74 3E 3C 73 74 72 69 6E 67 3E 26 6C 74 3B 74 69 63 6B 65 74 26 67 74 3B 26 6C 74 3B 75 73 65 72 26 67 74 3B 74 61 6D 74 26 6C 74 3B 2F 75 73 65 72 26 67 74 3B 26 6C 74 3B 70 61 73 73 77 6F 72 64 26 67 74 3B 73 65 63 72 65 74 26 6C 74 3B 2F 70 61 73 73 77 6F 72 64 26 67 74 3B 26 6C 74 3B 2F 74 69 63 6B 65 74 26 67 74 3B 3C 2F 73 74 72 69 6E 67 3E 3C 73 74 72 69 6E 67 3E 43 32 4A 49 5A 51 41 41 3C 2F 73 74 72 69 6E 67 3E 3C 2F 54 65 73 74 52 65 73 75 6C 74 3E 3C 2F 54 65 73 74 52 65 73 70 6F 6E 73 65 3E 3C 2F 73 6F 61 70 3A 42 6F 64 79 3E 3C 2F 73 6F 61 70 3A 45 6E 76 65 6C 6F 70 65 3E </Bytes>\r\n"+
			"  </Packet>\r\n"+
			"  <Packet Time=\"2005-02-09 15:23:49.50\" ServerFilter=\"192.168.1.3\" PortFilter=\"80\" PacketType=\"IP\">\r\n"+
			"    <Bytes>45 00 00 28 0F CD 40 00 80 06 67 AB C0 A8 01 04 C0 A8 01 03 05 1F 00 50 3B 3E A7 88 57 3E 7C 92 50 10 FC D7 73 9E 00 00 </Bytes>\r\n"+
			"  </Packet>\r\n"+
			"</Packets>";
		}

		#endregion

		#endregion
	}
}
