using System;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// Handles a new log entry.
	/// </summary>
	public delegate void LogEventHandler(object sender, LogEventArgs e);
}
