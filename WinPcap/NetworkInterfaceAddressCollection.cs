using System;
using System.Collections;

namespace WinPcap
{
	/// <summary>
	/// Strongly typed list of NetworkInterfaceAddress over CollectionBase; duplicates and nulls are
	/// accepted.
	/// </summary>
	[Serializable()]
	public class NetworkInterfaceAddressCollection : CollectionBase
	{
		public NetworkInterfaceAddressCollection()
		{
		}

		public NetworkInterfaceAddressCollection(NetworkInterfaceAddressCollection val)
		{
			// Items are added by reference.
			this.AddRange(val);
		}

		public NetworkInterfaceAddressCollection(NetworkInterfaceAddress[] val)
		{
			// A null array throws.
			this.AddRange(val);
		}

		/// <summary>
		/// Gets or sets the <see cref="NetworkInterfaceAddress"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the <see cref="NetworkInterfaceAddress"/> to get or set.
		/// </param>
		/// <returns>
		/// The <see cref="NetworkInterfaceAddress"/> at the specified index.
		/// </returns>
		public NetworkInterfaceAddress this[int index]
		{
			// Cast fails if another type was stored through IList.
			get { return ((NetworkInterfaceAddress)(List[index])); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Adds an instance of type <see cref="NetworkInterfaceAddress"/> to the end of this <see cref="NetworkInterfaceAddressCollection"/>.
		/// </summary>
		/// <param name="val">
		/// The <see cref="NetworkInterfaceAddress"/> to be added to the end of this <see cref="NetworkInterfaceAddressCollection"/>.
		/// </param>
		/// <returns>
		/// The index at which the value has been added.
		/// </returns>
		public int Add(NetworkInterfaceAddress val)
		{
			// Returns the index of the new item.
			return List.Add(val);
		}

		/// <summary>
		/// Copies the elements of an array to the end of this <see cref="NetworkInterfaceAddressCollection"/>.
		/// </summary>
		/// <param name="val">
		/// An array of type <see cref="NetworkInterfaceAddress"/> containing the objects to be added to the end of this <see cref="NetworkInterfaceAddressCollection"/>.
		/// </param>
		public void AddRange(NetworkInterfaceAddress[] val)
		{
			// Items are appended in array order.
			for (int i = 0; i < val.Length; i++)
			{
				this.Add(val[i]);
			}
		}

		/// <summary>
		/// Adds the contents of another <see cref="NetworkInterfaceAddressCollection"/> to the end of this <see cref="NetworkInterfaceAddressCollection"/>.
		/// </summary>
		/// <param name="val">
		/// A <see cref="NetworkInterfaceAddressCollection"/> containing the objects to be added to the end of this <see cref="NetworkInterfaceAddressCollection"/>.
		/// </param>
		public void AddRange(NetworkInterfaceAddressCollection val)
		{
			// Passing this collection to itself would loop forever.
			for (int i = 0; i < val.Count; i++)
			{
				this.Add(val[i]);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the 
		/// <see cref="NetworkInterfaceAddressCollection"/> contains the specified <see cref="NetworkInterfaceAddress"/>.
		/// </summary>
		/// <param name="val">The <see cref="NetworkInterfaceAddress"/> to locate.</param>
		/// <returns>
		/// <see langword="true"/> if the <see cref="NetworkInterfaceAddress"/> is contained in the collection; 
		/// otherwise, <see langword="false"/>.
		/// </returns>
		public bool Contains(NetworkInterfaceAddress val)
		{
			// NetworkInterfaceAddress does not override Equals, so this matches by reference.
			return List.Contains(val);
		}


		/// <summary>
		/// Copies the <see cref="NetworkInterfaceAddressCollection"/> values to a one-dimensional <see cref="Array"/> instance at the 
		/// specified index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the values copied from <see cref="NetworkInterfaceAddressCollection"/>.</param>
		/// <param name="index">The index in <paramref name="array"/> where copying begins.</param>
		/// <exception cref="ArgumentException">
		///		<para><paramref name="array"/> is multidimensional.</para> 
		///		<para>-or-</para>
		///		<para>The number of elements in the <see cref="NetworkInterfaceAddressCollection"/> is greater than the available space between <paramref name="index"/> and the end of <paramref name="array"/>.</para>		
		/// </exception>
		/// <exception cref="ArgumentNullException"><paramref name="array"/> is <see langword="null"/>. </exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than <paramref name="array"/>'s lowbound. </exception>
		public void CopyTo(NetworkInterfaceAddress[] array, int index)
		{
			// Copies references only.
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Returns the index of a <see cref="NetworkInterfaceAddress"/> in 
		/// the <see cref="NetworkInterfaceAddressCollection"/>.
		/// </summary>
		/// <param name="val">The <see cref="NetworkInterfaceAddress"/> to locate.</param>
		/// <returns>
		/// The index of the <see cref="NetworkInterfaceAddress"/> of <paramref name="val"/> in the 
		/// <see cref="NetworkInterfaceAddressCollection"/>, if found; otherwise, -1.
		/// </returns>
		public int IndexOf(NetworkInterfaceAddress val)
		{
			// Matches by reference, returning -1 when absent.
			return List.IndexOf(val);
		}

		/// <summary>
		/// Inserts a <see cref="NetworkInterfaceAddress"/> into the <see cref="NetworkInterfaceAddressCollection"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where <paramref name="val"/> should be inserted.</param>
		/// <param name="val">The <see cref="NetworkInterfaceAddress"/> to insert.</param>
		public void Insert(int index, NetworkInterfaceAddress val)
		{
			// Index may equal Count to append.
			List.Insert(index, val);
		}

		/// <summary>
		/// Hides the base enumerator so foreach yields NetworkInterfaceAddress directly.
		/// </summary>
		public new NetworkInterfaceAddressEnumerator GetEnumerator()
		{
			return new NetworkInterfaceAddressEnumerator(this);
		}

		/// <summary>
		/// Removes a specific <see cref="NetworkInterfaceAddress"/> from the <see cref="NetworkInterfaceAddressCollection"/>.
		/// </summary>
		/// <param name="val">The <see cref="NetworkInterfaceAddress"/> to remove from the <see cref="NetworkInterfaceAddressCollection"/>.</param>
		/// <exception cref="ArgumentException">
		///		The specified <see cref="NetworkInterfaceAddress"/> was not found in the <see cref="NetworkInterfaceAddressCollection"/>.
		/// </exception>
		public void Remove(NetworkInterfaceAddress val)
		{
			// Removes the first item with the same reference.
			List.Remove(val);
		}

		/// <summary>
		/// Wraps the base enumerator; changing the collection during enumeration invalidates it.
		/// </summary>
		public class NetworkInterfaceAddressEnumerator : IEnumerator
		{
			IEnumerator baseEnumerator;
			IEnumerable temp;

			public NetworkInterfaceAddressEnumerator(NetworkInterfaceAddressCollection mappings)
			{
				// Keeps the collection the base enumerator belongs to.
				this.temp			= ((IEnumerable)(mappings));
				this.baseEnumerator = temp.GetEnumerator();
			}

			/// <summary>
			/// Typed Current; only valid after MoveNext returned true.
			/// </summary>
			public NetworkInterfaceAddress Current
			{
				get { return ((NetworkInterfaceAddress)(baseEnumerator.Current)); }
			}

			object IEnumerator.Current
			{
				get { return baseEnumerator.Current; }
			}

			public bool MoveNext()
			{
				return baseEnumerator.MoveNext();
			}

			public void Reset()
			{
				baseEnumerator.Reset();
			}
		}

	}
}
