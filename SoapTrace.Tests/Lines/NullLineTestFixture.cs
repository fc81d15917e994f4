/*
 * Checks that GetLines rejects a null string by throwing ArgumentNullException instead of
 * returning a collection.
 */
namespace SoapTrace.Tests.Lines
{
    using System;
    using NUnit.Framework;
    using SoapTrace.Core.Formatters;

    [TestFixture]
    public class NullLineTestFixture
    {
        [Test]
        [ExpectedException(typeof(ArgumentNullException))]
        public void GetLines()
        {
            LineCollection.GetLines(null);
            // Reached only if no exception was thrown, and then it fails the test.
            Assert.Fail("ArgumentNullException should have been thrown before this line.");
        }
    }
}
