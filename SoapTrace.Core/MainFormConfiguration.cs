/*
 * Holds the main window's layout and view preferences in a form XmlSerializer can read and write,
 * each under the element name in its attribute. Field initializers supply the defaults, so a file
 * lacking an element keeps that setting's default. The defaults are a 592 by 289 client area at
 * (0, 0), word wrap on, Tahoma 8.25 for both fonts, and only the SOAP envelope view on.
 */
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;

namespace SoapTrace.Core
{
	[XmlType("mainform.config")]
	public class MainFormConfiguration
	{		
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor; it builds the object first
		/// and then applies the elements it finds.
		/// </summary>
		public MainFormConfiguration()
		{
		}		

		[XmlElement("location")]
		public Point Location
		{
			get { return m_Location; }
			set	{ m_Location = value; }
		}

		[XmlElement("clientSize")]
		public Size ClientSize
		{
			get { return m_ClientSize; }
			set { m_ClientSize = value;	}
		}

		/// <summary>
		/// No initializer, so the default is the enum's zero value, FormWindowState.Normal.
		/// </summary>
		[XmlElement("windowState")]
		public FormWindowState WindowState
		{
			get { return m_WindowState;	}
			set { m_WindowState = value; }
		}			

		[XmlElement("wordWrap")]
		public bool WordWrap
		{
			get { return m_WordWrap; }
			set	{ m_WordWrap = value; }
		}

		[XmlElement("showInTray")]
		public bool ShowInTray
		{
			get { return m_ShowInTray; }
			set	{ m_ShowInTray = value; }
		}
		
		/// <summary>
		/// Each font is kept as separate name, size and style values, one set for text and one for
		/// the list. Both styles default to the zero FontStyle, Regular.
		/// </summary>
		[XmlElement("textFontName")]
		public string TextFontName
		{
			get { return m_TextFontName; }
			set { m_TextFontName = value; }
		}

		[XmlElement("textFontSize")]
		public float TextFontSize
		{
			get { return m_TextFontSize; }
			set { m_TextFontSize = value; }
		}

		[XmlElement("textFontStyle")]
		public FontStyle TextFontStyle
		{
			get { return m_TextFontStyle; }
			set { m_TextFontStyle = value; }
		}

		[XmlElement("listFontName")]
		public string ListFontName
		{
			get { return m_ListFontName; }
			set { m_ListFontName = value; }
		}

		[XmlElement("listFontSize")]
		public float ListFontSize
		{
			get { return m_ListFontSize; }
			set { m_ListFontSize = value; }
		}

		[XmlElement("listFontStyle")]
		public FontStyle ListFontStyle
		{
			get { return m_ListFontStyle; }
			set { m_ListFontStyle = value; }
		}

		/// <summary>
		/// The four view flags are independent of one another; only ViewSoapEnvelope starts as
		/// true.
		/// </summary>
		[XmlElement("viewHttpHeaders")]
		public bool ViewHttpHeaders
		{
			get { return m_ViewHttpHeaders; }
			set { m_ViewHttpHeaders = value; }
		}

		[XmlElement("viewRawSoapMessage")]
		public bool ViewRawSoapMessage
		{
			get { return m_ViewRawSoapMessage; }
			set { m_ViewRawSoapMessage = value; }
		}

		[XmlElement("viewSoapMessageParameters")]
		public bool ViewSoapMessageParameters
		{
			get { return m_ViewSoapMessageParameters; }
			set { m_ViewSoapMessageParameters = value; }
		}

		[XmlElement("viewSoapEnvelope")]
		public bool ViewSoapEnvelope
		{
			get { return m_ViewSoapEnvelope; }
			set { m_ViewSoapEnvelope = value; }
		}

		/// <summary>
		/// Splitter sizes default to 200 for the message list width and 135 for the request panel
		/// height. Nothing here bounds them, so a loaded value is used as read.
		/// </summary>
		[XmlElement("soapMessagesPanelWidth")]
		public int SoapMessagesPanelWidth
		{
			get { return m_SoapMessagesPanelWidth; }
			set { m_SoapMessagesPanelWidth = value; }
		}

		[XmlElement("messageRequestPanelHeight")]
		public int MessageRequestPanelHeight
		{
			get { return m_MessageRequestPanelHeight; }
			set { m_MessageRequestPanelHeight = value; }
		}

		/// <summary>
		/// Column widths default to 108, 100, 200 and 100, in the order these properties appear.
		/// </summary>
		[XmlElement("timeColumnHeaderWidth")]
		public int TimeColumnHeaderWidth
		{
			get { return m_TimeColumnHeaderWidth; }
			set { m_TimeColumnHeaderWidth = value; }
		}

		[XmlElement("webServiceOperationColumnHeaderWidth")]
		public int WebServiceOperationColumnHeaderWidth
		{
			get { return m_WebServiceOperationColumnHeaderWidth; }
			set { m_WebServiceOperationColumnHeaderWidth = value; }
		}

		[XmlElement("webServiceColumnHeaderWidth")]
		public int WebServiceColumnHeaderWidth
		{
			get { return m_WebServiceColumnHeaderWidth; }
			set { m_WebServiceColumnHeaderWidth = value; }
		}

		[XmlElement("sourceColumnHeaderWidth")]
		public int SourceColumnHeaderWidth
		{
			get { return m_SourceColumnHeaderWidth; }
			set { m_SourceColumnHeaderWidth = value; }
		}
	
		private Point m_Location = new Point(0,0);
		private Size m_ClientSize = new Size(592,289);
		private FormWindowState m_WindowState;
		private bool m_WordWrap = true;

		private string m_TextFontName = "Tahoma";
		private float m_TextFontSize = 8.25f;
		private FontStyle m_TextFontStyle;

		private string m_ListFontName = "Tahoma";
		private float m_ListFontSize = 8.25f;
		private FontStyle m_ListFontStyle;

		private bool m_ViewHttpHeaders;
		private bool m_ViewRawSoapMessage;
		private bool m_ViewSoapMessageParameters;
		private bool m_ViewSoapEnvelope = true;

		private bool m_ShowInTray;

		private int m_SoapMessagesPanelWidth = 200;
		private int m_MessageRequestPanelHeight = 135;

		private int m_TimeColumnHeaderWidth = 108;
		private int m_WebServiceOperationColumnHeaderWidth = 100;
		private int m_WebServiceColumnHeaderWidth = 200;
		private int m_SourceColumnHeaderWidth = 100;
	}
}
