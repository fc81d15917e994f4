/*
 * Checks that IPPacket.GetIPPacket returns null for a frame it should not read as IP; the frame is
 * rebuilt from a hex dump before each test.
 */
using WinPcap.Tests.Utils;
using NUnit.Framework;

namespace WinPcap.Tests
{
	[TestFixture]
	public class NonIPPacketToIPPacketTestFixture
	{
		private IPPacket IPPacket;

		[SetUp]
		public void Init()
		{
			// Same bytes as PacketToIPPacketTestFixture except the pair at offsets 0x0C–0x0D, so
			// that pair alone decides the null result.
			string packetData =
				"0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 86 DD 45 00 \n" +
				"0010  00 30 45 C0 40 00 80 06  23 02 C8 01 01 01 C8 01 \n" +
				"0020  01 02 04 4A 1B 5A D0 22  05 0A 00 00 00 00 70 02 \n" +
				"0030  FF FF FC 48 00 00 02 04  05 B4 01 01 04 02 ";
			byte[] data = TestUtility.GetBytesFromString(packetData);

			// Create a non-IP packet
			Packet testPacket = new Packet(data);

			// Try to create an IP packet from the packet
			IPPacket = IPPacket.GetIPPacket(testPacket);
		}

		[Test]
		public void NoIPPacket()
		{
			Assert.AreEqual(null, IPPacket, "Expecting no IP packet");
		}
	}
}
