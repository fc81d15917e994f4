/*
 * Runs XmlFormatter.Format on a string to get a FormattedText. GetTextColour checks that the text
 * at an index matches, then returns the colour FormattedText reports for that range; Init must run
 * before GetTextColour.
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.XmlFormatting
{
	public class XmlFormatterTestFixtureBase
	{
		private FormattedText m_FormattedText;

		private XmlFormatter m_Formatter;
		
		public FormattedText FormattedText {
			get { return m_FormattedText; }
		}
		
		public XmlFormatter Formatter {
			get { return m_Formatter; }
		}
		
		public void Init(string text)
		{
			m_Formatter = new XmlFormatter();
			m_FormattedText = m_Formatter.Format(text);
		}
		
		protected Color GetTextColour(string text, int index)
		{
			// Check the formatted text holds the correct text.
			string textAtIndex = m_FormattedText.Text.Substring(index, text.Length);
			Assert.AreEqual(text, textAtIndex, "Unexpected text at index.");

			return m_FormattedText.GetColour(index, text.Length);
		}
	}
}
