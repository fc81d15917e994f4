using System;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;

namespace WinPcap
{
	/// <summary>
	/// Represents a packet.
	/// </summary>
	public class Packet
	{
		/// <summary>
		/// Number of bytes in 32 bits (8 bits per byte).
		/// </summary>
		public const int BytesIn32Bits = 4;

		/// <summary>
		/// Always a private copy, so changes to the caller's array after construction do not show
		/// here.
		/// </summary>
		private byte[] m_Bytes;

		/// <summary>
		/// Creates a packet from raw bytes.
		/// </summary>
		public Packet(byte[] bytes) : this(bytes, 0, bytes.Length)
		{
		}

		/// <summary>
		/// Creates a packet from raw bytes.
		/// </summary>
		/// <param name="bytes">The raw bytes of the packet.</param>
		/// <param name="startIndex">The start index into the array.</param>
		public Packet(byte[] bytes, int startIndex) : this(bytes, startIndex, bytes.Length - startIndex)
		{
		}

		/// <summary>
		/// Creates a packet from raw bytes.
		/// </summary>
		/// <param name="bytes">The raw bytes of the packet.</param>
		/// <param name="startIndex">The start index into the array.</param>
		/// <param name="length">The number of bytes to create.</param>
		public Packet(byte[] bytes, int startIndex, int length)
		{
			// startIndex plus length must not exceed the source length, or the copy throws
			// IndexOutOfRangeException.
			this.m_Bytes					= new byte[length];
			for (int i = 0; i < length; i++)
			{
				this.m_Bytes[i]				= bytes[i + startIndex];
			}
		}

		/// <summary>
		/// Gets a hexadecimal dump of the packet bytes, 16 bytes per line, each line prefixed with its offset.
		/// </summary>
		public string RawHex
		{
			// Dumps the whole packet; an empty packet gives just the first offset label.
			get { return GetRawHex(m_Bytes, m_Bytes.Length); }
		}

		/// <summary>
		/// Gets the bytes of this packet layer.
		/// </summary>
		/// <returns>The raw bytes making up this packet.</returns>
		public byte[] GetBytes()
		{
			// Returns the internal array, so callers' changes alter this packet.
			return m_Bytes;
		}

		/// <summary>
		/// The inner packet's header. May be null if there is no inner packet header.
		/// GetBytes() gets the packet layer's bytes.  This property gets the next packet layer.
		/// </summary>
		public virtual Packet InnerPacket
		{
			// Base packets have no inner layer.
			get { return null; }
		}

		/// <summary>
		/// Formats bytes as a hexadecimal dump, 16 bytes per line, each line prefixed with its offset.
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		public static string GetRawHex(byte[] bytes, int length)
		{
			StringBuilder sb	= new StringBuilder();

            // First offset is written up front; later offsets are written when a new line begins.
            sb.Append("0000  ");

            // 16 bytes per line, with an extra space after the 8th byte of each line.
            int spacer1			= Packet.BytesIn32Bits * 4;
            int spacer1Position	= spacer1;
            int spacer2			= spacer1 / 2;

            for (int i = 0; i < length; i++)
            {
                // For 20 bytes: line "0000" holds bytes 0 to 15 with a gap after byte 7, then
                // "0010" holds bytes 16 to 19.
                if (spacer1Position == i)
                {
                    sb.Append("\r\n");
                    sb.Append(i.ToString("X4", CultureInfo.InvariantCulture));
                    sb.Append("  ");
                    spacer1Position	+= spacer1;
                }
                else if (spacer2 == i)
                {
                    sb.Append(" ");
                    spacer2			+= spacer1;
                }

                byte b = bytes[i];
                sb.Append(b.ToString("X2", CultureInfo.InvariantCulture));
                sb.Append(" ");
            }

			return sb.ToString();
		}

		/// <summary>
		/// Big-endian read: bytes 0x01 0x02 give 0x0102, that is 258.
		/// </summary>
		[CLSCompliant(false)]
		protected static UInt16 GetUInt16(byte[] bytes, int index)
		{
			return (ushort)SumBytesAsDecimal(bytes, index, Marshal.SizeOf(typeof(UInt16)));
		}

		[CLSCompliant(false)]
		protected static UInt32 GetUInt32(byte[] bytes, int index)
		{
			// Values above int.MaxValue overflow the int sum before the cast, but the unchecked
			// cast restores the original bits.
			return (uint)SumBytesAsDecimal(bytes, index, Marshal.SizeOf(typeof(UInt32)));
		}

		protected static int GetHighOrderNibble(byte value)
		{
			return (value & 0xF0) >> 4;
		}

		protected static int GetLowOrderNibble(byte value)
		{
			return value & 0x0F;
		}

		/// <summary>
		/// Throws if startIndex plus amount passes the end of bytes.
		/// </summary>
		protected static byte[] GetBytesFromByteArray(byte[] bytes, int startIndex, int amount)
		{
			byte[] newBytes		= new byte[amount];
			int i = 0;
			for (int j = startIndex;  j < startIndex + amount; j++)
			{
				newBytes[i]		= bytes[j];
				i++;
			}
			return newBytes;
		}

		/// <summary>
		/// Reads byteCount bytes as a big-endian number, last byte least significant; for 0x12 0x34
		/// the result is 0x12 * 256 + 0x34 = 4660.
		/// </summary>
		protected static int SumBytesAsDecimal(byte[] bytes, int index, int byteCount)
		{
			int val = 0;
			int i	= index + (byteCount - 1);

			for (int j = 0; j < byteCount; j++)
			{
				int shifter	= (int)Math.Pow(0x100, j);
				byte b		= bytes[i];

				if (j == 0)
				{
					val += b;
				}
				else
				{
					val += (b * shifter);
				}

				i--;
			}

			return val;
		}
	}
}
