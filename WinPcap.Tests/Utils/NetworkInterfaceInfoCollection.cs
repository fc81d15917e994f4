/*
 * Defines the per-interface records that the configuration section deserializes into, and the
 * typed list that holds them. The list tests compare each record, by position, with a real
 * interface.
 */
using System.Collections;
using System.Xml.Serialization;

namespace WinPcap.Tests.Utils
{
	public class NetworkInterfaceInfo
	{

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		} string m_Name = string.Empty;

		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
		} string m_Description = string.Empty;

		public bool IsLoopback
		{
			get { return m_IsLoopback; }
			set { m_IsLoopback = value; }
		} bool m_IsLoopback;

		/// <summary>
		/// With no XmlElement attribute, XmlSerializer expects these addresses inside a
		/// NetworkInterfaceAddresses wrapper element, one NetworkInterfaceAddressInfo element per
		/// item.
		/// </summary>
		public NetworkInterfaceAddressInfoCollection NetworkInterfaceAddresses
		{
			get { return m_Addresses; }
			set { m_Addresses = value; }
		} NetworkInterfaceAddressInfoCollection m_Addresses = new NetworkInterfaceAddressInfoCollection();

		public string DataLinkLayerType
		{
			get { return m_DataLinkLayerType; }
			set { m_DataLinkLayerType = value; }
		} string m_DataLinkLayerType = string.Empty;

	}

	public class NetworkInterfaceInfoCollection : CollectionBase
	{

		public NetworkInterfaceInfoCollection()
		{
		}

		/// <summary>
		/// The cast assumes every item is a NetworkInterfaceInfo; XmlSerializer needs this int
		/// indexer and Add to treat the class as a collection.
		/// </summary>
		public NetworkInterfaceInfo this[ int index ]
		{

			get { return (NetworkInterfaceInfo)InnerList[ index ]; }
			set { InnerList[ index ] = value; }

		}

		public void Add( NetworkInterfaceInfo item )
		{

			InnerList.Add( item );

		}

	}

}
