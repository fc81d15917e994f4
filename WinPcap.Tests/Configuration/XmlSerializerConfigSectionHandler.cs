/*
 * Loads test settings from the application configuration file. TestConfig reads plain appSettings
 * keys and one custom section. XmlSerializerConfigSectionHandler turns that section into a
 * TestConfigSection by deserializing the section node with XmlSerializer. The accessors reread the
 * configuration on each call.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace WinPcap.Tests.Configuration
{
	public class TestConfig
	{
		private TestConfig()
		{
		}

		public static Utils.NetworkInterfaceInfoCollection NetworkInterfaces
		{
			get
			{

				// GetSection returns null when no section of this name is declared, and the next
				// line then throws.
				TestConfigSection configData = (TestConfigSection)ConfigurationManager.GetSection( "TestConfigSection");
				return configData.NetworkInterfaces;

			}
		}

		public static string TcpPacketCaptureTestNetworkInterfaceDescription
		{

			get { return ConfigurationManager.AppSettings[ "deviceDescription" ]; }

		}

		public static string RemoteServerIPAddress
		{
			get { return ConfigurationManager.AppSettings[ "remoteServerIPAddress" ]; }
		}

		public static int RemoteServerPort
		{

			get
			{
				string port = ConfigurationManager.AppSettings[ "remoteServerPort" ];
				// A missing key gives null, which Convert.ToInt32 turns into 0; text that is not
				// numeric throws FormatException.
				return Convert.ToInt32( port );
			}

		}

	}

	/// <summary>
	/// Configuration section handler that uses XmlSerialization.
	/// </summary>
	public class XmlSerializerConfigSectionHandler : IConfigurationSectionHandler
	{

		public XmlSerializerConfigSectionHandler()
		{
		}
		
		public object Create(object parent, object configContext, XmlNode section)
		{

			XPathNavigator nav = section.CreateNavigator();
			string typename = (string)nav.Evaluate( "string( @type )" );
			// The section's type attribute must name a type that Type.GetType can resolve;
			// otherwise it returns null and the XmlSerializer constructor throws.
			Type t = Type.GetType( typename );
			XmlSerializer ser = new XmlSerializer( t );
			return ser.Deserialize( new XmlNodeReader( section ) );
		}

	} // class XmlSerializerConfigSectionHandler

	public class TestConfigSection
	{

		public TestConfigSection()
		{
		}
		
		/// <summary>
		/// Each repeated NetworkInterface child element becomes one item, with no wrapper element
		/// around them.
		/// </summary>
		[XmlElement( "NetworkInterface" )]
		public Utils.NetworkInterfaceInfoCollection NetworkInterfaces
		{
			get { return m_NetworkInterfaces;  }
			set { m_NetworkInterfaces = value; }
		} Utils.NetworkInterfaceInfoCollection m_NetworkInterfaces = new Utils.NetworkInterfaceInfoCollection();

	}


}
