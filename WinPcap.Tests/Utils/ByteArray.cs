using System;
using System.Text;

namespace WinPcap.Tests.Utils
{

	/// <summary>
	/// Growable byte buffer. Length counts only bytes added, so the backing array may be larger
	/// than the data it holds.
	/// </summary>
	public class ByteArray
	{

		public ByteArray()
		{
		}

		/// <summary>
		/// Return a copy of the bytes that have been added to the internal byte array.
		/// </summary>
		public byte[] GetBytes()
		{

			// Copies only the first Length bytes, so callers never see stale bytes left over from
			// before a Clear or ShiftLeft.
			byte[] bytes = new byte[ m_BytesAdded ];
			for( int i = 0; i < m_BytesAdded; i++ )
			{
				bytes[ i ] = m_Bytes[ i ];
			}

			return bytes;
		}

		/// <summary>
		/// Retrieve the byte at the specified index.
		/// </summary>
		/// <remarks>
		/// There is no range checking.
		/// </remarks>
		public byte this[int index]
		{
			// Reads the backing array directly, so an index at or past Length returns leftover
			// data rather than failing.
			get { return m_Bytes[ index ]; }
		}

		/// <summary>
		/// Add the specified <paramref name="dataByte"/> to the byte array.
		/// </summary>

		public void Add( byte dataByte )
		{

			m_Bytes[ m_BytesAdded ] = dataByte;
			m_BytesAdded++;

			// Grows as soon as the buffer fills, so the next Add always has a free slot. For
			// example, after the 1024th byte the array becomes 2048 bytes.
			if ( m_BytesAdded >= m_Bytes.Length )
			{

				int newLength = m_Bytes.Length + m_SizeIncrease;
				byte[] newBytes = new byte[ newLength ];

				m_Bytes.CopyTo( newBytes, 0 );
				m_Bytes = newBytes;

			}

		}

		/// <summary>
		/// Add the specified <paramref name="bytes"/> to the byte array.
		/// </summary>
		/// <param name="length">
		/// The <paramref name="length"/> of the bytes to add to the array.  The
		/// <paramref name="bytes"/> array length can be larger than this value.
		/// </param>
		public void Add( byte[] bytes, int length )
		{

			for( int i = 0; i < length; i++ )
			{
				Add( bytes[i] );
			}

		}

		/// <summary>
		/// Add the specified internal <paramref name="array"/>.
		/// </summary>

		public void Add( ByteArray array )
		{

			for( int i = 0; i < array.Length; i++ )
			{
				Add( array[ i ] );
			}

		}

		/// <summary>
		/// Return the <see cref="Length"/> in bytes added to the internal byte array.
		/// </summary>

		public int Length
		{
			get { return m_BytesAdded; }
		}

		/// <summary>
		/// Blank the array so new data can be added.
		/// </summary>
		public void Clear()
		{
			// The old bytes stay in the array and are overwritten by later adds.
			m_BytesAdded = 0;
		}

		/// <summary>
		/// Shift all the bytes to the left by the number of <paramref name="amount"/> of bytes specified.
		/// </summary>
		/// <param name="amount">
		/// The number of bytes to shift to the left.
		/// </param>

		public void ShiftLeft( int amount )
		{

			// Shifting by at least the whole length leaves nothing, so the buffer is cleared
			// instead of copied.
			if ( amount >= m_BytesAdded )
			{

				Clear();

				return;

			}

			// Moves the remaining bytes down. For example, with 10 bytes and amount 3, bytes 3 to
			// 9 move to 0 to 6 and Length becomes 7.
			for ( int i = 0; i < m_BytesAdded - amount; i++ )
			{
				m_Bytes[ i ] = m_Bytes[ i + amount ];

			}

			m_BytesAdded -= amount;

		}

		/// <summary>
		/// Retrieve a UTF8 encoded string from the internal byte array.
		/// </summary>

		public string GetUTF8String()
		{
			// Decodes only the added bytes; a multi-byte character cut off at the end decodes as a
			// replacement character.
			return Encoding.UTF8.GetString( m_Bytes, 0, m_BytesAdded );
		}

		#region Attributes

		private int m_BytesAdded = 0;
		private byte[] m_Bytes = new byte[1024];
		private int m_SizeIncrease = 1024;

		#endregion

	}

}
