using System;
using System.IO;
using System.Xml;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// An HTTP request carrying a SOAP message.
	/// </summary>
	public class SoapRequest : SoapMessage
	{
		public SoapRequest()
			: this(new SoapRequestHeader())
		{
		}

		private SoapRequest(SoapRequestHeader header)
			: base(header)
		{
			m_RequestHeader = header;
		}

		/// <summary>
		/// The path of the request line.
		/// </summary>
		public string Uri
		{
			get { return m_RequestHeader.Uri; }
		}

		/// <summary>
		/// The file name of the Uri without its extension: "/TextEJB.asmx" gives "TextEJB".
		/// </summary>
		public string WebService
		{
			get
			{
				string webService = Uri.Substring(Uri.LastIndexOf('/') + 1);
				int index = webService.LastIndexOf('.');

				if (index >= 0)
				{
					webService = webService.Substring(0, index);
				}

				return webService;
			}
		}

		/// <summary>
		/// The local name of the first element inside the SOAP Body; without one, the SOAPAction
		/// value without its quotes; without either, an empty string.
		/// </summary>
		public string WebMethod
		{
			get
			{
				string webMethod = GetBodyElementName();

				if (webMethod.Length == 0)
				{
					SoapHeaderField field = m_RequestHeader.Fields.Find("SOAPAction");
					if (field != null)
					{
						webMethod = field.Value.Trim('"');
					}
				}

				return webMethod;
			}
		}

		private string GetBodyElementName()
		{
			string name = String.Empty;

			try
			{
				XmlTextReader reader = new XmlTextReader(new StringReader(Message));
				bool isInBody = false;

				while (name.Length == 0 && reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						if (isInBody)
						{
							name = reader.LocalName;
						}
						else if (reader.LocalName == "Body")
						{
							isInBody = true;
						}
					}
				}
			}
			catch (XmlException)
			{
			}

			return name;
		}

		private SoapRequestHeader m_RequestHeader;
	}
}
