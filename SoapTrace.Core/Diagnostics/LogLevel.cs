using System;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// How important a log entry is, least important first.
	/// </summary>
	public enum LogLevel
	{
		Debug,
		Info,
		Warn,
		Error
	}
}
