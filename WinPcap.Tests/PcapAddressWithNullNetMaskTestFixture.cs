/*
 * Builds an AF_INET sockaddr_in in unmanaged memory and points a pcap_addr at it with the mask and
 * broadcast pointers zero. The tests then check that conversion fills in only the address.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using NUnit.Framework;

namespace WinPcap.Tests
{
	[TestFixture]
	public class PcapAddressWithNullNetMaskTestFixture
	{
		private NativeMethods.pcap_addr PcapAddress;
		private NetworkInterfaceAddress Address;
		private NativeMethods.sockaddr_in SocketAddress;

		[TestFixtureSetUp]
		public void Init()
		{
			// The family must be AF_INET, because ToNetworkInterfaceAddress reads the sockaddr
			// family first and skips every other family, which would leave Address null.
			SocketAddress.sin_family = NativeMethods.AddressFamily.AF_INET;
			SocketAddress.sin_port = 3000;
			SocketAddress.addr0 = 200;
			SocketAddress.addr1 = 1;
			SocketAddress.addr2 = 1;
			SocketAddress.addr3 = 1;

			IntPtr ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(SocketAddress));
			Marshal.StructureToPtr(SocketAddress, ptr, false);

			PcapAddress.address = ptr;
			PcapAddress.broadcastaddr = System.IntPtr.Zero;
			PcapAddress.dstaddr = System.IntPtr.Zero;
			PcapAddress.netmask = System.IntPtr.Zero;
			PcapAddress.next = System.IntPtr.Zero;

			Address = PcapAddress.ToNetworkInterfaceAddress();

			// The block can be released once converted, because ToIPEndPoint returns a new
			// IPEndPoint built from copied bytes; DestroyStructure must run while the block is
			// still allocated.
			Marshal.DestroyStructure(ptr, typeof(NativeMethods.sockaddr_in));
			Marshal.FreeCoTaskMem(ptr);
		}

		[Test]
		public void NetworkInterfaceAddressObjectIsNotNull()
		{
			Assert.IsNotNull(Address);
		}

		[Test]
		public void AddressIsNotNull()
		{
			Assert.IsNotNull(Address.Address);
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
