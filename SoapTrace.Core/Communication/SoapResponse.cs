using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// An HTTP response carrying a SOAP message.
	/// </summary>
	public class SoapResponse : SoapMessage
	{
		public SoapResponse()
			: base(new SoapHeader())
		{
		}

		/// <summary>
		/// True for an interim "100 Continue", which only tells the client to send its body; the
		/// real response follows it.
		/// </summary>
		public bool IsContinue
		{
			get
			{
				string[] parts = Header.Split(' ');
				return parts.Length > 1 && parts[1] == "100";
			}
		}
	}
}
