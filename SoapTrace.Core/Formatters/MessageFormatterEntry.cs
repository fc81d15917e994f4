using System;
using System.Xml.Serialization;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Names one message formatter type in the configuration, as "Type, Assembly", so the
	/// program can create it by type name.
	/// </summary>
	[XmlType("messageFormatter")]
	public class MessageFormatterEntry
	{
		public MessageFormatterEntry()
		{
		}

		[XmlAttribute("type")]
		public string FullTypeName
		{
			get { return m_FullTypeName; }
			set { m_FullTypeName = value; }
		}

		private string m_FullTypeName = string.Empty;
	}
}
