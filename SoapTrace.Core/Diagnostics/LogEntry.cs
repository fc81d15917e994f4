using System;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// One logged message with its level and the time it was logged.
	/// </summary>
	public class LogEntry
	{
		public LogEntry(string message, LogLevel level)
		{
			m_Message = message;
			m_Level = level;
			m_Time = DateTime.Now;
		}

		public string Message
		{
			get { return m_Message; }
		}

		public LogLevel Level
		{
			get { return m_Level; }
		}

		public DateTime Time
		{
			get { return m_Time; }
		}

		private string m_Message;
		private LogLevel m_Level;
		private DateTime m_Time;
	}
}
