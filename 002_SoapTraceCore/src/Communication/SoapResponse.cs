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
	}
}
