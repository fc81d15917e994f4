/*
 * Appends "Foo" in red and "Bar" in blue to a FormattedText whose default colour is black, and
 * renders it with RichTextBoxFormatter.Format. The tests check the joined text, then select each
 * piece's character range to read its colour.
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;
using System.Windows.Forms;

namespace SoapTrace.Tests.RichTextBoxFormatting
{
	/// <summary>
	/// Tests the adding of text in Red and Blue.
	/// </summary>
	[TestFixture]
	public class TwoColoursRichTextBoxTestFixture
	{
		private RichTextBox m_RichTextBox;
		private Color m_Text1Colour = Color.Red;
		private Color m_Text2Colour = Color.Blue;
		private string m_Text1 = "Foo";
		private string m_Text2 = "Bar";
		private FormattedText m_FormattedText;
		
		[SetUp]
		public void Init()
		{
			m_FormattedText = new FormattedText(Color.Black);
			m_FormattedText.Append(m_Text1, m_Text1Colour);
			m_FormattedText.Append(m_Text2, m_Text2Colour);

			m_RichTextBox = new RichTextBox();
			m_RichTextBox.WordWrap = false;
			m_RichTextBox.Multiline = true;
			RichTextBoxFormatter.Format(m_RichTextBox, m_FormattedText);
		}

		[Test]
		public void RichTextBoxText()
		{
			Assert.AreEqual(m_Text1 + m_Text2, m_RichTextBox.Text, "Text not added to rich text box.");
		}
		
		[Test]
		public void FirstTextColour()
		{
			// Selecting (0, 3) covers exactly "Foo", so SelectionColor gives the colour of that
			// piece alone.
			m_RichTextBox.Select(0, m_Text1.Length);
			Assert.AreEqual(m_Text1Colour, m_RichTextBox.SelectionColor, "Incorrect text colour for first piece of text.");
		}
		
		[Test]
		public void SecondTextColour()
		{
			// Starts at 3, right after "Foo", and takes 3 characters, so only "Bar" is selected;
			// blue here shows the black default was not applied to it.
			m_RichTextBox.Select(m_Text1.Length, m_Text2.Length);
			Assert.AreEqual(m_Text2Colour, m_RichTextBox.SelectionColor, "Incorrect text colour for second piece of text.");
		}
	}
}
