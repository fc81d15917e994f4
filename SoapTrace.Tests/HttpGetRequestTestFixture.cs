/*
 * Feeds an HTTP GET request with no body into a SoapRequest one byte at a time. It then checks
 * that the request keeps the whole text as its header and leaves the message, web method and web
 * service empty.
 */
using System;
using System.Text;
using NUnit.Framework;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Tests that the SoapMessage class correctly deals with HTTP GET requests.
	/// </summary>
	[TestFixture]
	public class HttpGetRequestTestFixture 
	{
		/// <summary>
		/// The blank line at the end closes the header, and with no body the last byte of that line
		/// should end the message.
		/// </summary>
		private string m_HttpRequest = 
@"GET / HTTP/1.1
Host: localhost:7001
User-Agent: Mozilla/5.0 (Windows; U; Windows NT 5.1; rv:1.7.3) Gecko/20040913 Firefox/0.10.1
Accept: text/xml,application/xml,application/xhtml+xml,text/html;q=0.9,text/plain;q=0.8,image/png,*/*;q=0.5
Accept-Language: en-us,en;q=0.5
Accept-Encoding: gzip,deflate
Accept-Charset: ISO-8859-1,utf-8;q=0.7,*;q=0.7
Keep-Alive: 300
Connection: keep-alive

";
		SoapRequest m_Request = new SoapRequest();
		
		[SetUp]
		public void Init()
		{
			byte[] httpRequestBytes = Encoding.UTF8.GetBytes(m_HttpRequest);
			// AddByte must report the end of the message on the final byte only, and every earlier
			// byte must return false.
			for(int i = 0; i < httpRequestBytes.Length; ++i) {
				bool isEndOfMessage = m_Request.AddByte(httpRequestBytes[i]);
				if(httpRequestBytes.Length == i + 1) {
					Assert.IsTrue(isEndOfMessage, "Should be at the end of the message.");
				} else {
					Assert.IsFalse(isEndOfMessage, "Should not be at the end of the message.");
				}
			}
		}
		
		[Test]
		public void MessageReceived()
		{
			// The stored header must equal the whole input, including the closing blank line, and
			// the URI is taken from the request line.
			Assert.AreEqual(m_HttpRequest, m_Request.Header, "Soap Header is wrong.");
			Assert.AreEqual("", m_Request.Message);
			Assert.AreEqual("/", m_Request.Uri);
			Assert.AreEqual("", m_Request.WebMethod);
			Assert.AreEqual("", m_Request.WebService);
		}
	}
}
