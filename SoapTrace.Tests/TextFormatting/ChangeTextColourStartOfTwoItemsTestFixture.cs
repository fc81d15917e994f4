/*
 * Recolours the first four characters of "FooBar" red, where "Foo" is pink and "Bar" is white.
 * SetColour(Red, 0, 4) covers all of "Foo" plus "B", so the pink item disappears and only "ar"
 * stays white.
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	[TestFixture]
	public class ChangeTextColourStartOfTwoItemsTestFixture : TextFormattingTestFixtureBase
	{
		[SetUp]
		public void Init()
		{
			// Expected items.
			ExpectedItems = new FormattedTextItemCollection();
			ExpectedItems.Add(new FormattedTextItem("FooB", Color.Red));
			ExpectedItems.Add(new FormattedTextItem("ar", Color.White));
			
			// Formatted text
			FormattedText = new FormattedText(Color.Blue);
			FormattedText.Append("Foo", Color.Pink);
			FormattedText.Append("Bar", Color.White);
			
			FormattedText.SetColour(ExpectedItems[0].Colour, 0, ExpectedItems[0].Text.Length);
		}
	}
}
