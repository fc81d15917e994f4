/*
 * Splits one red item from the inside. After "First" (5 characters) and "Second" (6),
 * SetColour(Cyan, 11, 5) recolours "Third", so "SecondThirdFourth" becomes red "Second", cyan
 * "Third" and red "Fourth", while "First" stays blue.
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	[TestFixture]
	public class ChangeTextColourTwoItemsTextTestFixture : TextFormattingTestFixtureBase
	{
		[SetUp]
		public void Init()
		{
			// Expected items.
			ExpectedItems = new FormattedTextItemCollection();
			ExpectedItems.Add(new FormattedTextItem("First", Color.Blue));
			ExpectedItems.Add(new FormattedTextItem("Second", Color.Red));
			ExpectedItems.Add(new FormattedTextItem("Third", Color.Cyan));
			ExpectedItems.Add(new FormattedTextItem("Fourth", Color.Red));
			
			// Formatted text
			FormattedText = new FormattedText(Color.Black);
			FormattedText.Append("First", Color.Blue);
			FormattedText.Append("SecondThirdFourth", Color.Red);
			FormattedText.SetColour(Color.Cyan, ExpectedItems[0].Text.Length + ExpectedItems[1].Text.Length, ExpectedItems[2].Text.Length);
		}
	}
}
