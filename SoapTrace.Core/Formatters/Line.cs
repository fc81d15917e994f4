using System;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// A line of text and the line break that ends it.
	/// </summary>
	public class Line
	{
		public Line(string text, string terminator)
		{
			m_Text = text;
			m_Terminator = terminator;
		}

		/// <summary>
		/// The line's text without its line break.
		/// </summary>
		public string Text
		{
			get { return m_Text; }
		}

		/// <summary>
		/// The line break ending the line ("\r\n", "\n" or "\r"); empty for the last line.
		/// </summary>
		public string Terminator
		{
			get { return m_Terminator; }
		}

		/// <summary>
		/// The length of the text plus its line break.
		/// </summary>
		public int Length
		{
			get { return m_Text.Length + m_Terminator.Length; }
		}

		private string m_Text = string.Empty;
		private string m_Terminator = string.Empty;
	}
}
