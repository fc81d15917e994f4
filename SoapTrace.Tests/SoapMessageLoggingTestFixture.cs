/*
 * Builds a SoapMessageLoggingManager over a config that names a logger type and a folder, logs one
 * request/response pair built byte by byte, and inspects the XML file it writes. Init picks a new
 * folder for each test and TearDown deletes it with its contents, so no test sees another's files.
 * One test logs once with logging off and once with it on. The other names a type that cannot be
 * loaded and expects no output.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using NUnit.Framework;
using SoapTrace.Core.Communication;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Logs a request/response pair through the logging manager, with the logger type that the
	/// program's configuration names, and reads back the file it writes.
	/// </summary>
	[TestFixture]
	public class SoapMessageLoggingTestFixture
	{
		private string m_Folder;

		[SetUp]
		public void Init()
		{
			// The "N" format gives 32 hex digits with no dashes, so each test gets its own folder
			// name that is valid in a path.
			m_Folder = Path.Combine(Path.GetTempPath(), "SoapTraceLogTest" + Guid.NewGuid().ToString("N"));
		}

		[TearDown]
		public void TearDown()
		{
			if(Directory.Exists(m_Folder))
			{
				// Recursive delete also removes the files the logger wrote.
				Directory.Delete(m_Folder, true);
			}
		}

		[Test]
		public void PairLoggedOnlyWhileEnabled()
		{
			SoapMessageLoggingManager manager = new SoapMessageLoggingManager(CreateConfig("SoapTrace.Core.Diagnostics.SoapMessageLogger, SoapTrace.Core"));
			SoapRequestAndResponse pair = CreatePair();

			manager.Log("127.0.0.1", 8080, pair);
			// The folder does not exist until something is written, so its absence shows the first
			// call logged nothing.
			Assert.IsFalse(Directory.Exists(m_Folder), "Nothing should be logged while logging is off.");

			manager.LoggingEnabled = true;
			manager.Log("127.0.0.1", 8080, pair);

			// Exactly one file is expected, because only the second call had logging on.
			string[] files = Directory.GetFiles(m_Folder, "*.xml");
			Assert.AreEqual(1, files.Length, "One file per pair.");

			XmlDocument document = new XmlDocument();
			document.Load(files[0]);
			// Server and Port come from the Log arguments, not from the pair.
			Assert.AreEqual("127.0.0.1", document.SelectSingleNode("/SoapMessage/Filter/Server").InnerText);
			Assert.AreEqual("8080", document.SelectSingleNode("/SoapMessage/Filter/Port").InnerText);
			Assert.AreEqual("10.0.0.1:1234", document.SelectSingleNode("/SoapMessage/Source").InnerText);
			Assert.AreEqual(pair.Request.Header, document.SelectSingleNode("/SoapMessage/Request/Header").InnerText);
			Assert.AreEqual("<a/>", document.SelectSingleNode("/SoapMessage/Request/Message").InnerText);
			Assert.AreEqual(pair.Response.Header, document.SelectSingleNode("/SoapMessage/Response/Header").InnerText);
			// InnerText returns the CDATA markup literally, which shows the body was stored as
			// text and not merged into the file as XML.
			Assert.AreEqual("<b><![CDATA[x]]></b>", document.SelectSingleNode("/SoapMessage/Response/Message").InnerText);
		}

		[Test]
		public void UnknownLoggerTypeLogsNothing()
		{
			// The assembly cannot be found; neither the constructor nor Log may throw because of
			// it.
			SoapMessageLoggingManager manager = new SoapMessageLoggingManager(CreateConfig("Foo.Logger, NoSuchAssembly"));
			manager.LoggingEnabled = true;

			manager.Log("127.0.0.1", 8080, CreatePair());

			Assert.IsFalse(Directory.Exists(m_Folder));
		}

		private SoapMessageLoggerConfiguration CreateConfig(string fullTypeName)
		{
			SoapMessageLoggerConfiguration config = new SoapMessageLoggerConfiguration();
			config.FullTypeName = fullTypeName;
			config.Folder = m_Folder;
			return config;
		}

		private static SoapRequestAndResponse CreatePair()
		{
			SoapRequest request = new SoapRequest();
			// Content-Length 4 is the length of the body "<a/>".
			AddBytes(request, "POST /Maths.asmx HTTP/1.1\r\nContent-Length: 4\r\n\r\n<a/>");
			request.Source = "10.0.0.1:1234";

			SoapResponse response = new SoapResponse();
			// Content-Length 20 is the length of "<b><![CDATA[x]]></b>": 3 + 9 + 1 + 3 + 4.
			AddBytes(response, "HTTP/1.1 200 OK\r\nContent-Length: 20\r\n\r\n<b><![CDATA[x]]></b>");

			return new SoapRequestAndResponse(request, response);
		}

		private static void AddBytes(SoapMessage message, string text)
		{
			// Feeds the message one UTF-8 byte at a time, the way a monitor passes on received
			// data.
			foreach(byte messageByte in Encoding.UTF8.GetBytes(text))
			{
				message.AddByte(messageByte);
			}
		}
	}
}
