/*
 * Holds a web service's operations; SoapMessageFormatter searches them in order and uses the first
 * whose name matches the web method.
 */
using System;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Typed wrapper around CollectionBase holding WebServiceOperation objects.
	/// </summary>
	public class WebServiceOperationCollection : System.Collections.CollectionBase
	{
		public WebServiceOperationCollection()
		{
		}

		public WebServiceOperation this[int index]
		{
			get
			{
				return ((WebServiceOperation)(List[index]));
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Returns the index the operation was stored at.
		/// </summary>
		public int Add(WebServiceOperation val)
		{
			return this.List.Add(val);
		}
	}
}
