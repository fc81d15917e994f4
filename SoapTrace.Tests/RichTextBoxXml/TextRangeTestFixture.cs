/*
 * Formats only the XML that follows a line of leading text. The offsets count "\r\n" as one
 * character, so the XML starts at 22 - 1 = 21, and "Foo" sits at 22 in "<Foo>" and at 28 in
 * "</Foo>".
 */
using NUnit.Framework;

namespace SoapTrace.Tests.RichTextBoxXml
{
	/// <summary>
	/// Tests the formatting by specifying a text range.
	/// </summary>
	[TestFixture]
	public class TextRangeTestFixture : RichTextBoxXmlTestFixtureBase
	{
		private static readonly string TextToIgnore = "Text to ignore here.\r\n";
		
		private static readonly string Xml = "<Foo></Foo>";
		
		private string Text = TextToIgnore + Xml;
		
		[SetUp]
		public void Init()
		{
			Init(Text, TextToIgnore.Length - 1, Xml.Length);
		}
		
		[Test]
		public void StartElementColour()
		{
			Assert.AreEqual(Formatter.ElementColour, GetTextColour("Foo", TextToIgnore.Length), "Start element colour is wrong.");
		}
		
		[Test]
		public void EndElementColour()
		{
			Assert.AreEqual(Formatter.ElementColour, GetTextColour("Foo", TextToIgnore.Length + 6), "End element colour is wrong.");
		}
	}
}
