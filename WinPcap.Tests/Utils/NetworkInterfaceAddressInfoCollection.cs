/*
 * Typed list of NetworkInterfaceAddressInfo built on CollectionBase; its int indexer and Add let
 * XmlSerializer fill it from repeated elements.
 */
using System.Collections;

namespace WinPcap.Tests.Utils
{
	public class NetworkInterfaceAddressInfoCollection : CollectionBase
	{

		#region Constructors

		public NetworkInterfaceAddressInfoCollection()
		{
		}

		#endregion

		#region Public Methods

		public NetworkInterfaceAddressInfo this[ int index ]
		{

			get { return (NetworkInterfaceAddressInfo)InnerList[ index ]; }
			set { InnerList[ index ] = value; }

		}

		public void Add( NetworkInterfaceAddressInfo item )
		{

			InnerList.Add( item );

		}

		#endregion

	}

}
