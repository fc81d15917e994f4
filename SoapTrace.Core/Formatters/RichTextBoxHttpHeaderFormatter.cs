using System;
using System.Drawing;
using System.Windows.Forms;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Colours the HTTP header held in part of a rich text box, leaving its text as it is.
	/// </summary>
	public class RichTextBoxHttpHeaderFormatter
	{
		public RichTextBoxHttpHeaderFormatter()
		{
		}

		public Color FieldNameColour
		{
			get { return m_FieldNameColour; }
		}

		/// <summary>
		/// Colour of the ":" after a field name.
		/// </summary>
		public Color FieldDelimiterColour
		{
			get { return m_FieldDelimiterColour; }
		}

		public Color FieldValueColour
		{
			get { return m_FieldValueColour; }
		}

		/// <summary>
		/// Colours the header fields from startIndex for length characters; the first line there,
		/// the request or status line, is left alone. Afterwards the caret is at the end of the
		/// text. Line breaks in the box are first made single "\n" characters, as Windows holds
		/// them, so that positions count the same everywhere.
		/// </summary>
		public void Format(RichTextBox richTextBox, int startIndex, int length)
		{
			string text = RichTextBoxFormatter.MakeLineBreaksSingle(richTextBox);

			if (startIndex + length > text.Length)
			{
				length = text.Length - startIndex;
			}

			LineCollection lines = LineCollection.GetLines(text.Substring(startIndex, length));
			int lineStart = startIndex + lines[0].Length;

			for (int index = 1; index < lines.Count; ++index)
			{
				Line line = lines[index];
				int delimiterIndex = line.Text.IndexOf(':');

				if (delimiterIndex >= 0)
				{
					int valueIndex = delimiterIndex + 1;
					while (valueIndex < line.Text.Length && line.Text[valueIndex] == ' ')
					{
						++valueIndex;
					}

					SetColour(richTextBox, lineStart, delimiterIndex, m_FieldNameColour);
					SetColour(richTextBox, lineStart + delimiterIndex, 1, m_FieldDelimiterColour);
					SetColour(richTextBox, lineStart + valueIndex, line.Text.Length - valueIndex, m_FieldValueColour);
				}

				lineStart += line.Length;
			}

			richTextBox.Select(richTextBox.TextLength, 0);
		}

		private static void SetColour(RichTextBox richTextBox, int startIndex, int length, Color colour)
		{
			richTextBox.Select(startIndex, length);
			richTextBox.SelectionColor = colour;
		}

		private Color m_FieldNameColour = Color.Blue;
		private Color m_FieldDelimiterColour = Color.Black;
		private Color m_FieldValueColour = Color.Maroon;
	}
}
