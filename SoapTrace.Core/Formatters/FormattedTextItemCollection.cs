/*
 * Holds the runs of a FormattedText; the setter lets Append swap the last run for a longer one of
 * the same colour instead of adding a run.
 */
using System;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Typed wrapper around CollectionBase holding FormattedTextItem objects.
	/// </summary>
	public class FormattedTextItemCollection : System.Collections.CollectionBase
	{
		public FormattedTextItemCollection()
		{
		}

		public FormattedTextItem this[int index]
		{
			get
			{
				return ((FormattedTextItem)(List[index]));
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(FormattedTextItem val)
		{
			return this.List.Add(val);
		}
	}
}
