using System;
using System.Xml.Serialization;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// A web service and its operations, as read from a formatter config file or a WSDL file.
	/// </summary>
	public class WebService
	{
		public WebService()
		{
		}

		[XmlAttribute("name")]
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>
		/// The path part of the web service's address, for example "/Maths.asmx".
		/// </summary>
		[XmlAttribute("uri")]
		public string Uri
		{
			get { return m_Uri; }
			set { m_Uri = value; }
		}

		[XmlElement("operation")]
		public WebServiceOperationCollection Operations
		{
			get { return m_Operations; }
		}

		private string m_Name = string.Empty;
		private string m_Uri = string.Empty;
		private WebServiceOperationCollection m_Operations = new WebServiceOperationCollection();
	}
}
