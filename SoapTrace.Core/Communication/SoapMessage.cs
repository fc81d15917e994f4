using System;
using System.Text;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// An HTTP message built up a byte at a time: a header, then a body of Content-Length bytes.
	/// Without a Content-Length the message ends with its header.
	/// </summary>
	public abstract class SoapMessage : ISoapMessage
	{
		protected SoapMessage(SoapHeader header)
		{
			m_SoapHeader = header;
		}

		/// <summary>
		/// The HTTP header, including the blank line that ends it.
		/// </summary>
		public string Header
		{
			get { return m_SoapHeader.Header; }
		}

		/// <summary>
		/// The message body, without the HTTP header.
		/// </summary>
		public string Message
		{
			get { return Encoding.UTF8.GetString(m_Body.GetBytes()); }
		}

		/// <summary>
		/// When the last byte of the message arrived.
		/// </summary>
		public DateTime TimeReceived
		{
			get { return m_TimeReceived; }
			set { m_TimeReceived = value; }
		}

		/// <summary>
		/// The client's endpoint, "a.b.c.d:port".
		/// </summary>
		public string Source
		{
			get { return m_Source; }
			set { m_Source = value; }
		}

		/// <summary>
		/// Adds the next byte; returns true when that byte completes the message.
		/// </summary>
		public bool AddByte(byte messageByte)
		{
			bool isComplete = false;

			if (!m_IsHeaderComplete)
			{
				if (m_SoapHeader.AddByte(messageByte))
				{
					m_IsHeaderComplete = true;
					m_ContentLength = GetContentLength();
					isComplete = (m_ContentLength <= 0);
				}
			}
			else
			{
				m_Body.Add(messageByte);
				isComplete = (m_Body.Length >= m_ContentLength);
			}

			if (isComplete)
			{
				m_TimeReceived = DateTime.Now;
			}

			return isComplete;
		}

		public void Clear()
		{
			m_SoapHeader.Clear();
			m_Body.Clear();
			m_IsHeaderComplete = false;
			m_ContentLength = 0;
		}

		private int GetContentLength()
		{
			int contentLength = 0;

			SoapHeaderField field = m_SoapHeader.Fields.Find("Content-Length");
			if (field != null)
			{
				Int32.TryParse(field.Value, out contentLength);
			}

			return contentLength;
		}

		private SoapHeader m_SoapHeader;
		private ByteArray m_Body = new ByteArray();
		private bool m_IsHeaderComplete;
		private int m_ContentLength;
		private DateTime m_TimeReceived;
		private string m_Source = String.Empty;
	}
}
