/*
 * Checks which captured Ethernet frames a TcpPacketFilter, set to one server address and port,
 * turns into a TcpPacket. Each test parses a hex dump into bytes, wraps them in a Packet and asks
 * the filter. Traffic in either direction between a client and the server's port is expected to
 * pass, while a different port, a different host or the NonTcpPacket frame must yield null. A
 * packet that passes prints its endpoints as address:port.
 */
using System.Net;
using NUnit.Framework;
using SoapTrace.Core.Communication;
using SoapTrace.Tests.Utils;
using WinPcap;

namespace SoapTrace.Tests
{
	[TestFixture]
	public class PacketFilterTestFixture
	{
		private TcpPacketFilter PacketFilter;
		private string IPAddress = "200.1.1.2";
		private int Port = 80;
		
		/// <summary>
		/// Created once for the whole fixture, so every test shares the same filter instance and
		/// any state it keeps.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{		
			PacketFilter = new TcpPacketFilter(IPAddress, Port);
		}

		[Test]
		public void PacketSentToServer()
		{
			// Source IP=200.1.1.1
			// Destination IP=200.1.1.2
			// Source Port=1098
			// Destination Port=80
			// 2 Bytes=SYN
			string packetBytes = "0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 08 00 45 00 \n0010  00 30 45 C0 40 00 80 06  23 02 C8 01 01 01 C8 01 \n0020  01 02 04 4A 00 50 D0 22  05 0A 00 00 00 00 70 02 \n0030  FF FF FC 48 00 00 02 04  05 B4 01 01 04 02 ";
			byte[] bytes = PacketBytes.GetBytesFromString(packetBytes);
			Packet packet = new Packet(bytes);
			TcpPacket tcpPacket = PacketFilter.GetTcpPacket(packet);
				
			Assert.IsNotNull(tcpPacket, "Should have a packet.");
			// Addresses are compared as strings, so the test pins the address:port text form as
			// well as the values.
			Assert.AreEqual("200.1.1.1:1098", tcpPacket.SourceAddress.ToString(), "Source IP address mismatch.");
			Assert.AreEqual("200.1.1.2:80", tcpPacket.DestinationAddress.ToString(), "Source IP address mismatch.");
		}
		
		[Test]
		public void PacketSentFromServer()
		{
			// Source IP=200.1.1.2
			// Destination IP=200.1.1.1
			// Source Port=80
			// Destination Port=1098
			// 2 Bytes=SYN
			string packetBytes = "0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 08 00 45 00 \n0010  00 30 45 C0 40 00 80 06  23 02 C8 01 01 02 C8 01 \n0020  01 01 00 50 04 4A D0 22  05 0A 00 00 00 00 70 02 \n0030  FF FF FC 48 00 00 02 04  05 B4 01 01 04 02 ";
			byte[] bytes = PacketBytes.GetBytesFromString(packetBytes);
			Packet packet = new Packet(bytes);
			TcpPacket tcpPacket = PacketFilter.GetTcpPacket(packet);
				
			Assert.IsNotNull(tcpPacket, "Should have a packet.");
			// The server is the source here, so the filter has to match the configured endpoint on
			// either side of the connection.
			Assert.AreEqual("200.1.1.2:80", tcpPacket.SourceAddress.ToString(), "Source IP address mismatch.");
			Assert.AreEqual("200.1.1.1:1098", tcpPacket.DestinationAddress.ToString(), "Source IP address mismatch.");
		}

		[Test]
		public void PacketSentToDifferentServerPort()
		{
			// Source IP=200.1.1.1
			// Destination IP=200.1.1.2
			// Source Port=1098
			// Destination Port=81
			// 2 Bytes=SYN
			string packetBytes = "0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 08 00 45 00 \n0010  00 30 45 C0 40 00 80 06  23 02 C8 01 01 01 C8 01 \n0020  01 02 04 4A 00 51 D0 22  05 0A 00 00 00 00 70 02 \n0030  FF FF FC 48 00 00 02 04  05 B4 01 01 04 02 ";
			byte[] bytes = PacketBytes.GetBytesFromString(packetBytes);
			Packet packet = new Packet(bytes);
			TcpPacket tcpPacket = PacketFilter.GetTcpPacket(packet);
				
			// Same host as the filter but another port: a host match alone is not enough.
			Assert.IsNull(tcpPacket, "Should not have a packet.");
		}

		[Test]
		public void PacketSentToDifferentServer()
		{
			// Source IP=200.1.1.1
			// Destination IP=200.1.1.3
			// Source Port=1098
			// Destination Port=80
			// 2 Bytes=SYN
			string packetBytes = "0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 08 00 45 00 \n0010  00 30 45 C0 40 00 80 06  23 02 C8 01 01 01 C8 01 \n0020  01 03 04 4A 00 50 D0 22  05 0A 00 00 00 00 70 02 \n0030  FF FF FC 48 00 00 02 04  05 B4 01 01 04 02 ";
			byte[] bytes = PacketBytes.GetBytesFromString(packetBytes);
			Packet packet = new Packet(bytes);
			TcpPacket tcpPacket = PacketFilter.GetTcpPacket(packet);
				
			// Right port but another host: a port match alone is not enough either.
			Assert.IsNull(tcpPacket, "Should not have a packet.");
		}
		
		
		[Test]
		public void NonTcpPacket()
		{
			// Source IP=200.1.1.1
			// Destination IP=200.1.1.2
			// Source Port=1098
			// Destination Port=80
			// 2 Bytes=SYN
			string packetBytes = "0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 08 00 45 00 \n0010  00 30 45 C0 40 00 80 04  23 02 C8 01 01 01 C8 01 \n0020  01 02 04 4A 00 50 D0 22  05 0A 00 00 00 00 70 02 \n0030  FF FF FC 48 00 00 02 04  05 B4 01 01 04 02 ";
			byte[] bytes = PacketBytes.GetBytesFromString(packetBytes);
			Packet packet = new Packet(bytes);
			TcpPacket tcpPacket = PacketFilter.GetTcpPacket(packet);
				
			// Its comments list the same endpoints as PacketSentToServer, so the null result has
			// to come from something other than address or port.
			Assert.IsNull(tcpPacket, "Should not have a packet.");
		}
	}
}
