/*
 * Checks that a string with no line break, "foo", becomes one Line that holds the whole text, with
 * an empty terminator and a length of 3.
 */
namespace SoapTrace.Tests.Lines
{
    using NUnit.Framework;
    using SoapTrace.Core.Formatters;

    [TestFixture]
    public class SingleLineTestFixture
    {
        [SetUp]
        public void Init()
        {
            // Runs before each test, so each test reads its own parse of "foo".
            this.Lines = LineCollection.GetLines("foo");
            Line = this.Lines[0];
        }

        [Test]
        public void LineCount()
        {
            Assert.AreEqual(1, this.Lines.Count, "Should be only one line.");
        }

        [Test]
        public void LineText()
        {
            Assert.AreEqual("foo", Line.Text, "Line text is wrong.");
        }

        [Test]
        public void LineTerminator()
        {
            Assert.AreEqual(string.Empty, Line.Terminator, "Line's terminator is incorrect");
        }

        [Test]
        public void LineLength()
        {
            // Expects 3, the character count of "foo"; the terminator is empty here.
            Assert.AreEqual(3, Line.Length, "Line length is incorrect.");
        }

        private LineCollection Lines;
        private Line Line;
    }
}
