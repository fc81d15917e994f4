/*
 * Parses IPv4 hex dumps into IPPacket. A complete TCP SYN datagram yields the version, header
 * length, protocol, addresses, time to live and a TcpPacket inner packet. A buffer that ends
 * inside the header keeps the full byte count but leaves Destination and InnerPacket null. A
 * complete header with no payload parses every header field but builds no inner packet.
 */
using System;
using NUnit.Framework;

using WinPcap;
using WinPcap.Tests.Utils;

namespace WinPcap.Tests
{
	[TestFixture]
	public class IPPacketTestFixture
	{

		#region Test methods

		[Test]
		public void TcpSynPacket()
		{

			string packetHex = 
				"0000  45 00 00 30 45 C0 40 00  80 06 23 02 C8 01 01 01 \n" +
				"0010  C8 01 01 02 04 4A 1B 5A  D0 22 05 0A 00 00 00 00 \n" + 
				"0020  70 02 FF FF FC 48 00 00  02 04 05 B4 01 01 04 02 ";

			byte[] bytes = TestUtility.GetBytesFromString( packetHex );
			IPPacket packet = new IPPacket( bytes );

			// The byte count must equal the input length, so GetBytes covers both header and
			// payload.
			Assert.AreEqual( bytes.Length, packet.GetBytes().Length, "IP Packet byte count is incorrect.");
			Assert.AreEqual( 4, packet.Version, "IP version mismatch." );
			Assert.AreEqual( 20, packet.HeaderLength, "IP header length is incorrect." );
			Assert.AreEqual( Protocol.Tcp, packet.Protocol, "Expected TCP protocol." );
			// Source and Destination are address objects; ToString gives the dotted form compared
			// here.
			Assert.AreEqual( "200.1.1.1", packet.Source.ToString(), "Source IP address mismatch." );
			Assert.AreEqual( "200.1.1.2", packet.Destination.ToString(), "Source IP address mismatch." );
			Assert.AreEqual( 128, packet.TimeToLive, "Time to live mismatch." );

			Assert.IsNotNull( packet.InnerPacket, "Inner packet should not be null." );
			// The protocol field chooses the inner packet type, so TCP must produce a TcpPacket.
			Assert.AreEqual( typeof( TcpPacket ), packet.InnerPacket.GetType(), "Expecting Tcp Packet as the inner packet." );

		}

		public void TestFragmentedPacket()
		{

		}

		[Test]
		public void TruncatedIPPacketHeader()
		{

			string packetHex = 
				"0000  45 00 00 30 45 C0 40 00  80 06 23 02 C8 01 01 01 \n" +
				"0010  C8 01 01";

			byte[] bytes = TestUtility.GetBytesFromString( packetHex );
			IPPacket packet = new IPPacket( bytes );

			Assert.AreEqual( bytes.Length, packet.GetBytes().Length, "IP Packet byte count is incorrect.");
			// HeaderLength still reports 20 although the header is cut short, while the fields
			// beyond the cut come back null.
			Assert.AreEqual( 20, packet.HeaderLength, "IP header length is incorrect." );
			Assert.AreEqual( null, packet.Destination, "Should not have extracted destination" );
			Assert.AreEqual( null, packet.InnerPacket, "Should not have an inner data packet." );

		}

		[Test]
		public void PacketWithNoPayloadData()
		{

			string packetHex = 
				"0000  45 00 00 30 45 C0 40 00  80 06 23 02 C8 01 01 01 \n" +
				"0010  C8 01 01 02";

			byte[] bytes = TestUtility.GetBytesFromString( packetHex );
			IPPacket packet = new IPPacket( bytes );

			Assert.AreEqual( bytes.Length, packet.GetBytes().Length, "IP Packet byte count is incorrect.");
			Assert.AreEqual( 20, packet.HeaderLength, "IP header length is incorrect." );
			Assert.AreEqual( Protocol.Tcp, packet.Protocol, "Expected TCP protocol." );
			Assert.AreEqual( "200.1.1.1", packet.Source.ToString(), "Source IP address mismatch." );
			Assert.AreEqual( "200.1.1.2", packet.Destination.ToString(), "Source IP address mismatch." );
			Assert.AreEqual( 128, packet.TimeToLive, "Time to live mismatch." );

			// With the header complete but no bytes after it, no TcpPacket is built even though
			// Protocol is Tcp.
			Assert.IsNull( packet.InnerPacket, "Inner packet should be null." );

		}

		#endregion

	}

} // namespace
