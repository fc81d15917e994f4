/*
 * Parses IP dumps through IPPacket and checks the TcpPacket it builds. For a SYN segment it checks
 * the endpoints, sequence and acknowledgement numbers, control flags and empty payload. For a
 * PSH+ACK segment it checks that five data bytes decode as UTF-8 text.
 */
using System.Text;
using NUnit.Framework;

using WinPcap;
using WinPcap.Tests.Utils;

namespace WinPcap.Tests
{
	[TestFixture]
	public class TcpPacketTestFixture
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
			IPPacket ipPacket = new IPPacket( bytes );
			// The cast throws if the IP layer built another inner packet type, and the checks
			// below throw if it built none.
			TcpPacket packet = (TcpPacket)ipPacket.InnerPacket;

			// SourceAddress combines the IP address and the TCP port, and its ToString writes them
			// as address:port.
			Assert.AreEqual( "200.1.1.1:1098", packet.SourceAddress.ToString(), "Source IP address mismatch." );
			Assert.AreEqual( "200.1.1.2:7002", packet.DestinationAddress.ToString(), "Destination IP address mismatch." );
			// The u suffix makes the literal a uint; the value is too large for an int in any
			// case.
			Assert.AreEqual( 3491890442u, packet.SequenceNumber, "Sequence number mismatch." );
			Assert.AreEqual( 0u, packet.AcknowledgementNumber, "Ack number mismatch." );
			Assert.AreEqual( TcpControlTypes.Syn, (TcpControlTypes)packet.ControlFlag, "Should be a SYN packet." );
			Assert.AreEqual( 0, packet.GetDataBytes().Length, "Expected no data inside the TCP packet." );

		}

		[Test]
		public void TcpPacketWithSentMessageData()
		{

			string packetHex = 
				"0000  45 00 00 2D 9A C0 40 00  80 06 CE 04 C8 01 01 01 \n" +
				"0010  C8 01 01 02 04 46 1B 5A  B6 52 78 E1 D4 98 3E CD \n" + 
				"0020  50 18 44 70 53 45 00 00  48 65 6C\n" +
				"0030  6C 6F ";

			byte[] bytes = TestUtility.GetBytesFromString( packetHex );
			IPPacket ipPacket = new IPPacket( bytes );
			TcpPacket packet = (TcpPacket)ipPacket.InnerPacket;

			Assert.AreEqual( "200.1.1.1:1094", packet.SourceAddress.ToString(), "Source IP address mismatch." );
			Assert.AreEqual( "200.1.1.2:7002", packet.DestinationAddress.ToString(), "Source IP address mismatch." );
			// Control flags combine bitwise, so a PSH+ACK segment equals the OR of both values
			// after the cast.
			Assert.AreEqual( TcpControlTypes.Psh | TcpControlTypes.Ack, (TcpControlTypes)packet.ControlFlag, "Should be a PSH, ACK packet." );
			Assert.AreEqual( 5, packet.GetDataBytes().Length, "Expected some data inside the TCP packet." );
			Assert.AreEqual( "Hello", System.Text.Encoding.UTF8.GetString( packet.GetDataBytes() ), "Data contents are incorrect." );

		}

		#endregion

	}

} // namespace
