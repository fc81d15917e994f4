/*
 * Exercises saving and loading SoapTraceConfiguration against the real per-user config file in the
 * user configuration folder. SetUp moves any existing user file aside under a .backup name, so
 * every test starts without one. TearDown deletes whatever the test wrote and moves the backup
 * back. The tests either save a configuration with chosen values and load it again, or load with
 * no user file and compare the result against the application config.
 */
using System;
using System.IO;
using NUnit.Framework;
using SoapTrace.Core;
using SoapTrace.Core.Formatters;
using SoapTrace.Tests.Config;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Tests loading and saving the user config file.
	/// </summary>
	[TestFixture]
	public class UserConfigTestFixture
	{
		private SoapTraceConfiguration Config;
		/// <summary>
		/// Records whether SetUp moved a user file aside, so that TearDown knows whether to restore
		/// it.
		/// </summary>
		private bool UserConfigExists;
		
		[SetUp]
		public void Init()
		{
			Config = new SoapTraceConfiguration();
			Config.DebugMessagesCount = 111;
			
			string userConfigFile = 
				Path.Combine(SoapTraceConfiguration.UserConfigurationFolder,
					"SoapTrace.exe.user.config");

			UserConfigExists = File.Exists(userConfigFile);
			if(UserConfigExists) {
				string backupUserConfigFile = userConfigFile + ".backup";
				// File.Move throws if a file with the backup name already exists.
				File.Move(userConfigFile, backupUserConfigFile);
			}
		}
		
		[TearDown]
		public void TearDown()
		{
			string userConfigFile = 
				Path.Combine(SoapTraceConfiguration.UserConfigurationFolder,
					"SoapTrace.exe.user.config");
					
			// The test's file has to be deleted first, because moving the backup back fails while
			// a file of that name exists.
			if(File.Exists(userConfigFile)) {
				File.Delete(userConfigFile);
			}

			if(UserConfigExists) {
				File.Move(userConfigFile + ".backup", userConfigFile);
			}
		}
		
		[Test]
		public void Save()
		{
			string userConfigFile = 
				Path.Combine(SoapTraceConfiguration.UserConfigurationFolder,
					"SoapTrace.exe.user.config");					
					
			// Relies on SetUp having moved any existing user file aside.
			Assert.IsFalse(File.Exists(userConfigFile), "User config file should not exist");
			Config.Save();
			Assert.IsTrue(File.Exists(userConfigFile), "User config file should exist");
		}
		
		/// <summary>
		/// Check that the SoapTrace.exe.config file gets settings if no user config file exists.
		/// </summary>
		[Test]
		public void Load()
		{
			string userConfigFile = 
				Path.Combine(SoapTraceConfiguration.UserConfigurationFolder,
					"SoapTrace.exe.user.config");

			Assert.IsFalse(File.Exists(userConfigFile), "User config file should not exist");

			// With no user file, Load must give the values that TestConfig reads from the
			// application config.
			Config = SoapTraceConfiguration.Load();
			
			SoapTraceConfiguration configInApplicationFile =
				TestConfig.GetSoapTraceConfig();
			
			Assert.AreEqual(configInApplicationFile.DebugMessagesCount, Config.DebugMessagesCount,
				"DebugMessagesCount in config is incorrect.");

			Assert.AreEqual(configInApplicationFile.MessageFormatterEntries.Count, Config.MessageFormatterEntries.Count, 
				"Wrong number of message formatters.");		
		}
		
		/// <summary>
		/// Check that the user config file gets used instead of the default.
		/// </summary>
		[Test]
		public void LoadUserSettings()
		{
			int debugMessagesCount = 54;
			Config.DebugMessagesCount = debugMessagesCount;
			
			MessageFormatterEntry messageFormatter = new MessageFormatterEntry();
			messageFormatter.FullTypeName = "Foo.Tests.Formatter.Foo, Foo.Tests";
			Config.MessageFormatterEntries.Add(messageFormatter);

			// Save is reused here as a helper, so it also asserts that the file is absent
			// beforehand and present afterwards.
			Save();
			
			Config = SoapTraceConfiguration.Load();

			Assert.AreEqual(debugMessagesCount, Config.DebugMessagesCount,
				"DebugMessagesCount is incorrect.");
			// Loading must return exactly the one formatter entry that was saved.
			Assert.AreEqual(1, Config.MessageFormatterEntries.Count, "Did not read in message formatters.");
		}

		/// <summary>
		/// The settings, the window's layout and the logger's settings come back after a restart.
		/// </summary>
		[Test]
		public void LoadProgramSettings()
		{
			// Covers top-level options, the nested main form settings and the logger settings, all
			// of which must survive one Save and Load.
			Config.UseProxyServer = false;
			Config.UseWinPcap = true;
			Config.NetworkInterface = "lo";
			Config.RemoteServerPort = 8080;
			Config.MainForm.ClientSize = new System.Drawing.Size(800, 600);
			Config.MainForm.ViewSoapEnvelope = false;
			Config.SoapMessageLogger.Enabled = true;
			Save();

			Config = SoapTraceConfiguration.Load();

			Assert.IsFalse(Config.UseProxyServer);
			Assert.IsTrue(Config.UseWinPcap);
			Assert.AreEqual("lo", Config.NetworkInterface);
			Assert.AreEqual(8080, Config.RemoteServerPort);
			Assert.AreEqual(new System.Drawing.Size(800, 600), Config.MainForm.ClientSize);
			Assert.IsFalse(Config.MainForm.ViewSoapEnvelope);
			Assert.IsTrue(Config.SoapMessageLogger.Enabled);
		}
	}
}
