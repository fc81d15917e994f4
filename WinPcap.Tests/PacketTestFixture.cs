/*
 * Checks the text layout of Packet.RawHex. Each line starts with a four-digit hex offset (0010 on
 * the second line, after 16 bytes) and two spaces. Each byte is two uppercase hex digits plus a
 * space, with an extra space after the eighth byte. Lines are joined by CRLF, with no line break
 * after the last.
 */
using NUnit.Framework;

using WinPcap;

namespace WinPcap.Tests
{
	[TestFixture]
	public class PacketTestFixture
	{

		#region Test methods

		[Test]
		public void RawHexDump()
		{

			byte[] bytes = new byte[] { 0, 0x45, 0xff };
			string expectedRawHex = "0000  00 45 FF ";

			m_Packet = new Packet( bytes );
			Assert.AreEqual( expectedRawHex, m_Packet.RawHex, "Unexpected raw hex string." );

		}

		[Test]
		public void RawHexDumpOverTwoLines()
		{

			byte[] bytes = new byte[] { 0, 0x45, 0xff, 0xee, 0xaa, 0xbb, 0xcc, 0xdd,
				0x01, 0x45, 0xff, 0xee, 0xaa, 0xbb, 0xcc, 0xdd, 0xff, 0xee, 0xdd, 0xbb,
				0x01, 0x02, 0x03, 0x04, 0x04, 0x03, 0x02, 0x01, 0xff, 0xee, 0xdd, 0xbb };

			string expectedRawHex = "0000  00 45 FF EE AA BB CC DD  01 45 FF EE AA BB CC DD \r\n";
			expectedRawHex += "0010  FF EE DD BB 01 02 03 04  04 03 02 01 FF EE DD BB ";

			m_Packet = new Packet( bytes );
			Assert.AreEqual( expectedRawHex, m_Packet.RawHex, "Unexpected raw hex string." );

		}

		#endregion

		#region Local methods objects

		Packet m_Packet;

		#endregion

	}

} // namespace
