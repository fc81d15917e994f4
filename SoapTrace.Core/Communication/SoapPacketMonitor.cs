using System;
using WinPcap;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Captures the SOAP messages to and from one server with WinPcap.
	/// </summary>
	public class SoapPacketMonitor : SoapPacketMonitorBase
	{
		public SoapPacketMonitor()
		{
		}

		/// <summary>
		/// Opens the capture device, capturing only TCP packets to or from the server. Throws when
		/// the device cannot be opened.
		/// </summary>
		public void Start(string networkInterfaceName, string serverIPAddress, int serverPort)
		{
			ClearClients();
			SetFilter(serverIPAddress, serverPort);

			m_NetworkInterface = new NetworkInterface();
			m_NetworkInterface.PacketFilter = "tcp and host " + serverIPAddress + " and port " + serverPort.ToString();
			m_NetworkInterface.PacketReceived += new PacketReceivedEventHandler(PacketReceived);
			m_NetworkInterface.Open(networkInterfaceName);
		}

		/// <summary>
		/// Closes the capture device.
		/// </summary>
		public void Stop()
		{
			if (m_NetworkInterface != null)
			{
				m_NetworkInterface.Close();
				m_NetworkInterface = null;
			}
		}

		private void PacketReceived(object sender, PacketReceivedEventArgs e)
		{
			ProcessPacket(e.Packet);
		}

		private NetworkInterface m_NetworkInterface;
	}
}
