/*
 * Checks that a lone carriage return also ends a line: GetLines turns "foo\rbar" into two lines.
 * The first keeps "\r" as its terminator, and the second, at the end of input, gets an empty one.
 */
namespace SoapTrace.Tests.Lines
{
    using NUnit.Framework;
    using SoapTrace.Core.Formatters;

    [TestFixture]
    public class TwoCarriageReturnOnlyLinesTestFixture
    {
        [SetUp]
        public void Init()
        {
            this.Lines = LineCollection.GetLines("foo\rbar");
            FirstLine = this.Lines[0];
            SecondLine = this.Lines[1];
        }

        [Test]
        public void LineCount()
        {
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
            // The terminator is the single \r actually found, not a normalized newline, so Text
            // followed by Terminator gives back "foo\r" exactly.
            Assert.AreEqual("\r", FirstLine.Terminator, "Terminator should be a carriage return.");
        }

        [Test]
        public void SecondLineText()
        {
            Assert.AreEqual("bar", SecondLine.Text, "Incorrect second line text.");
        }

        [Test]
        public void SecondLineTerminator()
        {
            // As in the other fixtures, the last line has no terminator.
            Assert.AreEqual(string.Empty, SecondLine.Terminator, "Should be an empty string.");
        }

        private LineCollection Lines;
        private Line FirstLine;
        private Line SecondLine;
    }
}
