using System;
using SoapTrace.Core.Communication;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// Logs request/response pairs; SoapMessageLoggingManager creates one by type name from
	/// config.
	/// </summary>
	public interface ISoapMessageLogger
	{
		bool Enabled
		{
			get;
			set;
		}

		string Folder
		{
			get;
			set;
		}

		void Log(string serverAddressFilter, int serverPortFilter, SoapRequestAndResponse requestAndResponse);
	}
}
