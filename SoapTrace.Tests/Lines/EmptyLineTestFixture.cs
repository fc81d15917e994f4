/*
 * Checks that LineCollection.GetLines turns an empty string into exactly one Line, not an empty
 * collection, and that this line has empty text, an empty terminator and a length of zero.
 */
namespace SoapTrace.Tests.Lines
{
    using NUnit.Framework;
    using SoapTrace.Core.Formatters;

    [TestFixture]
    public class EmptyLineTestFixture
    {
        [SetUp]
        public void Init()
        {
            // NUnit runs this before each test, so every test reads a fresh collection; taking
            // item 0 depends on empty input still yielding one line.
            this.Lines = LineCollection.GetLines(string.Empty);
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
            Assert.AreEqual(string.Empty, Line.Text, "Line text is wrong.");
        }

        [Test]
        public void LineTerminator()
        {
            Assert.AreEqual(string.Empty, Line.Terminator, "Line's terminator is incorrect");
        }

        [Test]
        public void LineLength()
        {
            Assert.AreEqual(0, Line.Length, "Line length is incorrect.");
        }

        private LineCollection Lines;
        private Line Line;
    }
}
