using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Handles a complete request.
	/// </summary>
	public delegate void SoapRequestMessageReceivedEventHandler(object sender, SoapRequestReceivedEventArgs e);
}
