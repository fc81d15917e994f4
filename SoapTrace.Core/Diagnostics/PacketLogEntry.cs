using System;
using WinPcap;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// One packet read from a packet log file.
	/// </summary>
	public class PacketLogEntry
	{
		public PacketLogEntry(Packet packet)
		{
			m_Packet = packet;
		}

		/// <summary>
		/// The logged bytes: an Ethernet frame, or an IP packet when the log says PacketType="IP".
		/// </summary>
		public Packet Packet
		{
			get { return m_Packet; }
		}

		private Packet m_Packet;
	}
}
