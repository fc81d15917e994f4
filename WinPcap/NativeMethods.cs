using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Net;

namespace WinPcap
{
	/// <summary>
	/// P/Invoke functions into WinPcap.
	/// </summary>
	sealed class NativeMethods
	{
		// constants
		public const int ErrorBufferSize	= 256;
		/// <summary>
		/// Output buffer for source strings built by pcap_createsrcstr; longer results are cut to
		/// this size.
		/// </summary>
		public const int BufferSize			= 1024;
		/// <summary>
		/// Snap length passed to pcap_open; packets are captured up to this many bytes, and caplen
		/// in the header never exceeds it.
		/// </summary>
		public const int DefaultSnapLength	= 65536;
		/// <summary>
		/// Read timeout in milliseconds; pcap_next_ex returns 0 after this long with no packet,
		/// which lets the capture loop recheck its running flag.
		/// </summary>
		public const int DefaultReadTimeout	= 500;

		// enumerations
		/// <summary>
		/// Defines the address families that can be used.
		/// </summary>
		internal enum AddressFamily : short
		{
			/// <summary>
			/// Only AF_INET is decoded; any other family leaves the address fields of
			/// NetworkInterfaceAddress null.
			/// </summary>
			None		= 0,
			AF_INET		= 2,
		}

		/// <summary>
		/// Flags that indicate if the network interface is available.
		/// </summary>
		[Flags]
		internal enum NetworkInterfaceFlags : int
		{
			None		= 0,
			/// <summary>
			/// Bit tested with a mask in pcap_if.ToNetworkInterface, so other flag bits set by the
			/// native side are ignored.
			/// </summary>
			Loopback	= 1,
		}

		/// <summary>
		/// Defines pcap_open() flags.
		/// </summary>
		[Flags]
		internal enum OpenFlags : int
		{
			None				= 0,
			/// <summary>
			/// Not passed by pcap_open(string), which always opens with None, so capture is not
			/// promiscuous there.
			/// </summary>
			Promiscuous			= 1,
			ServerOpenDataPath	= 2,
			UdpDataPath			= 4,
		}

		/// <summary>
		/// Values passed as the type argument of pcap_createsrcstr; only LocalInterface is used by
		/// NetworkInterface.Open.
		/// </summary>
		internal enum SourceTypes : int
		{
			File                = 2,
			LocalInterface      = 3,
			RemoteInterface     = 4,
		}

		// structs
		/// <summary>
		/// Defines the compiled pcap filter.
		/// </summary>
		internal struct bpf_program
		{
			/// <summary>
			/// The fields are only ever filled and read by native code; the struct is passed by ref
			/// so the native side owns the instruction buffer until pcap_freecode.
			/// </summary>
			[MarshalAs(UnmanagedType.U4)]
			private int bf_len;
			private IntPtr bf_insns;
		}

		/// <summary>
		/// Defines a packet header.
		/// Note that this structure is really an internal
		/// pcap structure not meant for normal users. It is
		/// different from the documented structure and
		/// requires special handling.
		/// </summary>
		internal struct pcap_pkthdr
		{
			/// <summary>
			/// Field order and sizes must match the native header, because CreatePacket reads
			/// caplen from this layout to size the copy.
			/// </summary>
			public timeval	timeval;
			/// <summary>
			/// Captured byte count, bounded by the snap length; len is the original wire length and
			/// may be larger.
			/// </summary>
			public int      caplen;
			public uint		len;
		}

		/// <summary>
		/// Defines remote authentication details.
		/// </summary>
		internal struct pcap_rmtauth
		{
			/// <summary>
			/// Layout placeholder only; every call here passes IntPtr.Zero for authentication.
			/// </summary>
			public int	type;
			public IntPtr	username;
			public IntPtr	password;
		}

		/// <summary>
		/// Defines a generic socket address.
		/// </summary>
		internal struct sockaddr
		{
			/// <summary>
			/// Family is read first through this generic layout so the pointer is only
			/// reinterpreted as sockaddr_in once AF_INET is confirmed.
			/// </summary>
			[MarshalAs(UnmanagedType.U2)]
			public AddressFamily sa_family;
			/// <summary>
			/// Pads the struct to the 16-byte sockaddr size; the contents are never read.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=14)]
			private string sa_data;
		}

		/// <summary>
		/// Defines a "sockaddr_in" structure for IPv4.
		/// Note that public fields one through four must be seperated to trick the mashaller
		/// into packing and sorting the bytes correctly. Use <see cref="ToIPEndPoint"/> to gain 
		/// access to the fields.
		/// </summary>
		internal struct sockaddr_in
		{
			/// <summary>
			/// Two byte address family.
			/// </summary>
			public AddressFamily sin_family;
			/// <summary>
			/// Two byte port number in network byte order.
			/// </summary>
			[MarshalAs(UnmanagedType.U2)]
			public short sin_port;
			/// <summary>
			/// IP address byte one.
			/// </summary>
			public byte addr0;
			/// <summary>
			/// IP address byte two.
			/// </summary>
			public byte addr1;
			/// <summary>
			/// IP address byte three.
			/// </summary>
			public byte addr2;
			/// <summary>
			/// IP address byte four.
			/// </summary>
			public byte addr3;

			/// <summary>
			/// Padding that keeps sockaddr_in at the same 16-byte size as sockaddr.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=8)]
			private string sin_zero;

			/// <summary>
			/// Converts the bytes into a new <see cref="IPEndPoint"/>.
			/// </summary>
			/// <returns></returns>
			public IPEndPoint ToIPEndPoint()
			{
				// The four bytes are kept in memory order, so the address bytes stay in network
				// order as stored by the native side.
				byte[] bytes		= new byte[4]{ addr0, addr1, addr2, addr3 };
                long address		= BitConverter.ToInt32(bytes, 0) & 0xffffffffL;
				// sin_port is in network byte order and is passed without swapping.
				return new IPEndPoint(address, sin_port);
			}
		}

		/// <summary>
		/// Defines a "pcap_if" structure.
		/// </summary>
		internal struct pcap_if
		{
			/// <summary>
			/// Linked list owned by the native side; read-only here and freed by pcap_freealldevs
			/// after conversion.
			/// </summary>
			public IntPtr next;
			public IntPtr name;
			public IntPtr description;
			public IntPtr addresses;
			[MarshalAs(UnmanagedType.U4)]
			public NetworkInterfaceFlags flags;

			/// <summary>
			/// Copies every native field into managed objects so nothing points into the device
			/// list after it is freed.
			/// </summary>
			public NetworkInterface ToNetworkInterface()
			{
				NetworkInterface networkInterface = new NetworkInterface();
				// Null name or description pointers leave the managed defaults in place.
				if (name != IntPtr.Zero)
				{
					networkInterface.Name			= Marshal.PtrToStringAnsi(name);
				}
				if (description != IntPtr.Zero)
				{
					networkInterface.Description	= Marshal.PtrToStringAnsi(description);
				}
				if ((flags & NetworkInterfaceFlags.Loopback) == NetworkInterfaceFlags.Loopback)
				{
					networkInterface.IsLoopback		= true;
				}

				IntPtr ppAddress = addresses;
				// Walks the pcap_addr chain until a null next pointer; an empty chain leaves
				// Addresses empty.
				while (ppAddress != IntPtr.Zero)
				{
					pcap_addr pcpAddr						= (pcap_addr)Marshal.PtrToStructure(ppAddress, typeof(pcap_addr));
					NetworkInterfaceAddress networkAddress	= pcpAddr.ToNetworkInterfaceAddress();
					networkInterface.Addresses.Add(networkAddress);
					ppAddress								= pcpAddr.next;
				}
				return networkInterface;
			}
		}

		/// <summary>
		/// Defines a "pcap_addr" structure.
		/// </summary>
		internal struct pcap_addr
		{
			public IntPtr next;
			public IntPtr address;
			public IntPtr netmask;
			public IntPtr broadcastaddr;
			public IntPtr dstaddr;

			/// <summary>
			/// Create a new <see cref="NetworkInterfaceAddress"/> based on this object.
			/// </summary>
			/// <returns>The new network interface address.</returns>
			public NetworkInterfaceAddress ToNetworkInterfaceAddress()
			{
				NetworkInterfaceAddress networkAddress = new NetworkInterfaceAddress();
				if (address != IntPtr.Zero)
				{
					sockaddr sckAddr = (sockaddr)Marshal.PtrToStructure(address, typeof(sockaddr));
					if (sckAddr.sa_family == AddressFamily.AF_INET)
					{
						sockaddr_in sckInAddr						= (sockaddr_in)Marshal.PtrToStructure(address, typeof(sockaddr_in));
						networkAddress.Address						= sckInAddr.ToIPEndPoint();
				
						// Netmask and broadcast are each optional; a null pointer leaves the
						// matching property null.
						if (netmask != IntPtr.Zero)
						{
							sockaddr_in sckInNetMask				= (sockaddr_in)Marshal.PtrToStructure(netmask, typeof(sockaddr_in));
							networkAddress.NetMask					= sckInNetMask.ToIPEndPoint();
						}
				
						if (broadcastaddr != IntPtr.Zero)
						{
							sockaddr_in sckInBroadcastAddress		= (sockaddr_in)Marshal.PtrToStructure(broadcastaddr, typeof(sockaddr_in));
							networkAddress.BroadcastAddress			= sckInBroadcastAddress.ToIPEndPoint();
						}
					}
				}
				return networkAddress;
			}
		}

		/// <summary>
		/// Defines a "timeval" structure.
		/// </summary>
		internal struct timeval
		{
			private int tv_sec;
			private int tv_usec;
		}

		/// <summary>
		/// Private constructor; the class only holds static members.
		/// </summary>
		private NativeMethods()
		{
		}

		/// <summary>
		/// Parse target system's network devices.
		/// </summary>
		/// <param name="host"></param>
		/// <param name="port"></param>
		/// <param name="socketControlConnection"></param>
		/// <param name="authentication"></param>
		/// <param name="devices"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		[DllImport("wpcap.dll", EntryPoint="pcap_findalldevs_ex")]
		public static extern int pcap_findalldevs_ex([MarshalAs(UnmanagedType.LPStr)]string host, [MarshalAs(UnmanagedType.LPStr)]string port, IntPtr socketControlConnection, IntPtr authentication, out IntPtr devices, StringBuilder error);

		/// <summary>
		/// Construct a source identifier for a local or remote device.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="type"></param>
		/// <param name="host"></param>
		/// <param name="port"></param>
		/// <param name="name"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		[DllImport("wpcap.dll", EntryPoint="pcap_createsrcstr")]
		public static extern int pcap_createsrcstr(StringBuilder source, SourceTypes type, [MarshalAs(UnmanagedType.LPStr)]string host, [MarshalAs(UnmanagedType.LPStr)]string port, [MarshalAs(UnmanagedType.LPStr)]string name, StringBuilder error);

		/// <summary>
		/// Create a capture interface.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="snaplen"></param>
		/// <param name="flags"></param>
		/// <param name="readTimeout"></param>
		/// <param name="authentication"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		[DllImport("wpcap.dll", EntryPoint="pcap_open")]
		public static extern IntPtr pcap_open([MarshalAs(UnmanagedType.LPStr)]string source, int snaplen, OpenFlags flags, int readTimeout, IntPtr authentication, StringBuilder error);

		/// <summary>
		/// Close a capture interface.
		/// </summary>
		/// <param name="networkInterface"></param>
		[DllImport("wpcap.dll", EntryPoint="pcap_close")]
		public static extern void pcap_close(IntPtr networkInterface);

		/// <summary>
		/// Get list of local interfaces.
		/// </summary>
		/// <param name="devices"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		[DllImport("wpcap.dll", EntryPoint="pcap_findalldevs")]
		public static extern int pcap_findalldevs(out IntPtr devices, StringBuilder error);

		/// <summary>
		/// Free a list of interfaces.
		/// </summary>
		/// <param name="devices"></param>
		[DllImport("wpcap.dll", EntryPoint="pcap_freealldevs")]
		public static extern void pcap_freealldevs(IntPtr devices);

		/// <summary>
		/// Return the datalink layer type.
		/// </summary>
		/// <param name="networkInterface"></param>
		/// <returns></returns>
		[DllImport("wpcap.dll", EntryPoint="pcap_datalink")]
		public static extern DataLinkLayerType pcap_datalink(IntPtr networkInterface);

		/// <summary>
		/// Compiles a packet filter.
		/// </summary>
		/// <param name="networkInterface"></param>
		/// <param name="fp"></param>
		/// <param name="filterString"></param>
		/// <param name="optimize"></param>
		/// <param name="netmask"></param>
		/// <returns></returns>
		[DllImport("wpcap.dll", EntryPoint="pcap_compile")]
		public static extern int pcap_compile(IntPtr networkInterface, ref bpf_program fp, [MarshalAs(UnmanagedType.LPStr)]string filterString, int optimize, [MarshalAs(UnmanagedType.U4)]int netmask);

		/// <summary>
		/// Returns the current error message.
		/// </summary>
		/// <param name="networkInterface"></param>
		/// <returns></returns>
		[DllImport("wpcap.dll", EntryPoint="pcap_geterr")]
		public static extern IntPtr		pcap_geterr(IntPtr networkInterface);
		
		/// <summary>
		/// Gets the next packet from the interface.
		/// </summary>
		/// <param name="networkInterface"></param>
		/// <param name="header"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		[DllImport("wpcap.dll", EntryPoint="pcap_next_ex")]
		public static extern int pcap_next_ex(IntPtr networkInterface, out IntPtr header, out IntPtr data);

		/// <summary>
		/// Sets the packet filter.
		/// </summary>
		/// <param name="networkInterface"></param>
		/// <param name="fp"></param>
		/// <returns></returns>
		[DllImport("wpcap.dll", EntryPoint="pcap_setfilter")]
		public static extern int pcap_setfilter(IntPtr networkInterface, [In, Out]ref bpf_program fp);

		/// <summary>
		/// Frees a compiled filter.
		/// </summary>
		/// <param name="fp"></param>
		[DllImport("wpcap.dll", EntryPoint="pcap_freecode")]
		public static extern void pcap_freecode(ref bpf_program fp);
	
		/// <summary>
		/// Search for usable network interfaces over a remote connection.
		/// </summary>
		/// <param name="host"></param>
		/// <param name="port"></param>
		/// <param name="socketControlConnection"></param>
		/// <param name="authentication"></param>
		/// <returns></returns>
		public static IntPtr pcap_findalldevs_ex(string host, string port, IntPtr socketControlConnection, IntPtr authentication)
		{
			// The out list must be released with pcap_freealldevs by the caller.
			IntPtr devices					= IntPtr.Zero;
			StringBuilder error = CreateErrorBuffer();
			int retVal						= pcap_findalldevs_ex(host, port, socketControlConnection, authentication, out devices, error);
			// Native call reports failure as -1 and writes the reason into the error buffer.
			if (retVal == -1)
			{
				throw new WinPcapException(error.ToString());
			}
			return devices;
		}

		/// <summary>
		/// Search for usable network interfaces locally.
		/// </summary>
		/// <returns></returns>
		public static IntPtr pcap_findalldevs_ex()
		{
			// Null host and port ask for local devices only.
			return NativeMethods.pcap_findalldevs_ex(null, null, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Search for usable network interfaces locally.
		/// </summary>
		/// <returns></returns>
		public static IntPtr pcap_findalldevs()
		{
			// Returned list is owned by the caller, who must free it with pcap_freealldevs;
			// GetAllNetworkInterfaces does so.
			IntPtr devices					= IntPtr.Zero;
			StringBuilder error = CreateErrorBuffer();
			int retVal						= pcap_findalldevs(out devices, error);
			if (retVal == -1)
			{
				throw new WinPcapException(error.ToString());
			}
			return devices;
		}

		/// <summary>
		/// Construct a source identifier for a local or remote device.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="host"></param>
		/// <param name="port"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static string pcap_createsrcstr(SourceTypes type, string host, string port, string name)
		{
			// Source string is limited to BufferSize characters.
			StringBuilder source			= new StringBuilder(NativeMethods.BufferSize);
			StringBuilder error = CreateErrorBuffer();
			int retVal						= pcap_createsrcstr(source, type, host, port, name, error);
			if (retVal == -1)
			{
				throw new WinPcapException(error.ToString());
			}
			return source.ToString();
		}

		/// <summary>
		/// Construct a source identifier for a local or remote device.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public static string pcap_createsrcstr(SourceTypes type, string name)
		{
			return NativeMethods.pcap_createsrcstr(type, null, null, name);
		}

		/// <summary>
		/// Open a live network interface capture.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static IntPtr pcap_open(string source)
		{
			StringBuilder error = CreateErrorBuffer();
			// Opens with the default snap length and timeout, without promiscuous mode and without
			// remote authentication.
			IntPtr networkInterface	= pcap_open(source, NativeMethods.DefaultSnapLength, OpenFlags.None, NativeMethods.DefaultReadTimeout, IntPtr.Zero, error);
			// pcap_open reports failure by a null handle, not by a return code.
			if (networkInterface == IntPtr.Zero)
			{
				throw new WinPcapException(error.ToString());
			}

			return networkInterface;
		}

		/// <summary>
		/// Compiles a filter.
		/// </summary>
		/// <param name="networkInterface"></param>
		/// <param name="filterString"></param>
		/// <param name="optimize"></param>
		/// <param name="netmask"></param>
		/// <returns></returns>
		public static bpf_program pcap_compile(IntPtr networkInterface, [MarshalAs(UnmanagedType.LPStr)]string filterString, int optimize, [MarshalAs(UnmanagedType.U4)]int netmask)
		{
			bpf_program fp	= new bpf_program();
			// On success fp holds native memory that must be released with pcap_freecode once
			// installed.
			int retVal		= pcap_compile(networkInterface, ref fp, filterString, optimize, netmask);
			if (retVal == -1)
			{
				// pcap_compile writes no error buffer, so the message is read from the handle,
				// with a fallback text if none is present.
				string error = pcap_geterr(networkInterface, "Filter compilation error.");
				throw new WinPcapException(error);
			}
			return fp;
		}
		
		/// <summary>
		/// Returns a string containing the error message.
		/// </summary>
		/// <param name="networkInterface"></param>
		/// <param name="defaultError"></param>
		/// <returns>Returns the error message.</returns>
		public static string pcap_geterr(IntPtr networkInterface, string defaultError)
		{
			string error	= defaultError;
			IntPtr msgPtr	= pcap_geterr(networkInterface);
			// A null message pointer keeps defaultError as the result.
			if (msgPtr != IntPtr.Zero)
			{
				error		= Marshal.PtrToStringAnsi(msgPtr);
			}
			return error;
		}

		/// <summary>
		///	Sets a compiled filter on a network interface card.
		/// </summary>
		/// <param name="networkInterface"></param>
		/// <param name="fp"></param>
		public static void SetPacketFilter(IntPtr networkInterface, ref bpf_program fp)
		{
			// ref is required because the native side reads the compiled program in place.
			int retVal = pcap_setfilter(networkInterface, ref fp);
			if (retVal == -1)
			{
				string error = pcap_geterr(networkInterface, "SetFilter failed.");
				throw new WinPcapException(error);
			}
		}

		/// <summary>
		///	Sets a filter on a network interface card.
		/// </summary>
		/// <param name="networkInterface"></param>
		/// <param name="filterString"></param>
		/// <param name="optimize"></param>
		/// <param name="netmask"></param>
		public static void SetPacketFilter(IntPtr networkInterface, string filterString, int optimize, int netmask)
		{
			// Compile, install, then free: the compiled program may be freed once pcap_setfilter
			// has taken it, and freeing it earlier would install freed memory.
			bpf_program fp	= NativeMethods.pcap_compile(networkInterface, filterString, optimize, netmask);
			try
			{
				SetPacketFilter(networkInterface, ref fp);
			}
			finally
			{
				// Freed also when SetPacketFilter throws.
				pcap_freecode(ref fp);
			}
		}

		private static StringBuilder CreateErrorBuffer()
		{
			// One extra slot beyond ErrorBufferSize leaves room for the terminating null written
			// by the native side.
			return new StringBuilder(NativeMethods.ErrorBufferSize + 1);
		}
	}
}
