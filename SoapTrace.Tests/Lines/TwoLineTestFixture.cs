/*
 * Checks that a bare line feed splits "foo\nbar" into two lines: "foo" with terminator "\n", and
 * "bar" with an empty terminator because nothing follows it.
 */
namespace SoapTrace.Tests.Lines
{
    using NUnit.Framework;
    using SoapTrace.Core.Formatters;

    [TestFixture]
    public class TwoLineTestFixture
    {
        [SetUp]
        public void Init()
        {
            // Runs before each test so each reads a fresh parse; with the CR and CRLF fixtures
            // this covers the three break forms these tests use.
            this.Lines = LineCollection.GetLines("foo\nbar");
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
            // The terminator holds only the one "\n" character, which shows that a line feed is
            // not widened to "\r\n".
            Assert.AreEqual("\n", FirstLine.Terminator, "Terminator should be a newline.");
        }

        [Test]
        public void SecondLineText()
        {
            Assert.AreEqual("bar", SecondLine.Text, "Incorrect second line text.");
        }

        [Test]
        public void SecondLineTerminator()
        {
            Assert.AreEqual(string.Empty, SecondLine.Terminator, "Should be an empty string.");
        }

        private LineCollection Lines;
        private Line FirstLine;
        private Line SecondLine;
    }
}
