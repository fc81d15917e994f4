using NUnit.Framework;

namespace SoapTrace.Tests.XmlFormatting
{
	/// <summary>
	/// Checks that data containing CDATA are displayed correctly.
	/// </summary>
	[TestFixture]
	public class CDataFormatTestFixture : XmlFormatterTestFixtureBase
	{
		private string Text = "<a><![CDATA[test]]></a>";
		
		[SetUp]
		public void Init()
		{
			Init(Text);
		}
		
		[Test]
		public void CDataTextColour()
		{
			// "test" starts after "<a><![CDATA[", at 12.
			Assert.AreEqual(Formatter.CDataColour, GetTextColour("test", 12), "CData text colour is wrong.");
		}
	}
}
