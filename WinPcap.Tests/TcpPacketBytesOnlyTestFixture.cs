/*
 * Builds a TcpPacket from bare TCP header bytes, with no link or IP layer in front. The tests
 * check that the ports parse while the addresses fall back to 0.0.0.0.
 */
using WinPcap.Tests.Utils;
using NUnit.Framework;

namespace WinPcap.Tests
{
	[TestFixture]
	public class TcpPacketBytesOnlyTestFixture
	{
		private TcpPacket TcpPacket;

		[SetUp]
		public void Init()
		{
			// These bytes match the other fixtures' frame from offset 0x22 onward, which is why
			// the same ports appear here.
			string data = "0000  04 4A 1B 5A D0 22 05 0A  00 00 00 00 70 02 FF FF\n" +
				"0010  FC 48 00 00 02 04 05 B4  01 01 04 02 ";
			byte[] rawData = TestUtility.GetBytesFromString(data);

			TcpPacket = new TcpPacket(rawData);
		}

		[Test]
		public void SourceAddress()
		{
			Assert.AreEqual("0.0.0.0:1098", TcpPacket.SourceAddress.ToString(),
				"Source IP address mismatch.");
		}

		[Test]
		public void DestinationAddress()
		{
			Assert.AreEqual("0.0.0.0:7002", TcpPacket.DestinationAddress.ToString(),
				"Source IP address mismatch.");
		}

		[Test]
		public void SourcePort()
		{
			Assert.AreEqual(1098, TcpPacket.SourcePort, "Source port mismatch.");
		}

		[Test]
		public void DestinationPort()
		{
			Assert.AreEqual(7002, TcpPacket.DestinationPort, "Destination port mismatch.");
		}
	}
}
