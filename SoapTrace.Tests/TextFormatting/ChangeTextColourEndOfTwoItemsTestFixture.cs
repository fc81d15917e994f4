/*
 * Recolours the last four characters of "FooBar" red, where "Foo" is blue and "Bar" is white.
 * SetColour(Red, 2, 4) splits "Foo" and covers all of "Bar", leaving blue "Fo" and red "oBar".
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	[TestFixture]
	public class ChangeTextColourEndOfTwoItemsTestFixture : TextFormattingTestFixtureBase
	{
		[SetUp]
		public void Init()
		{
			// Expected items.
			ExpectedItems = new FormattedTextItemCollection();
			ExpectedItems.Add(new FormattedTextItem("Fo", Color.Blue));
			ExpectedItems.Add(new FormattedTextItem("oBar", Color.Red));
			
			// Formatted text
			FormattedText = new FormattedText(Color.Blue);
			FormattedText.Append("Foo");
			FormattedText.Append("Bar", Color.White);
			
			FormattedText.SetColour(ExpectedItems[1].Colour, ExpectedItems[0].Text.Length, ExpectedItems[1].Text.Length);
		}
	}
}
