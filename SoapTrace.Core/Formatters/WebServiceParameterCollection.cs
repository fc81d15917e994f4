/*
 * Holds parameters by position: SoapMessageFormatter gives the nth child element of an operation
 * the nth parameter, and elements beyond the count get none.
 */
using System;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Typed wrapper around CollectionBase holding WebServiceParameter objects.
	/// </summary>
	public class WebServiceParameterCollection : System.Collections.CollectionBase
	{
		public WebServiceParameterCollection()
		{
		}

		public WebServiceParameter this[int index]
		{
			get
			{
				return ((WebServiceParameter)(List[index]));
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Returns the index the parameter was stored at.
		/// </summary>
		public int Add(WebServiceParameter val)
		{
			return this.List.Add(val);
		}
	}
}
