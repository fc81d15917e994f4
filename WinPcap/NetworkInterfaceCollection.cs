using System;
using System.Collections;

namespace WinPcap
{
	/// <summary>
	/// Strongly typed list of NetworkInterface over CollectionBase; duplicates and nulls are
	/// accepted.
	/// </summary>
	[Serializable()]
	public class NetworkInterfaceCollection : CollectionBase
	{
		/// <summary>
		/// Initializes a new empty instance of the <see cref="NetworkInterfaceCollection"/> class.
		/// </summary>
		public NetworkInterfaceCollection()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="NetworkInterfaceCollection"/> class, containing elements
		/// copied from another collection.
		/// </summary>
		/// <param name="val">
		/// The collection whose elements are to be added to the new <see cref="NetworkInterfaceCollection"/>.
		/// </param>
		public NetworkInterfaceCollection(NetworkInterfaceCollection val)
		{
			// The source's items are added by reference, so both collections share the same
			// instances.
			this.AddRange(val);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NetworkInterfaceCollection"/> class, containing elements
		/// copied from an array.
		/// </summary>
		/// <param name="val">
		/// The array whose elements are to be added to the new <see cref="NetworkInterfaceCollection"/>.
		/// </param>
		public NetworkInterfaceCollection(NetworkInterface[] val)
		{
			// Throws NullReferenceException if the array itself is null.
			this.AddRange(val);
		}

		/// <summary>
		/// Gets or sets the <see cref="NetworkInterface"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the <see cref="NetworkInterface"/> to get or set.
		/// </param>
		/// <returns>
		/// The <see cref="NetworkInterface"/> at the specified index.
		/// </returns>
		public NetworkInterface this[int index]
		{
			// Cast fails if a non-NetworkInterface was stored through the untyped IList.
			get { return ((NetworkInterface)(List[index])); }
			set { List[index] = value; }
		}

		/// <summary>
		/// Adds an instance of type <see cref="NetworkInterface"/> to the end of this <see cref="NetworkInterfaceCollection"/>.
		/// </summary>
		/// <param name="val">
		/// The <see cref="NetworkInterface"/> to be added to the end of this <see cref="NetworkInterfaceCollection"/>.
		/// </param>
		/// <returns>
		/// The index at which the value has been added.
		/// </returns>
		public int Add(NetworkInterface val)
		{
			// Returns the index of the new item, which is Count minus one after the call.
			return List.Add(val);
		}


		/// <summary>
		/// Copies the elements of an array to the end of this <see cref="NetworkInterfaceCollection"/>.
		/// </summary>
		/// <param name="val">
		/// An array of type <see cref="NetworkInterface"/> containing the objects to be added to the end of this <see cref="NetworkInterfaceCollection"/>.
		/// </param>
		public void AddRange(NetworkInterface[] val)
		{
			// Items are appended in array order.
			for (int i = 0; i < val.Length; i++)
			{
				this.Add(val[i]);
			}
		}

		/// <summary>
		/// Adds the contents of another <see cref="NetworkInterfaceCollection"/> to the end of this <see cref="NetworkInterfaceCollection"/>.
		/// </summary>
		/// <param name="val">
		/// A <see cref="NetworkInterfaceCollection"/> containing the objects to be added to the end of this <see cref="NetworkInterfaceCollection"/>.
		/// </param>
		public void AddRange(NetworkInterfaceCollection val)
		{
			// Adding a collection to itself would loop, since Count grows on each Add.
			for (int i = 0; i < val.Count; i++)
			{
				this.Add(val[i]);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the 
		/// <see cref="NetworkInterfaceCollection"/> contains the specified <see cref="NetworkInterface"/>.
		/// </summary>
		/// <param name="val">The <see cref="NetworkInterface"/> to locate.</param>
		/// <returns>
		/// <see langword="true"/> if the <see cref="NetworkInterface"/> is contained in the collection; 
		/// otherwise, <see langword="false"/>.
		/// </returns>
		public bool Contains(NetworkInterface val)
		{
			// Uses NetworkInterface.Equals, so a different object with matching fields counts as
			// contained.
			return List.Contains(val);
		}


		/// <summary>
		/// Copies the <see cref="NetworkInterfaceCollection"/> values to a one-dimensional <see cref="Array"/> instance at the 
		/// specified index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the values copied from <see cref="NetworkInterfaceCollection"/>.</param>
		/// <param name="index">The index in <paramref name="array"/> where copying begins.</param>
		/// <exception cref="ArgumentException">
		///		<para><paramref name="array"/> is multidimensional.</para> 
		///		<para>-or-</para>
		///		<para>The number of elements in the <see cref="NetworkInterfaceCollection"/> is greater than the available space between <paramref name="index"/> and the end of <paramref name="array"/>.</para>		
		/// </exception>
		/// <exception cref="ArgumentNullException"><paramref name="array"/> is <see langword="null"/>. </exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than <paramref name="array"/>'s lowbound. </exception>
		public void CopyTo(NetworkInterface[] array, int index)
		{
			// Copies references, not instances.
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Returns the index of a <see cref="NetworkInterface"/> in 
		/// the <see cref="NetworkInterfaceCollection"/>.
		/// </summary>
		/// <param name="val">The <see cref="NetworkInterface"/> to locate.</param>
		/// <returns>
		/// The index of the <see cref="NetworkInterface"/> of <paramref name="val"/> in the 
		/// <see cref="NetworkInterfaceCollection"/>, if found; otherwise, -1.
		/// </returns>
		public int IndexOf(NetworkInterface val)
		{
			// Matches by Equals, returning the first match or -1.
			return List.IndexOf(val);
		}

		/// <summary>
		/// Inserts a <see cref="NetworkInterface"/> into the <see cref="NetworkInterfaceCollection"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index where <paramref name="val"/> should be inserted.</param>
		/// <param name="val">The <see cref="NetworkInterface"/> to insert.</param>
		public void Insert(int index, NetworkInterface val)
		{
			// Index may equal Count to append.
			List.Insert(index, val);
		}

		/// <summary>
		/// Hides the base enumerator so foreach yields NetworkInterface without casting.
		/// </summary>
		public new NetworkInterfaceEnumerator GetEnumerator()
		{
			return new NetworkInterfaceEnumerator(this);
		}

		/// <summary>
		/// Removes a specific <see cref="NetworkInterface"/> from the <see cref="NetworkInterfaceCollection"/>.
		/// </summary>
		/// <param name="val">The <see cref="NetworkInterface"/> to remove from the <see cref="NetworkInterfaceCollection"/>.</param>
		/// <exception cref="ArgumentException">
		///		The specified <see cref="NetworkInterface"/> was not found in the <see cref="NetworkInterfaceCollection"/>.
		/// </exception>
		public void Remove(NetworkInterface val)
		{
			// Removes the first item that Equals the argument.
			List.Remove(val);
		}

		/// <summary>
		/// Wraps the base list enumerator; modifying the collection during enumeration invalidates
		/// it.
		/// </summary>
		public class NetworkInterfaceEnumerator : IEnumerator
		{
			IEnumerator baseEnumerator;
			IEnumerable temp;

			public NetworkInterfaceEnumerator(NetworkInterfaceCollection mappings)
			{
				// The collection is kept so the base enumerator stays tied to it.
				this.temp			= ((IEnumerable)(mappings));
				this.baseEnumerator = temp.GetEnumerator();
			}

			/// <summary>
			/// Typed Current; throws before the first MoveNext or after the end.
			/// </summary>
			public NetworkInterface Current
			{
				get { return ((NetworkInterface)(baseEnumerator.Current)); }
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
