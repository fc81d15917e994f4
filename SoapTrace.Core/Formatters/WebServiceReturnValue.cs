using System;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// A web method's return value.
	/// </summary>
	public class WebServiceReturnValue : WebServiceParameter
	{
		public WebServiceReturnValue()
		{
		}
	}
}
