/*
 * Supplies a fixed SOAP request whose Send body carries one element with a name attribute and a
 * nested Value child, as sample input for formatting a complex type.
 */
using NUnit.Framework;
using SoapTrace.Core.Formatters;
using SoapTrace.Tests.Utils;

namespace SoapTrace.Tests
{
	[TestFixture]
	public class ComplexTypeRequestFormattingTestFixture
	{
		string GetRequestXml()
		{
			// The verbatim string doubles each quote to keep the XML attribute quotes, and the XML
			// declaration must stay at the very start of the text.
			return @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
	<soap:Body>
		<Send xmlns=""http://tracer.example/webservices"">
			<complexType name=""Name"">
				<Value>Value</Value>
			</complexType>
		</Send>
	</soap:Body>
</soap:Envelope>";
		}
	}
}
