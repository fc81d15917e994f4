/*
 * Holds the configured message formatter entries, each naming a formatter type to create, with a
 * typed indexer and Add so callers need no casts.
 */
using System;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Typed wrapper around CollectionBase holding MessageFormatterEntry objects.
	/// </summary>
	public class MessageFormatterEntryCollection : System.Collections.CollectionBase
	{
		public MessageFormatterEntryCollection()
		{
		}

		public MessageFormatterEntry this[int index]
		{
			get
			{
				return ((MessageFormatterEntry)(List[index]));
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Returns the index of the new entry, which is the count before it was added.
		/// </summary>
		public int Add(MessageFormatterEntry val)
		{
			return this.List.Add(val);
		}
	}
}
