using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// A complete response and the client it was sent to.
	/// </summary>
	public class SoapResponseReceivedEventArgs : EventArgs
	{
		public SoapResponseReceivedEventArgs(ClientId clientId, SoapResponse response)
		{
			m_ClientId = clientId;
			m_Response = response;
		}

		/// <summary>
		/// The same instance was given with the request this response answers.
		/// </summary>
		public ClientId ClientId
		{
			get { return m_ClientId; }
		}

		public SoapResponse Response
		{
			get { return m_Response; }
		}

		private ClientId m_ClientId;
		private SoapResponse m_Response;
	}
}
