/*
 * Recolours a range that spans two items, blue "FirstSec" and cyan "ondThird". SetColour(Red, 5,
 * 6) covers "Sec" plus "ond", giving blue "First", red "Second" and cyan "Third".
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	[TestFixture]
	public class TwoItemTextRangeTestFixture : TextFormattingTestFixtureBase
	{
		[SetUp]
		public void Init()
		{
			// Expected items.
			ExpectedItems = new FormattedTextItemCollection();
			ExpectedItems.Add(new FormattedTextItem("First", Color.Blue));
			ExpectedItems.Add(new FormattedTextItem("Second", Color.Red));
			ExpectedItems.Add(new FormattedTextItem("Third", Color.Cyan));
			
			// Formatted text
			FormattedText = new FormattedText(Color.Black);
			FormattedText.Append("FirstSec", Color.Blue);
			FormattedText.Append("ondThird", Color.Cyan);
			FormattedText.SetColour(Color.Red, ExpectedItems[0].Text.Length, ExpectedItems[1].Text.Length);
		}
	}
}
