/*
 * Log, LogDebug, LogWarning and LogError each tag a message with a level and pass it to
 * AddLogEntry, which wraps it in a LogEntry and raises LogEntryAdded with a null sender.
 */
using System;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// Raises LogEntryAdded for every message logged at or above Level.
	/// </summary>
	public sealed class Logger
	{
		private Logger()
		{
		}

		/// <summary>
		/// Messages below this level are dropped.
		/// </summary>
		public static LogLevel Level
		{
			get { return m_Level; }
			set { m_Level = value; }
		}

		public static event LogEventHandler LogEntryAdded;

		public static void Log(string message)
		{
			AddLogEntry(message, LogLevel.Info);
		}

		public static void LogDebug(string message)
		{
			AddLogEntry(message, LogLevel.Debug);
		}

		public static void LogWarning(string message)
		{
			AddLogEntry(message, LogLevel.Warn);
		}

		public static void LogError(string message)
		{
			AddLogEntry(message, LogLevel.Error);
		}

		private static void AddLogEntry(string message, LogLevel level)
		{
			// Copying the event to a local means a handler removed on another thread after the
			// null check cannot make the call fail.
			LogEventHandler handler = LogEntryAdded;

			if (level >= m_Level && handler != null)
			{
				handler(null, new LogEventArgs(new LogEntry(message, level)));
			}
		}

		/// <summary>
		/// Debug is the lowest level, so every message passes until Level is raised.
		/// </summary>
		private static LogLevel m_Level = LogLevel.Debug;
	}
}
