using System;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// Log entries, oldest first, holding at most CountLimit entries.
	/// </summary>
	public class LogEntryCollection : System.Collections.CollectionBase
	{
		public LogEntryCollection()
		{
		}

		/// <summary>
		/// The most entries kept; adding beyond it removes the oldest.
		/// </summary>
		public int CountLimit
		{
			get { return m_CountLimit; }
			set { m_CountLimit = value; }
		}

		public LogEntry this[int index]
		{
			get
			{
				return ((LogEntry)(List[index]));
			}
		}

		public int Add(LogEntry entry)
		{
			while (Count > 0 && Count >= m_CountLimit)
			{
				RemoveAt(0);
			}

			return this.List.Add(entry);
		}

		private int m_CountLimit = 100;
	}
}
