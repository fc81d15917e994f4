/*
 * Formats short XML snippets and checks the colour the formatter gives each kind of markup, plus
 * where it leaves the caret. Each fixture's SetUp runs before every test, so each test gets a new
 * box and formatter, and GetTextColour finds each piece by its character index.
 */
using System;
using System.Windows.Forms;
using NUnit.Framework;

namespace SoapTrace.Tests.RichTextBoxXml
{
	[TestFixture]
	public class XmlElementFormatTestFixture : RichTextBoxXmlTestFixtureBase
	{
		private string Text = "<Foo></Foo>";
		
		[SetUp]
		public void Init()
		{
			// Init(Text) resolves to the base Init(string), not to this parameterless Init.
			Init(Text);
		}
				
		[Test]
		public void CurrentTextSelection()
		{
			// After formatting, the caret sits at the end of the text (11 here) with nothing
			// selected.
			Assert.AreEqual(Text.Length, RichTextBox.SelectionStart, "Text selection is wrong.");
		}

		[Test]
		public void CurrentTextSelectionLength()
		{
			Assert.AreEqual(0, RichTextBox.SelectionLength, "Text selection length is wrong.");
		}		
		
		[Test]
		public void StartElementDelimiterColour()
		{
			Assert.AreEqual(Formatter.MarkupDelimiterColour, GetTextColour("<", 0), "Start element delimiter hass incorrect colour");
		}

		[Test]
		public void EndElementDelimiterColour()
		{
			// In "<Foo></Foo>" the indexes run "<" 0, "Foo" 1–3, ">" 4, "</" 5–6, "Foo" 7–9 and
			// ">" 10.
			Assert.AreEqual(Formatter.MarkupDelimiterColour, GetTextColour("</", 5), "Start element delimiter hass incorrect colour");
		}

		[Test]
		public void EndElementEndDelimiterColour()
		{
			Assert.AreEqual(Formatter.MarkupDelimiterColour, GetTextColour(">", 10), "Start element delimiter hass incorrect colour");
		}

		[Test]
		public void StartElementEndDelimiterColour()
		{
			Assert.AreEqual(Formatter.MarkupDelimiterColour, GetTextColour(">", 4), "Start element's end delimiter hass incorrect colour");
		}

		[Test]
		public void StartElementColour()
		{
			Assert.AreEqual(Formatter.ElementColour, GetTextColour("Foo", 1), "Start element colour is wrong.");
		}
		
		[Test]
		public void EndElementColour()
		{
			Assert.AreEqual(Formatter.ElementColour, GetTextColour("Foo", 7), "End element colour is wrong.");
		}
	}
	
	[TestFixture]
	public class XmlSpreadAcrossTwoLinesTestFixture : RichTextBoxXmlTestFixtureBase
	{
		private string Text = "<Foo>\r\n</Foo>";
		
		[SetUp]
		public void Init()
		{
			Init(Text);
		}
		
		[Test]
		public void StartElementColour()
		{
			Assert.AreEqual(Formatter.ElementColour, GetTextColour("Foo", 1), "Start element colour is wrong.");
		}
		
		[Test]
		public void EndElementColour()
		{
			// The box holds "\r\n" as one character, so the closing "Foo" starts at 8: "<Foo>" is
			// 0–4, the line break is 5, and "</" is 6–7.
			Assert.AreEqual(Formatter.ElementColour, GetTextColour("Foo", 8), "End element colour is wrong.");
		}
	}
	
	[TestFixture]
	public class XmlAttributeFormatTestFixture : RichTextBoxXmlTestFixtureBase
	{
		private string Text = "<Foo name='bar'></Foo>";
		
		[SetUp]
		public void Init()
		{
			Init(Text);
		}
		
		[Test]
		public void AttributeEqualsSignColour()
		{
			// Indexes in "<Foo name='bar'></Foo>": "name" 5–8, "=" 9, opening quote 10, "bar"
			// 11–13, closing quote 14, so "='" spans the equals sign and the opening quote.
			Assert.AreEqual(Formatter.MarkupDelimiterColour, GetTextColour("='", 9), "Attribute equals sign colour is wrong.");
		}

		[Test]
		public void AttributeEndQuoteColour()
		{
			Assert.AreEqual(Formatter.MarkupDelimiterColour, GetTextColour("'", 14), "Attribute end quote colour is wrong.");
		}

		[Test]
		public void AttributeColour()
		{
			Assert.AreEqual(Formatter.AttributeColour, GetTextColour("name", 5), "Attribute colour is wrong.");
		}

		[Test]
		public void AttributeValueColour()
		{
			Assert.AreEqual(Formatter.AttributeValueColour, GetTextColour("bar", 11), "Attribute value colour is wrong.");
		}
		
		[Test]
		public void StartElementColour()
		{
			Assert.AreEqual(Formatter.ElementColour, GetTextColour("Foo", 1), "Start element colour is wrong.");
		}
	}
	
	[TestFixture]
	public class ElementTextFormatTestFixture : RichTextBoxXmlTestFixtureBase
	{
		private string Text = "<a>Hello</a>";
		
		[SetUp]
		public void Init()
		{
			Init(Text);
		}
		
		[Test]
		public void ElementTextColour()
		{
			// "<a>" ends at 2, so the text node "Hello" starts at 3.
			Assert.AreEqual(Formatter.ElementTextColour, GetTextColour("Hello", 3), "Element text colour is wrong.");
		}		
	}
	
	[TestFixture]
	public class CommentFormatTestFixture : RichTextBoxXmlTestFixtureBase
	{
		private string Text = "<!--Comment--><a>Hello</a>";
		
		[SetUp]
		public void Init()
		{
			Init(Text);
		}
		
		[Test]
		public void CommentTextColour()
		{
			// The "<!--" opener takes indexes 0–3, so the comment text starts at 4.
			Assert.AreEqual(Formatter.CommentColour, GetTextColour("Comment", 4), "Comment text colour is wrong.");
		}		
	}
	
	[TestFixture]
	public class CDataFormatTestFixture : RichTextBoxXmlTestFixtureBase
	{
		private string Text = "<a><![CDATA[test]]></a>";
		
		[SetUp]
		public void Init()
		{
			Init(Text);
		}
		
		[Test]
		public void CDataTextColour()
		{
			// "<a>" is 3 characters and "<![CDATA[" is 9, so the CDATA content starts at 12.
			Assert.AreEqual(Formatter.CDataColour, GetTextColour("test", 12), "CData text colour is wrong.");
		}		
	}
	
	[TestFixture]
	public class InvalidXmlTestFixture : RichTextBoxXmlTestFixtureBase
	{
		/// <summary>
		/// Markup with no opening "&lt;": formatting in SetUp must not throw, and the caret checks
		/// show it still ends at index 2 with no selection.
		/// </summary>
		private string Text = "/>";
		
		[SetUp]
		public void Init()
		{
			Init(Text);
		}

		[Test]
		public void CurrentTextSelection()
		{
			Assert.AreEqual(Text.Length, RichTextBox.SelectionStart, "Text selection is wrong.");
		}

		[Test]
		public void CurrentTextSelectionLength()
		{
			Assert.AreEqual(0, RichTextBox.SelectionLength, "Text selection length is wrong.");
		}		
	}
}
