/*
 * Holds the XML-serialized settings used to build the SOAP message logger: enabled and type
 * attributes plus a Folder element. Setting the type string, including during deserialization,
 * splits it into TypeName and AssemblyName, which are not serialized themselves.
 */
using System;
using System.Xml.Serialization;

namespace SoapTrace.Core.Diagnostics
{
	[XmlType("SoapMessageLogger")]
	public class SoapMessageLoggerConfiguration
	{

		public SoapMessageLoggerConfiguration()
		{
		}
		
		[XmlAttribute("enabled")]
		public bool Enabled
		{
			get { return m_Enabled; }
			set	{ m_Enabled = value; }
		}

		[XmlAttribute("type")]
		public string FullTypeName
		{
			get { return m_FullTypeName; }
			set	
			{
				ParseFullTypeName(value);
				m_FullTypeName = value; 
			}
		}
		
		public string Folder
		{
			get { return m_Folder; }
			set	{ m_Folder = value; }
		}

		[XmlIgnore]
		public string TypeName
		{
			get { return m_TypeName; }
			set	{ m_TypeName = value; }
		}

		[XmlIgnore]
		public string AssemblyName
		{
			get { return m_AssemblyName; }
			set	{ m_AssemblyName = value; }
		}

		/// <summary>
		/// Splits at the first comma and trims both parts. "A.B, C" gives TypeName "A.B" and
		/// AssemblyName "C", and "A.B, C, D" keeps "C, D" as the assembly name. With no comma, or a
		/// comma as the last character, both parts become empty.
		/// </summary>
		private void ParseFullTypeName(string fullTypeName)
		{
			int index = fullTypeName.IndexOf(",");
			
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

		private bool m_Enabled;
		private string m_FullTypeName = string.Empty;
		private string m_TypeName = string.Empty;
		private string m_AssemblyName = string.Empty;
		private string m_Folder = string.Empty;
	}
}
