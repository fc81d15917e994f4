/*
 * Checks that the static Logger raises its LogEntryAdded event with the right message and level
 * for each logging call, and that it raises nothing for calls below the current Logger.Level. Each
 * test starts with a new LogEntryCollection, which OnLogEntryAdded fills from the event, so the
 * tests assert on what the event delivered rather than on any state inside Logger. Logger and its
 * level are static and shared between tests, so Init resets the level and subscribes before every
 * test, and TearDown unsubscribes after it.
 */
using System;
using NUnit.Framework;
using SoapTrace.Core.Diagnostics;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Tests the <see cref="SoapTrace.Core.Diagnostics.Logger"/> class.
	/// </summary>
	[TestFixture]
	public class LoggerTestFixture
	{
		/// <summary>
		/// Kept so that TearDown can remove the same delegate instance that Init added to the
		/// static event.
		/// </summary>
		private LogEventHandler m_LogEventHandler;
		/// <summary>
		/// Receives every entry the event delivers; a new instance is made for each test, so counts
		/// start at zero.
		/// </summary>
		private LogEntryCollection m_LogEntries;
		
		[SetUp]
		public void Init()
		{
			m_LogEntries = new LogEntryCollection();
			// A limit of 10 is above the two entries at most that any test here logs, so only
			// LogEntryCollectionLimit, which lowers it, sees entries dropped.
			m_LogEntries.CountLimit = 10;
			// Logger.Level is static, so it is set back to Debug before every test; otherwise the
			// Info level set by ChangeLogLevel would stop LogDebug calls in later tests from
			// raising the event.
			Logger.Level = LogLevel.Debug;
			m_LogEventHandler = new LogEventHandler(OnLogEntryAdded);
			// From here on the static event calls into this fixture until TearDown removes the
			// handler.
			Logger.LogEntryAdded += m_LogEventHandler;			
		}

		[TearDown]
		public void TearDown()
		{
			// Skips removal if Init failed before the handler was created.
			if (m_LogEventHandler != null) {
				// Without this, a handler from an earlier test would stay attached; because it
				// writes to whichever m_LogEntries is current, one event would add the entry more
				// than once and break the count asserts.
				Logger.LogEntryAdded -= m_LogEventHandler;
			}
		}
		
		[Test]
		public void AddInfoLogEntry()
		{		
			string message = "Test";
			Assert.AreEqual(0, m_LogEntries.Count, "Should not be any log entries.");

			// Log takes no level argument, and the asserts below expect it to produce an Info
			// entry.
			Logger.Log(message);
			Assert.AreEqual(1, m_LogEntries.Count, "Should be one log entry.");
			LogEntry logEntry = m_LogEntries[0];
			Assert.AreEqual(message, logEntry.Message, "1st added message is incorrect.");
			Assert.AreEqual(LogLevel.Info, logEntry.Level, "Log level is incorrect.");

			message = "Another test...";
			Logger.Log(message);
			Assert.AreEqual(2, m_LogEntries.Count, "Should be two log entries.");
			logEntry = m_LogEntries[1];
			Assert.AreEqual(message, logEntry.Message, "2nd added message is incorrect.");
			Assert.AreEqual(LogLevel.Info, logEntry.Level, "Log level is incorrect.");			
		}
		
		[Test]
		public void LogError()
		{
			Assert.AreEqual(0, m_LogEntries.Count, "Should not be any entries.");
			
			string message = "Test";
			Logger.LogError(message);
			Assert.AreEqual(1, m_LogEntries.Count, "Should be one log entry.");
			LogEntry logEntry = m_LogEntries[0];
			Assert.AreEqual(message, logEntry.Message, "1st added message is incorrect.");
			Assert.AreEqual(LogLevel.Error, logEntry.Level, "Log level is incorrect.");
		}
		
		[Test]
		public void LogWarning()
		{
			Assert.AreEqual(0, m_LogEntries.Count, "Should not be any entries.");
			
			string message = "Test";
			Logger.LogWarning(message);
			Assert.AreEqual(1, m_LogEntries.Count, "Should be one log entry.");
			LogEntry logEntry = m_LogEntries[0];
			Assert.AreEqual(message, logEntry.Message, "1st added message is incorrect.");
			Assert.AreEqual(LogLevel.Warn, logEntry.Level, "Log level is incorrect.");
		}
		
		[Test]
		public void LogDebug()
		{
			Assert.AreEqual(0, m_LogEntries.Count, "Should not be any entries.");
			
			string message = "Test";
			Logger.LogDebug(message);
			Assert.AreEqual(1, m_LogEntries.Count, "Should be one log entry.");
			LogEntry logEntry = m_LogEntries[0];
			Assert.AreEqual(message, logEntry.Message, "1st added message is incorrect.");
			Assert.AreEqual(LogLevel.Debug, logEntry.Level, "Log level is incorrect.");
		}
		
		[Test]
		public void LogEvents()
		{
			// Log debug entry
			string message = "Test";
			Logger.LogDebug(message);
			Assert.AreEqual(1, m_LogEntries.Count, "Should be one log entry.");
			LogEntry logEntry = m_LogEntries[0];
			Assert.AreEqual(message, logEntry.Message, "1st added message is incorrect.");
			Assert.AreEqual(LogLevel.Debug, logEntry.Level, "1st added message log level is incorrect.");
			
			// Log info entry
			message = "Test 2";
			Logger.Log(message);
			Assert.AreEqual(2, m_LogEntries.Count, "Should be one log entry.");
			logEntry = m_LogEntries[1];
			Assert.AreEqual(message, logEntry.Message, "1st added message is incorrect.");
			Assert.AreEqual(LogLevel.Info, logEntry.Level, "1st added message log level is incorrect.");
		}
		
		[Test]
		public void LogEntryCollectionLimit()
		{
			m_LogEntries.CountLimit = 1;
			Assert.AreEqual(0, m_LogEntries.Count, "Should not be any log entries.");

			string message = "Test";
			Logger.Log(message);
			Assert.AreEqual(1, m_LogEntries.Count, "Should be one log entry.");
			LogEntry logEntry = m_LogEntries[0];
			Assert.AreEqual(message, logEntry.Message, "1st added message is incorrect.");
			Assert.AreEqual(LogLevel.Info, logEntry.Level, "Log level is incorrect.");

			message = "Another test...";
			Logger.LogDebug(message);
			// With the limit lowered to 1, the second entry is expected to replace the first
			// rather than be refused: the count stays at one and index 0 now holds the newer Debug
			// message.
			Assert.AreEqual(1, m_LogEntries.Count, "Should be one log entry.");
			logEntry = m_LogEntries[0];
			Assert.AreEqual(message, logEntry.Message, "2nd added message is incorrect.");
			Assert.AreEqual(LogLevel.Debug, logEntry.Level, "Log level is incorrect.");							
		}
		
		[Test]
		public void ChangeLogLevel()
		{
			// Raises the threshold above Debug for this test only; Init sets Debug again before
			// the next one.
			Logger.Level = LogLevel.Info;
			m_LogEntries.CountLimit = 1;
			Assert.AreEqual(0, m_LogEntries.Count, "Should not be any log entries.");
			
			// Debug not logged because level is set to Info.
			string message = "Debug";
			Logger.LogDebug(message);
			// No event is expected for a message below the threshold, so the count must still be
			// zero.
			Assert.AreEqual(0, m_LogEntries.Count, "Should not be any log entries.");
			
			// Log info message.
			message = "Info";
			Logger.Log(message);
			Assert.AreEqual(1, m_LogEntries.Count, "Should be one log entry.");
			LogEntry logEntry = m_LogEntries[0];
			Assert.AreEqual(message, logEntry.Message, "1st added message is incorrect.");
			Assert.AreEqual(LogLevel.Info, logEntry.Level, "Log level is incorrect.");							
		}
		
		private void OnLogEntryAdded(object sender, LogEventArgs e)
		{
			// Copies the entry out of the event arguments; this is the only path by which entries
			// reach m_LogEntries.
			m_LogEntries.Add(e.LogEntry);
		}
	}
}
