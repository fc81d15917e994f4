using System.IO;
using System.Xml;
using NUnit.Framework;
using SoapTrace.Core;
using SoapTrace.Tests.Config;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Tests the custom config section handler.
	/// </summary>
	[TestFixture]
	public class ConfigSectionHandlerTestFixture
	{
		private XmlSerializerConfigSectionHandler m_Handler;
		private TestConfigSection m_ConfigSection;
		
		/// <summary>
		/// Sets up the a custom config section handler and loads it using the
		/// config settings from the configuration file.
		/// </summary>
		[TestFixtureSetUp]
		public void Init()
		{
			// The type attribute names the class the handler is to build, as an assembly-qualified
			// name.
			string configSection = @"<TestConfigSection type =""SoapTrace.Tests.Config.TestConfigSection, SoapTrace.Tests"">
	<Foo>Foo</Foo>
	<Bar>Bar</Bar>
</TestConfigSection> ";
			StringReader sr = new StringReader(configSection);
			XmlDocument doc = new XmlDocument();
			doc.Load(sr);
			
			m_Handler = new XmlSerializerConfigSectionHandler();
			// Null parent and context are passed; only the section node is given to the handler.
			m_ConfigSection = (TestConfigSection)m_Handler.Create(null, null, doc.DocumentElement);
		}
		
		/// <summary>
		/// Checks that values in the custom config section are correct.
		/// </summary>
		[Test]
		public void CheckConfigValues()
		{
			// Each element value must land in the property of the same name.
			Assert.AreEqual("Foo", m_ConfigSection.Foo);
			Assert.AreEqual("Bar", m_ConfigSection.Bar);
		}
	}
}
