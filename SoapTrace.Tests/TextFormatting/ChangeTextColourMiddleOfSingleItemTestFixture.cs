/*
 * Appends "FooBarTest" as one black item, then uses SetColour to make only "Bar" red. The tests
 * check that the single item is split into three, whose texts and colours match the pieces before,
 * inside and after the recoloured range.
 */
using System.Drawing;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.TextFormatting
{
    /// <summary>
    /// Tests the changing colour of text in the middle of a text item with 1 text item.
    /// </summary>
    [TestFixture]
    public class ChangeTextColourMiddleOfSingleItemTestFixture
    {
        private string m_Text1 = "Foo";
        private string m_Text2 = "Bar";
        private string m_Text3 = "Test";
        private Color m_DefaultTextColour = Color.Black;
        private Color m_SecondTextColour = Color.Red;
        private FormattedText m_FormattedText;
        private FormattedTextItem m_FirstTextItem;
        private FormattedTextItem m_SecondTextItem;
        private FormattedTextItem m_ThirdTextItem;

        [SetUp]
        public void Init()
        {
            m_FormattedText = new FormattedText(m_DefaultTextColour);
            m_FormattedText.Append(m_Text1 + m_Text2 + m_Text3);
            // Start 3 with length 3 covers characters 3 to 5, "Bar", which lie strictly inside the
            // item, so black text must remain on both sides of the split.
            m_FormattedText.SetColour(m_SecondTextColour, m_Text1.Length, m_Text2.Length);

            // The items are read back by position, so these fields assume the split keeps the
            // pieces in text order.
            m_FirstTextItem = m_FormattedText.Items[0];
            m_SecondTextItem = m_FormattedText.Items[1];
            m_ThirdTextItem = m_FormattedText.Items[2];
        }

        [Test]
        public void TextItemCount()
        {
            // Three items, rather than one or two, shows the range was cut out of the middle of
            // the item and not merged into a neighbour.
            Assert.AreEqual(3, m_FormattedText.Items.Count, "Expecting 3 text items.");
        }

        [Test]
        public void SecondTextItemTextColour()
        {
            Assert.AreEqual(m_SecondTextColour, m_SecondTextItem.Colour, "Second text item's colour is wrong.");
        }

        [Test]
        public void FirstTextItemTextColour()
        {
            Assert.AreEqual(m_DefaultTextColour, m_FirstTextItem.Colour, "First text item's colour is wrong.");
        }

        [Test]
        public void ThirdTextItemTextColour()
        {
            Assert.AreEqual(m_DefaultTextColour, m_ThirdTextItem.Colour, "Third text item's colour is wrong.");
        }

        [Test]
        public void SecondTextItemText()
        {
            Assert.AreEqual(m_Text2, m_SecondTextItem.Text, "Second item's text is wrong.");
        }

        [Test]
        public void FirstTextItemText()
        {
            Assert.AreEqual(m_Text1, m_FirstTextItem.Text, "First item's text is wrong.");
        }

        [Test]
        public void ThirdTextItemText()
        {
            Assert.AreEqual(m_Text3, m_ThirdTextItem.Text, "Third item's text is wrong.");
        }
    }
}
