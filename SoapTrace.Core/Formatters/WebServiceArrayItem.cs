using System;
using System.Xml.Serialization;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Settings for one item of an array parameter.
	/// </summary>
	public class WebServiceArrayItem
	{
		public WebServiceArrayItem()
		{
		}

		[XmlAttribute("name")]
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		[XmlAttribute("type")]
		public string ItemType
		{
			get { return m_ItemType; }
			set { m_ItemType = value; }
		}

		/// <summary>
		/// Whether the message formatter shows the item.
		/// </summary>
		[XmlAttribute("display")]
		public bool Display
		{
			get { return m_Display; }
			set { m_Display = value; }
		}

		private string m_Name = string.Empty;
		private string m_ItemType = string.Empty;
		private bool m_Display = true;
	}
}
