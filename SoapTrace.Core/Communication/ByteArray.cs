using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Growable byte buffer. Length counts only the bytes added, so the backing array may be
	/// larger than the data it holds.
	/// </summary>
	public class ByteArray
	{
		public ByteArray()
		{
		}

		/// <summary>
		/// The number of bytes added.
		/// </summary>
		public int Length
		{
			get { return m_BytesAdded; }
		}

		/// <summary>
		/// Returns a copy of the bytes added.
		/// </summary>
		public byte[] GetBytes()
		{
			byte[] bytes = new byte[m_BytesAdded];
			Array.Copy(m_Bytes, 0, bytes, 0, m_BytesAdded);
			return bytes;
		}

		public void Add(byte dataByte)
		{
			if (m_BytesAdded >= m_Bytes.Length)
			{
				byte[] newBytes = new byte[m_Bytes.Length + m_SizeIncrease];
				m_Bytes.CopyTo(newBytes, 0);
				m_Bytes = newBytes;
			}

			m_Bytes[m_BytesAdded] = dataByte;
			m_BytesAdded++;
		}

		/// <summary>
		/// Adds the first <paramref name="length"/> bytes of <paramref name="bytes"/>.
		/// </summary>
		public void Add(byte[] bytes, int length)
		{
			for (int i = 0; i < length; i++)
			{
				Add(bytes[i]);
			}
		}

		/// <summary>
		/// Empties the array so new data can be added.
		/// </summary>
		public void Clear()
		{
			m_BytesAdded = 0;
		}

		/// <summary>
		/// Drops the first <paramref name="amount"/> bytes and moves the rest down.
		/// </summary>
		public void ShiftLeft(int amount)
		{
			if (amount >= m_BytesAdded)
			{
				Clear();
			}
			else
			{
				Array.Copy(m_Bytes, amount, m_Bytes, 0, m_BytesAdded - amount);
				m_BytesAdded -= amount;
			}
		}

		private int m_BytesAdded = 0;
		private byte[] m_Bytes = new byte[1024];
		private int m_SizeIncrease = 1024;
	}
}
