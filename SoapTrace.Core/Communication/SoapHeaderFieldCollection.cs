using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// The fields of an HTTP header, in the order they arrived.
	/// </summary>
	public class SoapHeaderFieldCollection : System.Collections.CollectionBase
	{
		public SoapHeaderFieldCollection()
		{
		}

		public SoapHeaderField this[int index]
		{
			get
			{
				return ((SoapHeaderField)(List[index]));
			}
		}

		public int Add(SoapHeaderField field)
		{
			return this.List.Add(field);
		}

		/// <summary>
		/// Returns the first field with the given name, ignoring case as HTTP does, or null if
		/// there is none.
		/// </summary>
		public SoapHeaderField Find(string name)
		{
			SoapHeaderField field = null;

			foreach (SoapHeaderField item in this)
			{
				if (String.Compare(item.Name, name, true) == 0)
				{
					field = item;
					break;
				}
			}

			return field;
		}
	}
}
