using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	/// <summary>
	/// Tests modifying text in a second line using the line number.
	/// </summary>
	[TestFixture]
	public class ChangeTextColourViaLineNumTestFixture : TextFormattingTestFixtureBase
	{
		[SetUp]
		public void Init()
		{
			// Expected items.
			ExpectedItems = new FormattedTextItemCollection();
			ExpectedItems.Add(new FormattedTextItem("Foo\r\n", Color.Black));
			ExpectedItems.Add(new FormattedTextItem("Bar", Color.Red));
			
			// Formatted text
			FormattedText = new FormattedText(Color.Black);
			FormattedText.Append("Foo\r\nBar");

			// Convert line to char index then set its colour.
			int charIndex = FormattedText.GetCharIndexFromLine(1, 0);
			FormattedText.SetColour(ExpectedItems[1].Colour, charIndex, ExpectedItems[1].Text.Length);
		}
	}
}
