/*
 * Decodes an Ethernet II frame header. The constructor parses the destination, source and type
 * fields once. InnerPacket builds an IPPacket from the bytes after the 14-byte header, but only
 * when the type is IPv4. Frames shorter than the header keep empty address strings and the zero
 * type.
 */
using System.Text;
using System.Globalization;

namespace WinPcap
{
	public sealed class EthernetPacket : Packet
	{
		#region Constants

		public const int HeaderLength				= 14;
		public const int AddressLength				= 6;
		public const int PacketTypeLength			= 2;
		public const int PacketTypePosition			= 12;
		public const int DestinationAddressPosition	= 0;
		public const int SourceAddressPosition		= 6;

		#endregion
	
		#region private variables

		private string				m_Destination		= string.Empty;
		private string				m_Source			= string.Empty;		
		private EthernetPacketType	m_PacketType;		
		private Packet				m_InnerPacket;

		#endregion

		#region Construction

		public EthernetPacket(byte[] bytes) : base(bytes)
		{			
			ParsePacket(bytes); 
		}

		#endregion
		
		#region Accessors

		public string Destination
		{
			get 
			{ 
				return m_Destination;	
			}	
		}		

		public string Source
		{
			get
			{ 
				return m_Source;
			}
		}

		public EthernetPacketType PacketType
		{
			get
			{
				return m_PacketType; 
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

		#region Parsing

		/// <summary>
		/// Requires a full 14-byte header. Anything shorter leaves the fields at their initial
		/// values, so PacketType reads as None.
		/// </summary>
		private void ParsePacket(byte[] bytes)
		{			
			if(bytes.Length >= HeaderLength)	
			{
				GetPacketType(bytes);
				m_Destination		= GetAddress(bytes, DestinationAddressPosition);
				m_Source			= GetAddress(bytes, SourceAddressPosition);
			}
		}

		private void GetPacketType(byte[] bytes)
		{
			m_PacketType			= (EthernetPacketType) GetUInt16(bytes, PacketTypePosition);
		}

		#endregion

		#region Helper

		/// <summary>
		/// Formats six bytes as uppercase hex pairs joined by colons. For example, bytes 00 1A 2B
		/// 3C 4D 5E give "00:1A:2B:3C:4D:5E".
		/// </summary>
		private static string GetAddress(byte[] bytes, int startIndex)
		{
			StringBuilder address		= new StringBuilder();
			int count					= 0; 
			for(int index=0; index<AddressLength; index++)
			{
				byte octet				= bytes[index+startIndex];
				address.Append(octet.ToString("X2", CultureInfo.InvariantCulture));
				count++;

				if(count < AddressLength)
				{					
					address.Append(":");
				}				
			}

			return address.ToString();
		}

		/// <summary>
		/// Built once and cached. Non-IPv4 frames, and IPv4 frames with no bytes past the header,
		/// yield null.
		/// </summary>
		private Packet GetInnerPacket()
		{
			if(m_InnerPacket == null && m_PacketType == EthernetPacketType.IP)
			{
				byte[] bytes		= GetBytes();
				if(bytes.Length > HeaderLength)
				{
					m_InnerPacket	= new IPPacket(bytes, HeaderLength);
				}				
			}
			
			return m_InnerPacket;
		}

		#endregion
	}
}
