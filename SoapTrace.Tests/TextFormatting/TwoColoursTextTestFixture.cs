/*
 * Appends "Foo" in the default colour, then "Bar" with red named explicitly. The tests check that
 * the two appends stay separate items, each with its own text and colour, in append order.
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	/// <summary>
	/// Tests the adding of text in 2 different colours.
	/// </summary>
	[TestFixture]
	public class TwoColoursTextTestFixture
	{
		private string m_Text1 = "Foo";
		private string m_Text2 = "Bar";
		private Color m_DefaultTextColour = Color.Black;
		private Color m_SecondTextColour = Color.Red;
		private FormattedText m_FormattedText;
		private FormattedTextItem m_FirstTextItem;
		private FormattedTextItem m_SecondTextItem;
		
		[SetUp]
		public void Init()
		{
			m_FormattedText = new FormattedText(m_DefaultTextColour);
			m_FormattedText.Append(m_Text1);
			// Red differs from the black default, so a merge with the previous item would show;
			// the colour passed here overrides the constructor's default for this item.
			m_FormattedText.Append(m_Text2, m_SecondTextColour);
			
			m_FirstTextItem = m_FormattedText.Items[0];
			m_SecondTextItem = m_FormattedText.Items[1];
		}
		
		[Test]
		public void SecondTextItemTextColour()
		{
			Assert.AreEqual(m_SecondTextColour, m_SecondTextItem.Colour, "Second text item's colour is wrong.");
		}
		
		[Test]
		public void FirstTextItemTextColour()
		{
			Assert.AreEqual(m_DefaultTextColour, m_FirstTextItem.Colour, "First text item's colour is wrong.");
		}
		
		[Test]
		public void SecondTextItemText()
		{
			Assert.AreEqual(m_Text2, m_SecondTextItem.Text, "Second item's text is wrong.");
		}
		
		[Test]
		public void FirstTextItemText()
		{
			Assert.AreEqual(m_Text1, m_FirstTextItem.Text, "First item's text is wrong.");
		}
	}
}
