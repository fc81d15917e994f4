/*
 * Decodes an IPv4 header from a byte range. Construction reads the version and header length, then
 * the protocol, addresses and time to live when there are at least 20 bytes. InnerPacket builds a
 * TcpPacket from the bytes after the header when the protocol is TCP, passing itself so the TCP
 * endpoints carry these addresses. GetIPPacket reaches the same result from a raw frame by going
 * through EthernetPacket.
 */
using System;
using System.Net;
using System.Globalization;
using System.Text;

namespace WinPcap
{
	public sealed class IPPacket : Packet
	{
		public const int VersionPosition			= 0;
		public const int HeaderLengthPosition		= 0;
		public const int DestinationPosition		= 16;
		public const int SourcePosition			= 12;
		public const int ProtocolPosition			= 9;
		public const int IPAddressLength			= 4;
		public const int TimeToLivePosition		= 8;
		public const int MinimumHeaderLength		= 20;

		private int				m_Version;
		private int				m_HeaderLength;

		private Protocol		m_Protocol;
		private IPAddress		m_Destination;
		private IPAddress		m_Source;
		private byte			m_TimeToLive;
		private Packet			m_InnerPacket;

		public IPPacket(byte[] bytes)
			: this(bytes, 0, bytes.Length)
		{
		}

		public IPPacket(byte[] bytes, int startIndex)
			: this(bytes, startIndex, bytes.Length - startIndex)
		{
		}

		public IPPacket(byte[] bytes, int startIndex, int length)
			: base(bytes, startIndex, length)
		{
			m_Version			= -1;
			m_Protocol			= WinPcap.Protocol.None;
			
			Parse(GetBytes());
		}

		/// <summary>
		/// Treats the whole packet as an Ethernet frame. The result is null when the frame is not
		/// IPv4 or has no bytes past the Ethernet header.
		/// </summary>
		public static IPPacket GetIPPacket(Packet packet)
		{
			EthernetPacket ethernetPacket	= new EthernetPacket(packet.GetBytes());	
			return ethernetPacket.InnerPacket as IPPacket;
		}

		#region Accessors
		
		public int Version
		{
			get
			{
				return m_Version;
			}
		}

		public int HeaderLength
		{
			get
			{
				return m_HeaderLength;
			}
		}

		public Protocol Protocol
		{
			get
			{
				return m_Protocol;
			}
		}

		public IPAddress Source
		{
			get
			{
				return m_Source;
			}
		}
		
		public IPAddress Destination
		{
			get
			{
				return m_Destination;
			}
		}

		public byte TimeToLive
		{
			get
			{
				return m_TimeToLive;
			}
		}

		public override Packet InnerPacket
		{
			get
			{				
				return GetInnerPacket();
			}
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Cached after the first build. Only TCP datagrams with bytes beyond the declared header
		/// length produce an inner packet.
		/// </summary>
		private Packet GetInnerPacket()
		{		
				if(m_InnerPacket == null && m_Protocol == WinPcap.Protocol.Tcp)
				{			
					byte[] bytes		= GetBytes();
					if(bytes.Length > m_HeaderLength)
					{
						m_InnerPacket	= new TcpPacket(this, bytes, m_HeaderLength);
					}				
				}
			
			return m_InnerPacket;
		}		

		#endregion

		#region Parsing

		private void Parse(byte[] bytes)
		{
			GetVersion(bytes);				
			// Version and header length both come from the first byte. For example, 0x45 gives
			// version 4 and a header of five 32-bit words, which is 20 bytes. Reading bytes[0]
			// throws IndexOutOfRangeException on an empty array.
			GetHeaderLength(bytes);	

			// Below the 20-byte minimum header, Protocol stays None, both addresses stay null and
			// TimeToLive stays 0.
			if(bytes.Length >= MinimumHeaderLength)
			{
				GetProtocol(bytes);
				m_Source			= GetIPAddress(bytes, SourcePosition);				
				m_Destination		= GetIPAddress(bytes, DestinationPosition);
				m_TimeToLive		= bytes[TimeToLivePosition];
			}
		}

		private void GetVersion(byte[] bytes)
		{					
			byte value				= bytes[VersionPosition];
			m_Version				= GetHighOrderNibble(value);					
				
		}

		private void GetHeaderLength(byte[] bytes)
		{			
			byte value				= bytes[HeaderLengthPosition];
			int headerLength		= GetLowOrderNibble(value);
			m_HeaderLength			= BytesIn32Bits * headerLength;			
		}		

		private void GetProtocol(byte[] bytes)
		{
			byte value				= bytes[ProtocolPosition];
			m_Protocol				= (Protocol) value;			
		}

		#endregion		

		#region Helper

		private static IPAddress GetIPAddress(byte[] bytes, int index)
		{
			byte[] ipAddressBytes	= GetBytesFromByteArray(bytes, index, IPAddressLength);
			string ipAddressString	= GetIPAddressStringFromBytes(ipAddressBytes);
			return IPAddress.Parse(ipAddressString);
		}

		private static string GetIPAddressStringFromBytes(byte[] bytes)
		{
			StringBuilder addressString	= new StringBuilder();
			for(int index = 0; index < IPAddressLength; index++)
			{
				addressString.Append(bytes[index].ToString(CultureInfo.InvariantCulture));
				if(index + 1 < IPAddressLength) //index is 0 based
				{
					addressString.Append(".");
				}
			}

			return addressString.ToString();
		}

		#endregion		
	}
}
