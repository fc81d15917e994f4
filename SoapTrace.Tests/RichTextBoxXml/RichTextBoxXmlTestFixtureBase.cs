/*
 * Base for the formatter fixtures. It builds a fresh unwrapped multiline RichTextBox holding the
 * given text, runs RichTextBoxXmlFormatter over all or part of it, and reads back the colour of a
 * piece of text by its index.
 */
using NUnit.Framework;
using System.Windows.Forms;
using System.Drawing;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.RichTextBoxXml
{
	public class RichTextBoxXmlTestFixtureBase
	{
		private RichTextBox m_RichTextBox;
		private RichTextBoxXmlFormatter m_Formatter;
		
		public RichTextBox RichTextBox
		{
			get { return m_RichTextBox; }
		}
			
		public RichTextBoxXmlFormatter Formatter
		{
			get { return m_Formatter; }
		}
		
		public void Init(string text)
		{
			m_RichTextBox = new RichTextBox();
			m_RichTextBox.Multiline = true;
			m_RichTextBox.WordWrap = false;
			m_RichTextBox.Text = text;
			m_Formatter = new RichTextBoxXmlFormatter();
			m_Formatter.Format(m_RichTextBox, 0, m_RichTextBox.Text.Length);
		}

		public void Init(string text, int startIndex, int length)
		{
			m_RichTextBox = new RichTextBox();
			m_RichTextBox.Multiline = true;
			m_RichTextBox.WordWrap = false;
			m_RichTextBox.Text = text;
			m_Formatter = new RichTextBoxXmlFormatter();
			m_Formatter.Format(m_RichTextBox, startIndex, length);
		}
		
		protected Color GetTextColour(string text, int index)
		{
			// Selecting moves the box's selection, so selection checks must run before any colour
			// lookup in a test. The assertion stops a wrong index from silently reading the colour
			// of other text.
			m_RichTextBox.Select(index, text.Length);
			Assert.AreEqual(text, m_RichTextBox.SelectedText, "Unexpected text at index.");
			return m_RichTextBox.SelectionColor;
		}
	}
}
