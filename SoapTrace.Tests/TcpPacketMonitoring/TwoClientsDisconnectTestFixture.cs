/*
 * Replays a captured packet log through a TcpPacketMonitor and checks the ClientDisconnected
 * events for two client endpoints whose packets share one log. Init wires OnClientDisconnected,
 * parses the XML from GetPacketXml and passes every packet to ProcessPacket in order. The handler
 * files each event under a first or second field by its source endpoint text. The four tests only
 * read those fields afterwards, so they all share the outcome of the one replay. ClientConnected
 * is not subscribed, so connection events are not observed by this fixture.
 */
using System;
using System.IO;

using NUnit.Framework;

using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests.TcpPacketMonitoring
{
	/// <summary>
	/// NUnit tests for two clients disconnecting from the server.
	/// </summary>
	[TestFixture]
	public class TwoClientsDisconnectTestFixture
	{
		/// <summary>
		/// Built once in Init; the tests never call it and only inspect what the handler stored.
		/// </summary>
		TcpPacketMonitor Monitor = null;
		
		/// <summary>
		/// Set only when an event's source text equals the first expected endpoint exactly; if that
		/// disconnect is never raised it stays null and its address tests throw
		/// NullReferenceException instead of failing an assertion.
		/// </summary>
		TcpCommunicationEventArgs FirstClientEventArgsReceived = null;
		/// <summary>
		/// Receives disconnects for any endpoint other than the first; if several such events
		/// arrive, only the last one is kept.
		/// </summary>
		TcpCommunicationEventArgs SecondClientEventArgsReceived = null;
								
		/// <summary>
		/// TestFixtureSetUp runs once before the fixture's tests, not before each, so the replay
		/// happens a single time and the null resets matter only for that one run.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			FirstClientEventArgsReceived = null;
			SecondClientEventArgsReceived = null;
			Monitor = new TcpPacketMonitor("209.171.52.99", 80);
			// Only disconnect events are observed; the subscription must come before the loop,
			// because events raised by earlier ProcessPacket calls would be missed.
			Monitor.ClientDisconnected += new TcpCommunicationEventHandler(OnClientDisconnected);
		
			StringReader stringReader = new StringReader(GetPacketXml());
			// Loads entries from an in-memory reader, so the test needs no log file on disk.
			PacketLogEntryCollection packets = PacketLogFile.Load(stringReader);
			// Packet order matters: packets are fed in the order they appear in the XML, and
			// moving an element can change when, or whether, the monitor raises a disconnect.
			foreach (PacketLogEntry logEntry in packets) {
				Monitor.ProcessPacket(logEntry.Packet);
			}			
		}
		
		[Test]
		public void FirstClientIPAddress()
		{
			// Compares the ToString form of the endpoint, with address and port joined by a colon,
			// so a format change fails this test regardless of the monitor's logic.
			Assert.AreEqual("192.168.1.3:1357", FirstClientEventArgsReceived.SourceAddress.ToString(), "Unexpected client IP address.");
		}
		
		[Test]
		public void FirstServerIPAddress()
		{
			// Both clients are expected to target the same server endpoint, so this test and
			// SecondServerIPAddress differ only in which stored event they read.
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
				
		/// <summary>
		/// Neither counts events nor checks their order, so these tests pass whichever of the two
		/// disconnects arrives first; a repeated event for one endpoint silently replaces the
		/// earlier one.
		/// </summary>
		void OnClientDisconnected(object sender, TcpCommunicationEventArgs e)
		{
			// Exact string match on the first expected endpoint; every other source, including a
			// differently formatted one, falls to the second field.
			if (e.SourceAddress.ToString() == "192.168.1.3:1357") {
				FirstClientEventArgsReceived = e;
			} else {
				SecondClientEventArgsReceived = e;
			}			
		}
		
		/// <summary>
		/// Returns the captured log as a single XML string, one Packet element per packet with its
		/// raw bytes as space-separated hex, lines joined by Environment.NewLine; the monitor is
		/// constructed with the same server and port that appear in each element's filter
		/// attributes.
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
"  <Packet Time=\"2005-02-03 14:38:04.39\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 30 2A 24 40 00 80 06 08 EA C0 A8 01 03 D1 AB 34 63 1B 59 00 50 47 10 E7 88 00 00 00 00 70 02 FF FF 87 2F 00 00 02 04 05 B4 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:04.44\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 30 86 D0 40 00 66 06 C6 3D D1 AB 34 63 C0 A8 01 03 00 50 1B 59 59 89 85 1D 47 10 E7 89 70 12 FF FF A8 9F 00 00 02 04 05 8C 01 01 04 02 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:04.49\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 25 40 00 80 06 08 F1 C0 A8 01 03 D1 AB 34 63 1B 59 00 50 47 10 E7 89 59 89 85 1E 50 10 FF FF D5 3B 00 00 </Bytes>" + Environment.NewLine +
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
"  <Packet Time=\"2005-02-03 14:38:06.69\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 26 40 00 80 06 08 F0 C0 A8 01 03 D1 AB 34 63 1B 59 00 50 47 10 E7 89 59 89 85 1E 50 11 FF FF D5 3A 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:07.24\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 A4 A5 40 00 66 06 A8 70 D1 AB 34 63 C0 A8 01 03 00 50 1B 59 59 89 85 1E 47 10 E7 8A 50 10 FF FF D5 3A 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:07.29\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 6A 00 11 F5 0B 1F 69 08 00 45 00 00 28 A4 A6 40 00 66 06 A8 6F D1 AB 34 63 C0 A8 01 03 00 50 1B 59 59 89 85 1E 47 10 E7 8A 50 11 FF FF D5 39 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"  <Packet Time=\"2005-02-03 14:38:07.34\" ServerFilter=\"209.171.52.99\" PortFilter=\"80\">" + Environment.NewLine +
"    <Bytes>00 11 F5 0B 1F 69 00 11 F5 0B 1F 6A 08 00 45 00 00 28 2A 27 40 00 80 06 08 EF C0 A8 01 03 D1 AB 34 63 1B 59 00 50 47 10 E7 8A 59 89 85 1F 50 10 FF FF D5 39 00 00 </Bytes>" + Environment.NewLine +
"  </Packet>" + Environment.NewLine +
"</Packets>";
		}
	}

}
