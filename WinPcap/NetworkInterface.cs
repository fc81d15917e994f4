using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Net;

namespace WinPcap
{
	/// <summary>
	/// Summary description for NetworkInterface.
	/// </summary>
	public sealed class NetworkInterface : IDisposable
	{
		/// <summary>
		/// Raised on the capture thread, not on the thread that called Open.
		/// </summary>
		public event PacketReceivedEventHandler PacketReceived;

		private string				m_Name					= string.Empty;
		private string				m_Description			= string.Empty;
		private string				m_PacketFilter			= string.Empty;
		private bool				m_IsLoopback			= false;
		/// <summary>
		/// Native capture handle; nonzero only between a successful Open and Dispose, which closes
		/// it exactly once. A second Open closes the first handle before it opens another.
		/// </summary>
		private IntPtr				m_OpenNetworkInterface	= IntPtr.Zero;
		private Thread				m_ProcessingThread;
		private NetworkInterfaceAddressCollection	m_NetworkAddresses	= new NetworkInterfaceAddressCollection();
		/// <summary>
		/// Set false by StopProcessingPackets; the loop sees it at its next check, at most one read
		/// timeout later.
		/// </summary>
		private bool				m_IsRunning				= false;
		/// <summary>
		/// Counter used with Interlocked so only the first Dispose call does the cleanup.
		/// </summary>
		private int					m_Disposed;
		private DataLinkLayerType	m_DataLinkLayerType		= DataLinkLayerType.Unknown;

		/// <summary>
		/// Constructor.
		/// </summary>
		public NetworkInterface()
		{
		}

		/// <summary>
		/// Finalizer path does not stop the capture thread; it only closes the native handle.
		/// </summary>
		~NetworkInterface()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets or sets the network interface description.
		/// </summary>
		public string Description
		{
			get { return m_Description; }
			set 
			{ 
				// Null is stored as an empty string so Equals and GetHashCode never see a null
				// description.
				if (value != null)
				{
					m_Description = value;
				}
				else
				{
					m_Description = string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the network interface.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
			// Unlike Description, Name accepts null; Equals and GetHashCode would then throw.
			set { m_Name = value; }
		}

		/// <summary>
		/// Gets or sets if this network interface is a loopback interface.
		/// </summary>
		public bool IsLoopback
		{
			get { return m_IsLoopback; }
			set { m_IsLoopback = value; }
		}

		/// <summary>
		/// Gets or sets the packet filter to apply to captured packets.
		/// </summary>
		public string PacketFilter
		{
			get { return m_PacketFilter; }
			// The filter is compiled in Open, so setting it afterwards has no effect on an already
			// open capture.
			set { m_PacketFilter = value; }
		}

		/// <summary>
		/// Gets a collection of the network addresses that this interface contains.
		/// </summary>
		public NetworkInterfaceAddressCollection Addresses
		{
			get { return m_NetworkAddresses; }
		}

		/// <summary>
		/// Gets all the network interfaces from the local machine.
		/// </summary>
		/// <returns>Returns <see cref="NetworkInterfaceCollection"/>.</returns>
		public static NetworkInterfaceCollection GetAllNetworkInterfaces()
		{
			NetworkInterfaceCollection networkCollection	= new NetworkInterfaceCollection();
			// Throws WinPcapException if the device list cannot be read.
			IntPtr devices									= NativeMethods.pcap_findalldevs();
			IntPtr ppDev									= devices;
			// Every native entry is converted to a managed copy before the list is freed below.
			while (ppDev != IntPtr.Zero)
			{
				NativeMethods.pcap_if pcpDev				= (NativeMethods.pcap_if)Marshal.PtrToStructure(ppDev, typeof(NativeMethods.pcap_if));
				NetworkInterface networkInterface			= pcpDev.ToNetworkInterface();
				networkCollection.Add(networkInterface);
				ppDev										= pcpDev.next;
			}

			// The list is freed only after all nodes are read, since each node's next pointer
			// lives inside it.
			if (devices != IntPtr.Zero)
			{
				NativeMethods.pcap_freealldevs(devices);
			}

			return networkCollection;
		}

		/// <summary>
		/// Closes the network interface.
		/// </summary>
		public void Close()
		{
			Dispose();
		}

		/// <summary>
		/// Opens a local network interface.
		/// </summary>
		public void Open()
		{
			// The disposed counter never decreases, so a disposed instance can never be reopened.
			if (this.IsDisposed)
			{
				throw new ObjectDisposedException(this.GetType().FullName);
			}
			// A second Open first stops the capture and closes the handle of the first.
			StopProcessingPackets();
			if (m_OpenNetworkInterface != IntPtr.Zero)
			{
				NativeMethods.pcap_close(m_OpenNetworkInterface);
			}
			string source				= NativeMethods.pcap_createsrcstr(NativeMethods.SourceTypes.LocalInterface, m_Name);
			m_OpenNetworkInterface		= NativeMethods.pcap_open(source);
			IPEndPoint ipEp				= null;
			// Only the netmask of the first address is used for filter compilation.
			if (this.m_NetworkAddresses.Count > 0)
			{
				ipEp					= this.m_NetworkAddresses[0].NetMask;
			}
			if (ipEp == null)
			{
				ipEp					= new IPEndPoint(0xffffff, 0);
			}

			byte[] ipBytes				= ipEp.Address.GetAddressBytes();
			int netMask					= GetIPAddressAsInt32(ipBytes);
			// Filter is set before capture starts, so the thread never sees packets that the
			// filter would drop.
			NativeMethods.SetPacketFilter(m_OpenNetworkInterface, m_PacketFilter, 0, netMask);


			// Read after the handle is open because the link type belongs to the opened capture,
			// not to the device list entry.
			m_DataLinkLayerType			= NativeMethods.pcap_datalink(m_OpenNetworkInterface);
			
			//start processing	packets
			this.StartProcessingPackets();
			// keep alive
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Opens a network interface on the local machine.
		/// </summary>
		/// <param name="name">The name of the network interface to open.</param>
		public void Open(string name)
		{
			NetworkInterface device	= FindNetworkInterface(name);
			if (device != null)
			{
				// Copies name, description, addresses and loopback flag from the found entry; the
				// packet filter set on this instance is kept.
				this.CopyFrom(device);
				this.Open();
			}
			else
			{
				throw new WinPcapException("No network interface found with name " + name + ".");
			}
		}

		/// <summary>
		/// Finds a network interface by name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static NetworkInterface FindNetworkInterface(string name)
		{
			NetworkInterface networkInterface	= null;
			NetworkInterfaceCollection devices	= GetAllNetworkInterfaces();
			foreach (NetworkInterface dev in devices)
			{
				// Case-sensitive comparison; the first match wins when names repeat.
				if (string.Compare(dev.m_Name, name) == 0)
				{
					networkInterface			= dev;
					break;
				}
			}
			return networkInterface;
		}

		/// <summary>
		/// Compares to see if two objects are equal.
		/// </summary>
		/// <param name="value">The value to compare this object against.</param>
		/// <returns>Returns true/false indicating equality.</returns>
		public override bool Equals(object value)
		{
			// Compares description, name, loopback and link type; addresses and filter are not
			// part of equality.
			bool equal									= false;

			NetworkInterface networkInterface			= value as NetworkInterface;
			if (networkInterface != null)
			{
				equal									= networkInterface.Description.Equals(this.Description);
				if (equal) { equal						= networkInterface.Name.Equals(this.Name); }
				if (equal && networkInterface.IsLoopback != this.IsLoopback) { equal = false; }
				if (equal && networkInterface.DataLinkLayerType != this.DataLinkLayerType) { equal = false; }
			}

			return equal;
		}

		/// <summary>
		/// Gets the hash code for this object.
		/// </summary>
		/// <returns>Returns the hash code for the object.</returns>
		public override int GetHashCode()
		{
			// Uses the same fields as Equals so equal objects hash alike.
			return this.m_Description.GetHashCode() ^ this.m_Name.GetHashCode() ^ this.m_IsLoopback.GetHashCode() ^ m_DataLinkLayerType.GetHashCode();
		}

		/// <summary>
		/// Gets or sets the underlying network data layer type.
		/// </summary>
		public DataLinkLayerType DataLinkLayerType
		{
			get { return m_DataLinkLayerType; }
			set { m_DataLinkLayerType = value; }
		}
		
		/// <summary>
		/// Stop processing packets.
		/// </summary>
		private void StopProcessingPackets()
		{
			if (m_ProcessingThread != null)
			{
				// Clearing the flag first lets the loop exit; Join then waits up to one read
				// timeout for the current pcap_next_ex call. A PacketReceived handler runs on the
				// capture thread itself, which then leaves the loop once the handler returns.
				m_IsRunning					= false;
				if (m_ProcessingThread != Thread.CurrentThread)
				{
					m_ProcessingThread.Join();
				}
				m_ProcessingThread			= null;
			}
		}

		/// <summary>
		/// Start processing packets.
		/// </summary>
		private void StartProcessingPackets()
		{
			m_ProcessingThread				= new Thread(new ThreadStart(this.ProcessDataPackets));
			// Set before Start so the loop does not exit at its first check.
			m_IsRunning						= true;
			m_ProcessingThread.Start();
		}

		/// <summary>
		/// Process the packets.
		/// </summary>
		private void ProcessDataPackets()
		{
			// Null packets mean a read timeout and are skipped.
			while (this.m_IsRunning)
			{
				try
				{
					Packet packet			= GetNextPacket();
					if (packet != null)
					{
						PacketReceivedEventArgs e	= new PacketReceivedEventArgs(packet);
						OnPacketReceived(e);
					}
				}
				catch (WinPcapException)
				{
					// Brief pause after a read error so a failing handle does not spin the thread.
					Thread.Sleep(50);
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="PacketReceived"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PacketReceivedEventArgs"/> that contains the event data.</param>
		private void OnPacketReceived(PacketReceivedEventArgs e)
		{
            // Handlers run synchronously; a slow handler delays the next read. The copy keeps a
            // handler removed on another thread from leaving a null to call.
            PacketReceivedEventHandler handler = PacketReceived;
            if (handler != null)
            {
                handler(this, e);
            }
		}

		/// <summary>
		/// Converts the array of 4 bytes into an int32.
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		private static int GetIPAddressAsInt32(byte[] bytes)
		{
			return BitConverter.ToInt32(bytes, 0);
		}

		/// <summary>
		/// Gets the next packet from the network.
		/// </summary>
		/// <returns>Returns a <see cref="Packet"/> if any are available.  Returns null if they are not available.</returns>
		private Packet GetNextPacket()
		{
			Packet packet				= null;
			IntPtr headerPtr			= IntPtr.Zero;
			IntPtr dataPtr				= IntPtr.Zero;
			int retVal					= NativeMethods.pcap_next_ex(m_OpenNetworkInterface, out headerPtr, out dataPtr);
			// pcap_next_ex returns 1 for a packet, 0 for a timeout, -1 for an error and -2 at the
			// end of a file.
			if (retVal == 1)
			{
				if (headerPtr != IntPtr.Zero)
				{
					packet				= CreatePacket(headerPtr, dataPtr);
				}
			}
			else if (retVal == 0) //0 returned when a timeout occurs, but that's normal so just return null
			{}
			else if (retVal == -1)
			{
				// error occurred, need to throw WinPcapException wit message from pcap_geterr
				string error			= NativeMethods.pcap_geterr(m_OpenNetworkInterface, "GetNextPacket error.");
				throw new WinPcapException(error);
			}
			// ignore -2 for backwards compatibility

			return packet;
		}

		/// <summary>
		/// Creates a <see cref="Packet"/> instance from the unmanaged memory pointers provided.
		/// </summary>
		/// <param name="headerPtr"></param>
		/// <param name="dataPtr"></param>
		/// <returns></returns>
		private static Packet CreatePacket(IntPtr headerPtr, IntPtr dataPtr)
		{
			// Header and data pointers belong to the native side and are valid only until the next
			// pcap_next_ex call, so the bytes are copied at once.
			NativeMethods.pcap_pkthdr hdr	= (NativeMethods.pcap_pkthdr)Marshal.PtrToStructure(headerPtr, typeof(NativeMethods.pcap_pkthdr));

			int length						= hdr.caplen;
			// caplen is the number of bytes actually captured, never more than the snap length.
			byte[] bytes					= new byte[length];
			// A null data pointer yields a packet of caplen zero bytes.
			if (dataPtr != IntPtr.Zero)
			{
				Marshal.Copy(dataPtr, bytes, 0, length);
			}

			return new Packet(bytes);
		}

		/// <summary>
		/// Copies the specified values to this instance.
		/// </summary>
		/// <param name="networkInterface"></param>
		private void CopyFrom(NetworkInterface networkInterface)
		{
			this.m_Name							= networkInterface.m_Name;
			this.m_Description					= networkInterface.m_Description;
			// The address collection is shared with the source instance, not copied.
			this.m_NetworkAddresses				= networkInterface.m_NetworkAddresses;
			this.m_IsLoopback					= networkInterface.m_IsLoopback;
		}

		/// <summary>
		/// Disposes of the network interface and releases its resources.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// Only the first call, from Dispose or from the finalizer, does any work; later calls
			// return at once.
			if (Interlocked.Increment(ref m_Disposed) == 1)
			{
				// Thread is joined only from explicit Dispose; from the finalizer the handle is
				// closed without stopping the thread.
				if (disposing)
				{
					StopProcessingPackets();
				}

				if (m_OpenNetworkInterface != IntPtr.Zero)
				{
					NativeMethods.pcap_close(m_OpenNetworkInterface);
					m_OpenNetworkInterface			= IntPtr.Zero;
				}

				// Keeps the object reachable until the handle is closed.
				GC.KeepAlive(this);
			}
		}

		private bool IsDisposed
		{
			// True after the first Dispose call, even one still in progress.
			get { return m_Disposed > 0; }
		}
	}
}
