using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Handles a complete response.
	/// </summary>
	public delegate void SoapResponseMessageReceivedEventHandler(object sender, SoapResponseReceivedEventArgs e);
}
