/*
 * Gives derived fixtures three shared tests. Each derived SetUp fills FormattedText and
 * ExpectedItems, and the inherited tests compare them item by item for colour and text and check
 * that the item counts match.
 */
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
	/// <summary>
	/// Base class for test fixtures testing various text formatting.
	/// </summary>
	[TestFixture]
	public abstract class TextFormattingTestFixtureBase
	{
		private FormattedText m_FormattedText;
		private FormattedTextItemCollection m_ExpectedItems;

		public FormattedText FormattedText {
			get { return m_FormattedText; }
			set { m_FormattedText = value; }
		}
		
		public FormattedTextItemCollection ExpectedItems {
			get { return m_ExpectedItems; }
			set { m_ExpectedItems = value; }
		}

		[Test]
		public void ExpectedColours()
		{
			// Walks the expected list and reads the actual items at the same positions, so extra
			// actual items are caught only by ExpectedItemCount.
			for(int index = 0; index < m_ExpectedItems.Count; ++index) {
				FormattedTextItem expectedItem = m_ExpectedItems[index];
				FormattedTextItem actualItem = m_FormattedText.Items[index];
				Assert.AreEqual(expectedItem.Colour, actualItem.Colour, "Colour incorrect for Item=" + expectedItem.Text);
			}
		}
		
		[Test]
		public void ExpectedText()
		{
			// Same walk as ExpectedColours but compares text, so a range split at the wrong index
			// shows up here.
			for(int index = 0; index < m_ExpectedItems.Count; ++index) {
				FormattedTextItem expectedItem = m_ExpectedItems[index];
				FormattedTextItem actualItem = m_FormattedText.Items[index];
				Assert.AreEqual(expectedItem.Text, actualItem.Text, "Text incorrect for Item=" + expectedItem.Text);
			}
		}
		
		[Test]
		public void ExpectedItemCount()
		{
			Assert.AreEqual(m_ExpectedItems.Count, m_FormattedText.Items.Count, "Unexpected item count.");
		}
	}
}
