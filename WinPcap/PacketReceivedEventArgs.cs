using System;

namespace WinPcap
{
	/// <summary>
	/// Event argument for the <see cref="NetworkInterface.PacketReceived"/> event.
	/// </summary>
	public class PacketReceivedEventArgs : EventArgs
	{
		private Packet m_Packet;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PacketReceivedEventArgs()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PacketReceivedEventArgs"/> class using
		/// the specified <see cref="Packet"/>.
		/// </summary>
		/// <param name="packet">The captured <see cref="Packet"/>.</param>
		public PacketReceivedEventArgs(Packet packet)
		{
			// Stores the reference; the packet is not copied.
			m_Packet = packet;
		}

		/// <summary>
		/// Gets or sets the captured <see cref="Packet"/>.
		/// </summary>
		public Packet Packet
		{
			// Null when created with the default constructor and never set.
			get
			{
				return m_Packet;
			}
			set
			{
				m_Packet = value;
			}
		}
	}
}
