/*
 * Writes each logged request and response to its own XML file in Folder, named after the current
 * local time, but only while Enabled. The folder is created on demand. IOExceptions from creating
 * or writing are logged at debug level and swallowed, while other exceptions reach the caller.
 */
using System;
using System.IO;
using SoapTrace.Core.Communication;

namespace SoapTrace.Core.Diagnostics
{
	public sealed class SoapMessageLogger : ISoapMessageLogger
	{
		public SoapMessageLogger()
		{
		}
		
		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public string Folder
		{
			get { return m_LogFileFolder; }
			set { m_LogFileFolder = value; }
		}

		public void Log(string serverAddressFilter,
						int serverFilterPort, 
						SoapRequestAndResponse requestAndResponse)
		{
			if (m_Enabled)
			{
				try
				{
					CreateLogFolder();
					WriteLogFile(serverAddressFilter, serverFilterPort, requestAndResponse);
				}
				catch (IOException e)
				{
					Logger.LogDebug("Unable to log soap request/response. " + e.ToString());
				}
			}
		}

		private void WriteLogFile(string serverAddressFilter,
								  int serverPortFilter, 
								  SoapRequestAndResponse requestAndResponse)
		{
			// Underscores stand where Windows file names forbid colons. Names are unique only to
			// the millisecond, and a repeated name overwrites the earlier file.
			String logFileName = DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss_fff" ) + ".xml";

			SoapMessageLogFile.Save(
				Path.Combine(m_LogFileFolder, logFileName), 
				serverAddressFilter,
				serverPortFilter,
				requestAndResponse);
		}

		private void CreateLogFolder()
		{
			if (!Directory.Exists(m_LogFileFolder))
			{
				Directory.CreateDirectory(m_LogFileFolder);
			}
		}

		private bool m_Enabled;
		private string m_LogFileFolder = string.Empty;
	}
}
