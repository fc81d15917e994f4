using System;
using System.IO;
using System.Xml.Serialization;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// The SOAP message formatter's settings: the web services whose messages it knows.
	/// </summary>
	[XmlRoot("soapmessageformatter.config")]
	public class SoapMessageFormatterConfig
	{
		public SoapMessageFormatterConfig()
		{
		}

		[XmlElement("webservice")]
		public WebServiceCollection WebServices
		{
			get { return m_WebServices; }
		}

		/// <summary>
		/// Reads the settings from XML whose root element is soapmessageformatter.config.
		/// </summary>
		public static SoapMessageFormatterConfig Load(TextReader reader)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(SoapMessageFormatterConfig));
			return (SoapMessageFormatterConfig)serializer.Deserialize(reader);
		}

		private WebServiceCollection m_WebServices = new WebServiceCollection();
	}
}
