/*
 * Feeds a pcap_addr whose pointers are all zero into ToNetworkInterfaceAddress and checks that it
 * still returns an object, with address, mask and broadcast left null.
 */
using NUnit.Framework;

namespace WinPcap.Tests
{
	[TestFixture]
	public class PcapAddressWithNullAddressTestFixture
	{
		private NativeMethods.pcap_addr PcapAddress;
		private NetworkInterfaceAddress Address;

		/// <summary>
		/// Runs once for all tests below; with address zero, the conversion skips every marshaling
		/// step and returns a fresh, unfilled object.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			PcapAddress.address = System.IntPtr.Zero;
			PcapAddress.broadcastaddr = System.IntPtr.Zero;
			PcapAddress.dstaddr = System.IntPtr.Zero;
			PcapAddress.netmask = System.IntPtr.Zero;
			PcapAddress.next = System.IntPtr.Zero;

			Address = PcapAddress.ToNetworkInterfaceAddress();
		}

		[Test]
		public void NetworkInterfaceAddressObjectIsNotNull()
		{
			Assert.IsNotNull(Address);
		}

		[Test]
		public void AddressIsNull()
		{
			Assert.IsNull(Address.Address);
		}

		[Test]
		public void BroadcastAddressIsNull()
		{
			Assert.IsNull(Address.BroadcastAddress);
		}

		[Test]
		public void NetMaskIsNull()
		{
			Assert.IsNull(Address.NetMask);
		}
	}
}
