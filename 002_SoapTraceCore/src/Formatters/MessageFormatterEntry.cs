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
			set
			{
				// Parses before storing, so TypeName and AssemblyName always match the last
				// assigned value.
				ParseFullTypeName(value);
				m_FullTypeName = value;
			}
		}

		[XmlIgnore]
		public string TypeName
		{
			get { return m_TypeName; }
		}

		[XmlIgnore]
		public string AssemblyName
		{
			get { return m_AssemblyName; }
		}

		private void ParseFullTypeName(string fullTypeName)
		{
			int index = fullTypeName.IndexOf(",");

			// The format is "Type, Assembly". No comma, or a comma as the last character, leaves
			// both parts empty.
			if (index < 0 || index >= fullTypeName.Length - 1)
			{
				m_TypeName = string.Empty;
				m_AssemblyName = string.Empty;
			}
			else
			{
				m_TypeName = fullTypeName.Substring(0, index).Trim();
				m_AssemblyName = fullTypeName.Substring(index + 1).Trim();
			}
		}

		private string m_FullTypeName = string.Empty;
		private string m_TypeName = string.Empty;
		private string m_AssemblyName = string.Empty;
	}
}
