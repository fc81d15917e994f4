using System.Net;

namespace WinPcap
{
	/// <summary>
	/// Summary description for NetworkInterfaceAddress.
	/// </summary>
	public sealed class NetworkInterfaceAddress
	{
		/// <summary>
		/// Each of these is null unless the native entry was IPv4 and carried that address.
		/// </summary>
		private IPEndPoint m_Address;
		private IPEndPoint m_NetMask;
		private IPEndPoint m_BroadcastAddress;
		
		public NetworkInterfaceAddress()
		{
		}

		/// <summary>
		/// Gets and sets the network interface address.
		/// </summary>
		public IPEndPoint Address
		{
			get { return m_Address; }
			set { m_Address = value; }
		}

		/// <summary>
		/// Gets and sets the network interface subnet mask address.
		/// </summary>
		public IPEndPoint NetMask
		{
			get { return m_NetMask; }
			set { m_NetMask = value; }
		}

		/// <summary>
		/// Gets and sets the network interface broadcast address.
		/// </summary>
		public IPEndPoint BroadcastAddress
		{
			get { return m_BroadcastAddress; }
			set { m_BroadcastAddress = value; }
		}
	}
}
