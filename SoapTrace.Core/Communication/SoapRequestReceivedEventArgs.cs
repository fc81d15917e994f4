using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// A complete request and the client that sent it.
	/// </summary>
	public class SoapRequestReceivedEventArgs : EventArgs
	{
		public SoapRequestReceivedEventArgs(ClientId clientId, SoapRequest request)
		{
			m_ClientId = clientId;
			m_Request = request;
		}

		/// <summary>
		/// The same instance is given with the response to this request.
		/// </summary>
		public ClientId ClientId
		{
			get { return m_ClientId; }
		}

		public SoapRequest Request
		{
			get { return m_Request; }
		}

		private ClientId m_ClientId;
		private SoapRequest m_Request;
	}
}
