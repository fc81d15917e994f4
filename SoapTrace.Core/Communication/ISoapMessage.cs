using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// A SOAP message built up a byte at a time from the bytes seen on the wire.
	/// </summary>
	public interface ISoapMessage
	{
		/// <summary>
		/// The message body, without the HTTP header.
		/// </summary>
		string Message
		{
			get;
		}

		/// <summary>
		/// The HTTP header, including the blank line that ends it.
		/// </summary>
		string Header
		{
			get;
		}

		DateTime TimeReceived
		{
			get;
			set;
		}

		/// <summary>
		/// Adds the next byte; returns true when that byte completes the message.
		/// </summary>
		bool AddByte(byte messageByte);

		void Clear();
	}
}
