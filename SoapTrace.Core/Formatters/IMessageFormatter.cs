using System;
using SoapTrace.Core.Communication;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Turns a SOAP message into text for display.
	/// </summary>
	public interface IMessageFormatter
	{
		/// <summary>
		/// Formats a request sent to the web method of the web service at the uri on the server.
		/// </summary>
		FormattedText FormatRequest(string server, string uri, string webService, string webMethod, ISoapMessage message);

		/// <summary>
		/// Formats the response to a request sent to the web method of the web service at the
		/// uri on the server.
		/// </summary>
		FormattedText FormatResponse(string server, string uri, string webService, string webMethod, ISoapMessage message);
	}
}
