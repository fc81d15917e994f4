using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	/// <summary>
	/// Tests the modifying of text at the end of a text item with 1 text item.
	/// </summary>
	[TestFixture]
	public class ChangeTextColourEndOfSingleItemTestFixture : TextFormattingTestFixtureBase
	{
		[SetUp]
		public void Init()
		{
			// Expected items.
			ExpectedItems = new FormattedTextItemCollection();
			ExpectedItems.Add(new FormattedTextItem("Foo", Color.Red));
			ExpectedItems.Add(new FormattedTextItem("Bar", Color.Blue));
			
			// Formatted text
			FormattedText = new FormattedText(Color.Red);
			FormattedText.Append(ExpectedItems[0].Text + ExpectedItems[1].Text);
			// Start 3, length 3 recolours only the tail; the head stays red.
			FormattedText.SetColour(ExpectedItems[1].Colour, ExpectedItems[0].Text.Length, ExpectedItems[1].Text.Length);
		}
	}
}
