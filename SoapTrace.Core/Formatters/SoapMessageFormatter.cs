using System;
using System.Drawing;
using System.IO;
using System.Xml;
using SoapTrace.Core.Communication;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Shows the parameters of a SOAP request, or the return values of a response, one after
	/// another. The web services it holds say how to show each one: its type ("xml" values are
	/// shown indented), whether it is shown at all and, for arrays, which items are shown.
	/// </summary>
	public class SoapMessageFormatter : IMessageFormatter
	{
		/// <summary>
		/// Takes its web services from SoapMessageFormatter.config in the program's folder, or
		/// starts with none when there is no such file.
		/// </summary>
		public SoapMessageFormatter()
		{
			string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);

			if (File.Exists(fileName))
			{
				using (StreamReader reader = new StreamReader(fileName))
				{
					m_WebServices = SoapMessageFormatterConfig.Load(reader).WebServices;
				}
			}
			else
			{
				m_WebServices = new WebServiceCollection();
			}
		}

		/// <summary>
		/// Uses the given web services; later changes to them are used too.
		/// </summary>
		public SoapMessageFormatter(WebServiceCollection webServices)
		{
			m_WebServices = webServices;
		}

		public WebServiceCollection WebServices
		{
			get { return m_WebServices; }
		}

		public FormattedText FormatRequest(string server, string uri, string webService, string webMethod, ISoapMessage message)
		{
			WebServiceParameterCollection parameters = new WebServiceParameterCollection();
			WebServiceOperation operation = FindOperation(uri, webService, webMethod);

			if (operation != null)
			{
				parameters = operation.Parameters;
			}

			return Format(message, parameters);
		}

		public FormattedText FormatResponse(string server, string uri, string webService, string webMethod, ISoapMessage message)
		{
			WebServiceParameterCollection returnValues = new WebServiceParameterCollection();
			WebServiceOperation operation = FindOperation(uri, webService, webMethod);

			if (operation != null && operation.ReturnValue != null)
			{
				returnValues.Add(operation.ReturnValue);
			}

			return Format(message, returnValues);
		}

		/// <summary>
		/// Finds the web method among the web services, matching the web service by uri or by
		/// name; null when it is not there.
		/// </summary>
		private WebServiceOperation FindOperation(string uri, string webService, string webMethod)
		{
			foreach (WebService service in m_WebServices)
			{
				if (String.Compare(service.Uri, uri, true) == 0 || service.Name == webService)
				{
					foreach (WebServiceOperation operation in service.Operations)
					{
						if (operation.Name == webMethod)
						{
							return operation;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Writes the name of the element inside the SOAP body, then each of its child elements,
		/// the nth shown as the nth parameter says. A message that is not SOAP is shown as it is.
		/// </summary>
		private FormattedText Format(ISoapMessage message, WebServiceParameterCollection parameters)
		{
			FormattedText formattedText = new FormattedText(m_TextColour);
			XmlElement operationElement = GetOperationElement(message.Message);

			if (operationElement == null)
			{
				formattedText.Append(message.Message);
				return formattedText;
			}

			formattedText.Append(operationElement.LocalName + Environment.NewLine + Environment.NewLine, m_OperationColour);

			int index = 0;
			foreach (XmlNode node in operationElement.ChildNodes)
			{
				XmlElement parameterElement = node as XmlElement;

				if (parameterElement != null)
				{
					WebServiceParameter parameter = null;
					if (index < parameters.Count)
					{
						parameter = parameters[index];
					}

					AppendParameter(formattedText, parameterElement, parameter);
					++index;
				}
			}

			return formattedText;
		}

		/// <summary>
		/// Gets the first element inside the SOAP body; null when the message is not XML or has
		/// no body.
		/// </summary>
		private static XmlElement GetOperationElement(string message)
		{
			XmlDocument document = new XmlDocument();

			try
			{
				document.LoadXml(message);
			}
			catch (XmlException)
			{
				return null;
			}

			foreach (XmlNode envelopeNode in document.DocumentElement.ChildNodes)
			{
				if (envelopeNode is XmlElement && envelopeNode.LocalName == "Body")
				{
					foreach (XmlNode bodyNode in envelopeNode.ChildNodes)
					{
						if (bodyNode is XmlElement)
						{
							return (XmlElement)bodyNode;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Writes a parameter, or each item of an array parameter. Without settings, a parameter
		/// holding elements is taken as an array.
		/// </summary>
		private void AppendParameter(FormattedText formattedText, XmlElement parameterElement, WebServiceParameter parameter)
		{
			if (parameter != null && !parameter.Display)
			{
				return;
			}

			if ((parameter != null && parameter.IsArray) || (parameter == null && HasChildElements(parameterElement)))
			{
				int index = 0;
				foreach (XmlNode node in parameterElement.ChildNodes)
				{
					XmlElement itemElement = node as XmlElement;

					if (itemElement != null)
					{
						if (parameter == null)
						{
							AppendValue(formattedText, itemElement, string.Empty);
						}
						else if (index >= parameter.Items.Count)
						{
							AppendValue(formattedText, itemElement, parameter.ArrayType);
						}
						else if (parameter.Items[index].Display)
						{
							AppendValue(formattedText, itemElement, parameter.Items[index].ItemType);
						}

						++index;
					}
				}
			}
			else if (parameter == null)
			{
				AppendValue(formattedText, parameterElement, string.Empty);
			}
			else
			{
				AppendValue(formattedText, parameterElement, parameter.ParameterType);
			}
		}

		/// <summary>
		/// Writes "name: " and the element's text, then a blank line. Text of type "xml" goes on
		/// the next line, indented and coloured.
		/// </summary>
		private void AppendValue(FormattedText formattedText, XmlElement element, string valueType)
		{
			formattedText.Append(element.LocalName + ": ", m_NameColour);

			if (valueType == XmlValueType)
			{
				formattedText.Append(Environment.NewLine);

				foreach (FormattedTextItem item in m_XmlFormatter.Format(element.InnerText).Items)
				{
					formattedText.Append(item.Text, item.Colour);
				}
			}
			else
			{
				formattedText.Append(element.InnerText);
			}

			formattedText.Append(Environment.NewLine + Environment.NewLine);
		}

		private static bool HasChildElements(XmlElement element)
		{
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement)
				{
					return true;
				}
			}

			return false;
		}

		private const string ConfigFileName = "SoapMessageFormatter.config";
		private const string XmlValueType = "xml";

		private WebServiceCollection m_WebServices;
		private XmlFormatter m_XmlFormatter = new XmlFormatter();
		private Color m_TextColour = Color.Black;
		private Color m_OperationColour = Color.Blue;
		private Color m_NameColour = Color.Maroon;
	}
}
