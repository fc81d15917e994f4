/*
 * Puts escaped entity references inside element A and checks that the whole run, which starts at
 * index 3 just after "<A>", takes the element text colour.
 */
using NUnit.Framework;

namespace SoapTrace.Tests.RichTextBoxXml
{
	[TestFixture]
    [Ignore("Not yet implemented")]
	public class EntityRefFormatTestFixture : RichTextBoxXmlTestFixtureBase
	{
		private string Text = "<A>&lt;font color=red&gt;A&lt;/font&gt;User</A>";
		
		[SetUp]
		public void Init()
		{
			Init(Text);
		}

		[Test]
		public void ElementTextColour()
		{
			Assert.AreEqual(Formatter.ElementTextColour, GetTextColour("&lt;font color=red&gt;A&lt;/font&gt;User", 3), "Element text colour is wrong.");
		}
	}
}
