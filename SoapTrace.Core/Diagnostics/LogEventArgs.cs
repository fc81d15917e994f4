using System;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// The entry just logged.
	/// </summary>
	public class LogEventArgs : EventArgs
	{
		public LogEventArgs(LogEntry logEntry)
		{
			m_LogEntry = logEntry;
		}

		public LogEntry LogEntry
		{
			get { return m_LogEntry; }
		}

		private LogEntry m_LogEntry;
	}
}
