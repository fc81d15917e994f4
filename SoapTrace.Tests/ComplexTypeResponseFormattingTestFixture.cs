/*
 * Supplies a fixed SOAP response in which ReceiveResponse wraps a ReceiveResult carrying a name
 * attribute and a Value child, as sample input for formatting a complex return type.
 */
using NUnit.Framework;
using SoapTrace.Core.Formatters;
using SoapTrace.Tests.Utils;

namespace SoapTrace.Tests
{
	[TestFixture]
	public class ComplexTypeResponseFormattingTestFixture
	{
		private string GetResponseXml()
		{
			// The apostrophes in the attribute and element text need no escaping because the
			// attribute values are delimited by double quotes.
			return @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
	<soap:Body>
		<ReceiveResponse xmlns=""http://tracer.example/webservices"">
			<ReceiveResult name=""Complex type's name"">
				<Value>Complex type's value</Value>
			</ReceiveResult>
		</ReceiveResponse>
	</soap:Body>
</soap:Envelope>";
		}		
	}
}
