using System;
using System.Drawing;
using System.Text;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Text made of coloured runs. Neighbouring runs always differ in colour.
	/// </summary>
	public class FormattedText
	{
		/// <summary>
		/// Creates empty text; the colour is used by Append calls that give none.
		/// </summary>
		public FormattedText(Color defaultColour)
		{
			m_DefaultColour = defaultColour;
		}

		/// <summary>
		/// The coloured runs, in text order.
		/// </summary>
		public FormattedTextItemCollection Items
		{
			get { return m_Items; }
		}

		/// <summary>
		/// The whole text, the runs joined together.
		/// </summary>
		public string Text
		{
			get
			{
				StringBuilder text = new StringBuilder();

				foreach (FormattedTextItem item in m_Items)
				{
					text.Append(item.Text);
				}

				return text.ToString();
			}
		}

		/// <summary>
		/// Appends text in the default colour.
		/// </summary>
		public void Append(string text)
		{
			Append(text, m_DefaultColour);
		}

		/// <summary>
		/// Appends text in the given colour. It joins the last run when that has the same colour.
		/// </summary>
		public void Append(string text, Color colour)
		{
			if (text.Length == 0)
			{
				return;
			}

			int lastIndex = m_Items.Count - 1;

			if (lastIndex >= 0 && m_Items[lastIndex].Colour == colour)
			{
				m_Items[lastIndex] = new FormattedTextItem(m_Items[lastIndex].Text + text, colour);
			}
			else
			{
				m_Items.Add(new FormattedTextItem(text, colour));
			}
		}

		/// <summary>
		/// Colours the characters from startIndex for length characters, splitting and joining
		/// runs as needed.
		/// </summary>
		public void SetColour(Color colour, int startIndex, int length)
		{
			if (startIndex < 0)
			{
				throw new ArgumentOutOfRangeException("startIndex", "StartIndex cannot be less than zero.");
			}

			if (length <= 0)
			{
				throw new ArgumentOutOfRangeException("length", "Length must be greater than zero.");
			}

			int endIndex = startIndex + length;
			FormattedTextItemCollection oldItems = m_Items;
			m_Items = new FormattedTextItemCollection();
			int itemStart = 0;

			foreach (FormattedTextItem item in oldItems)
			{
				int itemEnd = itemStart + item.Text.Length;
				int colourStart = Math.Min(Math.Max(startIndex, itemStart), itemEnd);
				int colourEnd = Math.Max(Math.Min(endIndex, itemEnd), colourStart);

				Append(item.Text.Substring(0, colourStart - itemStart), item.Colour);
				Append(item.Text.Substring(colourStart - itemStart, colourEnd - colourStart), colour);
				Append(item.Text.Substring(colourEnd - itemStart), item.Colour);

				itemStart = itemEnd;
			}
		}

		/// <summary>
		/// Gets the colour of the characters from startIndex for length characters; Color.Empty
		/// when they are not all the same colour.
		/// </summary>
		public Color GetColour(int startIndex, int length)
		{
			Color colour = Color.Empty;
			bool found = false;
			int endIndex = startIndex + length;
			int itemStart = 0;

			foreach (FormattedTextItem item in m_Items)
			{
				int itemEnd = itemStart + item.Text.Length;

				if (itemEnd > startIndex && itemStart < endIndex)
				{
					if (found && item.Colour != colour)
					{
						return Color.Empty;
					}

					colour = item.Colour;
					found = true;
				}

				itemStart = itemEnd;
			}

			return colour;
		}

		/// <summary>
		/// Converts a zero based line number and column to an index into the text. Line breaks
		/// count as many characters as they hold ("\r\n" is two).
		/// </summary>
		public int GetCharIndexFromLine(int line, int column)
		{
			LineCollection lines = LineCollection.GetLines(Text);
			int index = 0;

			for (int lineIndex = 0; lineIndex < line; ++lineIndex)
			{
				index += lines[lineIndex].Length;
			}

			return index + column;
		}

		private Color m_DefaultColour;
		private FormattedTextItemCollection m_Items = new FormattedTextItemCollection();
	}
}
