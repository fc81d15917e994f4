/*
 * Keeps TcpConnection objects in a typed wrapper over CollectionBase and finds the connection a
 * captured packet belongs to. FindConnection walks the list in insertion order through the typed
 * enumerator. It returns the first connection whose endpoints match the packet in either
 * direction, or null when none does.
 */
using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Summary description for TcpConnectionCollection.
	/// </summary>
	[Serializable]
	public class TcpConnectionCollection : System.Collections.CollectionBase
	{
		public TcpConnectionCollection()
		{
		}
		
		/// <summary>
		/// Adds the same connection objects, not copies, so both collections share them.
		/// </summary>
		public TcpConnectionCollection(TcpConnectionCollection val)
		{
			this.AddRange(val);
		}
		
		public TcpConnectionCollection(TcpConnection[] val)
		{
			this.AddRange(val);
		}
		
		public TcpConnection this[int index]
		{
			get
			{
				return ((TcpConnection)(List[index]));
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Exposes the inner ICollection lock object publicly; the collection's own methods take no
		/// lock.
		/// </summary>
		public System.Object SyncRoot { get { return ((System.Collections.ICollection)this).SyncRoot; } }

		public TcpConnection FindConnection(WinPcap.TcpPacket packet)
		{
			TcpConnection connection = null;
			
			// When several connections match, the earliest added one wins.
			foreach (TcpConnection item in this)
			{
				if (item.IsMatchingPacket(packet))
				{
					connection = item;
					break;
				}
			}

			return connection;
		}

		public int Add(TcpConnection val)
		{
			return this.List.Add(val);
		}
		
		public void AddRange(TcpConnection[] val)
		{
			for (int i = 0; (i < val.Length); i = (i + 1))
			{
				this.Add(val[i]);
			}
		}

		public void AddRange(TcpConnectionCollection val)
		{
			for (int i = 0; (i < val.Count); i = (i + 1))
			{
				this.Add(val[i]);
			}
		}
		
		public bool Contains(TcpConnection val)
		{
			return this.List.Contains(val);
		}
		
		public void CopyTo(TcpConnection[] array, int index)
		{
			this.List.CopyTo(array, index);
		}
		
		public int IndexOf(TcpConnection val)
		{
			return this.List.IndexOf(val);
		}
	
		public void Insert(int index, TcpConnection val)
		{
			this.List.Insert(index, val);
		}
		
		/// <summary>
		/// Hides the base method so foreach, as in FindConnection, yields TcpConnection directly.
		/// The enumerator only wraps the base list's enumerator.
		/// </summary>
		public new TcpConnectionEnumerator GetEnumerator()
		{
			return new TcpConnectionEnumerator(this);
		}
		
		public void Remove(TcpConnection val)
		{
			this.List.Remove(val);
		}

		public class TcpConnectionEnumerator : object, System.Collections.IEnumerator
		{	
			public TcpConnectionEnumerator(TcpConnectionCollection mappings)
			{
				this.temp = ((System.Collections.IEnumerable)(mappings));
				this.baseEnumerator = this.temp.GetEnumerator();
			}
			
			public TcpConnection Current
			{
				get
				{
					return ((TcpConnection)(this.baseEnumerator.Current));
				}
			}
			
			object System.Collections.IEnumerator.Current
			{
				get
				{
					return this.baseEnumerator.Current;
				}
			}
			
			public bool MoveNext()
			{
				return this.baseEnumerator.MoveNext();
			}
			
			public void Reset()
			{
				this.baseEnumerator.Reset();
			}
			
			private System.Collections.IEnumerator baseEnumerator;
			
			private System.Collections.IEnumerable temp;
		}
	}
}
