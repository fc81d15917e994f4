/*
 * Checks that a request header parsed from raw text can have one field changed and then be
 * regenerated with every other line kept as it was.
 */
using System;
using System.Text;
using NUnit.Framework;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests
{
	[TestFixture]
	public class SoapHeaderTestFixture
	{
		[Test]
		public void ContentLengthChanged()
		{
			SoapRequestHeader header = CreateSoapHeader(GetHeaderText());
			SoapHeaderField contentLengthField = header.Fields.Find("Content-Length");
			contentLengthField.Value = "1000";
			// Regenerate rebuilds the header text from the fields. The expected text differs only
			// in the Content-Length value, so field order, the other values and the closing blank
			// line must all survive.
			header.Regenerate();
			Assert.AreEqual(GetExpectedHeaderText(), header.Header, "Unexpected header text.");
		}

		private SoapRequestHeader CreateSoapHeader(string text)
		{
			SoapRequestHeader header = new SoapRequestHeader();
			bool headerParsed = false;
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			foreach(byte b in bytes)
			{
				// AddByte returns true once the header is complete, and feeding stops there. If
				// the text ends without that happening, the helper throws ApplicationException.
				headerParsed = header.AddByte(b);
				if(headerParsed)
					break;
			}
			if(! headerParsed)
				throw new ApplicationException("Could not parse header.");

			return header;
		}

		private string GetHeaderText()
		{
			return
				"POST /TextEJB.asmx HTTP/1.1\r\n" +
				"User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)\r\n" +
				"Content-Type: text/xml; charset=utf-8\r\n" +
				"SOAPAction: \"urn:CompressList\"\r\n" +
				"Content-Length: 660\r\n" +
				"Expect: 100-continue\r\n" +
				"Connection: Keep-Alive\r\n" +
				"Host: localhost:7001\r\n" +
				"\r\n";
		}

		private string GetExpectedHeaderText()
		{
			return
				"POST /TextEJB.asmx HTTP/1.1\r\n" +
				"User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)\r\n" +
				"Content-Type: text/xml; charset=utf-8\r\n" +
				"SOAPAction: \"urn:CompressList\"\r\n" +
				"Content-Length: 1000\r\n" +
				"Expect: 100-continue\r\n" +
				"Connection: Keep-Alive\r\n" +
				"Host: localhost:7001\r\n" +
				"\r\n";
		}
	}
}
