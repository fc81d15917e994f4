/*
 * Parses hex dumps into EthernetPacket and checks the header fields and the hand-off to the inner
 * packet. A full frame yields an IPPacket holding exactly the bytes after the Ethernet header. A
 * frame cut short yields type None, blank addresses and no inner packet. A frame with only a
 * header keeps the header fields but has no inner packet.
 */
using NUnit.Framework;

using WinPcap;
using WinPcap.Tests.Utils;

namespace WinPcap.Tests
{
	[TestFixture]
	public class EthernetPacketTestFixture
	{


		#region Test methods

		[Test]
		public void TcpSynPacket()
		{

			string packetHex = 
				"0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 08 00 45 00 \n" +
				"0010  00 30 45 C0 40 00 80 06  23 02 C8 01 01 01 C8 01 \n" + 
				"0020  01 02 04 4A 1B 5A D0 22  05 0A 00 00 00 00 70 02 \n" +
				"0030  FF FF FC 48 00 00 02 04  05 B4 01 01 04 02 ";

			byte[] bytes = TestUtility.GetBytesFromString( packetHex );
			EthernetPacket packet = new EthernetPacket( bytes );

			Assert.AreEqual( bytes.Length, packet.GetBytes().Length, "Ethernet packet byte count is incorrect.");
			Assert.AreEqual( EthernetPacketType.IP, packet.PacketType, "Packet type is incorrect." );
			Assert.AreEqual( "00:90:F5:2B:8D:2F", packet.Destination, "Ethernet packet destination is incorrect." );
			Assert.AreEqual( "00:40:F4:8C:AA:2F", packet.Source, "Ethernet packet source is incorrect." );

			Assert.IsNotNull( packet.InnerPacket, "No inner packet." );
			Assert.AreSame( typeof( IPPacket ), packet.InnerPacket.GetType(), "Inner packet should be an IP packet." );

			byte[] ipPacketBytes = packet.InnerPacket.GetBytes();
			// The inner packet takes every byte after the Ethernet header, so its length is the
			// frame length minus EthernetPacket.HeaderLength.
			Assert.AreEqual( bytes.Length - EthernetPacket.HeaderLength,  ipPacketBytes.Length, "IP byte count is incorrect." );
			// Compares the frame from offset HeaderLength with the inner packet from offset 0,
			// byte by byte, so the payload must be passed on unchanged.
			TestUtility.CompareBytes( bytes, EthernetPacket.HeaderLength, ipPacketBytes, 0, bytes.Length - EthernetPacket.HeaderLength );

		}

		[Test]
		public void InvalidPacket()
		{

			string packetHex = 
				"0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 08";

			byte[] bytes = TestUtility.GetBytesFromString( packetHex );
			EthernetPacket packet = new EthernetPacket( bytes );

			// A buffer too short for the whole header must not throw; the parser reports None and
			// empty strings instead of partial values.
			Assert.AreEqual( EthernetPacketType.None, packet.PacketType, "Packet should be of an unknown type." );
			Assert.AreEqual( "", packet.Destination, "Packet destination should be blank." );
			Assert.AreEqual( "", packet.Source, "Packet source should be blank." );
			Assert.IsNull( packet.InnerPacket, "Should not be an inner packet." );

		}

		[Test]
		public void PacketWithNoPayloadData()
		{

			string packetHex = 
				"0000  00 90 F5 2B 8D 2F 00 40  F4 8C AA 2F 08 00";

			byte[] bytes = TestUtility.GetBytesFromString( packetHex );
			EthernetPacket packet = new EthernetPacket( bytes );

			Assert.AreEqual( bytes.Length, packet.GetBytes().Length, "Ethernet packet byte count is incorrect.");
			Assert.AreEqual( EthernetPacketType.IP, packet.PacketType, "Packet type is incorrect." );
			Assert.AreEqual( "00:90:F5:2B:8D:2F", packet.Destination, "Ethernet packet destination is incorrect." );
			Assert.AreEqual( "00:40:F4:8C:AA:2F", packet.Source, "Ethernet packet source is incorrect." );
			// A complete header with nothing after it still sets the type, but no IPPacket is
			// built from zero bytes.
			Assert.IsNull( packet.InnerPacket, "Should not be an inner packet." );

		}

		#endregion

	}

} // namespace
