using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// How far a TcpConnection has got with the TCP handshake.
	/// </summary>
	public enum TcpState
	{
		/// <summary>
		/// No SYN seen yet.
		/// </summary>
		None,

		/// <summary>
		/// The client's SYN has been seen.
		/// </summary>
		SynSent,

		/// <summary>
		/// The server's SYN-ACK has been seen; data is followed.
		/// </summary>
		SynReceived
	}
}
