/*
 * Checks SoapHeader.IsHttpStartLine on UTF-8 bytes. POST lines ending in HTTP/1.1 or HTTP/1.0 must
 * pass. A bare version, a single word before the version, a broken version token, too many words,
 * an empty buffer and XML text must all fail.
 */
using System.Text;
using NUnit.Framework;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests
{
	[TestFixture]
	public class SoapHttpHeaderTestFixture
	{
		[Test]
		public void ValidStartLine1()
		{
			byte[] bytes = this.GetBytes("POST /abc.asmx HTTP/1.1\r\n");
			Assert.IsTrue(SoapHeader.IsHttpStartLine(bytes), "Should be a valid http header.");
		}
		
		[Test]
		public void ValidStartLine2()
		{
			byte[] bytes = this.GetBytes("POST /foo.asmx HTTP/1.0\r\n");
			Assert.IsTrue(SoapHeader.IsHttpStartLine(bytes), "Should be a valid http header.");
		}

		[Test]
		public void InvalidStartLine1()
		{
			byte[] bytes = this.GetBytes("HTTP/1.0\r\n");
			Assert.IsFalse(SoapHeader.IsHttpStartLine(bytes), "Should not be a valid http header.");
		}
		
		[Test]
		public void InvalidStartLine2()
		{
			byte[] bytes = this.GetBytes("a HTTP/1.0\r\n");
			Assert.IsFalse(SoapHeader.IsHttpStartLine(bytes), "Should not be a valid http header.");
		}
		
		[Test]
		public void InvalidStartLine3()
		{
			// The version token here has a doubled slash and no major digit, so this line must be
			// rejected.
			byte[] bytes = this.GetBytes("GET /a.asmx HTTP//.0\r\n");
			Assert.IsFalse(SoapHeader.IsHttpStartLine(bytes), "Should not be a valid http header.");
		}
		
		[Test]
		public void InvalidStartLine4()
		{
			byte[] bytes = this.GetBytes("GET b c d e HTTP/1.0\r\n");
			Assert.IsFalse(SoapHeader.IsHttpStartLine(bytes), "Should not be a valid http header.");
		}
		
		[Test]
		public void EmptyString()
		{
			// An empty array must give false rather than throw.
			byte[] bytes = this.GetBytes(string.Empty);
			Assert.IsFalse(SoapHeader.IsHttpStartLine(bytes), "Should not be a http header.");
		}
		
		[Test]
		public void XmlString()
		{
			byte[] bytes = this.GetBytes("<xml></xml>");
			Assert.IsFalse(SoapHeader.IsHttpStartLine(bytes), "Should not be a http header.");
		}

		private byte[] GetBytes(string text)
		{
			// UTF-8 encodes these ASCII-only inputs as one byte per character.
			return Encoding.UTF8.GetBytes(text);
		}
	}

}
