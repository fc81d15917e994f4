/*
 * Checks that SoapMessageFormatter expands a request parameter holding an array of strings, each
 * an escaped XML fragment, into indented XML blocks. Init loads a formatter config from a string,
 * builds the formatter from its web services and stores a fixed SOAP request. Each test then
 * adjusts the loaded config, and CheckFormatting passes the request to the formatter through a
 * MockSoapMessage and compares the text. The expected output lists the method name, then each
 * displayed element as its element name and its reformatted XML.
 */
using NUnit.Framework;
using SoapTrace.Core.Formatters;
using SoapTrace.Tests.Utils;
using System.IO;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Tests the SoapMessageFormatter class to make sure it correctly
	/// formats web method parameter arrays.
	/// </summary>
	[TestFixture]
	public class ParameterArraySoapFormatterTestFixture
	{
		private SoapMessageFormatter m_Formatter;
		/// <summary>
		/// Init replaces this with the loaded config. The tests edit it after the formatter is
		/// built and expect the output to change, so the formatter depends on these same objects.
		/// </summary>
		private SoapMessageFormatterConfig m_Config = new SoapMessageFormatterConfig();
		private MockSoapMessage m_MockMessage;
		/// <summary>
		/// These must match the webservice name, uri and operation name in the config XML for that
		/// operation's parameter settings to apply.
		/// </summary>
		private string m_WebServiceName = "Test";
		private string m_Uri = "Test.asmx";
		private string m_WebServiceMethod = "getTest";
		private string m_SoapRequestMessage = string.Empty;
		private string m_ExpectedFormattedRequestXml = string.Empty;
		
		[SetUp]
		public void Init()
		{
			StringReader sr = new StringReader(GetConfigXml());
			m_Config = SoapMessageFormatterConfig.Load(sr);
			m_Formatter = new SoapMessageFormatter(m_Config.WebServices);
			m_MockMessage = new MockSoapMessage();
			
			SetSoapRequestMessage();
		}
		
		/// <summary>
		/// Tests that a parameter that is an array of XML is formatted correctly.
		/// </summary>
		[Test]
		public void RequestXmlFormatting()
		{
			// Each string element in the request becomes a block labelled with the element name,
			// followed by its decoded XML re-indented with tabs.
			m_ExpectedFormattedRequestXml =
@"getTest

string: 
<test>
	<item />
	<item />
</test>

string: 
<item>
	<data>value1</data>
</item>

string: 
<item>
	<data>value2</data>
</item>

";
			CheckFormatting();
		}
		
		/// <summary>
		/// Tests the case where the first parameter is not displayed.
		/// </summary>
		[Test]
		public void FirstParameterNotDisplayed()
		{
			// Hiding the first array item drops the first string block, leaving only the two item
			// blocks.
			m_Config.WebServices[0].Operations[0].Parameters[0].Items[0].Display = false;
			
			m_ExpectedFormattedRequestXml =
@"getTest

string: 
<item>
	<data>value1</data>
</item>

string: 
<item>
	<data>value2</data>
</item>

";
			CheckFormatting();
		}
		
		/// <summary>
		/// Tests the case where the web service method does not have any array
		/// item settings.
		/// </summary>
		[Test]
		public void NoArrayItemSettings()
		{
			// With no item settings every element is still shown, so the output must match the
			// fully displayed case.
			m_Config.WebServices[0].Operations[0].Parameters[0].Items.Clear();
			RequestXmlFormatting();
		}

		/// <summary>
		/// Checks the message is formatted correctly.
		/// </summary>
		private void CheckFormatting()
		{
			m_MockMessage.SetMessage(m_SoapRequestMessage);
			
			// The call goes through the IMessageFormatter interface, with an empty first argument.
			IMessageFormatter messageFormatter = m_Formatter;
			FormattedText formattedText =
				messageFormatter.FormatRequest(string.Empty, m_Uri, m_WebServiceName, m_WebServiceMethod, m_MockMessage);

			Assert.AreEqual(m_ExpectedFormattedRequestXml, formattedText.Text);
		}
		
		private void SetSoapRequestMessage()
		{
			// The array contents are entity-escaped inside each string element, while the expected
			// output shows them decoded and indented.
			m_SoapRequestMessage = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n\t<soap:Body>\r\n\t\t<getTest xmlns=\"http://tracer.example/webservices\">\r\n\t\t\t<values>\r\n\t\t\t\t<string>&lt;test&gt;&lt;item/&gt;&lt;item/&gt;&lt;/test&gt;</string>\r\n\t\t\t\t<string>&lt;item&gt;&lt;data&gt;value1&lt;/data&gt;&lt;/item&gt;</string>\r\n\t\t\t\t<string>&lt;item&gt;&lt;data&gt;value2&lt;/data&gt;&lt;/item&gt;</string>\r\n\t\t\t</values>\r\n\t\t</getTest>\r\n\t</soap:Body>\r\n</soap:Envelope>";
		}
		
		private string GetConfigXml()
		{
			// One param of type xml.array with three xml items, all displayed; the request carries
			// three strings, and hiding the first item hides the first string.
			return "<soapmessageformatter.config xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'><webservice name='Test' uri='Test.asmx'>\t<operation name='getTest'>\t\t<params>\t\t\t<param type='xml.array' name='param1' display='true'>\t\t\t\t<item type='xml' name='item1' display='true'/>\t\t\t\t<item type='xml' name='item2' display='true'/>\t\t\t\t<item type='xml' name='item3' display='true'/>\t\t\t</param>\t\t</params>\t</operation></webservice></soapmessageformatter.config>";
		}
	}
}
