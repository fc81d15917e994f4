/*
 * Checks that GetLines splits "foo\r\nbar" at the two-character CRLF pair into exactly two lines.
 * The whole "\r\n" is kept as the first line's terminator. The last line has nothing after it, so
 * its terminator is empty.
 */
namespace SoapTrace.Tests.Lines
{
    using NUnit.Framework;
    using SoapTrace.Core.Formatters;

    [TestFixture]
    public class TwoCarriageReturnLinesTestFixture
    {
        [SetUp]
        public void Init()
        {
            this.Lines = LineCollection.GetLines("foo\r\nbar");
            FirstLine = this.Lines[0];
            SecondLine = this.Lines[1];
        }

        [Test]
        public void LineCount()
        {
            // A count of 2 shows that the \r and \n are taken as one break; splitting them
            // separately would give three lines.
            Assert.AreEqual(2, this.Lines.Count, "Should be only two lines.");
        }

        [Test]
        public void FirstLineText()
        {
            Assert.AreEqual("foo", FirstLine.Text, "Incorrect first line text.");
        }

        [Test]
        public void FirstLineTerminator()
        {
            Assert.AreEqual("\r\n", FirstLine.Terminator, "Terminator should be a newline.");
        }

        [Test]
        public void SecondLineText()
        {
            Assert.AreEqual("bar", SecondLine.Text, "Incorrect second line text.");
        }

        [Test]
        public void SecondLineTerminator()
        {
            // The final line of any input ends without a break, so its terminator is empty rather
            // than a newline.
            Assert.AreEqual(string.Empty, SecondLine.Terminator, "Should be an empty string.");
        }

        private LineCollection Lines;
        private Line FirstLine;
        private Line SecondLine;
    }
}
