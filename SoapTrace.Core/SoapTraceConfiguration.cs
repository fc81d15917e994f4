using System;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;
using SoapTrace.Core.Diagnostics;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Core
{
	/// <summary>
	/// The settings SoapTrace keeps across runs. The defaults come from the application config's
	/// soapTrace section; the user's own settings are saved with XmlSerializer to
	/// SoapTrace.exe.user.config in the UserConfigurationFolder.
	/// </summary>
	[XmlRoot("soapTrace")]
	public class SoapTraceConfiguration
	{
		public SoapTraceConfiguration()
		{
		}

		/// <summary>
		/// Reads the user config file when it exists, otherwise the application config's
		/// soapTrace section.
		/// </summary>
		public static SoapTraceConfiguration Load()
		{
			SoapTraceConfiguration config = null;

			if (File.Exists(UserConfigurationFileName))
			{
				using (StreamReader reader = new StreamReader(UserConfigurationFileName))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(SoapTraceConfiguration));
					config = (SoapTraceConfiguration)serializer.Deserialize(reader);
				}
			}
			else
			{
				config = (SoapTraceConfiguration)ConfigurationManager.GetSection(SectionName);
			}

			// With neither file the class defaults are used.
			if (config == null)
			{
				config = new SoapTraceConfiguration();
			}

			return config;
		}

		/// <summary>
		/// Writes the settings to the user config file, creating its folder if needed.
		/// </summary>
		public void Save()
		{
			Directory.CreateDirectory(UserConfigurationFolder);

			using (StreamWriter writer = new StreamWriter(UserConfigurationFileName))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(SoapTraceConfiguration));
				serializer.Serialize(writer, this);
			}
		}

		/// <summary>
		/// The per-user folder that holds SoapTrace.exe.user.config.
		/// </summary>
		public static string UserConfigurationFolder
		{
			get
			{
				return Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
					"SoapTrace.Net");
			}
		}

		/// <summary>
		/// The most debug messages the program keeps.
		/// </summary>
		[XmlElement("debugMessagesCount")]
		public int DebugMessagesCount
		{
			get { return m_DebugMessagesCount; }
			set { m_DebugMessagesCount = value; }
		}

		/// <summary>
		/// The message formatters the program creates by type name.
		/// </summary>
		[XmlArray("messageFormatters")]
		public MessageFormatterEntryCollection MessageFormatterEntries
		{
			get { return m_MessageFormatterEntries; }
		}

		[XmlElement("useProxyServer")]
		public bool UseProxyServer
		{
			get { return m_UseProxyServer; }
			set { m_UseProxyServer = value; }
		}

		[XmlElement("useWinPcap")]
		public bool UseWinPcap
		{
			get { return m_UseWinPcap; }
			set { m_UseWinPcap = value; }
		}

		[XmlElement("useRawSockets")]
		public bool UseRawSockets
		{
			get { return m_UseRawSockets; }
			set { m_UseRawSockets = value; }
		}

		[XmlElement("proxyServerListeningPort")]
		public int ProxyServerListeningPort
		{
			get { return m_ProxyServerListeningPort; }
			set { m_ProxyServerListeningPort = value; }
		}

		[XmlElement("remoteServerIPAddress")]
		public string RemoteServerIPAddress
		{
			get { return m_RemoteServerIPAddress; }
			set { m_RemoteServerIPAddress = value; }
		}

		[XmlElement("remoteServerPort")]
		public int RemoteServerPort
		{
			get { return m_RemoteServerPort; }
			set { m_RemoteServerPort = value; }
		}

		/// <summary>
		/// The device name of the network interface used for packet capture.
		/// </summary>
		[XmlElement("networkInterface")]
		public string NetworkInterface
		{
			get { return m_NetworkInterface; }
			set { m_NetworkInterface = value; }
		}

		[XmlElement("mainForm")]
		public MainFormConfiguration MainForm
		{
			get { return m_MainForm; }
			set { m_MainForm = value; }
		}

		[XmlElement("soapMessageLogger")]
		public SoapMessageLoggerConfiguration SoapMessageLogger
		{
			get { return m_SoapMessageLogger; }
			set { m_SoapMessageLogger = value; }
		}

		private static string UserConfigurationFileName
		{
			get { return Path.Combine(UserConfigurationFolder, "SoapTrace.exe.user.config"); }
		}

		/// <summary>
		/// The name of the section in the application config.
		/// </summary>
		private const string SectionName = "soapTrace";

		private int m_DebugMessagesCount = 100;
		private MessageFormatterEntryCollection m_MessageFormatterEntries = new MessageFormatterEntryCollection();

		/// <summary>
		/// The defaults are those of the settings form.
		/// </summary>
		private bool m_UseProxyServer = true;
		private bool m_UseWinPcap;
		private bool m_UseRawSockets;
		private int m_ProxyServerListeningPort = 7001;
		private string m_RemoteServerIPAddress = "localhost";
		private int m_RemoteServerPort = 80;
		private string m_NetworkInterface = string.Empty;

		private MainFormConfiguration m_MainForm = new MainFormConfiguration();
		private SoapMessageLoggerConfiguration m_SoapMessageLogger = new SoapMessageLoggerConfiguration();
	}
}
