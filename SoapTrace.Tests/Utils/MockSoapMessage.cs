/*
 * Stands in for a captured SOAP message. Tests set its message and header text, which it exposes
 * only through explicit ISoapMessage members, so callers must hold it as the interface type.
 */
using System;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests.Utils
{
	public class MockSoapMessage : ISoapMessage
	{
		private string m_Message = string.Empty;
		private string m_Header = string.Empty;
		/// <summary>
		/// The received time starts at a fixed date rather than the current clock, and the
		/// interface setter can change it.
		/// </summary>
		private DateTime m_TimeReceived = new DateTime(2000, 1, 1);
		
		public MockSoapMessage()
		{
		}

		public void SetMessage(string message)
		{
			m_Message = message;
		}

		string ISoapMessage.Message {
			get {
				return m_Message;
			}
		}

		public void SetHeader(string header)
		{
			m_Header = header;
		}
		
		string ISoapMessage.Header {
			get {
				return m_Header;
			}
		}

		DateTime ISoapMessage.TimeReceived {
			get {
				return m_TimeReceived;
			}
			set {
				m_TimeReceived = value;
			}
		}

		/// <summary>
		/// Never reports a complete message and stores nothing, and Clear likewise leaves the set
		/// text in place.
		/// </summary>
		bool ISoapMessage.AddByte(byte messageByte)
		{
			return false;
		}

		void ISoapMessage.Clear()
		{
		}
	}
}
