/*
 * Replays a captured packet log through a TcpPacketMonitor and checks that ClientConnected fires
 * separately for two client endpoints talking to the same server. Init subscribes
 * OnClientConnected before feeding each parsed packet to ProcessPacket. The handler sorts each
 * event into one of two fields by its source endpoint text, and the four tests then read those
 * fields.
 */
using System;
using System.IO;

using NUnit.Framework;

using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests.TcpPacketMonitoring
{
	/// <summary>
	/// NUnit tests for two clients connecting to the server.
	/// </summary>
	[TestFixture]
	public class TwoClientsConnectTestFixture
	{
		TcpPacketMonitor Monitor = null;
		
		/// <summary>
		/// Filled only by an event whose source text exactly matches the first expected endpoint;
		/// otherwise it stays null and its tests fail with a NullReferenceException rather than an
		/// assertion message.
		/// </summary>
		TcpCommunicationEventArgs FirstClientEventArgsReceived = null;
		/// <summary>
		/// Receives every other connection event, so with several non-matching events only the last
		/// one is kept.
		/// </summary>
		TcpCommunicationEventArgs SecondClientEventArgsReceived = null;
								
		/// <summary>
		/// Runs once for the whole fixture, so all four tests read the outcome of one replay.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			FirstClientEventArgsReceived = null;
			SecondClientEventArgsReceived = null;
			Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			// Must be wired before the loop below, or connections raised during processing are
			// lost.
			Monitor.ClientConnected += new TcpCommunicationEventHandler(OnClientConnected);
		
			StringReader stringReader = new StringReader(GetPacketXml());
			PacketLogEntryCollection packets = PacketLogFile.Load(stringReader);
			// Packets go to the monitor in XML order, one ProcessPacket call each.
			foreach (PacketLogEntry logEntry in packets) {
				Monitor.ProcessPacket(logEntry.Packet);
			}			
		}
		
		[Test]
		public void FirstClientIPAddress()
		{
			Assert.AreEqual("192.168.1.3:1692", FirstClientEventArgsReceived.SourceAddress.ToString(), "Unexpected client IP address.");
		}
		
		[Test]
		public void FirstServerIPAddress()
		{
			Assert.AreEqual("209.171.52.99:80", FirstClientEventArgsReceived.DestinationAddress.ToString(), "Unexpected server IP address.");
		}
		
		[Test]
		public void SecondClientIPAddress()
		{
			Assert.AreEqual("192.168.1.3:7001", SecondClientEventArgsReceived.SourceAddress.ToString(), "Unexpected client IP address.");
		}
		
		[Test]
		public void SecondServerIPAddress()
		{
			Assert.AreEqual("209.171.52.99:80", SecondClientEventArgsReceived.DestinationAddress.ToString(), "Unexpected server IP address.");
		}
				
		void OnClientConnected(object sender, TcpCommunicationEventArgs e)
		{
			// Routing relies on the exact address:port string from ToString; any change in that
			// format sends both events to the second field.
			if (e.SourceAddress.ToString() == "192.168.1.3:1692") {
				FirstClientEventArgsReceived = e;
			} else {
				SecondClientEventArgsReceived = e;
			}
			
		}
		
		/// <summary>
		/// Returns the captured log as a single XML string of Packet elements with hex Bytes, lines
		/// joined by Environment.NewLine so StringReader can read it as one document.
		/// </summary>
		string GetPacketXml()
		{
			return "<Packets>" + Environment.NewLine +
"  <Packet Time=\"2005-01-31 18:49:34.77\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 4B 02 40 00 80 06 E8 0B C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AB 7F 00 00 00 00 70 02 FF FF 4B 4F 00 00 02 04 05 B4 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-01-31 18:49:34.83\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 1A EA 40 00 67 06 31 24 D1 AB 34 63 C0 A8 01 03 00 50 06 9C 6F C1 EF C4 BD AA AB 80 70 12 FF FF EB DF 00 00 02 04 05 8C 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-01-31 18:49:34.88\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 4B 03 40 00 80 06 E8 12 C0 A8 01 03 D1 AB 34 63 06 9C 00 50 BD AA AB 80 6F C1 EF C5 50 10 FF FF 18 7C 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-01-31 18:50:34.77\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 4B 02 40 00 80 06 E8 0B C0 A8 01 03 D1 AB 34 63 1B 59 00 50 BD AA AB 7F 00 00 00 00 70 02 FF FF 4B 4F 00 00 02 04 05 B4 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-01-31 18:50:34.83\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 1A EA 40 00 67 06 31 24 D1 AB 34 63 C0 A8 01 03 00 50 1B 59 6F C1 EF C4 BD AA AB 80 70 12 FF FF EB DF 00 00 02 04 05 8C 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-01-31 18:50:34.88\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 4B 03 40 00 80 06 E8 12 C0 A8 01 03 D1 AB 34 63 1B 59 00 50 BD AA AB 80 6F C1 EF C5 50 10 FF FF 18 7C 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"</Packets>";
		}
	}
}
