using System;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Typed wrapper around CollectionBase holding WebService objects.
	/// </summary>
	public class WebServiceCollection : System.Collections.CollectionBase
	{
		public WebServiceCollection()
		{
		}

		public WebService this[int index]
		{
			get
			{
				return ((WebService)(List[index]));
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(WebService val)
		{
			return this.List.Add(val);
		}
	}
}
