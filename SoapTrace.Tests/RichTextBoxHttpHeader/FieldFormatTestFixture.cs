/*
 * Formats a three-line HTTP request header in a RichTextBox with RichTextBoxHttpHeaderFormatter.
 * The tests check the colours given to both field names, the first colon and the first field
 * value, each found at a fixed character index.
 */
using NUnit.Framework;

namespace SoapTrace.Tests.RichTextBoxHttpHeader
{
    [TestFixture]
    public class FieldFormatTestFixture : RichTextBoxHttpHeaderTestFixtureBase
    {
        /// <summary>
        /// The request line takes 38 characters and the box holds its "\r\n" as one, so the
        /// "User-Agent" line starts at 39.
        /// </summary>
        private string Text = 
            "POST /webservices/latest.asmx HTTP/1.1\r\n" + 
            "User-Agent: Mozilla/4.0\r\n" +
            "Content-Type: text/xml\r\n" +
            "\r\n";

        [SetUp]
        public void Init()
        {
            Init(Text);
        }

        [Test]
        public void FirstFieldNameColour()
        {
            Assert.AreEqual(Formatter.FieldNameColour, GetTextColour("User-Agent", 39), "First field name text colour is wrong.");
        }

        [Test]
        public void SecondFieldNameColour()
        {
            // The User-Agent line with its line break spans 39 to 62, so "Content-Type" begins at
            // 63.
            Assert.AreEqual(Formatter.FieldNameColour, GetTextColour("Content-Type", 63), "Second field name text colour is wrong.");
        }

        [Test]
        public void FirstFieldDelimiterColour()
        {
            // The colon follows the ten letters of "User-Agent", 39 + 10 = 49; the space at 50
            // separates it from the value, which starts at 51.
            Assert.AreEqual(Formatter.FieldDelimiterColour, GetTextColour(":", 49), "First field delimiter text colour is wrong.");
        }

        [Test]
        public void FirstFieldValueColour()
        {
            Assert.AreEqual(Formatter.FieldValueColour, GetTextColour("Mozilla/4.0", 51), "First field value text colour is wrong.");
        }
    }
}
