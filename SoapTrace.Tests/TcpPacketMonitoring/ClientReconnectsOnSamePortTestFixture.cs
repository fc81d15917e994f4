/*
 * Replays a captured packet log through a TcpPacketMonitor and checks the ClientConnected events
 * raised when the same client endpoint connects twice. Init subscribes OnClientConnected, parses
 * the XML from GetPacketXml and feeds each packet to ProcessPacket in document order. The handler
 * counts events and keeps the latest arguments, and the three tests only read that shared state,
 * so they all depend on the single replay done in setup.
 */
using System;
using System.IO;

using NUnit.Framework;

using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests.TcpPacketMonitoring
{
	/// <summary>
	/// NUnit tests for a client reconnecting to the server on the same port.
	/// </summary>
	[TestFixture]
	public class ClientReconnectsOnSamePortTestFixture
	{
		TcpPacketMonitor Monitor = null;
		
		/// <summary>
		/// Overwritten on every ClientConnected event, so after the replay it holds the last
		/// connection's arguments, not the first; stays null if no event fires, and the address
		/// tests then throw NullReferenceException instead of failing an assertion.
		/// </summary>
		TcpCommunicationEventArgs EventArgsReceived = null;
		/// <summary>
		/// Number of ClientConnected events seen across the whole replay; TwoConnectionEvents
		/// expects exactly 2.
		/// </summary>
		int ConnectionEventCount;
								
		/// <summary>
		/// Runs once before all tests in the fixture rather than before each, so every test sees
		/// the same replay result and the counter is never reset between tests.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			ConnectionEventCount = 0;
			Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			// Must be wired before any packet is processed, or events raised by earlier
			// ProcessPacket calls would go uncounted.
			Monitor.ClientConnected += new TcpCommunicationEventHandler(OnClientConnected);
		
			StringReader stringReader = new StringReader(GetPacketXml());
			// Loads the entries through the same loader used for log files but from an in-memory
			// reader, so the test needs no file on disk.
			PacketLogEntryCollection packets = PacketLogFile.Load(stringReader);
			// Packets reach the monitor strictly in XML order, one ProcessPacket call each, so
			// reordering elements can change which events fire.
			foreach (PacketLogEntry logEntry in packets) {
				Monitor.ProcessPacket(logEntry.Packet);
			}			
		}
		
		[Test]
		public void TwoConnectionEvents()
		{
			// Fails on one event as well as on three or more, since the count covers the whole
			// replay.
			Assert.AreEqual(2, ConnectionEventCount, "Expected two connection events.");
		}
		
		[Test]
		public void SourceIPAddress()
		{
			// Compares the address:port text produced by ToString, so a change in that format
			// breaks this test even if the monitor's logic is unchanged.
			Assert.AreEqual("192.168.1.3:1357", EventArgsReceived.SourceAddress.ToString(), "Unexpected source IP address.");
		}
		
		[Test]
		public void DestinationIPAddress()
		{
			Assert.AreEqual("209.171.52.99:80", EventArgsReceived.DestinationAddress.ToString(), "Unexpected destination IP address.");
		}
				
		/// <summary>
		/// Increments the count and replaces the stored arguments, keeping only the most recent
		/// event.
		/// </summary>
		void OnClientConnected(object sender, TcpCommunicationEventArgs e)
		{
			ConnectionEventCount++;
			EventArgsReceived = e;
		}
		
		/// <summary>
		/// Returns the captured log as one XML string, one Packet element per captured packet with
		/// its raw bytes as space-separated hex, lines joined by Environment.NewLine for the
		/// StringReader.
		/// </summary>
		string GetPacketXml()
		{
			return "<Packets>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:03.39\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 2A 24 40 00 80 06 08 EA C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 88 00 00 00 00 70 02 FF FF 87 2F 00 00 02 04 05 B4 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:03.44\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 86 D0 40 00 66 06 C6 3D D1 AB 34 63 C0 A8 01 03 00 50 05 4D 59 89 85 1D 47 10 E7 89 70 12 FF FF A8 9F 00 00 02 04 05 8C 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:03.49\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 25 40 00 80 06 08 F1 C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 89 59 89 85 1E 50 10 FF FF D5 3B 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:05.69\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 26 40 00 80 06 08 F0 C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 89 59 89 85 1E 50 11 FF FF D5 3A 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:06.24\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 A4 A5 40 00 66 06 A8 70 D1 AB 34 63 C0 A8 01 03 00 50 05 4D 59 89 85 1E 47 10 E7 8A 50 10 FF FF D5 3A 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:06.29\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 A4 A6 40 00 66 06 A8 6F D1 AB 34 63 C0 A8 01 03 00 50 05 4D 59 89 85 1E 47 10 E7 8A 50 11 FF FF D5 39 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:06.34\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 27 40 00 80 06 08 EF C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 8A 59 89 85 1F 50 10 FF FF D5 39 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:40:03.39\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 2A 24 40 00 80 06 08 EA C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 88 00 00 00 00 70 02 FF FF 87 2F 00 00 02 04 05 B4 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:40:03.44\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 86 D0 40 00 66 06 C6 3D D1 AB 34 63 C0 A8 01 03 00 50 05 4D 59 89 85 1D 47 10 E7 89 70 12 FF FF A8 9F 00 00 02 04 05 8C 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:40:03.49\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 25 40 00 80 06 08 F1 C0 A8 01 03 D1 AB 34 63 05 4D 00 50 47 10 E7 89 59 89 85 1E 50 10 FF FF D5 3B 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"</Packets>";
		}
	}
}
