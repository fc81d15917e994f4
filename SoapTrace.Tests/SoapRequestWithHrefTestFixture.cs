/*
 * Feeds a full SOAP request byte by byte into a SoapRequest; its body passes the array argument by
 * href to a separate soapenc:Array element. The test checks that completion is reported on exactly
 * the last byte, then reads the service and operation names.
 */
using System;
using NUnit.Framework;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests
{
	[TestFixture]
	public class SoapRequestWithHrefTestFixture
	{
		SoapRequest m_SoapRequest;
		
		[TestFixtureSetUp]
		public void FixtureInit()
		{
			m_SoapRequest = new SoapRequest();
			// The text is all ASCII, so each character becomes one byte and the last index is the
			// last body byte.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(GetSoapRequest());
			
			for (int i = 0; i < bytes.Length; ++i)
			{
				bool isMessageComplete = m_SoapRequest.AddByte(bytes[i]);
				
				if (i == (bytes.Length - 1))
				{
					Assert.IsTrue(isMessageComplete, "Should have the complete message now.");
				}
				else
				{
					// A true before the end would mean completion was judged before the whole body
					// arrived.
					Assert.IsFalse(isMessageComplete, "Should not have a message at byte=" + i.ToString() + ", Bytes.Length=" + bytes.Length);
				}
			}
		}
		
		[Test]
		public void WebService()
		{
			Assert.AreEqual("TextEJB", m_SoapRequest.WebService, "Incorrect web service name.");
		}
		
		[Test]
		public void WebOperation()
		{
			// The expected name is the body element's local name, without the urn: prefix that the
			// SOAPAction header carries.
			Assert.AreEqual("CompressList", m_SoapRequest.WebMethod, "Incorrect web operation name.");
		}
		
		private string GetSoapRequest()
		{
			return "POST /TextEJB.asmx HTTP/1.1\r\nUser-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)\r\nContent-Type: text/xml; charset=utf-8\r\nSOAPAction: \"urn:CompressList\"\r\nContent-Length: 660\r\nExpect: 100-continue\r\nConnection: Keep-Alive\r\nHost: localhost:7001\r\n\r\n<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:tns=\"urn:Text\" xmlns:types=\"urn:Text/encodedTypes\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\"><q1:CompressList xmlns:q1=\"java:net.soaptrace.webservices.TextEJB\"><string href=\"#id1\" /></q1:CompressList><soapenc:Array id=\"id1\" soapenc:arrayType=\"xsd:string[3]\"><Item>First</Item><Item>Second</Item><Item>Third</Item></soapenc:Array></soap:Body></soap:Envelope>";
		}
	}
}
