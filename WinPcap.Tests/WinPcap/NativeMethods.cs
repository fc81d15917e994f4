using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace WinPcap
{
	#region NativeMethods Class

	/// <summary>
	/// Holds the P/Invoke declarations for wpcap.dll and wrappers that turn failure codes into
	/// WinPcapException.
	/// </summary>
	internal sealed class NativeMethods
	{
		#region Unmanaged Structures

		/// <summary>
		/// Address families.
		/// </summary>
		internal enum AddressFamily : short
		{
			/// <summary>
			/// None.
			/// </summary>
			None = 0,

			/// <summary>
			/// IP version 4.
			/// </summary>
			AF_INET = 2
		}

		/// <summary>
		/// The sockaddr_in structure.
		/// </summary>
		internal struct sockaddr_in
		{
			public AddressFamily sin_family;
			/// <summary>
			/// Mirrors the native layout: two-byte family, two-byte port, four address bytes, then
			/// eight bytes of padding.
			/// </summary>
			[MarshalAs(UnmanagedType.U2)]
			public short sin_port;
			public byte addr0;
			public byte addr1;
			public byte addr2;
			public byte addr3;
			/// <summary>
			/// The padding is declared as an eight-character ANSI string so the managed struct has
			/// the same size as the native one.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
			string sin_zero;

			public IPEndPoint ToIPEndPoint()
			{
				// Address bytes are kept in the order they were received (network order), so addr0
				// is the first octet of the dotted address.
				byte[] ipAddressBytes =
				{
					addr0, addr1, addr2, addr3
				};

				long ipAddress = BitConverter.ToInt32(ipAddressBytes, 0)  &  0xFFFFFFFFL;
				// sin_port is passed on as stored, with no byte swap. A short above 32767 is
				// negative and would make IPEndPoint throw.
				return new IPEndPoint(ipAddress, sin_port);
			}
		}

		/// <summary>
		/// Generic socket address structure.
		/// </summary>
		internal struct sockaddr
		{
			/// <summary>
			/// Only the family field is read from this struct. It decides whether the same memory
			/// may then be read as a sockaddr_in.
			/// </summary>
			[MarshalAs(UnmanagedType.U2)]
			public AddressFamily sa_family;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
			byte[] sa_data;
		}

		/// <summary>
		/// Network interface flags.
		/// </summary>
		[Flags]
		internal enum NetworkInterfaceFlags
		{
			/// <summary>
			/// None specified.
			/// </summary>
			None = 0,

			/// <summary>
			/// Loopback interface.
			/// </summary>
			Loopback = 1
		}

		/// <summary>
		/// The pcap_if structure.
		/// </summary>
		internal struct pcap_if
		{
			public IntPtr next;
			public IntPtr name;
			public IntPtr description;
			public IntPtr addresses;
			[MarshalAs(UnmanagedType.U4)]
			public NetworkInterfaceFlags flags;

			/// <summary>
			/// Copies one native interface record into a managed object. Null name or description
			/// pointers leave those properties at their defaults.
			/// </summary>
			public NetworkInterface ToNetworkInterface()
			{
				NetworkInterface result = new NetworkInterface();

				if (name != IntPtr.Zero)
				{
					result.Name = Marshal.PtrToStringAnsi(name);
				}
				if (description != IntPtr.Zero)
				{
					result.Description = Marshal.PtrToStringAnsi(description);
				}
				if ((flags  &  NetworkInterfaceFlags.Loopback) == NetworkInterfaceFlags.Loopback)
				{
					result.IsLoopback = true;
				}

				// Walks the native linked list of addresses until next is zero. Each entry is
				// copied, so the list must stay allocated until this loop finishes.
				IntPtr current = addresses;
				while (current != IntPtr.Zero)
				{
					pcap_addr pcapAddr = (pcap_addr)Marshal.PtrToStructure(current, typeof(pcap_addr));
					NetworkInterfaceAddress address = pcapAddr.ToNetworkInterfaceAddress();
					result.Addresses.Add(address);
					current = pcapAddr.next;
				}

				return result;
			}
		}

		/// <summary>
		/// The pcap_addr structure.
		/// </summary>
		internal struct pcap_addr
		{
			public IntPtr next;
			public IntPtr address;
			public IntPtr netmask;
			public IntPtr broadcastaddr;
			public IntPtr dstaddr;

			/// <summary>
			/// Only AF_INET addresses are converted. For any other family, or a null address, the
			/// result has null Address, NetMask and BroadcastAddress.
			/// </summary>
			public NetworkInterfaceAddress ToNetworkInterfaceAddress()
			{
				NetworkInterfaceAddress result = new NetworkInterfaceAddress();

				// Only handle IP addresses for now.
				if (address != IntPtr.Zero)
				{
					sockaddr family = (sockaddr)Marshal.PtrToStructure(address, typeof(sockaddr));
					if (family.sa_family == AddressFamily.AF_INET)
					{
						sockaddr_in addr = (sockaddr_in)Marshal.PtrToStructure(address, typeof(sockaddr_in));
						result.Address = addr.ToIPEndPoint();
						
						if (netmask != IntPtr.Zero)
						{
							// The netmask and broadcast are read as sockaddr_in without checking
							// their own family, so they rely on the address family being AF_INET.
							sockaddr_in net = (sockaddr_in)Marshal.PtrToStructure(netmask, typeof(sockaddr_in));
							result.NetMask = net.ToIPEndPoint();
						}
						if (broadcastaddr != IntPtr.Zero)
						{
							sockaddr_in broad = (sockaddr_in)Marshal.PtrToStructure(broadcastaddr, typeof(sockaddr_in));
							result.BroadcastAddress = broad.ToIPEndPoint();
						}
					}
				}

				return result;
			}
		}

		/// <summary>
		/// The open flags.
		/// </summary>
		[Flags]
		internal enum OpenFlags
		{
			/// <summary>
			/// None.
			/// </summary>
			None = 0,

			/// <summary>
			/// Promiscuous.
			/// </summary>
			Promiscuous = 1,

			/// <summary>
			/// Server-side open data path.
			/// </summary>
			ServerOpenDataPath = 2,

			/// <summary>
			/// UDP data path.
			/// </summary>
			UdpDataPath = 4
		}

		/// <summary>
		/// The pcap_rmtauth structure.
		/// </summary>
		internal struct pcap_rmtauth
		{
			public int type;
			public IntPtr username;
			public IntPtr password;
		}

		/// <summary>
		/// The source types.
		/// </summary>
		internal enum SourceTypes
		{
			/// <summary>
			/// File.
			/// </summary>
			File = 2,
			/// <summary>
			/// Local interface.
			/// </summary>
			LocalInterface = 3,
			/// <summary>
			/// Remote interface.
			/// </summary>
			RemoteInterface = 4
		}

		/// <summary>
		/// The pcap_pkthdr structure.
		/// </summary>
		internal struct pcap_pkthdr
		{
			public timeval timeval;
			public int caplen;
			public uint len;
		}

		/// <summary>
		/// The timeval structure.
		/// </summary>
		internal struct timeval
		{
			int tv_sec;
			int tv_usec;
		}

		/// <summary>
		/// The bpf_program structure.
		/// </summary>
		internal struct bpf_program
		{
			[MarshalAs(UnmanagedType.U4)]
			int bf_len;
			IntPtr bf_insns;
		}
		#endregion
		#region Constants

		/// <summary>
		/// Error buffer size.
		/// </summary>
		public const int ErrorBufferSize = 256;

		/// <summary>
		/// Buffer size.
		/// </summary>
		public const int BufferSize = 1024;

		/// <summary>
		/// Default snap length.
		/// </summary>
		public const int DefaultSnapLength = 65536;

		/// <summary>
		/// Default read timeout.
		/// </summary>
		public const int DefaultReadTimeout = 500;
		#endregion
		#region Imports

		// If an IP host name or address is given in the host parameter, and if a TCP port number
		// is given in the port parameter, pcap_findalldevs_ex() will return a list of all the
		// capture adapters on the specified host, provided that the remote machine is running RPCAP.
		// It is the way, for instance, to retrieve the list of adapters on a remote machine in
		// remote sniffing applications.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern int pcap_findalldevs_ex([MarshalAs(UnmanagedType.LPStr)] string host,
			[MarshalAs(UnmanagedType.LPStr)] string port, IntPtr socketControlConnection,
			IntPtr authentication, out IntPtr devices, StringBuilder error);

		// This function constructs a source string according to the parameters passed in.
		// It is automatically called by pcap_open().
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern int pcap_createsrcstr(StringBuilder source, SourceTypes type,
			[MarshalAs(UnmanagedType.LPStr)] string host,
			[MarshalAs(UnmanagedType.LPStr)] string port, [MarshalAs(UnmanagedType.LPStr)] string name,
			StringBuilder error);

		// This function opens an adapter using WinPcap.
		// It also supports remote capture, if the source string points to a remote adapter.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern IntPtr pcap_open([MarshalAs(UnmanagedType.LPStr)] string source,
			int snaplen, OpenFlags flags, int readTimeout, IntPtr authentication, StringBuilder error);

		// Close an adapter.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern void pcap_close(IntPtr networkInterface);

		// Return the network interface link-layer type.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern DataLinkLayerType pcap_datalink(IntPtr networkInterface);

		// Compiles a filter.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern int pcap_compile(IntPtr networkInterface, ref bpf_program fp,
			[MarshalAs(UnmanagedType.LPStr)] string filterString, int optimize,
			[MarshalAs(UnmanagedType.U4)] int netmask);

		// Get error text corresponding to the last failed WinPcap operation.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern IntPtr pcap_geterr(IntPtr networkInterface);

		// Set the filter.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern int pcap_setfilter(IntPtr networkInterface,
			[In, Out] ref bpf_program fp);

		// Return the next available packet.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern int pcap_next_ex(IntPtr networkInterface, out IntPtr header, out IntPtr data);

		// Frees the memory held by a compiled filter program.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern void pcap_freecode(ref bpf_program fp);

		// This function walks a pcap_if list returned by pcap_findalldevs_ex()
		// and releases the memory that was allocated by the function.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern void pcap_freealldevs(IntPtr devices);

		// This function creates a list of the local network interfaces.
		[DllImport("wpcap.dll", CharSet = CharSet.Ansi)]
		public static extern int pcap_findalldevs(out IntPtr devices, StringBuilder error);
		#endregion
		#region Private Constructor

		private NativeMethods()
		{
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Finds all network interface devices.
		/// </summary>
		public static IntPtr pcap_findalldevs_ex(string host, string port,
			IntPtr socketControlConnection, IntPtr authentication)
		{
			IntPtr devices = IntPtr.Zero;
			StringBuilder error = CreateErrorBuffer();

			// The error buffer must be allocated before the call, because the native side writes
			// the message into it when the result is -1.
			int result = pcap_findalldevs_ex(host, port, socketControlConnection, authentication,
				out devices, error);

			if (result == -1)
			{
				throw new WinPcapException(error.ToString());
			}

			return devices;
		}

		/// <summary>
		/// Finds all network interface devices on the local machine.
		/// </summary>
		public static IntPtr pcap_findalldevs_ex()
		{
			return pcap_findalldevs_ex(null, null, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Finds all network interfaces.
		/// </summary>
		public static IntPtr pcap_findalldevs()
		{
			IntPtr devices = IntPtr.Zero;
			StringBuilder error = CreateErrorBuffer();

			int result = pcap_findalldevs(out devices, error);

			if (result == -1)
			{
				throw new WinPcapException(error.ToString());
			}

			return devices;
		}

		/// <summary>
		/// Creates a source string.
		/// </summary>
		public static string pcap_createsrcstr(SourceTypes type, string host, string port, string name)
		{
			StringBuilder source = new StringBuilder(BufferSize);
			StringBuilder error = CreateErrorBuffer();

			int result = pcap_createsrcstr(source, type, host, port, name, error);

			if (result == -1)
			{
				throw new WinPcapException(error.ToString());
			}

			return source.ToString();
		}

		/// <summary>
		/// Creates a source string.
		/// </summary>
		public static string pcap_createsrcstr(SourceTypes type, string name)
		{
			return pcap_createsrcstr(type, null, null, name);
		}

		/// <summary>
		/// Opens a sniffer with the default setting.
		/// </summary>
		public static IntPtr pcap_open(string source)
		{
			StringBuilder error = CreateErrorBuffer();

			// Captures up to 65536 bytes per packet with a 500 ms read timeout, in non-promiscuous
			// mode. A zero handle means failure.
			IntPtr result = pcap_open(source, DefaultSnapLength, OpenFlags.None,
				DefaultReadTimeout, IntPtr.Zero, error);

			if (result == IntPtr.Zero)
			{
				throw new WinPcapException(error.ToString());
			}

			return result;
		}

		/// <summary>
		/// Compiles the filter.
		/// </summary>
		public static bpf_program pcap_compile(IntPtr networkInterface,
			[MarshalAs(UnmanagedType.LPStr)] string filterString, int optimize,
			[MarshalAs(UnmanagedType.U4)] int netmask)
		{
			bpf_program program = new bpf_program();

			int result = pcap_compile(networkInterface, ref program, filterString, optimize, netmask);

			if (result == -1)
			{
				string error = pcap_geterr(networkInterface, "Filter compilation error.");
				throw new WinPcapException(error);
			}

			return program;
		}

		/// <summary>
		/// Gets the error string from a network interface, and if it is null, 
		/// provides a default message.
		/// </summary>
		public static string pcap_geterr(IntPtr networkInterface, string defaultError)
		{
			string result = defaultError;
			// A null error pointer falls back to the caller's default text, so the exception
			// message is never null.
			IntPtr errorMessage = pcap_geterr(networkInterface);

			if (errorMessage != IntPtr.Zero)
			{
				result = Marshal.PtrToStringAnsi(errorMessage);
			}

			return result;
		}

		/// <summary>
		/// Sets the packet filter on the network interface.
		/// </summary>
		public static void SetPacketFilter(IntPtr networkInterface, ref bpf_program fp)
		{
			int result = pcap_setfilter(networkInterface, ref fp);

			if (result == -1)
			{
				string error = pcap_geterr(networkInterface, "SetFilter failed.");
				throw new WinPcapException(error);
			}
		}

		/// <summary>
		/// Sets the packet filter on the network interface, after compiling the filter string.
		/// </summary>
		public static void SetPacketFilter(IntPtr networkInterface, string filterString, int optimize, int netmask)
		{
			// Compile, set, then free. pcap_freecode must run after pcap_setfilter, since the
			// filter uses the compiled program. If compiling throws, there is no program to free.
			bpf_program program = pcap_compile(networkInterface, filterString, optimize, netmask);
			try
			{
				SetPacketFilter(networkInterface, ref program);
			}
			finally
			{
				pcap_freecode(ref program);
			}
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Creates an error buffer for WinPcap methods.
		/// </summary>
		private static StringBuilder CreateErrorBuffer()
		{
			// One extra character beyond ErrorBufferSize leaves room for the terminating null
			// written by the native code.
			return new StringBuilder(ErrorBufferSize + 1);
		}
		#endregion
	}
	#endregion
}
