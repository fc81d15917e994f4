using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// The header of an HTTP request, whose start line names the method, the Uri and the version.
	/// </summary>
	public class SoapRequestHeader : SoapHeader
	{
		public SoapRequestHeader()
		{
		}

		/// <summary>
		/// The path of the request line, for example "/" for "GET / HTTP/1.1"; empty when there is
		/// none.
		/// </summary>
		public string Uri
		{
			get
			{
				string uri = String.Empty;
				string[] parts = StartLine.Split(' ');

				if (parts.Length > 1)
				{
					uri = parts[1];
				}

				return uri;
			}
		}
	}
}
