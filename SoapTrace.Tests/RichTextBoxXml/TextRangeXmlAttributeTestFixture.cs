/*
 * Like the text-range fixture, but the element has an attribute. The leading line counts as 21
 * characters, so the XML starts at 21, "name" is at 21 + 5 = 26, and "Bar", inside name=", is at
 * 21 + 11 = 32.
 */
using NUnit.Framework;

namespace SoapTrace.Tests.RichTextBoxXml
{
	/// <summary>
	/// Tests the formatting by specifying a text range.
	/// </summary>
	[TestFixture]
	public class TextRangeXmlAttributeTestFixture : RichTextBoxXmlTestFixtureBase
	{
		private static readonly string TextToIgnore = "Text to ignore here.\r\n";
		
		private static readonly string Xml = "<Foo name=\"Bar\"></Foo>";
		
		private string Text = TextToIgnore + Xml;
		
		[SetUp]
		public void Init()
		{
			Init(Text, TextToIgnore.Length - 1, Xml.Length);
		}
		
		[Test]
		public void AttributeNameColour()
		{
			Assert.AreEqual(Formatter.AttributeColour, GetTextColour("name", TextToIgnore.Length + 4), "Attribute name colour is wrong.");
		}
		
		[Test]
		public void AttributeValueColour()
		{
			Assert.AreEqual(Formatter.AttributeValueColour, GetTextColour("Bar", TextToIgnore.Length + 10), "Attribute value colour is wrong.");
		}
	}
}
