using System;
using System.Xml.Serialization;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// A web method parameter. A type ending in ".array", such as "string.array", is an array
	/// of the type before it.
	/// </summary>
	public class WebServiceParameter
	{
		public WebServiceParameter()
		{
		}

		[XmlAttribute("name")]
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		[XmlAttribute("type")]
		public string ParameterType
		{
			get { return m_ParameterType; }
			set { m_ParameterType = value; }
		}

		/// <summary>
		/// Whether the message formatter shows the parameter.
		/// </summary>
		[XmlAttribute("display")]
		public bool Display
		{
			get { return m_Display; }
			set { m_Display = value; }
		}

		[XmlIgnore]
		public bool IsArray
		{
			get { return m_ParameterType.EndsWith(ArraySuffix); }
		}

		/// <summary>
		/// The type of the array's items; empty when the parameter is not an array.
		/// </summary>
		[XmlIgnore]
		public string ArrayType
		{
			get
			{
				if (IsArray)
				{
					return m_ParameterType.Substring(0, m_ParameterType.Length - ArraySuffix.Length);
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Settings for the array's items, by position.
		/// </summary>
		[XmlElement("item")]
		public WebServiceArrayItemCollection Items
		{
			get { return m_Items; }
		}

		private const string ArraySuffix = ".array";

		private string m_Name = string.Empty;
		private string m_ParameterType = string.Empty;
		private bool m_Display = true;
		private WebServiceArrayItemCollection m_Items = new WebServiceArrayItemCollection();
	}
}
