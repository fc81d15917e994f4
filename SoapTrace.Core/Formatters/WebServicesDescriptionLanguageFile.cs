using System;
using System.IO;
using System.Xml;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Reads a web service, its operations, their parameters and return values from a WSDL file.
	/// Array types come out as the item type followed by ".array", for example "int.array".
	/// </summary>
	public class WebServicesDescriptionLanguageFile
	{
		public WebServicesDescriptionLanguageFile()
		{
		}

		/// <summary>
		/// The web service read by the last Load.
		/// </summary>
		public WebService WebService
		{
			get { return m_WebService; }
		}

		/// <summary>
		/// Reads the service, the address of its SOAP port and the operations of that port's
		/// port type. A message part naming a schema element (document style) gives the
		/// element's children; a part with a type (rpc style) is itself the parameter or return
		/// value.
		/// </summary>
		public void Load(TextReader reader)
		{
			m_Document = new XmlDocument();
			m_Document.Load(reader);

			m_NamespaceManager = new XmlNamespaceManager(m_Document.NameTable);
			m_NamespaceManager.AddNamespace("wsdl", WsdlNamespace);
			m_NamespaceManager.AddNamespace("soap", SoapNamespace);
			m_NamespaceManager.AddNamespace("s", SchemaNamespace);

			XmlElement service = (XmlElement)m_Document.SelectSingleNode("wsdl:definitions/wsdl:service", m_NamespaceManager);
			XmlElement port = (XmlElement)service.SelectSingleNode("wsdl:port[soap:address]", m_NamespaceManager);
			if (port == null)
			{
				port = (XmlElement)service.SelectSingleNode("wsdl:port", m_NamespaceManager);
			}

			m_WebService = new WebService();
			m_WebService.Name = service.GetAttribute("name");

			XmlElement address = (XmlElement)port.SelectSingleNode("soap:address", m_NamespaceManager);
			if (address != null)
			{
				m_WebService.Uri = new Uri(address.GetAttribute("location")).AbsolutePath;
			}

			XmlElement binding = FindDefinition("binding", port.GetAttribute("binding"));
			XmlElement portType = FindDefinition("portType", binding.GetAttribute("type"));

			foreach (XmlElement operationElement in portType.SelectNodes("wsdl:operation", m_NamespaceManager))
			{
				m_WebService.Operations.Add(GetOperation(operationElement));
			}
		}

		private WebServiceOperation GetOperation(XmlElement operationElement)
		{
			WebServiceOperation operation = new WebServiceOperation();
			operation.Name = operationElement.GetAttribute("name");

			foreach (WebServiceParameter parameter in GetParameters(operationElement, "wsdl:input"))
			{
				operation.Parameters.Add(parameter);
			}

			WebServiceParameterCollection returnValues = GetParameters(operationElement, "wsdl:output");
			if (returnValues.Count > 0)
			{
				WebServiceReturnValue returnValue = new WebServiceReturnValue();
				returnValue.Name = returnValues[0].Name;
				returnValue.ParameterType = returnValues[0].ParameterType;
				operation.ReturnValue = returnValue;
			}

			return operation;
		}

		/// <summary>
		/// Gets the parameters held by the message of the operation's input or output.
		/// </summary>
		private WebServiceParameterCollection GetParameters(XmlElement operationElement, string direction)
		{
			WebServiceParameterCollection parameters = new WebServiceParameterCollection();
			XmlElement messageReference = (XmlElement)operationElement.SelectSingleNode(direction, m_NamespaceManager);

			if (messageReference == null)
			{
				return parameters;
			}

			XmlElement message = FindDefinition("message", messageReference.GetAttribute("message"));

			foreach (XmlElement part in message.SelectNodes("wsdl:part", m_NamespaceManager))
			{
				if (part.HasAttribute("element"))
				{
					string elementName = RemovePrefix(part.GetAttribute("element"));
					XmlNodeList elements = m_Document.SelectNodes("wsdl:definitions/wsdl:types/s:schema/s:element[@name='" + elementName + "']/s:complexType/s:sequence/s:element", m_NamespaceManager);

					foreach (XmlElement element in elements)
					{
						parameters.Add(CreateParameter(element.GetAttribute("name"), element.GetAttribute("type")));
					}
				}
				else
				{
					parameters.Add(CreateParameter(part.GetAttribute("name"), part.GetAttribute("type")));
				}
			}

			return parameters;
		}

		private WebServiceParameter CreateParameter(string name, string type)
		{
			WebServiceParameter parameter = new WebServiceParameter();
			parameter.Name = name;
			parameter.ParameterType = GetTypeName(type);

			return parameter;
		}

		/// <summary>
		/// Removes the type's prefix. A complex type holding a single unbounded element, or a
		/// SOAP encoded array, gives its item type followed by ".array".
		/// </summary>
		private string GetTypeName(string type)
		{
			string typeName = RemovePrefix(type);
			XmlElement complexType = (XmlElement)m_Document.SelectSingleNode("wsdl:definitions/wsdl:types/s:schema/s:complexType[@name='" + typeName + "']", m_NamespaceManager);

			if (complexType != null)
			{
				XmlNodeList elements = complexType.SelectNodes("s:sequence/s:element", m_NamespaceManager);
				if (elements.Count == 1 && ((XmlElement)elements[0]).GetAttribute("maxOccurs") == "unbounded")
				{
					return RemovePrefix(((XmlElement)elements[0]).GetAttribute("type")) + ArraySuffix;
				}

				XmlElement attribute = (XmlElement)complexType.SelectSingleNode("s:complexContent/s:restriction/s:attribute", m_NamespaceManager);
				if (attribute != null)
				{
					string arrayType = attribute.GetAttribute("arrayType", WsdlNamespace);
					if (arrayType.EndsWith("[]"))
					{
						return RemovePrefix(arrayType.Substring(0, arrayType.Length - 2)) + ArraySuffix;
					}
				}
			}

			return typeName;
		}

		/// <summary>
		/// Finds the definition (message, portType or binding) with the given, possibly
		/// prefixed, name.
		/// </summary>
		private XmlElement FindDefinition(string kind, string name)
		{
			return (XmlElement)m_Document.SelectSingleNode("wsdl:definitions/wsdl:" + kind + "[@name='" + RemovePrefix(name) + "']", m_NamespaceManager);
		}

		private static string RemovePrefix(string name)
		{
			return name.Substring(name.IndexOf(':') + 1);
		}

		private const string WsdlNamespace = "http://schemas.xmlsoap.org/wsdl/";
		private const string SoapNamespace = "http://schemas.xmlsoap.org/wsdl/soap/";
		private const string SchemaNamespace = "http://www.w3.org/2001/XMLSchema";
		private const string ArraySuffix = ".array";

		private WebService m_WebService;
		private XmlDocument m_Document;
		private XmlNamespaceManager m_NamespaceManager;
	}
}
