/*
 * Builds a FormattedText holding only "Test" in its default red colour and renders it into a new
 * multi-line RichTextBox with RichTextBoxFormatter.Format. The tests then check the box's text and
 * colour, and that the caret sits at index 0 with nothing selected.
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;
using System.Windows.Forms;

namespace SoapTrace.Tests.RichTextBoxFormatting
{
	/// <summary>
	/// Tests the adding of text in Red.
	/// </summary>
	[TestFixture]
	public class SingleColourRichTextBoxTestFixture
	{
		private RichTextBox m_RichTextBox;
		private Color m_TextColour = Color.Red;
		private string m_Text = "Test";
		private FormattedText m_FormattedText;
		
		[SetUp]
		public void Init()
		{
			m_FormattedText = new FormattedText(m_TextColour);
			m_FormattedText.Append(m_Text);

			m_RichTextBox = new RichTextBox();
			m_RichTextBox.WordWrap = false;
			m_RichTextBox.Multiline = true;
			// SetUp runs before every test and builds a new box each time, so the SelectAll in
			// RichTextBoxColour cannot change the selection that SelectionStart and
			// SelectionLength check.
			RichTextBoxFormatter.Format(m_RichTextBox, m_FormattedText);
		}

		[Test]
		public void RichTextBoxText()
		{
			Assert.AreEqual(m_Text, m_RichTextBox.Text, "Text not added to rich text box.");
		}
		
		[Test]
		public void RichTextBoxColour()
		{
			m_RichTextBox.SelectAll();
			Assert.AreEqual(m_TextColour, m_RichTextBox.SelectionColor, "Incorrect text colour.");
		}
		
		[Test]
		public void SelectionStart()
		{
			Assert.AreEqual(0, m_RichTextBox.SelectionStart, "Text selection start is wrong.");
		}
		
		[Test]
		public void SelectionLength()
		{
			Assert.AreEqual(0, m_RichTextBox.SelectionLength, "Text selection length is wrong.");
		}
	}
}
