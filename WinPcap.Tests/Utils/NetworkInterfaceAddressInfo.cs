/*
 * Plain string record for one configured interface address, which the list tests compare with real
 * addresses. The fields start as empty strings, so an element missing from the XML reads as empty,
 * not null.
 */
using System.Xml.XPath;

namespace WinPcap.Tests.Utils
{
	public class NetworkInterfaceAddressInfo
	{

		public string Address
		{
			get { return m_Address; }
			set { m_Address = value; }
		} string m_Address = string.Empty;

		public string NetMask
		{
			get { return m_NetMask; }
			set { m_NetMask = value; }
		} string m_NetMask = string.Empty;

		public string BroadcastAddress
		{
			get { return m_BroadcastAddress; }
			set { m_BroadcastAddress = value; }
		} string m_BroadcastAddress = string.Empty;

		public NetworkInterfaceAddressInfo()
		{
		}


	} // class NetworkInterfaceAddressInfo

}
