/*
 * Creates the configured ISoapMessageLogger from its type and assembly names and forwards enable,
 * folder and log calls to it. Enabled and folder changes are written back into the shared
 * configuration object. If no logger was created, Log does nothing, but the configuration still
 * records the settings. Log and the LogFolder setter lock the configuration object, so a folder
 * change does not overlap a write.
 */
using System;
using System.IO;
using System.Runtime.Remoting;

namespace SoapTrace.Core.Diagnostics
{
	public class SoapMessageLoggingManager
	{
		public SoapMessageLoggingManager(SoapMessageLoggerConfiguration config)
		{
			m_Config = config;

			// An empty name, including the case where the type string had no usable comma, skips
			// creation and leaves the logger null.
			if (config.TypeName.Length > 0 && config.AssemblyName.Length > 0)
			{
				CreateSoapMessageLogger(config.TypeName, config.AssemblyName, config.Enabled, config.Folder);
			}
			else
			{
				Logger.LogDebug("SoapMessageLogger type and assembly name not specified in config.");
			}
		}

		public bool LoggingEnabled
		{
			get 
			{ 
				return m_Config.Enabled;
			}
			
			set 
			{
				m_Config.Enabled = value;
				
				if (m_SoapMessageLogger != null)
				{
					m_SoapMessageLogger.Enabled = value;
				}
			}
		}

		public string LogFolder
		{
			get 
			{
				return m_Config.Folder;
			}

			set 
			{
				lock(m_Config)
				{
					SetLogFileFolder(value);
				}
			}
		}

		public void Log(string serverAddressFilter,
						int serverPortFilter, 
						Communication.SoapRequestAndResponse requestAndResponse)
		{
			if (m_SoapMessageLogger != null && m_SoapMessageLogger.Enabled)
			{
				lock(m_Config)
				{
					m_SoapMessageLogger.Log(serverAddressFilter, serverPortFilter, requestAndResponse);
				}
			}
		}

		private void CreateSoapMessageLogger(string typeName, string assemblyName, bool enabled, string folder)
		{
			Logger.Log("Creating SoapMessageLogger...");
			
			try
			{
				// Loads the assembly by name and instantiates the type through its public
				// parameterless constructor. Only FileNotFoundException is caught here, so other
				// load failures propagate out of the constructor.
				ObjectHandle objHandle = Activator.CreateInstance(assemblyName, typeName);
				ISoapMessageLogger logger = objHandle.Unwrap() as ISoapMessageLogger;
				
				if (logger != null)
				{
					Logger.Log("Created SoapMessageLogger '" + typeName + ", " + assemblyName + "'.");
				
					m_SoapMessageLogger = logger;
					m_SoapMessageLogger.Enabled = enabled;
				
					SetLogFileFolder(folder);
				}
				else
				{
					Logger.LogError("SoapMessageLogger '" + typeName + ", " + assemblyName + 
									"' does not implement the ISoapMessageLogger interface.");
				}
			}
			catch (FileNotFoundException fileNfEx)
			{
				Logger.LogError("Could not create '" + typeName + ", " + assemblyName + "'.  " + fileNfEx.ToString());
			}
			
			Logger.Log("Created SoapMessageLogger.");
		}

		private void SetLogFileFolder(string folder)
		{
			// An empty folder, whether from the config or the setter, falls back to the per-user
			// LocalApplicationData default. The resolved path is stored back into the config.
			if (folder.Length == 0)
			{
				folder = m_DefaultLogFileFolder;
			}

			m_Config.Folder = folder;

			if (m_SoapMessageLogger != null)
			{
				m_SoapMessageLogger.Folder = folder;
			}
		}

		private readonly static string m_DefaultLogFileFolder = 
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
						 "SoapTrace.Net\\Log");

		private ISoapMessageLogger m_SoapMessageLogger;
		private SoapMessageLoggerConfiguration m_Config;
	}
}
