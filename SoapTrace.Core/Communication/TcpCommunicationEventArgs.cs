using System;
using System.Net;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// The endpoints of a TCP packet and, for data, its payload.
	/// </summary>
	public class TcpCommunicationEventArgs : EventArgs
	{
		public TcpCommunicationEventArgs(IPEndPoint source, IPEndPoint destination)
			: this(source, destination, new byte[0])
		{
		}

		public TcpCommunicationEventArgs(IPEndPoint source, IPEndPoint destination, byte[] bytes)
		{
			m_SourceAddress = source;
			m_DestinationAddress = destination;
			m_Bytes = bytes;
		}

		public IPEndPoint SourceAddress
		{
			get { return m_SourceAddress; }
		}

		public IPEndPoint DestinationAddress
		{
			get { return m_DestinationAddress; }
		}

		/// <summary>
		/// The payload bytes; empty for connect and disconnect events.
		/// </summary>
		public byte[] GetBytes()
		{
			return m_Bytes;
		}

		private IPEndPoint m_SourceAddress;
		private IPEndPoint m_DestinationAddress;
		private byte[] m_Bytes;
	}
}
