/*
 * Writes one captured SOAP request and its response as an indented XML document. A SoapMessage
 * root holds the pair's receive time, the server address and port filter, and the source. It also
 * holds Request and Response elements, each with its own time, header and message text in CDATA.
 * The filename overload opens the file for overwrite in UTF-8 and hands the writer on; the
 * TextWriter overload closes it even when writing throws.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using SoapTrace.Core.Communication;

namespace SoapTrace.Core.Diagnostics
{
	public class SoapMessageLogFile
	{
		/// <summary>
		/// Two fractional-second digits, so times keep hundredths of a second.
		/// </summary>
		public static readonly string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.ff";
		private static readonly string RootElementName = "SoapMessage";
		private static readonly string FilterElementName = "Filter";
		private static readonly string ServerElementName = "Server";
		private static readonly string PortElementName = "Port";
		private static readonly string TimeElementName = "Time";
		private static readonly string SourceElementName = "Source";
		private static readonly string RequestElementName = "Request";
		private static readonly string ResponseElementName = "Response";
		private static readonly string HeaderElementName = "Header";
		private static readonly string MessageElementName = "Message";
		
		/// <summary>
		/// Only static members are used; the private constructor keeps the class from being
		/// instantiated.
		/// </summary>
		private SoapMessageLogFile()
		{
		}

		public static void Save(string filename,  
								string serverAddressFilter,
								int serverPortFilter, 
								SoapRequestAndResponse requestAndResponse)
		{
			// Append is false, so an existing file of this name is replaced.
			StreamWriter fileWriter = new StreamWriter(filename, false, Encoding.UTF8);
			Save(fileWriter, serverAddressFilter, serverPortFilter, requestAndResponse);
		}

		/// <summary>
		/// Takes ownership of writer: it is closed on return or on an exception, so callers must
		/// not use it afterwards.
		/// </summary>
		public static void Save(TextWriter writer,
								string serverAddressFilter,
								int serverPortFilter, 
			                    SoapRequestAndResponse requestAndResponse)
		{
			try
			{
				XmlTextWriter xmlWriter = new XmlTextWriter(writer);
				xmlWriter.Formatting = Formatting.Indented;

				xmlWriter.WriteStartElement(RootElementName);
				WriteTimeElement(xmlWriter, requestAndResponse.TimeReceived);
				WriteFilterElement(xmlWriter, serverAddressFilter, serverPortFilter);
				WriteSourceElement(xmlWriter, requestAndResponse.Source);
				WriteSoapMessageElement(xmlWriter, RequestElementName, requestAndResponse.Request);
				WriteSoapMessageElement(xmlWriter, ResponseElementName, requestAndResponse.Response);
				xmlWriter.WriteEndElement();
			}
			finally
			{
				writer.Close();
			}
		}

		private static void WriteFilterElement(XmlTextWriter writer, string server, int port)
		{
			writer.WriteStartElement(FilterElementName);
			writer.WriteElementString(ServerElementName, server);
			writer.WriteElementString(PortElementName, port.ToString());
			writer.WriteEndElement();
		}

		private static void WriteTimeElement(XmlTextWriter writer, DateTime time)
		{
			writer.WriteElementString(TimeElementName, time.ToString(DateTimeFormat));
		}

		private static void WriteSourceElement(XmlTextWriter writer, string source)
		{
			writer.WriteElementString(SourceElementName, source);
		}

		private static void WriteSoapMessageElement(XmlTextWriter writer, string elementName, SoapMessage message)
		{
			writer.WriteStartElement(elementName);
			WriteTimeElement(writer, message.TimeReceived);
			WriteHeaderElement(writer, message.Header);
			WriteMessageElement(writer, message.Message);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The header must not be null, since Replace is called on it.
		/// </summary>
		private static void WriteHeaderElement(XmlTextWriter writer, string header)
		{
			writer.WriteStartElement(HeaderElementName);
			// CDATA keeps the raw text unescaped. A "]]>" inside the text is split across two
			// sections, since it would end the section early.
			writer.WriteRaw("<![CDATA[" + header.Replace("]]>", "]]]]><![CDATA[>") + "]]>");
			writer.WriteEndElement();
		}

		private static void WriteMessageElement(XmlTextWriter writer, string message)
		{
			writer.WriteStartElement(MessageElementName);
			// Example: the text a]]>b is written as <![CDATA[a]]]]><![CDATA[>b]]>, which a reader
			// joins back into a]]>b.
			writer.WriteRaw("<![CDATA[" + message.Replace("]]>", "]]]]><![CDATA[>") + "]]>");
			writer.WriteEndElement();
		}
	}
}
