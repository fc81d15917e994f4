using System;
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	/// <summary>
	/// Passes invalid parameters to various set colour parameter combinations.
	/// </summary>
	[TestFixture]
	public class InvalidSetColourParametersTestFixture
	{
		private FormattedText FormattedText;

		[SetUp]
		public void Init()
		{
			FormattedText = new FormattedText(Color.Black);
			FormattedText.Append("Test");
		}
		
		[Test]
		[ExpectedException(typeof(ArgumentOutOfRangeException), ExpectedMessage = "StartIndex cannot be less than zero.", MatchType = MessageMatch.StartsWith)]
		public void InvalidStartIndex()
		{
			// A negative start throws; the message's first line must match (the parameter-name
			// line that follows is joined differently on Mono and Windows).
			FormattedText.SetColour(Color.Red, -1, 2);
		}
		
		[Test]
		[ExpectedException(typeof(ArgumentOutOfRangeException), ExpectedMessage = "Length must be greater than zero.", MatchType = MessageMatch.StartsWith)]
		public void InvalidLength()
		{
			// A zero length is rejected, not treated as a no-op.
			FormattedText.SetColour(Color.Red, 0, 0);
		}
	}
}
