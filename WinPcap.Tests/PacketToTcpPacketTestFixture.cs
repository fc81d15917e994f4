/*
 * Turns the same frame as the IP fixture straight into a TcpPacket, and checks that its endpoints
 * render as address and port joined by a colon.
 */
using WinPcap.Tests.Utils;
using NUnit.Framework;

namespace WinPcap.Tests
{
	[TestFixture]
	public class PacketToTcpPacketTestFixture
	{
		private TcpPacket TcpPacket;

		[SetUp]
		public void Init()
		{
			string packetData =
				"0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 08 00 45 00 \n" +
				"0010  00 30 45 C0 40 00 80 06  23 02 C8 01 01 01 C8 01 \n" +
				"0020  01 02 04 4A 1B 5A D0 22  05 0A 00 00 00 00 70 02 \n" +
				"0030  FF FF FC 48 00 00 02 04  05 B4 01 01 04 02 ";
			byte[] data = TestUtility.GetBytesFromString(packetData);

			// Create a packet
			Packet testPacket = new Packet(data);

			// Try to create a tcp packet from the packet
			TcpPacket = TcpPacket.GetTcpPacket(testPacket);
		}

		[Test]
		public void SourceIPAddress()
		{
			Assert.AreEqual("200.1.1.1:1098", TcpPacket.SourceAddress.ToString(), "Source IP address mismatch.");
		}

		[Test]
		public void DestinationIPAddress()
		{
			Assert.AreEqual("200.1.1.2:7002", TcpPacket.DestinationAddress.ToString(), "Destination IP address mismatch.");
		}
	}
}
