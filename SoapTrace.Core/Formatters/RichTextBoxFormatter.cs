using System;
using System.Text;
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
		/// caret at the start. Line breaks go into the box as single "\n" characters, as Windows
		/// holds them, so that the runs' positions count the same everywhere.
		/// </summary>
		public static void Format(RichTextBox richTextBox, FormattedText formattedText)
		{
			string[] itemTexts = new string[formattedText.Items.Count];
			StringBuilder text = new StringBuilder();

			for (int index = 0; index < itemTexts.Length; ++index)
			{
				itemTexts[index] = formattedText.Items[index].Text.Replace("\r\n", "\n");
				text.Append(itemTexts[index]);
			}

			// Setting the whole text once and then colouring it is much quicker under Mono than
			// appending the runs one by one.
			richTextBox.Text = text.ToString();

			int itemStart = 0;
			for (int index = 0; index < itemTexts.Length; ++index)
			{
				richTextBox.Select(itemStart, itemTexts[index].Length);
				richTextBox.SelectionColor = formattedText.Items[index].Colour;
				itemStart += itemTexts[index].Length;
			}

			richTextBox.Select(0, 0);
		}

		/// <summary>
		/// Makes the box's line breaks single "\n" characters, as Windows holds them, so that
		/// positions count the same everywhere, and returns its text.
		/// </summary>
		internal static string MakeLineBreaksSingle(RichTextBox richTextBox)
		{
			string text = richTextBox.Text;

			if (text.IndexOf("\r\n") >= 0)
			{
				text = text.Replace("\r\n", "\n");
				richTextBox.Text = text;
			}

			return text;
		}
	}
}
