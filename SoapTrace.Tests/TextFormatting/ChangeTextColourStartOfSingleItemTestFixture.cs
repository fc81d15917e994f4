using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	/// <summary>
	/// Tests the modifying of text at the start of a text item with 1 text item.
	/// </summary>
	[TestFixture]
	public class ChangeTextColourStartOfSingleItemTestFixture : TextFormattingTestFixtureBase
	{
		[SetUp]
		public void Init()
		{
			// Expected items.
			ExpectedItems = new FormattedTextItemCollection();
			ExpectedItems.Add(new FormattedTextItem("Foo", Color.Red));
			ExpectedItems.Add(new FormattedTextItem("Bar", Color.Blue));
			
			// Formatted text
			FormattedText = new FormattedText(Color.Blue);
			FormattedText.Append(ExpectedItems[0].Text + ExpectedItems[1].Text);
			// Start 0, length 3 leaves "Bar" as a second item in the default blue.
			FormattedText.SetColour(ExpectedItems[0].Colour, 0, ExpectedItems[0].Text.Length);
		}
	}
}
