/*
 * Shared setup for the HTTP header fixtures. Init loads the text into a new non-wrapping,
 * multi-line RichTextBox and formats all of it with a new RichTextBoxHttpHeaderFormatter;
 * GetTextColour then reads back colours.
 */
using System.Drawing;
using NUnit.Framework;
using System.Windows.Forms;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.RichTextBoxHttpHeader
{
    public class RichTextBoxHttpHeaderTestFixtureBase
    {
        private RichTextBox m_RichTextBox;

        private RichTextBoxHttpHeaderFormatter m_Formatter;

        public RichTextBox RichTextBox
        {
            get
            {
                return m_RichTextBox;
            }
        }

        public RichTextBoxHttpHeaderFormatter Formatter
        {
            get
            {
                return m_Formatter;
            }
        }

        protected void Init(string text)
        {
            m_RichTextBox = new RichTextBox();
            m_RichTextBox.Multiline = true;
            m_RichTextBox.WordWrap = false;
            m_RichTextBox.Text = text;
            
            m_Formatter = new RichTextBoxHttpHeaderFormatter();
            // The length comes from the box's Text rather than the argument, because the box keeps
            // each "\r\n" as one character.
            m_Formatter.Format(m_RichTextBox, 0, m_RichTextBox.Text.Length);
        }

        protected Color GetTextColour(string text, int index)
		{
			m_RichTextBox.Select(index, text.Length);
			// Checks that the index lands on the expected text before the colour is read, so a
			// wrong offset fails here instead of returning a misleading colour.
			Assert.AreEqual(text, m_RichTextBox.SelectedText, "Unexpected text at index.");
			return m_RichTextBox.SelectionColor;
		}
    }
}
