using System;
using System.Windows.Forms;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Shows formatted text in a rich text box.
	/// </summary>
	public class RichTextBoxFormatter
	{
		private RichTextBoxFormatter()
		{
		}

		/// <summary>
		/// Replaces the box's text with the formatted text, each run in its colour, and puts the
		/// caret at the start.
		/// </summary>
		public static void Format(RichTextBox richTextBox, FormattedText formattedText)
		{
			richTextBox.Clear();

			foreach (FormattedTextItem item in formattedText.Items)
			{
				int start = richTextBox.TextLength;
				richTextBox.AppendText(item.Text);
				richTextBox.Select(start, richTextBox.TextLength - start);
				richTextBox.SelectionColor = item.Colour;
			}

			richTextBox.Select(0, 0);
		}
	}
}
