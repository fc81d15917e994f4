using System;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// Typed wrapper around CollectionBase holding PacketLogEntry objects, in log order.
	/// </summary>
	public class PacketLogEntryCollection : System.Collections.CollectionBase
	{
		public PacketLogEntryCollection()
		{
		}

		public PacketLogEntry this[int index]
		{
			get
			{
				return ((PacketLogEntry)(List[index]));
			}
		}

		public int Add(PacketLogEntry entry)
		{
			return this.List.Add(entry);
		}
	}
}
