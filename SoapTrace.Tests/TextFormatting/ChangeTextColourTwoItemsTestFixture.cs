using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	 /// <summary>
	 /// Tests the changing of text colour that lies over 2 different text items.
	 /// </summary>
	[TestFixture]
	public class ChangeTextColourTwoItemsTestFixture : TextFormattingTestFixtureBase
	{
		[SetUp]
		public void Init()
		{
			// Expected items.
			ExpectedItems = new FormattedTextItemCollection();
			ExpectedItems.Add(new FormattedTextItem("FooBar", Color.Red));
			
			// Formatted text
			FormattedText = new FormattedText(Color.Blue);
			FormattedText.Append("Foo", Color.Pink);
			FormattedText.Append("Bar", Color.White);
			
			// A range covering both items exactly merges them into a single item.
			FormattedText.SetColour(ExpectedItems[0].Colour, 0, ExpectedItems[0].Text.Length);
		}
	}
}
