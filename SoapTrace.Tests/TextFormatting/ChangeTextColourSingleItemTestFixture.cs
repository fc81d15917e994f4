using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	/// <summary>
	/// Tests the modifying of a single text portion.
	/// </summary>
	[TestFixture]
	public class ChangeTextColourSingleItemTestFixture : TextFormattingTestFixtureBase
	{
		[SetUp]
		public void Init()
		{
			// Expected items.
			ExpectedItems = new FormattedTextItemCollection();
			ExpectedItems.Add(new FormattedTextItem("Test", Color.Red));
			
			// Formatted text
			FormattedText = new FormattedText(Color.Blue);
			FormattedText.Append(ExpectedItems[0].Text);
			// Recolouring all of the only item changes its colour without splitting it.
			FormattedText.SetColour(ExpectedItems[0].Colour, 0, ExpectedItems[0].Text.Length);
		}
	}
}
