using System.Configuration;
using SoapTrace.Core;

namespace SoapTrace.Tests.Config
{
	/// <summary>
	/// Static access to test settings. The constructor is private because no instances are needed.
	/// </summary>
	public class TestConfig
	{
		private TestConfig()
		{
		}

		/// <summary>
		/// The configuration as written in the test assembly's app config, whether or not a
		/// user config file exists.
		/// </summary>
		public static SoapTraceConfiguration GetSoapTraceConfig()
		{
			return (SoapTraceConfiguration)ConfigurationManager.GetSection("soapTrace");
		}
	}
}
