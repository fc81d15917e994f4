using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Handles connect, disconnect and bytes transferred events of a TCP conversation.
	/// </summary>
	public delegate void TcpCommunicationEventHandler(object sender, TcpCommunicationEventArgs e);
}
