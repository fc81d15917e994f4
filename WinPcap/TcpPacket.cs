/*
 * Decodes a TCP header. The constructor reads the ports, sequence and acknowledgement numbers, the
 * control flags byte, and the payload after the header. When built from an IPPacket, the source
 * and destination endpoints pair its addresses with the ports; otherwise they use address 0.
 * GetTcpPacket walks a raw frame through the Ethernet and IP layers to reach this type.
 */
using System;
using System.Net;

namespace WinPcap
{
	/// <summary>
	/// Bit values of the TCP control flags byte, so ControlFlag can be cast to this type and tested
	/// with bitwise AND. The last three members name common flag pairs.
	/// </summary>
	[Flags]
	public enum TcpControlTypes : int
	{
		None		= 0,
		Fin			= 0x01,
		Syn			= 0x02,
		Rst			= 0x04,
		Psh			= 0x08,
		Ack			= 0x10,
		Urg			= 0x20,
		EcnEcho		= 0x40,
		Cwr			= 0x80,
		SynAck		= Syn | Ack,
		RstAck		= Rst | Ack,
		PshAck		= Psh | Ack,
	}
	
	public sealed class TcpPacket : Packet
	{
		public const int DestinationPortPosition		= 2;
		public const int SequenceNumberPosition			= 4;
		public const int AcknowledgementNumberPosition	= 8;
		public const int DataOffsetPosition				= 12;
		public const int ControlFlagPosition			= 13;

		#region Private Variables

		private IPEndPoint				m_DestinationAddress;
		private IPEndPoint				m_SourceAddress;
		private IPPacket				m_IPPacket;		
	
		private uint					m_SequenceNumber;
		private uint					m_AcknowledgementNumber;
		private byte					m_ControlFlag;
		private byte[]					m_DataBytes;
		private int						m_SourcePort;
		private int						m_DestinationPort;

		#endregion

		public TcpPacket(byte[] bytes) : this(null, bytes, 0) {}

		public TcpPacket(byte[] bytes, int startIndex) : this(null, bytes, startIndex) {}

		public TcpPacket(IPPacket packet, byte[] bytes, int startIndex) : base(bytes, startIndex)
		{
			m_IPPacket			= packet;
			
			Parse(GetBytes());
		}

		/// <summary>
		/// Returns null unless the frame is Ethernet carrying IPv4 with protocol TCP and has bytes
		/// past the IP header.
		/// </summary>
		public static TcpPacket GetTcpPacket(Packet packet)
		{
			IPPacket ipPacket				= IPPacket.GetIPPacket(packet);			
			TcpPacket tcpPacket				= null;

			if(ipPacket != null && ipPacket.Protocol == Protocol.Tcp)
			{
				tcpPacket					= ipPacket.InnerPacket as TcpPacket;				
			}

			return tcpPacket;			
		}

		#region Accessors

		public IPEndPoint SourceAddress
		{
			get
			{
				return m_SourceAddress;
			}
		}

		public int SourcePort
		{
			get
			{
				return m_SourcePort;
			}
		}

		public IPEndPoint DestinationAddress
		{
			get
			{
				return m_DestinationAddress;
			}
		}
	
		public int DestinationPort
		{
			get
			{
				return m_DestinationPort;
			}
		}

		[CLSCompliant(false)]
		public uint SequenceNumber
		{
			get
			{
				return m_SequenceNumber;
			}
		}

		[CLSCompliant(false)]
		public uint AcknowledgementNumber
		{
			get
			{
				return m_AcknowledgementNumber;
			}
		}

		public byte ControlFlag
		{
			get
			{
				return m_ControlFlag;
			}
		}

		/// <summary>
		/// Returns the stored array itself, so a caller writing into it changes what later calls
		/// see.
		/// </summary>
		public byte[] GetDataBytes()
		{
			return m_DataBytes;
		}

		#endregion

		#region Parsing

		private void Parse(byte[] bytes)
		{			
			// Needs at least 14 bytes so that the flags byte at offset 13 exists. Shorter input
			// gets an empty payload and null endpoints, with ports and numbers left at 0.
			if(bytes.Length > ControlFlagPosition)
			{
				GetSourceIPAddress(bytes);
				GetDestinationIPAddress(bytes);

				m_SequenceNumber		= GetUInt32(bytes, SequenceNumberPosition);
				m_AcknowledgementNumber	= GetUInt32(bytes, AcknowledgementNumberPosition);
				m_ControlFlag			= bytes[ControlFlagPosition];
				
				ExtractDataBytes(bytes);
			}
			else
			{
				m_DataBytes			= new byte[0];
			}
		}

		private void ExtractDataBytes(byte[] bytes)
		{				
			// The data offset is the high nibble of byte 12, counted in 32-bit words. For example,
			// 0x50 means 5 words, a 20-byte header, so the payload starts at byte 20. An offset at
			// or past the end of the bytes gives an empty payload.
			int dataOffset			= GetHighOrderNibble(bytes[DataOffsetPosition]);
			int dataBlockOffset		= dataOffset * BytesIn32Bits;

			if(dataBlockOffset < bytes.Length)
			{
				m_DataBytes			= GetBytesFromByteArray(bytes, dataBlockOffset, bytes.Length - dataBlockOffset);
			}
			else
			{
				m_DataBytes			= new byte[0];
			}
		}


		private void GetSourceIPAddress(byte[] bytes)
		{
			m_SourcePort			= GetUInt16(bytes, 0);

			if(m_IPPacket != null)
			{
				m_SourceAddress		= new IPEndPoint(m_IPPacket.Source, m_SourcePort);
			}
			else
			{
				long address		= 0;
				m_SourceAddress		= new IPEndPoint(address, m_SourcePort);
			}
		}

		private void GetDestinationIPAddress(byte[] bytes)
		{
			m_DestinationPort		= GetUInt16(bytes, DestinationPortPosition);

			if(m_IPPacket != null)
			{
				m_DestinationAddress	= new IPEndPoint(m_IPPacket.Destination, m_DestinationPort);
			}
			else
			{
				long address			= 0;
				m_DestinationAddress	= new IPEndPoint(address, m_DestinationPort);
			}
		}
		
		#endregion
	}
}
