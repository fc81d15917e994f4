/*
 * Feeds a headers-only HTTP POST, with no Content-Length and no body, byte by byte into a
 * SoapRequest. It checks that the request still reports a complete message and yields the service
 * and operation names.
 */
using System;
using NUnit.Framework;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests
{
	[TestFixture]
	public class InvalidXmlSoapRequestTestFixture
	{		
		SoapRequest m_SoapRequest;
		
		[TestFixtureSetUp]
		public void FixtureInit()
		{
			m_SoapRequest = new SoapRequest();
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(GetSoapRequest());
			bool isMsgComplete = false;
			
			for (int i = 0; i < bytes.Length; ++i)
			{
				// Bytes after the first true result are never fed.
				isMsgComplete = m_SoapRequest.AddByte(bytes[i]);
				
				if (isMsgComplete)
				{
					break;
				}
			}
			
			Assert.IsTrue(isMsgComplete, "Should have a message.");
		}
		
		[Test]
		public void WebService()
		{
			Assert.AreEqual("TextEJB", m_SoapRequest.WebService, "Incorrect web service name.");
		}
		
		[Test]
		public void WebOperation()
		{
			// With no XML body, the expected operation is the SOAPAction header value with its
			// quotes removed but its urn: prefix kept.
			Assert.AreEqual("urn:CompressList", m_SoapRequest.WebMethod, "Incorrect web operation name.");
		}

		private string GetSoapRequest()
		{
			return "POST /TextEJB.asmx HTTP/1.1\r\nUser-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)\r\nContent-Type: text/xml; charset=utf-8\r\nSOAPAction: \"urn:CompressList\"\r\nExpect: 100-continue\r\nConnection: Keep-Alive\r\nHost: localhost:7001\r\n\r\n\r\n";
		}
	}
}
