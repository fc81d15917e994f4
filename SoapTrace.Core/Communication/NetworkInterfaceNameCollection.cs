/*
 * Holds capture device names as a typed list in insertion order, casting each stored item back to
 * NetworkInterfaceName when read by index.
 */
using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Typed wrapper around CollectionBase holding NetworkInterfaceName objects.
	/// </summary>
	public class NetworkInterfaceNameCollection : System.Collections.CollectionBase
	{
		public NetworkInterfaceNameCollection()
		{
		}

		public NetworkInterfaceName this[int index]
		{
			get
			{
				return ((NetworkInterfaceName)(List[index]));
			}
		}

		public int Add(NetworkInterfaceName name)
		{
			// Returns the new item's index; duplicates are kept, so the same device can be listed
			// twice.
			return this.List.Add(name);
		}
	}
}
