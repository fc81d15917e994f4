using System;
using System.Xml.Serialization;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// A web method: its parameters and its return value.
	/// </summary>
	public class WebServiceOperation
	{
		public WebServiceOperation()
		{
		}

		[XmlAttribute("name")]
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		[XmlArray("params")]
		[XmlArrayItem("param")]
		public WebServiceParameterCollection Parameters
		{
			get { return m_Parameters; }
		}

		/// <summary>
		/// The return value; null when the operation returns nothing.
		/// </summary>
		[XmlElement("returnValue")]
		public WebServiceReturnValue ReturnValue
		{
			get { return m_ReturnValue; }
			set { m_ReturnValue = value; }
		}

		private string m_Name = string.Empty;
		private WebServiceParameterCollection m_Parameters = new WebServiceParameterCollection();
		private WebServiceReturnValue m_ReturnValue;
	}
}
