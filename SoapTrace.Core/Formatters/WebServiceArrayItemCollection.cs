/*
 * Keeps array item settings in order, so SoapMessageFormatter applies the nth setting to the nth
 * item element of an array parameter.
 */
using System;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Typed wrapper around CollectionBase holding WebServiceArrayItem objects.
	/// </summary>
	public class WebServiceArrayItemCollection : System.Collections.CollectionBase
	{
		public WebServiceArrayItemCollection()
		{
		}

		public WebServiceArrayItem this[int index]
		{
			get
			{
				return ((WebServiceArrayItem)(List[index]));
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Returns the index the item was stored at.
		/// </summary>
		public int Add(WebServiceArrayItem val)
		{
			return this.List.Add(val);
		}
	}
}
