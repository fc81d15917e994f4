using System;
using System.Drawing;
using System.Windows.Forms;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Colours the XML held in part of a rich text box, leaving its text as it is.
	/// </summary>
	public class RichTextBoxXmlFormatter
	{
		public RichTextBoxXmlFormatter()
		{
		}

		public Color MarkupDelimiterColour
		{
			get { return m_XmlFormatter.MarkupDelimiterColour; }
		}

		public Color ElementColour
		{
			get { return m_XmlFormatter.ElementColour; }
		}

		public Color AttributeColour
		{
			get { return m_XmlFormatter.AttributeColour; }
		}

		public Color AttributeValueColour
		{
			get { return m_XmlFormatter.AttributeValueColour; }
		}

		public Color ElementTextColour
		{
			get { return m_XmlFormatter.ElementTextColour; }
		}

		public Color CommentColour
		{
			get { return m_XmlFormatter.CommentColour; }
		}

		public Color CDataColour
		{
			get { return m_XmlFormatter.CDataColour; }
		}

		/// <summary>
		/// Colours the XML from startIndex for length characters, then puts the caret at the end
		/// of the text. Line breaks in the box are first made single "\n" characters, as Windows
		/// holds them, so that positions count the same everywhere.
		/// </summary>
		public void Format(RichTextBox richTextBox, int startIndex, int length)
		{
			string text = RichTextBoxFormatter.MakeLineBreaksSingle(richTextBox);

			if (startIndex + length > text.Length)
			{
				length = text.Length - startIndex;
			}

			FormattedText formattedText = m_XmlFormatter.Colour(text.Substring(startIndex, length));
			int itemStart = startIndex;

			foreach (FormattedTextItem item in formattedText.Items)
			{
				richTextBox.Select(itemStart, item.Text.Length);
				richTextBox.SelectionColor = item.Colour;
				itemStart += item.Text.Length;
			}

			richTextBox.Select(richTextBox.TextLength, 0);
		}

		private XmlFormatter m_XmlFormatter = new XmlFormatter();
	}
}
