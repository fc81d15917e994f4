using System;
using System.Text;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// An HTTP header built up a byte at a time: the start line, then the fields, then a blank
	/// line. Line ends may be "\r\n" or "\n".
	/// </summary>
	public class SoapHeader
	{
		public SoapHeader()
		{
		}

		/// <summary>
		/// Tells whether the bytes are a request line: METHOD SP URI SP HTTP/d.d, optionally ended
		/// by "\r\n" or "\n".
		/// </summary>
		public static bool IsHttpStartLine(byte[] bytes)
		{
			bool result = false;

			string line = Encoding.UTF8.GetString(bytes);
			if (line.EndsWith("\n"))
			{
				line = line.Substring(0, line.Length - 1);
			}
			if (line.EndsWith("\r"))
			{
				line = line.Substring(0, line.Length - 1);
			}

			string[] parts = line.Split(' ');
			if (parts.Length == 3 && parts[0].Length > 0 && parts[1].Length > 0)
			{
				result = IsHttpVersion(parts[2]);
			}

			return result;
		}

		/// <summary>
		/// The header text: verbatim as received, or as rebuilt by Regenerate. Empty until the
		/// header is complete.
		/// </summary>
		public string Header
		{
			get { return m_Header; }
		}

		/// <summary>
		/// The first line of the header without its line end.
		/// </summary>
		public string StartLine
		{
			get { return m_StartLine; }
		}

		public SoapHeaderFieldCollection Fields
		{
			get { return m_Fields; }
		}

		/// <summary>
		/// Adds the next byte; returns true when the blank line ending the header arrives.
		/// </summary>
		public bool AddByte(byte headerByte)
		{
			bool result = false;

			m_Bytes.Add(headerByte);

			if (IsEndOfHeader(m_Bytes.GetBytes()))
			{
				m_Header = Encoding.UTF8.GetString(m_Bytes.GetBytes());
				Parse(m_Header);
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Rebuilds Header from the start line and the fields in their original order, each line
		/// ended by "\r\n", then the blank line.
		/// </summary>
		public void Regenerate()
		{
			StringBuilder header = new StringBuilder();

			header.Append(m_StartLine);
			header.Append("\r\n");

			foreach (SoapHeaderField field in m_Fields)
			{
				header.Append(field.Name);
				header.Append(": ");
				header.Append(field.Value);
				header.Append("\r\n");
			}

			header.Append("\r\n");

			m_Header = header.ToString();
		}

		public void Clear()
		{
			m_Bytes.Clear();
			m_Header = String.Empty;
			m_StartLine = String.Empty;
			m_Fields.Clear();
		}

		private static bool IsHttpVersion(string version)
		{
			return version.Length == 8 &&
				version.StartsWith("HTTP/") &&
				Char.IsDigit(version[5]) &&
				version[6] == '.' &&
				Char.IsDigit(version[7]);
		}

		/// <summary>
		/// The header ends with "\n\n" or "\n\r\n".
		/// </summary>
		private static bool IsEndOfHeader(byte[] bytes)
		{
			bool result = false;
			int length = bytes.Length;

			if (length >= 2 && bytes[length - 1] == '\n')
			{
				if (bytes[length - 2] == '\n')
				{
					result = true;
				}
				else if (length >= 3 && bytes[length - 2] == '\r' && bytes[length - 3] == '\n')
				{
					result = true;
				}
			}

			return result;
		}

		private void Parse(string header)
		{
			string[] lines = header.Split('\n');

			m_StartLine = lines[0].TrimEnd('\r');
			m_Fields.Clear();

			for (int i = 1; i < lines.Length; i++)
			{
				string line = lines[i].TrimEnd('\r');
				int index = line.IndexOf(':');

				if (index > 0)
				{
					m_Fields.Add(new SoapHeaderField(line.Substring(0, index).Trim(), line.Substring(index + 1).Trim()));
				}
			}
		}

		private ByteArray m_Bytes = new ByteArray();
		private string m_Header = String.Empty;
		private string m_StartLine = String.Empty;
		private SoapHeaderFieldCollection m_Fields = new SoapHeaderFieldCollection();
	}
}
