/*
 * Replays a SOAP exchange whose capture starts partway through, by feeding byte chunks straight
 * into the inherited MissedConnectionBytesTransferred handler and recording what the base class
 * reports. Setup sends a request body with no HTTP header, a response with a short header, then a
 * full request and a full response, each as one chunk. The two overrides keep only the latest
 * request and response. The tests check that these carry exactly the expected header and message
 * text.
 */
using System;
using System.Text;
using System.Net;
using NUnit.Framework;

using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests.SoapPacketMonitoring
{
	[TestFixture]
	public class MidStreamTestFixture : SoapPacketMonitorBase
	{
		/// <summary>
		/// Used twice: as the expected Message, and appended after ExpectedRequestHeader as the
		/// body of the full request chunk.
		/// </summary>
		private string ExpectedRequestMessage =
@"<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema""><soap:Body><GetMaxCommentListLength xmlns=""http://codeproject.com/webservices/"" /></soap:Body></soap:Envelope>";

		/// <summary>
		/// The verbatim string keeps the final empty line, so the reported Header must include the
		/// blank line that ends the header block.
		/// </summary>
		private string ExpectedRequestHeader =
@"POST /webservices/latest.asmx HTTP/1.1
User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; MS Web Services Client Protocol 1.1.4322.573)
Content-Type: text/xml; charset=utf-8
SOAPAction: ""http://codeproject.com/webservices/GetMaxCommentListLength""
Content-Length: 317
Expect: 100-continue
Connection: Keep-Alive
Host: www.codeproject.com

";

		private string ExpectedResponseMessage =
@"<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema""><soap:Body><GetMaxCommentListLengthResponse xmlns=""http://codeproject.com/webservices/""><GetMaxCommentListLengthResult>10</GetMaxCommentListLengthResult></GetMaxCommentListLengthResponse></soap:Body></soap:Envelope>";

		private string ExpectedResponseHeader =
@"HTTP/1.1 200 OK
Server: Microsoft-IIS/5.0
Date: Mon, 31 Jan 2005 18:43:11 GMT
X-Powered-By: ASP.NET
X-AspNet-Version: 1.1.4322
Cache-Control: no-cache
Pragma: no-cache
Expires: -1
Content-Type: text/xml; charset=utf-8
Content-Length: 422

";

		/// <summary>
		/// Set only by OnSoapRequestReceived; if no request is reported it stays null, and the
		/// request tests fail with a null reference.
		/// </summary>
		private SoapRequest Request;
		private int SoapRequestCount;

		private SoapResponse Response;
		private int SoapResponseCount;

		/// <summary>
		/// Runs once per fixture, so all four tests read the result of a single replay.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			this.Request = null;
			this.Response = null;

			this.ClearClients();
			// The filter names the same address and port used for responseEndPoint below.
			this.SetFilter("209.171.52.99", 80);

			// This is connection to web services site for codeproject.
			IPEndPoint requestEndPoint = new IPEndPoint(IPAddress.Parse("192.168.1.3"), 7002);
			// Client-to-server chunks pass requestEndPoint first; reply chunks swap the two.
			IPEndPoint responseEndPoint = new IPEndPoint(IPAddress.Parse("209.171.52.99"), 80);

			byte[] bytes;

			// A SOAP body with no HTTP start line, for a different operation than the expected
			// request; it must not end up as the last reported request.
			bytes = this.GetBytes(@"<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema""><soap:Body><GetLoungeListLength xmlns=""http://codeproject.com/webservices/"" /></soap:Body></soap:Envelope>");
			TcpCommunicationEventArgs tceArgs = new TcpCommunicationEventArgs(requestEndPoint, responseEndPoint, bytes);
			this.MissedConnectionBytesTransferred(this, tceArgs);

			// This response header is shorter than ExpectedResponseHeader, so the response tests
			// pass only if the later full response is the last one reported.
			bytes = this.GetBytes(@"HTTP/1.1 200 OK
Content-Type: text/xml; charset=utf-8
Content-Length: 422

<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema""><soap:Body><GetMaxCommentListLengthResponse xmlns=""http://codeproject.com/webservices/""><GetMaxCommentListLengthResult>10</GetMaxCommentListLengthResult></GetMaxCommentListLengthResponse></soap:Body></soap:Envelope>");
			tceArgs = new TcpCommunicationEventArgs(responseEndPoint, requestEndPoint, bytes);
			this.MissedConnectionBytesTransferred(this, tceArgs);

			// Header and body arrive together in one chunk, so the reported request has to be
			// split into Header and Message from a single buffer.
			bytes = this.GetBytes(this.ExpectedRequestHeader + this.ExpectedRequestMessage);
			tceArgs = new TcpCommunicationEventArgs(requestEndPoint, responseEndPoint, bytes);
			this.MissedConnectionBytesTransferred(this, tceArgs);


			bytes = this.GetBytes(this.ExpectedResponseHeader + this.ExpectedResponseMessage);
			tceArgs = new TcpCommunicationEventArgs(responseEndPoint, requestEndPoint, bytes);

			// Last chunk; after it, Request and Response should hold the full pair.
			this.MissedConnectionBytesTransferred(this, tceArgs);
		}

		[Test]
		public void SoapRequestMessage()
		{
			Assert.AreEqual(
				this.ExpectedRequestMessage,
				this.Request.Message,
				"Unexpected message received."
			);
		}

		[Test]
		public void SoapRequestHeader()
		{
			Assert.AreEqual(
				this.ExpectedRequestHeader,
				this.Request.Header,
				"Unexpected request header received."
			);
		}

		[Test]
		public void SoapResponseMessage()
		{
			Assert.AreEqual(
				this.ExpectedResponseMessage,
				this.Response.Message,
				"Unexpected message received."
			);
		}

		[Test]
		public void SoapResponseHeader()
		{
			Assert.AreEqual(
				this.ExpectedResponseHeader,
				this.Response.Header,
				"Unexpected response header."
			);
		}

		/// <summary>
		/// Overwrites any earlier request, so only the most recent one is checked.
		/// </summary>
		protected override void OnSoapRequestReceived(object sender, SoapRequestReceivedEventArgs e)
		{
			this.Request = e.Request;
			this.SoapRequestCount++;
		}

		protected override void OnSoapResponseReceived(object sender, SoapResponseReceivedEventArgs e)
		{
			// Same rule as for requests: a later response replaces this one.
			this.Response = e.Response;
			this.SoapResponseCount++;
		}

		private byte[] GetBytes(string text)
		{
			return Encoding.UTF8.GetBytes(text);
		}
	}

}
