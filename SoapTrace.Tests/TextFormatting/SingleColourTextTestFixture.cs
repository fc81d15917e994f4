/*
 * Appends "Test" without naming a colour and checks that exactly one item results. That item must
 * carry the whole text, its length and the black default given to the constructor.
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	/// <summary>
	/// Tests the adding of text in a single colour.
	/// </summary>
	[TestFixture]
	public class SingleColourTextTestFixture
	{
		private string m_Text = "Test";
		private Color m_DefaultTextColour = Color.Black;
		private FormattedText m_FormattedText;
		private FormattedTextItem m_TextItem;
		
		[SetUp]
		public void Init()
		{
			m_FormattedText = new FormattedText(m_DefaultTextColour);
			m_FormattedText.Append(m_Text);
			
			// Read once in SetUp so every test inspects the same item; this index assumes Append
			// produced at least one item.
			m_TextItem = m_FormattedText.Items[0];
		}
		
		[Test]
		public void FormattedTextItemCount()
		{
			Assert.AreEqual(1, m_FormattedText.Items.Count, "Expected a single formatted text item.");
		}
		
		[Test]
		public void FormattedTextItemLength()
		{
			Assert.AreEqual(m_Text.Length, m_TextItem.Text.Length, "Text item string length is wrong.");
		}
		
		[Test]
		public void FormattedTextItemColour()
		{
			Assert.AreEqual(m_DefaultTextColour, m_TextItem.Colour, "Text item's colour is wrong.");
		}
		
		[Test]
		public void FormattedTextItemText()
		{
			Assert.AreEqual(m_Text, m_TextItem.Text, "Text of item is wrong.");
		}
	}
}
