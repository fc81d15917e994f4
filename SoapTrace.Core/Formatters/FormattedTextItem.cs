using System;
using System.Drawing;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// A run of text shown in one colour.
	/// </summary>
	public class FormattedTextItem
	{
		public FormattedTextItem(string text, Color colour)
		{
			m_Text = text;
			m_Colour = colour;
		}

		public string Text
		{
			get { return m_Text; }
		}

		public Color Colour
		{
			get { return m_Colour; }
		}

		private string m_Text = string.Empty;
		private Color m_Colour;
	}
}
