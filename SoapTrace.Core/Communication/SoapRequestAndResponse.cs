using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// A request and the response that answered it.
	/// </summary>
	public class SoapRequestAndResponse
	{
		public SoapRequestAndResponse(SoapRequest request, SoapResponse response)
		{
			m_Request = request;
			m_Response = response;
		}

		public SoapRequest Request
		{
			get { return m_Request; }
		}

		public SoapResponse Response
		{
			get { return m_Response; }
		}

		/// <summary>
		/// When the request was received.
		/// </summary>
		public DateTime TimeReceived
		{
			get { return m_Request.TimeReceived; }
		}

		/// <summary>
		/// The client that sent the request.
		/// </summary>
		public string Source
		{
			get { return m_Request.Source; }
		}

		private SoapRequest m_Request;
		private SoapResponse m_Response;
	}
}
